using System;
using System.Collections;

using Raltafen.Quarofen.WF.Engine.StepsDriver;
using Raltafen.Quarofen.WF.Engine.RoutinRouter;
using Raltafen.Quarofen.WF.Engine.AssignParser;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 抽象工厂类
	/// </summary>
	internal abstract class WFAbstractFactory
    {
		/// <summary>
		/// 创建步骤
		/// </summary>
		/// <param name="stepType">步骤类型</param>
		/// <param name="modelGuid">模型Guid</param>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="instanceID">实例Id</param>
		/// <returns>步骤驱动器接口</returns>
		public abstract IStepDriver CreateStep(string stepType, Guid modelGuid,Guid schemeGuid, int instanceID);

		/// <summary>
		/// 创建任务分配接口器
		/// </summary>
		/// <param name="ruleType">办理人规则类型</param>
		/// <returns>办理人接口</returns>
		public abstract IAssignParser CreateAssignor(ArrayList ruleType);

		/// <summary>
		/// 创建路由接口器
		/// </summary>
		/// <param name="routerType">路由类型</param>
		/// <param name="modelGuid">模型Guid</param>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="curStepId">当前步骤Id</param>
		/// <param name="sideSteps">侧边步骤</param>
		/// <param name="sideConnectorId">侧边步骤连接线</param>
		/// <param name="direction">方向</param>
		/// <returns>路由器 接口</returns>
		public abstract IRoutinRouter CreateRouter(
			ERouterType routerType,
			Guid modelGuid,
			Guid schemeGuid,
			int curStepId,
            IList sideSteps,              
            int sideConnectorId,              
            bool direction);
    }
}
