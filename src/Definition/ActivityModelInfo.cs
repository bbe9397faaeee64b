/*
 * Holds descriptive metadata for an activity model (name, description, version, author,
 * visibility, mutability, active and new-version flags, and a modification time) as a plain
 * mutable object. Each public property reads or writes its backing field directly, with no
 * validation, conversion or change notification. Callers can therefore fill it in any order and
 * get back exactly what they set.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
    public class ActivityModelInfo
    {
        #region 私有变量

        /// <summary>
        /// Fields are protected rather than private, so subclasses can read and write them directly
        /// without going through the properties.
        /// </summary>
        protected string modelName;
        protected string description;
        protected string version;
        protected string author;
        protected bool   isVisibility;
        protected bool   isMutable;
        protected bool   isActive;
        protected bool isNewVersion;
        /// <summary>
        /// The constructor assigns nothing, so this stays at default(DateTime), which is
        /// DateTime.MinValue, until set; the string fields stay null and the flags stay false.
        /// </summary>
        protected DateTime modifyTime;

        #endregion

         #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ActivityModelInfo()
        { }
        #endregion

        #region 共有属性

        /// <summary>
        /// ModelName
        /// </summary>
        public string ModelName
        {
            get { return this.modelName; }
            set { this.modelName = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            // Version is kept as free text that nothing here parses or compares, and it is
            // independent of the IsNewVersion flag.
            get { return this.version; }
            set { this.version = value; }
        }

        /// <summary>
        /// Author
        /// </summary>
        public string Author
        {
            get { return this.author; }
            set { this.author = value; }
        }

        /// <summary>
        /// IsVisibility
        /// </summary>
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; }
        }

        /// <summary>
        /// IsMutable
        /// </summary>
        public bool IsMutable
        {
            get { return isMutable; }
            set { isMutable = value; }
        }

        /// <summary>
        /// IsActive
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// IsNewVersion
        /// </summary>
        public bool IsNewVersion
        {
            get { return isNewVersion; }
            set { isNewVersion = value; }
        }

        /// <summary>
        /// ModifyTime
        /// </summary>
        public DateTime ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }
        #endregion
    }
}
