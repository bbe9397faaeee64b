/*
 * Plain data holder tying a scheme step to a permission group: the group's id and name, the grant
 * code and the condition code. It has no behaviour beyond its getters and setters. The Guid starts
 * as Guid.Empty, the step id as 0 and every string as null.
 */
using System;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
    /// 环节权限组条件
	/// </summary>
    public class ActSchemeStepLHdlInfo
	{
		/// <summary>
		/// The scheme Guid and step id default to Guid.Empty and 0, which callers cannot tell apart
		/// from values that were really stored.
		/// </summary>
		Guid activitySchemeGuid = Guid.Empty;
		int activityModelStepId = 0;
		/// <summary>
		/// All four strings start as explicit nulls, so code that calls string methods on them must
		/// first check that they were assigned.
		/// </summary>
		string lHandleID = null;
		string lHandleName = null;
        string lHandleGrant = null;
        string lHandeCase = null;

        public ActSchemeStepLHdlInfo()
        {
        }

        /// <summary>
        /// 活动方案编号
        /// </summary>
        public Guid ActivitySchemeGuid
        {
            get { return activitySchemeGuid; }
            set { activitySchemeGuid = value; }
        }

        /// <summary>
        /// 环节编号
        /// </summary>
        public int ActivityModelStepId
        {
            get { return activityModelStepId; }
            set { activityModelStepId = value; }
        }

        /// <summary>
        /// 权限组编码
        /// </summary>
        public string LHandleID
        {
            get { return lHandleID; }
            set { lHandleID = value; }
        }

        /// <summary>
        /// 权限组名
        /// </summary>
        public string LHandleName
        {
            get { return lHandleName; }
            set { lHandleName = value; }
        }

        /// <summary>
        /// 授权人编码
        /// </summary>
        public string LHandleGrant
        {
            get { return lHandleGrant; }
            set { lHandleGrant = value; }
        }

        /// <summary>
        /// 授权条件编码
        /// </summary>
        public string LHandeCase
        {
            get { return lHandeCase; }
            set { lHandeCase = value; }
        }
    }
}
