/*
 * Holds one named property value of a method group within a process scheme, as a plain settable
 * data object. String fields start empty and the GUID starts as Guid.Empty, so a fresh object
 * returns no nulls.
 */
using System;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
    /// <summary>
    /// 方法组属性基本实体
    /// </summary>
    public class ActGroupPropertyInfo
    {
        private Guid activitySchemeGuid = Guid.Empty;

        private string groupId = string.Empty;

        private string propName = string.Empty;

        private string propValue = string.Empty;

        public ActGroupPropertyInfo() { }

        public System.Guid ActivitySchemeGuid
        {
            get { return this.activitySchemeGuid; }
            set { this.activitySchemeGuid = value; }
        }

        public string GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        /// <summary>
        /// All four properties are plain read/write pass-throughs with no validation or conversion.
        /// </summary>
        public string PropName
        {
            get { return this.propName; }
            set { this.propName = value; }
        }

        public string PropValue
        {
            get { return this.propValue; }
            set { this.propValue = value; }
        }
    }
}
