/*
 * Holds the automatic-step settings for one step of one scheme: the scheme and step it belongs to,
 * an invoke type and address, and a visibility flag. Each value is stored and returned without
 * checks.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 方案自动步骤实体
	/// </summary>
	public class ActSchemeStepAutoInfo
	{
        /// <summary>
        /// Defaults are 0, Guid.Empty, empty strings and false, so a new object never returns null
        /// strings until null is assigned.
        /// </summary>
        private int priActivityModelStepId = 0;
        private Guid priActivitySchemeGuid = Guid.Empty;
        private string priInvokeType = string.Empty;
        private string priInvokeAddress = string.Empty;
        private bool priIsVisible = false;

		/// <summary>
		/// 初始化 方案自动步骤实体类 的新实例
		/// </summary>
        public ActSchemeStepAutoInfo()
        {
        }


		#region 属性

		/// <summary>
		/// 工作流方案标识
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get
			{
				return priActivitySchemeGuid;
			}
			set
			{
				priActivitySchemeGuid = value;
			}
		}

		/// <summary>
		/// 工作流步骤标识
		/// </summary>
		public int ActivityModelStepId
		{
			get
			{
				return priActivityModelStepId;
			}
			set
			{
				priActivityModelStepId = value;
			}
		}

		/// <summary>
		/// 调用类型
		/// </summary>
		public string  InvokeType
		{
			get
			{
				return priInvokeType;
			}
			set
			{
				priInvokeType = value;
			}
		}

		/// <summary>
		/// 调用地址
		/// </summary>
		public string  InvokeAddress
		{
			get
			{
				return priInvokeAddress;
			}
			set
			{
				priInvokeAddress = value;
			}
		}

        /// <summary>
        /// AndBranch.GetStartupSteps reads this flag during pretreatment and lists an auto step
        /// only when it is true.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return priIsVisible;
            }
            set
            {
                priIsVisible = value;
            }
        }
		#endregion
	}
}
