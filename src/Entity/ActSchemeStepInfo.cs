/*
 * Plain data holder for the settings of one scheme step, keyed by scheme GUID and model step ID.
 * It holds the step's task form, allowed and warning times, invocation target, platform node,
 * monitor text and a set of feature flags. Guid fields start as Guid.Empty, booleans as false and
 * strings as empty strings, so a new instance holds no null strings until a caller sets one. Times
 * and their units are kept as text, so reading them as numbers is left to whoever uses them.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 对应数据表：ActSchemeStep
	/// 生成日期：2005-7-20 15:08:23
	///</summary>
	public class ActSchemeStepInfo
	{
		private  Guid priActivitySchemeGuid = default(Guid);
		private  int priActivityModelStepId = default(int);
		/// <summary>
		/// WFResourceSet.BindSet reads this value from the first matching scheme step and writes it
		/// to the ResourceSetName column of a task batch.
		/// </summary>
		private  string priTaskFormID = string.Empty;
		private  string priTaskFormName = string.Empty;
		private  string priTaskFormACL = string.Empty;
		private  string priAllowTime = string.Empty;
		private  string priAllowTimeUnit = string.Empty;
		private  string priTaskAutoHandler = string.Empty;
		private  bool priIsLocalInvoke = default(bool);
		private  string priNodePlatformID = string.Empty;
		private  string priNodePlatformName = string.Empty;
		/// <summary>
		/// InvokeHandler is a Guid while InvokeName is free text; each is set on its own, so
		/// nothing here keeps the two consistent.
		/// </summary>
		private  Guid priInvokeHandler = default(Guid);
		private  string priInvokeName = string.Empty;
		private  bool priHasLocalHandle=default(bool);
		private  bool priHasExtendProp=default(bool);
		private string  priStepMonitor=string.Empty;
		private bool priHasCustomHandle=default(bool);
		private bool priHasMapping=default(bool);
		private bool priHasExternalActivity=default(bool);
		private string priWarningTime=string.Empty;
		private string priWarningTimeUnit=string.Empty;
		/// <summary>
		/// Together with ActivityModelStepId this identifies the row; WFResourceSet.BindSet looks a
		/// step up by this same pair.
		/// </summary>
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
		public string TaskFormID
		{
			get{ return priTaskFormID;}
			set{ priTaskFormID=value;}
		}
		public string TaskFormName
		{
			get{ return priTaskFormName;}
			set{ priTaskFormName=value;}
		}
		public string AllowTime
		{
			get{ return priAllowTime;}
			set{ priAllowTime=value;}
		}
		public string AllowTimeUnit
		{
			get{ return priAllowTimeUnit;}
			set{ priAllowTimeUnit=value;}
		}
		public string TaskFormACL
		{
			get{ return priTaskFormACL;}
			set{ priTaskFormACL=value;}
		}
		public string TaskAutoHandler
		{
			get{ return priTaskAutoHandler;}
			set{ priTaskAutoHandler=value;}
		}
		public bool IsLocalInvoke
		{
			get{ return priIsLocalInvoke;}
			set{ priIsLocalInvoke=value;}
		}
		public string NodePlatformID
		{
			get{ return priNodePlatformID;}
			set{ priNodePlatformID=value;}
		}
		public string NodePlatformName
		{
			get{ return priNodePlatformName;}
			set{ priNodePlatformName=value;}
		}
		public Guid InvokeHandler
		{
			get{ return priInvokeHandler;}
			set{ priInvokeHandler=value;}
		}
		public string InvokeName
		{
			get{ return priInvokeName;}
			set{ priInvokeName=value;}
		}

		/// <summary>
		/// 是否有本地处理程序
		/// </summary>
		public bool HasLocalHandle
		{
			get{return priHasLocalHandle;}
			set{priHasLocalHandle = value;}
		}

		public bool HasExtendProp
		{
			get{return priHasExtendProp;}
			set{priHasExtendProp = value;}
		}

		public string StepMonitor
		{
			get{return priStepMonitor;}
			set{priStepMonitor = value;}
		}

		public bool HasCustomHandle
		{
			get{return priHasCustomHandle;}
			set{priHasCustomHandle = value;}
		}

		public bool HasMapping
		{
			get{return priHasMapping;}
			set{priHasMapping = value;}
		}

		public bool HasExternalActivity
		{
			get{return priHasExternalActivity;}
			set{priHasExternalActivity = value;}
		}
		/// <summary>
		/// 任务预警时间
		/// </summary>
		public string WarningTime {
			
			get{return priWarningTime;}
			set{priWarningTime=value;}
		}
		public string WarningTimeUnit {
			get{return priWarningTimeUnit;}
			set{priWarningTimeUnit=value;}
		}
	}
}
