/*
 * Plain data holder for one audit-opinion field of a scheme step, keyed by scheme GUID and model
 * step ID. It carries a field ID and a field name. Every value starts empty (Guid.Empty, 0 or an
 * empty string) until it is set through its property.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 对应数据表：ActAuditIdea
	/// 生成日期：2005-7-20 15:08:23
	///</summary>
	public class ActAuditIdeaInfo
	{
		private Guid priActivitySchemeGuid = Guid.Empty;
		private int priActivityModelStepId = default(int);
		private string priFieldId = string.Empty;
		private string priFieldName = string.Empty;

		public Guid ActivitySchemeGuid
		{
			get{ return priActivitySchemeGuid;}
			set{ priActivitySchemeGuid=value;}
		}
		public int ActivityModelStepId
		{
			get{ return priActivityModelStepId;}
			set{ priActivityModelStepId=value;}
		}
		public string FieldId
		{
			get{ return priFieldId;}
			set{ priFieldId=value;}
		}
		public string FieldName
		{
			get{ return priFieldName;}
			set{ priFieldName=value;}
		}
	}
}
