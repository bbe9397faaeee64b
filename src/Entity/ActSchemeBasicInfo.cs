/*
 * Carries one workflow scheme definition row: its identity and model, author, times, visibility
 * and sharing flags, form binding, monitor and access lists, time limits, warning settings and an
 * opinion step. A subclass adds the first step's ID. Both classes only store values; each property
 * reads and writes its own backing field with no validation or conversion.
 */
using System;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine;
namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// ACT_SCHEME_BASIC:工作流方案定义表 实体类
	/// </summary>
	public class ActSchemeBasicInfo
	{
        /// <summary>
        /// 构造函数
        /// </summary>
		public ActSchemeBasicInfo()
        {}


		#region 属性
		/// <summary>
		/// 工作流方案标识
		/// </summary>
		public Guid ActivitySchemeGuid{
			get{return priActivitySchemeGuid;}
			set{priActivitySchemeGuid = value;}
		}
		/// <summary>
		/// 工作流模型标识
		/// </summary>
		public Guid ActivityModelGuid{
			get{return priActivityModelGuid;}
			set{priActivityModelGuid = value;}
		}
		/// <summary>
		/// 工作流方案名称
		/// </summary>
		public string SchemeName{
			get{return priSchemeName;}
			set{priSchemeName = value;}
		}
		/// <summary>
		/// 方案作者ID
		/// </summary>
		public string AuthorID{
			get{return priAuthorID;}
			set{priAuthorID = value;}
		}
		/// <summary>
		/// 方案作者姓名
		/// </summary>
		public string AuthorName{
			get{return priAuthorName;}
			set{priAuthorName = value;}
		}
		/// <summary>
		/// 方案创建时间
		/// </summary>
		public DateTime CreatedDateTime{
			get{return priCreatedDateTime;}
			set{priCreatedDateTime = value;}
		}
		/// <summary>
		/// 方案最后修改时间
		/// </summary>
		public DateTime LastModifyTime{
			get{return priLastModifyTime;}
			set{priLastModifyTime = value;}
		}
		/// <summary>
		/// 方案描述
		/// </summary>
		public string SchemeDescription{
			get{return priSchemeDescription;}
			set{priSchemeDescription = value;}
		}
		/// <summary>
		/// 是否公开可见
		/// </summary>
		public bool IsVisibility{
			// A plain flag, false on a new object; no access rule is applied here.
			get{return priIsVisibility;}
			set{priIsVisibility = value;}
		}
		/// <summary>
		/// 任务窗体ID
		/// </summary>
		public string TaskFormID{
			get{return priTaskFormID;}
			set{priTaskFormID = value;}
		}
		/// <summary>
		/// 任务窗体名称
		/// </summary>
		public string TaskFormName{
			get{return priTaskFormName;}
			set{priTaskFormName = value;}
		}
		/// <summary>
		/// 是否有扩展属性
		/// </summary>
		public bool HasExProp{
			get{return priHasExProp;}
			set{priHasExProp = value;}
		}
		/// <summary>
		/// 监控该流程方案的IDS
		/// </summary>
		public string SchemeMonitor{
			// Monitor IDs are held as one raw string that this class neither splits nor checks, so
			// any list format is up to whoever fills it.
			get{return priSchemeMonitor;}
			set{priSchemeMonitor = value;}
		}
		/// <summary>
		/// 能够访问该流程方案的IDS
		/// </summary>
		public string SchemeAccess{
			// As with SchemeMonitor, the access list is a single unparsed string.
			get{return priSchemeAccess;}
			set{priSchemeAccess = value;}
		}
		/// <summary>
		/// 是否共享
		/// </summary>
		public bool IsShare{
			get{return priIsShare;}
			set{priIsShare = value;}
		}
        /// <summary>
        /// 办理时限
        /// </summary>
        public string AllowTime
        {
            // The limit is a string and its unit lives in AllowTimeUnit, so the two must be read
            // together; nothing here converts either to a number or a TimeSpan.
            get { return priAllowTime; }
            set { priAllowTime = value; }
        }
        /// <summary>
        /// 时限单位
        /// </summary>
        public string AllowTimeUnit
        {
            get { return priAllowTimeUnit; }
            set { priAllowTimeUnit = value; }
        }
        /// <summary>
        /// 方案类型
        /// </summary>
        public string ActType
        {
            get { return priActType; }
            set { priActType = value; }
        }
        /// <summary>
        /// 是否发文
        /// </summary>
        public bool IsFared
        {
            get { return priIsFared; }
            set { priIsFared = value; }
        }
        /// <summary>
        /// 发文机关
        /// </summary>
        public string FaredOrg
        {
            get { return priFaredOrg; }
            set { priFaredOrg = value; }
        }
        /// <summary>
        /// 预警时间
        /// </summary>
        public string WarningTime
        {
            // Same pattern as AllowTime: the value and its unit in WarningTimeUnit are separate,
            // unconverted strings.
            get { return priWarningTime; }
            set { priWarningTime = value; }
        }
        /// <summary>
        /// 预警时间单位
        /// </summary>
        public string WarningTimeUnit
        {
            get { return priWarningTimeUnit; }
            set { priWarningTimeUnit = value; }
        }
        /// <summary>
        /// 意见步骤ID
        /// </summary>
        public int OpinionStepId
        {
            // Holds a step ID, which is 0 until assigned.
            get { return opinionStepId; }
            set { opinionStepId = value; }
        }
		#endregion


		#region 变量
		/// <summary>
		/// Guids start as Guid.Empty and the string fields as string.Empty, so reads on a fresh
		/// object return non-null values unless null is assigned later.
		/// </summary>
		private Guid priActivitySchemeGuid = Guid.Empty;
		private Guid priActivityModelGuid = Guid.Empty;
		private string priSchemeName = string.Empty;
		private string priAuthorID = string.Empty;
		private string priAuthorName = string.Empty;
		/// <summary>
		/// The two DateTime fields and the bool flags have no initializer, so they start at
		/// DateTime.MinValue and false.
		/// </summary>
		private DateTime priCreatedDateTime;
		private DateTime priLastModifyTime;
		private string priSchemeDescription = string.Empty;
		private bool priIsVisibility;
		private string priTaskFormID = string.Empty;
		private string priTaskFormName = string.Empty;
		private bool priHasExProp;
		private string priSchemeMonitor = string.Empty;
		private string priSchemeAccess = string.Empty;
		private bool priIsShare;
		private string priAllowTime = string.Empty;
        private string priAllowTimeUnit = string.Empty;
        private string priActType = string.Empty;
        private bool priIsFared;
        private string priFaredOrg = string.Empty;
        private string priWarningTime = string.Empty;
        private string priWarningTimeUnit = string.Empty;
        private int opinionStepId;
		#endregion
	}

    /// <summary>
    /// wfen_scheme_basic:工作流方案定义表 实体类
    /// </summary>
    public class FirstStepActSchemeBasicInfo : ActSchemeBasicInfo 
    {
        #region 属性
        /// <summary>
        /// 第一个步骤id
        /// </summary>
        public int ActivityModelStepId
        {
            // Adds the first step's model step ID on top of all the scheme fields inherited from
            // ActSchemeBasicInfo.
            get { return activityModelStepId; }
            set { activityModelStepId = value; }
        }
        #endregion
        #region 构造函数
        public FirstStepActSchemeBasicInfo() { }
        #endregion
        /// <summary>
        /// Starts at 0 until set, since it has no initializer.
        /// </summary>
        private int activityModelStepId;
    }
}
