/*
 * Plain data holder for one step of an activity model: its model GUID, step ID, names,
 * description, action type, default activation message and whether it is the root step.
 * StepController trims and lowercases ActionName to choose a step driver through WFFactory, and
 * passes ActivityModelStepId to that driver. WFResourceSet.BindSet uses the step ID to find the
 * matching scheme step.
 */
using System;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 对应数据表：ActivityModelStep
	/// 生成日期：2005-7-20 15:08:23
	///</summary>
	public class ActivityModelStepsInfo
	{
		private  Guid priActivityModelGuid = default(Guid);
		private  int priActivityModelStepId = default(int);
		private  string priActivityModelStepName = string.Empty;
		/// <summary>
		/// Case and surrounding spaces do not matter to StepController, which trims and lowercases
		/// this value before choosing a driver. The default empty string still reaches the factory
		/// as an empty name.
		/// </summary>
		private  string priActionName = string.Empty;
		private  string priActivityModelStepDescription = string.Empty;
		private  Guid priActionTypeId = default(Guid);
		private  string priDefaultActivationMessage = string.Empty;
		private  bool priIsActivationMessageImmutable = default(bool);
		private  bool priIsRootStep = default(bool);

		public Guid ActivityModelGuid
		{
			get{ return priActivityModelGuid;}
			set{ priActivityModelGuid=value;}
		}
		public int ActivityModelStepId
		{
			get{ return priActivityModelStepId;}
			set{ priActivityModelStepId=value;}
		}
		public string ActivityModelStepName
		{
			get{ return priActivityModelStepName;}
			set{ priActivityModelStepName=value;}
		}
		public string ActionName
		{
			get{ return priActionName;}
			set{ priActionName=value;}
		}
		public string ActivityModelStepDescription
		{
			get{ return priActivityModelStepDescription;}
			set{ priActivityModelStepDescription=value;}
		}
		public Guid ActionTypeId
		{
			get{ return priActionTypeId;}
			set{ priActionTypeId=value;}
		}

		public string DefaultActivationMessage
		{
			get{ return priDefaultActivationMessage;}
			set{ priDefaultActivationMessage=value;}
		}
		public bool IsActivationMessageImmutable
		{
			get{ return priIsActivationMessageImmutable;}
			set{ priIsActivationMessageImmutable=value;}
		}

		/// <summary>
		/// 是否是流程起始结点
		/// </summary>
		public bool IsRootStep
		{
			get{ return priIsRootStep;}
			set{ priIsRootStep=value;}
		}
	}
}
