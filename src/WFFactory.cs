/*
 * Maps type names and values to concrete engine objects: step drivers, assignment parsers and
 * routers. Each call returns a new instance chosen by a switch. An input that matches no case
 * falls back to an undefined step driver, an AND assignment parser or a nothing router. Step
 * drivers and routers are built with the model and scheme ids plus an instance or step id;
 * assignment parsers take no arguments.
 */
namespace Raltafen.Quarofen.WF.Engine
{
	internal class WFFactory:WFAbstractFactory
	{
		#region 返回步骤驱动接口

        public override StepsDriver.IStepDriver CreateStep(string stepType, System.Guid modelGuid, System.Guid schemeGuid, int instanceID)
		{
			StepsDriver.EStepType stepArtifact = StepsDriver.EStepType.UNDEFINEDSTEP;
            // The upper-cased name is checked against the enum names before parsing, so an unknown
            // name yields UNDEFINEDSTEP instead of a parse exception; the parse itself ignores
            // case. For example, "oneactionstep" upper-cases to ONEACTIONSTEP, passes the check
            // and returns a OneStepDriver.
            if (new System.Collections.ArrayList(System.Enum.GetNames(typeof(StepsDriver.EStepType))).Contains(stepType.ToUpper()))
			{
				stepArtifact = (StepsDriver.EStepType)System.Enum.Parse(typeof(StepsDriver.EStepType), stepType, true);
			}
			switch(stepArtifact)
			{
				case StepsDriver.EStepType.MULTIACTIONSTEP :
					return new StepsDriver.MultiStepDriver(modelGuid, schemeGuid, instanceID);
				case StepsDriver.EStepType.ONEACTIONSTEP :
					return new StepsDriver.OneStepDriver(modelGuid, schemeGuid, instanceID);
				case StepsDriver.EStepType.INVOKESTEP :
					return new StepsDriver.InvokeStepDriver(modelGuid, schemeGuid, instanceID);
				case StepsDriver.EStepType.AUTOSTEP :
					return new StepsDriver.AutoStepDriver(modelGuid, schemeGuid, instanceID);
				case StepsDriver.EStepType.STARTSTEP :
					return new StepsDriver.StartStepDriver(modelGuid, schemeGuid, instanceID);
				case StepsDriver.EStepType.STOPSTEP :
					return new StepsDriver.StopStepDriver(modelGuid, schemeGuid, instanceID);
                case StepsDriver.EStepType.VOIDSTEP:
                    return new StepsDriver.VoidStepDriver(modelGuid, schemeGuid, instanceID);
                case StepsDriver.EStepType.MATRIXSTEP:
                    return new StepsDriver.MatrixStepDriver(modelGuid, schemeGuid, instanceID);
				// This branch is also taken for UNDEFINEDSTEP itself, so unknown and explicitly
				// undefined types get the same driver.
				default :
					return new StepsDriver.UndefinedStepDriver(modelGuid, schemeGuid, instanceID);
			}
		}
		#endregion

		#region 返回步骤路由规则处理接口

