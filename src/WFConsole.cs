/*
 * Starts workflow instances for one model and scheme pair and answers routing questions about
 * them. The console keeps the model and scheme ids, plus a timer and resource set that internal
 * setters may replace. When only a scheme id is given, the model id is taken from the scheme
 * record. CreateInstance writes the instance record and raises flow startup. It then passes its
 * own subscribers to a StepController, so step and task events reach the same handlers, and starts
 * the root step and its tasks. It sets task states and raises the first-task and task-created
 * events. GetNextSteps tags route results with a branch-type flag, and GetNextUsers gathers
 * candidate handlers for a step inside one database transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.AssignParser;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.RoutinRouter;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
    public class WFConsole
    {
        #region 事件处理成员变量

        //控制台事件
        /// <summary>
        /// 活动（流程）启动后触发。
        /// </summary>
        public event FlowStartupEventHandler FlowStartup;

        /// <summary>
        /// 步骤启动后触发。
        /// </summary>
        public event StepStartupEventHandler StepStartup;

        /// <summary>
        /// 活动第一个节点任务被下发后触发。
        /// </summary>
        internal event FirstTaskAssignedEventHandler FirstTaskAssigned;

        /// <summary>
        /// 任务被创建后触发。
        /// </summary>
        public event TaskCreatedEventHandler TaskCreated;

        /// <summary>
        /// 任务被移除后触发。
        /// </summary>
        public event TaskRemovedEventHandler TaskRemoved;
        #endregion

        #region methods
        
        /// <summary>
        /// 控制台事件触发实现方法
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFlowStartup(FlowStartupEventArgs e)
        {
            // Raising is skipped when nothing is subscribed, because invoking a null delegate
            // throws; the other On methods follow the same pattern.
            if (FlowStartup != null)
            {
                FlowStartup(this, e);
            }
        }

        /// <summary>
        /// 控制台事件触发实现方法
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStepStartup(StepStartupEventArgs e)
        {
            if (StepStartup != null)
            {
                StepStartup(this, e);
            }
        }

        /// <summary>
        /// Unlike the other raisers this one is private and not virtual, and its event is internal,
        /// so only code in the same assembly can subscribe.
        /// </summary>
        private void OnFirstTaskAssigned(FirstTaskAssignedEventArgs e)
        {
            if (FirstTaskAssigned != null)
            {
                FirstTaskAssigned(this, e);
            }
        }

        protected virtual void OnTaskCreated(TaskCreatedEventArgs e)
        {
            if (TaskCreated != null)
            {
                TaskCreated(this, e);
            }
        }

        protected virtual void OnTaskRemoved(TaskEventArgs e)
        {
            if (TaskRemoved != null)
            {
                TaskRemoved(this, e);
            }
        }
        #endregion

        //变量
        private Guid priModelGuid = Guid.Empty;
        /// <summary>
        /// Both ids start as Guid.Empty; the scheme-only constructor leaves the model id empty when
        /// the scheme lookup finds no rows.
        /// </summary>
        private Guid priSchemeGuid = Guid.Empty;
        /// <summary>
        /// Timer and resource start as fresh objects and can be swapped through the internal
        /// setters; CreateInstance uses whichever is current when it runs, and it also hands the
        /// timer to the step controller.
        /// </summary>
        private WFTimer timer = new WFTimer();
        private WFResourceSet resource = new WFResourceSet();

        //显式构造函数，参数为schemeGuid
        //构造函数，根据SchemeGuid获取ModelGuid
        public WFConsole(Guid schemeGuid)
        {
            priSchemeGuid = schemeGuid;
            // Only the first matching scheme row is used. With no rows the model id stays
            // Guid.Empty, so later model lookups run against an empty id.
            IList schemes = ActSchemeBasicBLL.SelectBySchemeGuid(schemeGuid);
            if (schemes.Count > 0)
            {
                ActSchemeBasicInfo scheme = schemes[0] as ActSchemeBasicInfo;
                priModelGuid = scheme.ActivityModelGuid;
            }
        }

        //显式构造函数，参数为modelGuid、schemeGuid
        public WFConsole(Guid modelGuid, Guid schemeGuid)
        {
            // No lookup happens here: the pair is taken exactly as given.
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
        }

        //返回ModelGuid
        public Guid ModelGuid
        {
            get { return priModelGuid; }
        }
        //返回SchemeGuid
        public Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }

        //返回或设置控制台的计时器安装程序对象
        internal WFTimer Timer
        {
            // The property has a setter only, so code in the assembly can inject a timer but not
            // read it back.
            set { timer = value; }
        }

        //返回或设置控制台的计时器安装程序对象
        internal WFResourceSet Resource
        {
            set { resource = value; }
        }
        //控制台创建实例
        public WFInstanceDriver CreateInstance(string initiator, string sourceRefenceID)
        {
            // The root steps are read first. An empty list means the model has no start step.
            List<ActivityModelStepsInfo> root = ActivityModelStepsBLL.SelectByRootStep(priModelGuid, true);

            ActivityScheme activity = new ActivityScheme(priModelGuid, priSchemeGuid);

            //如果没有定义开始节点和结束节点，则直接返回
            if (root.Count == 0)
            {
                // Returning here happens before any record is written or any event is raised.
                return null;
            }

            // Writes the instance record with the current time, the due time the timer computes
            // for the scheme, the initiator, the root step id as text and a trailing 1; the
            // returned id keys every later call.
            int instanceID = ActInstanceBasicBLL.Add(priSchemeGuid, DateTime.Now, timer.GetSchemeDuetime(activity), initiator, root[0].ActivityModelStepId.ToString(), 1);
            FlowStartupEventArgs flowEvent = new FlowStartupEventArgs(priModelGuid, priSchemeGuid, instanceID, initiator);
            // Flow startup is raised before the try block. If a later step fails, subscribers have
            // already been told and the instance record exists, while the method returns null.
            this.OnFlowStartup(flowEvent);
            try
            {
                ArrayList param = new ArrayList();
                // The single actor entry pairs the initiator with the root step id and is passed
                // as the actor list when the root step's tasks are started.
                Hashtable hashActor = new Hashtable();
                hashActor.Add("USER_ID", initiator);
                hashActor.Add("STEP_ID", root[0].ActivityModelStepId.ToString());
                param.Add(hashActor);

                StepController stepController = new StepController(priModelGuid, priSchemeGuid, instanceID);
                // The console's current delegates are copied onto the controller, not linked to
                // it, so handlers subscribed to the console after this point won't hear this
                // controller's events.
                stepController.StepStartup += StepStartup;
                stepController.TaskCreated += TaskCreated;
                stepController.TaskRemoved += TaskRemoved;
                stepController.Timer = timer;
                // The step is started with an empty side-step list, and only the first returned
                // instance step id is used.
                int instanceStepID = stepController.StartupStep(root[0], new ArrayList())[0];//drop down UG_ActrInstanceSteps			
                // Resources are bound to the new instance step, with the caller's source reference
                // id, before its tasks are created.
                this.resource.BindSet(instanceID, instanceStepID, SchemeGuid, root[0], sourceRefenceID);
                // Each task comes back as a Hashtable with USER_ID, TASK_ID, TASK_TYPE and
                // TASK_STAT entries, which the loop below reads.
                ArrayList tasks = (stepController.StartupStepTasks(root[0], instanceStepID, initiator, param, true, "") as ArrayList);//till the end of the steps that had been passed
                int taskId = 0;
                int taskType = 0;
                int taskState = 0;
                // Tasks for the initiator are set to state 1 and, when there is an initiator,
                // every other task to state 2. If several tasks belong to the initiator, the last
                // one's id is reported; if none do, taskId stays 0 in the events below.
                for (int i = 0; i < tasks.Count; i++)
                {
                    // Matching is an exact, case-sensitive string compare. With an empty initiator
                    // no task is moved to state 2, and only tasks whose USER_ID is empty match.
                    if ((tasks[i] as Hashtable)["USER_ID"].ToString().Equals(initiator))
                    {
                        taskId = (int)(tasks[i] as Hashtable)["TASK_ID"];
                        taskType = int.Parse((tasks[i] as Hashtable)["TASK_TYPE"].ToString());
                        taskState = int.Parse((tasks[i] as Hashtable)["TASK_STAT"].ToString());
                        ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(instanceID, instanceStepID, taskId, 1);
                    }
                    else if (initiator.Length != 0)
                    {
                        ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(instanceID, instanceStepID, (int)(tasks[i] as Hashtable)["TASK_ID"], 2);
                    }

                }
                // The first-task event carries the root model step id, the new instance step id
                // and the single taskId chosen above.
                FirstTaskAssignedEventArgs stepClose = new FirstTaskAssignedEventArgs(priModelGuid, priSchemeGuid, instanceID, root[0].ActivityModelStepId, instanceStepID, taskId);
                this.OnFirstTaskAssigned(stepClose);

                // Task-created is raised once for the whole startup, with that same taskId, not
                // once per created task.
                TaskCreatedEventArgs taskCreated = new TaskCreatedEventArgs(this.priModelGuid, this.priSchemeGuid, root[0].ActivityModelStepId, instanceID, instanceStepID, taskId);
                this.OnTaskCreated(taskCreated);

                return new WFInstanceDriver(priModelGuid, priSchemeGuid, instanceID);

            }
            catch (Exception ex)
            {
                // Any failure after the instance record exists goes to the exception handler and
                // becomes a null return, the same value as the no-root case.
                WFExceptionHandler.Catch(ex);
                return null;
            }
        }

        //返回下一步与人列表
        public IList GetNextSteps(int curStepID, string curUserID, string formXML)
        {
            ArrayList defaultUsers = new ArrayList();
            ArrayList stepsList = new ArrayList();
            string stepType = "0";

            RouteController route = new RouteController(this.priModelGuid, this.priSchemeGuid);
            // Candidate steps come from the route controller, called with an empty side-step list,
            // the form XML and a true flag.
            IList steps = route.GetStartupSteps(curStepID, new ArrayList(), formXML, true);

            Hashtable shape = route.GetNextShape(curStepID);
            // Every returned step gets the same flag: "1" when the shape after the current step is
            // a manual branch, otherwise "0". For example, two candidates after a manual branch
            // give two entries, both marked "1".
            if ((ERouterType)shape["TYPE"] == ERouterType.MANUAL_BRANCH)
            {
                stepType = "1";
            }
            for (int i = 0; i < steps.Count; i++)
            {
                Hashtable stepData = new Hashtable();
                stepData.Add("STEP_TYPE", stepType);
                stepData.Add("STEP_DATA", steps[i]);
                stepsList.Add(stepData);
            }
            return stepsList;
        }

        /// <summary>
        /// Works like the overload above, but also returns the next-shape Hashtable through shape,
        /// replacing whatever the caller passed in.
        /// </summary>
        public IList GetNextSteps(int curStepID, string curUserID, string formXML, ref Hashtable shape)
        {
            ArrayList defaultUsers = new ArrayList();
            ArrayList stepsList = new ArrayList();
            string stepType = "0";

            RouteController route = new RouteController(this.priModelGuid, this.priSchemeGuid);
            IList steps = route.GetStartupSteps(curStepID, new ArrayList(), formXML, true);

            shape = route.GetNextShape(curStepID);
            if ((ERouterType)shape["TYPE"] == ERouterType.MANUAL_BRANCH)
            {
                stepType = "1";
            }
            for (int i = 0; i < steps.Count; i++)
            {
                Hashtable stepData = new Hashtable();
                stepData.Add("STEP_TYPE", stepType);
                stepData.Add("STEP_DATA", steps[i]);
                stepsList.Add(stepData);
            }
            return stepsList;
        }

        //静态方法
        /// <summary>
        /// 取出所有可用的流程模型的入口
        /// </summary>
        /// <param name="actorId"></param>
        /// <returns></returns>
        public static List<FirstStepActSchemeBasicInfo> GetEntries(String actorId)
        {
            // Static, so it needs no model or scheme; the lookup is keyed only by the actor id.
            return ActSchemeBasicBLL.SelectByAcceptor(actorId);
        }

        //返回开始节点
        public ActivityModelStepsInfo GetRoot()
        {
            // The first root step is indexed directly, so a model with no root step throws here,
            // whereas CreateInstance returns null in that case.
            return ActivityModelStepsBLL.SelectByRootStep(priModelGuid, true)[0];
        }


        public Hashtable GetNextUsers(int modelStepID, String formXml)
        {
            // One transaction covers all reads; an error is reported, rolls it back and makes the
            // method return null.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                //取出出棍步骤的数据
                ArrayList valueList = ActSchemeStepTransactor.SelectList(priSchemeGuid, modelStepID, trans);
                //遍历所有的出口，并取出符合条件的出口步骤的数据(getList)
                ArrayList rules = ActSchemeRuleAssign.SelectList(priSchemeGuid, modelStepID, trans);
                //遍历出口,除去不符合条件的步骤数据
                for (int i = 0; i < rules.Count; i++)
                {
                    ActSchemeRuleAssign rule = rules[i] as ActSchemeRuleAssign;
                    //如果是由脚本的用户赋值,判定符合条件的下级步骤。
                    if ("USER_DEFINE_RULE".Equals(rule.AssignRuleType))
                    {
                        Raltafen.Quarofen.ScriptEngine.cScriptHost host = new Raltafen.Quarofen.ScriptEngine.cScriptHost();
                        host.ExtFormXML = formXml;
                        Raltafen.Quarofen.ScriptEngine.struHostReturn value = host.RuleScriptRun(rule.RuleExp);

                        if ("string".Equals(value.RtnType) && value.RtnValue != null)
                        {
                            String users = (String)value.RtnValue;
                            // The script result is split on '|' and each id adds that user's
                            // transactor rows for this step; for example "u1|u2" gives u1's rows
                            // followed by u2's.
                            String[] userArray = users.Split('|');
                            valueList = new ArrayList();
                            for (int j = 0; j < userArray.Length; j++)
                            {
                                valueList.AddRange(ActSchemeStepTransactor.SelectListByUserId(priSchemeGuid, modelStepID, userArray[j], trans));
                            }
                        }
                    }
                }

                AssignController assignor = new AssignController();
                ArrayList handleRuleType = assignor.GetAssignRuleType(priSchemeGuid, modelStepID);
                Hashtable nextSteps = new Hashtable();
                // The step's rule types decide only the flag: "1" if they include
                // MANUAL_ASSIGN_RULE, otherwise "0". The user list is the same either way.
                if (handleRuleType.Contains("MANUAL_ASSIGN_RULE"))
                {
                    nextSteps.Add("USERS_TYPE", "1");
                    nextSteps.Add("USERS_DATA", valueList);
                }
                else
                {
                    nextSteps.Add("USERS_TYPE", "0");
                    nextSteps.Add("USERS_DATA", valueList);
                }
                return nextSteps;
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                cSqlHelper.RollbackTrans(trans);
                return null;
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
        }
    }
}
