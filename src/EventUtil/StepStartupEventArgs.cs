/*
 * Carries the data for a step-startup event. The model, scheme and instance identifiers go into
 * fields inherited from InstanceEventArgs, while the step id, task batch id and the step's model
 * and scheme records are kept here. The constructor sets every value once, and they are exposed
 * read-only.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class StepStartupEventArgs:InstanceEventArgs
	{
		private int priModelStepId;
		private int priTaskBatchID;
		private Entity.ActivityModelStepsInfo priModelStepInfo;
		private Entity.ActSchemeStepInfo priSchemeStepInfo;
		public StepStartupEventArgs(Guid modelGuid , Guid schemeGuid , int instanceID , int modelStepId , int taskBatchID , Entity.ActivityModelStepsInfo modelStepInfo , Entity.ActSchemeStepInfo schemeStepInfo)
		{
			proModelGuid = modelGuid;
			proSchemeGuid = schemeGuid;
			proInstanceID = instanceID;
			priModelStepId = modelStepId;
			priTaskBatchID = taskBatchID;
			priModelStepInfo = modelStepInfo;  
			priSchemeStepInfo = schemeStepInfo;
		}

		public int ModelStepId
		{
			get{return priModelStepId;} 
		}

		public int TaskBatchID
		{
			get{return priTaskBatchID;}
		}

		public Entity.ActivityModelStepsInfo ModelStepInfo
		{
			get{return priModelStepInfo;}
		}

		public Entity.ActSchemeStepInfo SchemeStepInfo
		{
			get{return priSchemeStepInfo;}
		}


	}
}
