/*
 * Holds the values of one RoutinRule entry tied to an activity scheme and a connector, as plain
 * get/set properties with no logic. ActivitySchemeGuid starts as Guid.Empty and both strings start
 * as string.Empty rather than null. The connector id, rule id and RealConnector flag keep their
 * type defaults of 0 and false until set.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// ActSchemeRuleRoutinInfo 的摘要说明。
	/// </summary>
	public class ActSchemeRuleRoutinInfo
	{
		public ActSchemeRuleRoutinInfo()
		{
		}

		private System.Guid priActivitySchemeGuid = System.Guid.Empty; 
		public System.Guid ActivitySchemeGuid
		{
			get
			{
				return this.priActivitySchemeGuid; 
			}
			set
			{
				this.priActivitySchemeGuid= value; 
			}
		}

		private int priActivityConnectorID; 
		public int ActivityConnectorID
		{
			get
			{
				return this.priActivityConnectorID; 
			}
			set
			{
				this.priActivityConnectorID= value; 
			}
		}

		private int priRoutinRuleID; 
		public int RoutinRuleID
		{
			get
			{
				return this.priRoutinRuleID; 
			}
			set
			{
				this.priRoutinRuleID= value; 
			}
		}

		private string priRoutinRuleType = string.Empty; 
		public string RoutinRuleType
		{
			get
			{
				return this.priRoutinRuleType; 
			}
			set
			{
				this.priRoutinRuleType= value; 
			}
		}

		private string priRuleExp = string.Empty; 
		public string RuleExp
		{
			get
			{
				return this.priRuleExp; 
			}
			set
			{
				this.priRuleExp= value; 
			}
		}

		private bool priRealConnector; 
		public bool RealConnector
		{
			get
			{
				return this.priRealConnector; 
			}
			set
			{
				this.priRealConnector= value; 
			}
		}
	}
}
