/*
 * OnStepStartup and OnStepFinish match the StepStartup and StepFinish handler signatures. Each
 * call appends its event argument, so the two lists keep them in the order raised and are never
 * cleared here.
 */
using System.Collections;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 用于订阅和取消订阅StepStart和StepFinish事件，为系统逻辑信息跟踪。
	/// </summary>
	internal class ContextStep
	{
		public ContextStep()
		{
		
		}
		
		
		private IList priStepStarted = new ArrayList();
		public IList StepStarted
		{
			get{return priStepStarted;}
		}
		
		private IList priStepFinished = new ArrayList();
		public IList StepFinished
		{
			get{return priStepFinished;}
		}
		
		public void OnStepStartup(object sender,StepStartupEventArgs e)
		{
			this.priStepStarted.Add(e);
		}
		public void OnStepFinish(object sender,StepFinishEventArgs e)
		{
			this.priStepFinished.Add(e);
		}
	}
}
