/*
 * Holds an activity scheme's settings as plain get/set pairs over backing fields: name, author,
 * timestamps, visibility and sharing flags, the bound form definition, and two optional deadlines
 * (processing and warning). Each deadline is an on/off flag plus a length and a unit. No setter
 * validates or converts, and no member reads another, so a flag and its length/unit pair can
 * disagree unless the caller keeps them consistent.
 */
using System;
using Raltafen.Quarofen.Common;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
    /// <summary>
    /// 活动方案信息
    /// </summary>
    public class ActivitySchemeInfo : IFormEntity, ITimeLimit
    {
        /// <summary>
        /// Text fields start as string.Empty, so a new instance returns empty strings rather than
        /// null for the name, author fields and description until they are set.
        /// </summary>
        private string schemeName = string.Empty; //方案名称
        private string authorId = string.Empty; //作者ID
        private string authorName = string.Empty; //作者名字
        /// <summary>
        /// Both timestamps start at default(DateTime), which is DateTime.MinValue, and nothing here
        /// fills them in, so an unset time can only be recognised by comparing against that value.
        /// </summary>
        private DateTime createTime; //创建时间
        private DateTime modifyTime; //最后修改时间
        private string description = string.Empty; //描述信息
        private bool isVisibility; //是否可见
        private bool hasExProp;
        private bool isShare;
        /// <summary>
        /// The protected fields from here down have no initializer, so the form ID, form name and
        /// all four limit strings are null on a new instance, unlike the text fields above. Derived
        /// classes can also write them directly, bypassing the properties.
        /// </summary>
        protected string entityId;
        protected string entityName;
        protected bool isProcessLimit = false;
        /// <summary>
        /// Lengths are kept as strings, so any arithmetic on a deadline needs the consumer to parse
        /// the value, and a non-numeric or null length passes through unchecked.
        /// </summary>
        protected string processLength; //处理期限长度
        protected string processUnit; //处理期限长度单位
        protected bool isWarningLimit = false;
        protected string warningLength; //警告期限长度
        protected string warningUnit; //警告期限单位

        public ActivitySchemeInfo()
        {
        }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName
        {
            get { return schemeName; }
            set { schemeName = value; }
        }

        /// <summary>
        /// 作者ID
        /// </summary>
        public string AuthorID
        {
            get { return authorId; }
            set { authorId = value; }
        }

        /// <summary>
        /// 作者名字
        /// </summary>
        public string AuthorName
        {
            get { return authorName; }
            set { authorName = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }
        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; }
        }
        /// <summary>
        /// 拥有扩展属性
        /// </summary>
        public bool HasExProp
        {
            get { return hasExProp; }
            set { hasExProp = value; }
        }
        /// <summary>
        /// 共享
        /// </summary>
        public bool IsShare
        {
            get { return isShare; }
            set { isShare = value; }
        }
        /// <summary>
        /// 表单定义ID
        /// </summary>
        public string EntityID
        {
            get { return entityId; }
            set { entityId = value; }
        }
        /// <summary>
        /// 表单定义名称
        /// </summary>
        public string EntityName
        {
            get { return entityName; }
            set { entityName = value; }
        }
        /// <summary>
        /// 是否限制完成时间
        /// </summary>
        public bool IsProcessLimit
        {
            // Turning this on does not require ProcessLength or ProcessUnit to be set; a true flag
            // with null length and unit is accepted.
            get { return isProcessLimit; }
            set { isProcessLimit = value; }
        }
        /// <summary>
        /// 处理时间周期数
        /// </summary>
        public string ProcessLength
        {
            get { return processLength; }
            set { processLength = value; }
        }
        /// <summary>
        /// 处理时间周期单位
        /// </summary>
        public string ProcessUnit
        {
            get { return processUnit; }
            set { processUnit = value; }
        }
        /// <summary>
        /// 是否启用预警
        /// </summary>
        public bool IsWarningLimit
        {
            // Enabling the warning likewise does not check WarningLength or WarningUnit.
            get { return isWarningLimit; }
            set { isWarningLimit = value; }
        }
        /// <summary>
        /// 预警时间周期数
        /// </summary>
        public string WarningLength
        {
            get { return warningLength; }
            set { warningLength = value; }
        }
        /// <summary>
        /// 预警时间周期单位
        /// </summary>
        public string WarningUnit
        {
            get { return warningUnit; }
            set { warningUnit = value; }
        }
    }
}
