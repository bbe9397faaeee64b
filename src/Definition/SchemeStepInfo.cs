/*
 * Holds a scheme step's time-limit settings together with its entity id, name, external flag and
 * action type, exposed for IFormEntity and ITimeLimit as plain get/set properties that do no
 * checking.
 */
using Raltafen.Quarofen.WF.Engine.Entity;


namespace Raltafen.Quarofen.WF.Engine.Definition
{
	/// <summary>
	/// 描 述：方案步骤时限属性类
	/// </summary>
	public  class SchemeStepInfo : IFormEntity , ITimeLimit
	{
		#region 属性定义
		protected string entityId;
		protected string entityName;
		/// <summary>
		/// The three bool flags start false, while every string field starts null until it is set.
		/// </summary>
		protected bool isProcessLimit = false;
		/// <summary>
		/// Process and warning lengths and units are stored as strings, so any conversion to a
		/// number or time unit is left to the code that reads them.
		/// </summary>
		protected string processLength;
		protected string processUnit;
		protected bool isWarningLimit = false;
		protected string warningLength;
		protected string warningUnit;
		protected bool isExternal = false;
		protected string actionType;


		public SchemeStepInfo()
		{
		}


		public string EntityID
		{
			get
			{
				return entityId;
			}
			set
			{
				entityId = value;
			}
		}


		public string EntityName
		{
			get
			{
				return entityName;
			}
			set
			{
				entityName = value;
			}
		}


		public bool IsExternal
		{
			get
			{
				return isExternal;
			}
			set
			{
				isExternal = value;
			}
		}


		public bool IsProcessLimit
		{
			get
			{
				return isProcessLimit;
			}
			set
			{
				isProcessLimit = value;
			}
		}


		public string ProcessLength
		{
			get
			{
				return processLength;
			}
			set
			{
				processLength = value;
			}
		}


		public string ProcessUnit
		{
			get
			{
				return processUnit;
			}
			set
			{
				processUnit = value;
			}
		}


		public bool IsWarningLimit
		{
			get
			{
				return isWarningLimit;
			}
			set
			{
				isWarningLimit = value;
			}
		}


		public string WarningLength
		{
			get
			{
				return warningLength;
			}
			set
			{
				warningLength = value;
			}
		}


		public string WarningUnit
		{
			get
			{
				return warningUnit;
			}
			set
			{
				warningUnit = value;
			}
		}


		public string ActionType
		{
			get
			{
				return actionType;
			}
			set
			{
				actionType = value;
			}
		}
		#endregion 属性定义结束



	}
}