		/// <summary>
		/// 获取查找用户驱动接口对象
		/// </summary>
		/// <param name="ruleType"></param>
		/// <returns></returns>
		public override AssignParser.IAssignParser CreateAssignor(System.Collections.ArrayList ruleType)
		{
			// Recognised rule names are OR-ed onto an empty value (the list holds no base rule);
			// unknown names are skipped silently.
			AssignParser.EAssignType assignArtifact = 0;
			for(int i = 0 ; i < ruleType.Count ; i++)
			{
                // Names are compared in upper case and parsed ignoring case, so
                // "manual_assign_rule" counts as MANUAL_ASSIGN_RULE.
                if (new System.Collections.ArrayList(System.Enum.GetNames(typeof(AssignParser.EAssignType))).Contains(ruleType[i].ToString().ToUpper()))
					assignArtifact |= (AssignParser.EAssignType)System.Enum.Parse(typeof(AssignParser.EAssignType), ruleType[i].ToString(), true);
			}

			// Several names combine into one value, and only a value that equals a case gets that
			// parser; any other combined value, and the value left by an empty list if no case
			// equals it, falls to the AND parser.
			switch (assignArtifact)
			{
				case (AssignParser.EAssignType.TP_ASSIGN_RULE) :
					return new AssignParser.TPAssignParser();
				case (AssignParser.EAssignType.TW_ASSIGN_RULE) :
					return new AssignParser.TWAssignParser();
				case (AssignParser.EAssignType.EM_ASSIGN_RULE) :
					return new AssignParser.EMAssignParser();
				case (AssignParser.EAssignType.AND_ASSIGN_RULE) :
					return new AssignParser.AndAssignParser();
				case (AssignParser.EAssignType.CYCLE_ASSIGN_RULE) :
					return new AssignParser.CycleAssignParser();
				case (AssignParser.EAssignType.EXCLUSIVE_ASSIGN_RULE) :
					return new AssignParser.ExclusiveAssignParser();
				case (AssignParser.EAssignType.MANUAL_ASSIGN_RULE) :
					return new AssignParser.ManualAssignParser();
				case (AssignParser.EAssignType.PRI_ASSIGN_RULE) :
					return new AssignParser.PRIAssignParser();
				case (AssignParser.EAssignType.THRESHOLD_ASSIGN_RULE) :
					return new AssignParser.ThresholdAssignParser();
				case (AssignParser.EAssignType.WORKLOAD_ASSIGN_RULE) :
					return new AssignParser.WorkloadAssignParser();
				default :
					return new AssignParser.AndAssignParser();
			}
		}

		#endregion

		#region 返回步骤路由驱动接口

		/// <summary>
		/// 获取路由驱动接口对象
		/// </summary>
		/// <param name="routerType"></param>
		/// <param name="modelGuid"></param>
		/// <param name="schemeGuid"></param>
		/// <param name="curStepId"></param>
		/// <param name="sideSteps"></param>
		/// <param name="sideConnectorId"></param>
		/// <returns></returns>
		public override RoutinRouter.IRoutinRouter CreateRouter(RoutinRouter.ERouterType routerType, System.Guid modelGuid, System.Guid schemeGuid, int curStepId, System.Collections.IList sideSteps, int sideConnectorId, bool direction)
		{
			// Merge and branch routers also receive the side connector id, while the nothing and
			// simple-connector routers do not; every router gets the direction flag as passed.
			switch(routerType)
			{
				case RoutinRouter.ERouterType.NOTHING :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.NothingRouter(modelGuid, schemeGuid, curStepId, sideSteps, direction);
				case RoutinRouter.ERouterType.SIMPLE_CONNECTOR :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.SimpleConnector(modelGuid, schemeGuid, curStepId, sideSteps, direction);
				case RoutinRouter.ERouterType.AND_MERGE :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.AndMerge(modelGuid, schemeGuid, curStepId, sideSteps, sideConnectorId, direction);
				case RoutinRouter.ERouterType.OR_MERGE :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.OrMerge(modelGuid, schemeGuid, curStepId, sideSteps, sideConnectorId, direction);
				case RoutinRouter.ERouterType.AND_BRANCH :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.AndBranch(modelGuid, schemeGuid, curStepId, sideSteps, sideConnectorId, direction);
				case RoutinRouter.ERouterType.MANUAL_BRANCH :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.ManualBranch(modelGuid, schemeGuid, curStepId, sideSteps, sideConnectorId, direction);
				case RoutinRouter.ERouterType.SCRIPT_BRANCH :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.ScriptBranch(modelGuid, schemeGuid, curStepId, sideSteps, sideConnectorId, direction);
				// Router types not listed get the same NothingRouter as NOTHING, so callers always
				// receive a router.
				default :
					return new Raltafen.Quarofen.WF.Engine.RoutinRouter.NothingRouter(modelGuid, schemeGuid, curStepId, sideSteps, direction);
			}
		}
		#endregion
	}
}
