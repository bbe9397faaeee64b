/*
 * Exposes the workflow engine through one host object. Each public method builds a short-lived
 * WFInstanceDriver (located by instance ID, sometimes with scheme or model and scheme GUIDs) or a
 * WFConsole (located by scheme), hooks the host's delegate fields onto it, injects the Timer and
 * Resource properties, and then hands the work over. Most instance operations first call MoveTo
 * with a task batch ID and act on the element it yields, doing nothing when MoveTo returns false.
 * Nearly every method catches all exceptions, passes them to WFExceptionHandler.Catch and returns
 * an empty, zero or null result instead of failing. The constructor is protected, so a derived
 * class adds behaviour by overriding the virtual On* handlers, subscribing through the protected
 * events, or overriding Timer and Resource; a few methods query or insert rows directly through
 * the SQL helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.DAL;
using System.Data;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// <strong>WFHost类</strong>, 外部调用的入口
    /// </summary>
    public class WFHost
    {
        #region 成员变量

        //弹出首次办理任务上下文
        FirstTaskAssignedEventArgs priContext = null;
        //引擎对外事件
        FlowStartupEventHandler flowStartupHandler;
        /// <summary>
        /// Every delegate field in this group is seeded by the constructor with the matching
        /// virtual On* method and grows or shrinks through the protected event accessors further
        /// down; EventBinding passes each field's value at that moment to a newly built driver or
        /// console.
        /// </summary>
        FlowFinishEventHandler flowFinishHandler;
        FlowHaltEventHandler flowHaltHandler;
        FlowBlockEventHandler flowBlockHandler;
        FlowResumeEventHandler flowResumeHandler;
        StepStartupEventHandler stepStartupHandler;
        StepFinishEventHandler stepFinishHandler;
        SubflowFinishEventHandler subflowFinishHandler;
        SubflowStartupEventHandler subflowStartupHandler;
        SubflowCallEventHandler subflowCallHandler;
        SubflowCallbackEventHandler subflowCallbackHandler;
        /// <summary>
        /// Task created and task removed are the only task events that are also bound on WFConsole
        /// objects; the remaining task fields are attached only to instance drivers.
        /// </summary>
        TaskCreatedEventHandler taskCreatedHandler;
        TaskRemovedEventHandler taskRemovedHandler;
        /// <summary>
        /// Activated, pending, executed and changed task notifications reach the host only through
        /// drivers bound by the WFInstanceDriver overload of EventBinding.
        /// </summary>
        TaskActivatedEventHandler taskActivatedHandler;
        TaskPendingEventHandler taskPendingHandler;
        TaskExecutedEventHandler taskExecutedHandler;
        TaskChangedEventHandler taskChangedHandler;

        //定时服务对象
        WFTimer timer = new WFTimer();
        //内置的流程资源集（所有项均为默认）
        WFResourceSet resource = new WFResourceSet();

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        protected WFHost()
        {
            //注册流程事件的响应函数
            flowStartupHandler   += new FlowStartupEventHandler(OnFlowStartup);
            // A delegate made from a virtual method on this instance dispatches to the most
            // derived override, so a subclass gets its handler wired just by overriding, even
            // though this registration runs inside the base constructor.
            flowFinishHandler    += new FlowFinishEventHandler(OnFlowFinish);
            flowHaltHandler      += new FlowHaltEventHandler(OnFlowHalt);
            flowBlockHandler     += new FlowBlockEventHandler(OnFlowBlock);
            flowResumeHandler    += new FlowResumeEventHandler(OnFlowResume);
            stepStartupHandler   += new StepStartupEventHandler(OnStepStartup);
            stepFinishHandler    += new StepFinishEventHandler(OnStepFinish);
            subflowStartupHandler += new SubflowStartupEventHandler(OnSubflowStartup);
            subflowFinishHandler += new SubflowFinishEventHandler(OnSubflowFinish);
            subflowCallHandler   += new SubflowCallEventHandler(OnSubflowCall);
            subflowCallbackHandler += new SubflowCallbackEventHandler(OnSubflowCallback);
            taskCreatedHandler   += new TaskCreatedEventHandler(OnTaskCreated);
            taskRemovedHandler   += new TaskRemovedEventHandler(OnTaskRemoved);
            taskActivatedHandler += new TaskActivatedEventHandler(OnTaskActivated);
            taskPendingHandler   += new TaskPendingEventHandler(OnTaskPending);
            taskExecutedHandler  += new TaskExecutedEventHandler(OnTaskExecuted);          
            // After the constructor each field holds exactly one handler, so a driver bound before
            // any subscription calls only the virtual On* methods.
            taskChangedHandler   += new TaskChangedEventHandler(OnTaskChanged);
        }
        #endregion

        #region 对内部对象的事件进行捆绑
        /// <summary>
        /// 对内部对象的事件进行捆绑
        /// </summary>
        /// <param name="drvInstance">流程实例对象</param>
        private void EventBinding(ref WFInstanceDriver drvInstance)
        {
            //捆绑流程的事件
            drvInstance.FlowStartup += flowStartupHandler;
            // Each += copies the field's current delegate into the driver's event; delegates are
            // immutable, so handlers added to the host later never reach a driver that was already
            // bound, and this is why every public method binds a freshly built driver on each
            // call.
            drvInstance.FlowFinish  += flowFinishHandler;
            drvInstance.FlowHalt    += flowHaltHandler;
            drvInstance.FlowBlock   += flowBlockHandler;
            drvInstance.FlowResume  += flowResumeHandler;
            drvInstance.StepFinish  += stepFinishHandler;
            drvInstance.StepStartup += stepStartupHandler;
            // The subflow call, callback, finish and startup fields are bound here and are absent
            // from the console overload below.
            drvInstance.SubflowCall += subflowCallHandler;
            drvInstance.SubflowCallback += subflowCallbackHandler;
            drvInstance.SubflowFinish += subflowFinishHandler;
            drvInstance.SubflowStartup += subflowStartupHandler;
            drvInstance.TaskCreated += taskCreatedHandler;
            drvInstance.TaskActivated += taskActivatedHandler;
            drvInstance.TaskPending += taskPendingHandler;
            drvInstance.TaskExecuted += taskExecutedHandler;
            drvInstance.TaskRemoved += taskRemovedHandler;   
            drvInstance.TaskChanged += taskChangedHandler;
        }

        /// <summary>
        /// 对内部对象的事件进行捆绑
        /// </summary>
        /// <param name="wfConsole">流程控制器对象</param>
        private void EventBinding(ref WFConsole wfConsole)
        {
            //捆绑流程的事件
            wfConsole.FlowStartup += flowStartupHandler;
            // A console gets only these four bindings: flow startup, step startup, task created
            // and task removed; the other host fields are not attached to console objects.
            wfConsole.StepStartup += stepStartupHandler;
            wfConsole.TaskCreated += taskCreatedHandler;
            wfConsole.TaskRemoved += taskRemovedHandler;
        }
        #endregion
          
        #region 属性
        /// <summary>
        /// 定时服务对象
        /// </summary>
        protected virtual WFTimer Timer
        {
            // Returns the timer created with this host; a derived class can override the property,
            // and every driver and console built by the public methods is given whatever this
            // getter returns at the moment of the call.
            get { return this.timer; }
        }

        /// <summary>
        /// 外部的流程资源集
        /// </summary>
        protected virtual WFResourceSet Resource
        {
            // Read anew for each injection, so an override may hand out a different resource set
            // per call; without an override all calls share the one set created with the host.
            get { return this.resource; }
        }
        #endregion

        /// <summary>
        /// 是否允许继续当前工作流（接口）
        /// 作用：用于当某个环节发生意外，导致流程不能自动流转下去，必须重新指定办理人，才可继续的情况
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="curStepID">当前环节的唯一标识</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="curUserID">当前用户ID</param>
        /// <returns>true:允许指定、 false:不允许指定</returns>
        public bool IsNextEnable(Guid modelGuid, Guid schemeGuid, int curStepID, int instanceID, int taskBatchID, string curUserID)
        {
            // Opens the instance by model, scheme and instance ID, positions it on the task batch
            // and asks the current element whether curUserID may continue; false comes back both
            // when MoveTo fails and when an exception is caught, so false alone does not say which
            // happened.
            try
            {
                //创建流程实例对象
                WFInstanceDriver    drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);

                //注入资源包
                drvInstance.Timer    = this.Timer;
                // Binding and injection precede MoveTo so that any event the driver raises from
                // here on reaches the host's handlers, and the driver already holds the host's
                // timer and resource set when it starts work.
                drvInstance.Resource = this.Resource;

                // MoveTo reports whether the task batch could be located in this instance; when it
                // returns false no element is fetched and control falls through to the final
                // return false.
                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //判断是否允许继续
                    return elem.IsNextEnable(curUserID);
                }
            }
            catch (Exception e)
            {
                // The exception is passed to the shared handler and swallowed; execution continues
                // to the return below.
                WFExceptionHandler.Catch(e);
            }
            return false;
        }

        /// <summary>
        /// 获得后续环节集（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="curStepID">当前环节的唯一标识</param>
        /// <param name="curUserID">当前环节办理人的用户唯一标识</param>
        /// <param name="formXML">当前环节需要填写的XML格式的业务表单</param>
        /// <returns>后续环节列表</returns>
        public IList GetNextSteps(Guid modelGuid, Guid schemeGuid, int curStepID, string curUserID, string formXML)
        {
            // Works on the scheme definition, not on a running instance: a console built from the
            // model and scheme GUIDs computes which steps follow curStepID for this user and form
            // XML.
            try
            {
                // A new console per call means nothing carries over between calls except the timer
                // and resource set injected below.
                WFConsole wfConsole = new WFConsole(modelGuid, schemeGuid);
                // Events raised by the console during this lookup go to the four handlers bound by
                // the console overload of EventBinding.
                EventBinding(ref wfConsole);
                wfConsole.Timer     = this.Timer;
                wfConsole.Resource  = this.Resource;
                return wfConsole.GetNextSteps(curStepID, curUserID, formXML);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // On failure an empty ArrayList is returned rather than null, so callers can
                // iterate without a null check but cannot tell an error from a step with no
                // successors.
                return new ArrayList();
            }
        }

        /// <summary>
        /// 获得后续环节集（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="curStepID">当前环节的唯一标识</param>
        /// <param name="curUserID">当前环节办理人的用户唯一标识</param>
        /// <param name="formXML">当前环节需要填写的XML格式的业务表单</param>
        /// <param name="shape">shape数据包</param>
        /// <returns>后续环节列表</returns>
        public IList GetNextSteps(Guid modelGuid, Guid schemeGuid, int curStepID, string curUserID, string formXML, ref Hashtable shape)
        {
            // Same sequence as the overload above, with the shape table passed by reference so the
            // console can fill it or replace it for the caller.
            try
            {
                WFConsole wfConsole = new WFConsole(modelGuid, schemeGuid);
                EventBinding(ref wfConsole);
                wfConsole.Timer     = this.Timer;
                wfConsole.Resource  = this.Resource;
                return wfConsole.GetNextSteps(curStepID, curUserID, formXML, ref shape);
            }
            catch (Exception e)
            {
                // After a caught exception shape keeps whatever the console had done to it before
                // failing, and an empty list is returned.
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }

        /// <summary>
        /// 获得下一步可直接选择的办理人
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="modelStepID">环节的唯一标识（在基础建模中的唯一标识）</param>
        /// <param name="formXml">当前环节需要填写的XML格式的业务表单</param>
        /// <returns></returns>
        public Hashtable GetNextUsers(Guid modelGuid, Guid schemeGuid, int modelStepID, string formXml)
        {
            // Asks a console which users can be picked directly for the given model step,
            // evaluated against the form XML; no running instance is involved.
            try
            {
                WFConsole wfConsole = new WFConsole(modelGuid, schemeGuid);
                EventBinding(ref wfConsole);
                wfConsole.Timer    = this.Timer;
                wfConsole.Resource = this.Resource;
                return wfConsole.GetNextUsers(modelStepID, formXml);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // An empty Hashtable stands both for no selectable users and for a caught
                // exception.
                return new Hashtable();
            }
        }

        /// <summary>
        /// 流程提交（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="curStepID">当前环节的唯一标识</param>
        /// <param name="appointStepID">指定转入环节的唯一标识列表</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskID"></param>
        /// <param name="curUserID">当前环节办理人的用户唯一标识</param>
        /// <param name="sourceRefenceID"></param>
        /// <param name="appointUserID"></param>
        /// <param name="auditInfo"></param>
        /// <param name="formXML">当前环节需要填写的XML格式的业务表单</param>
        public void Submit(Guid modelGuid, Guid schemeGuid, int curStepID, ArrayList appointStepID, int instanceID, int taskBatchID, int taskID, string curUserID, string sourceRefenceID, ArrayList appointUserID, Hashtable auditInfo, string formXML)
        {
            // Opens the instance from model, scheme and instance ID, moves to the task batch, then
            // lets the current element submit the task toward the chosen steps and users; if
            // MoveTo returns false nothing is submitted and the caller receives no indication.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //模型节点的提交
                    elem.Submit(appointStepID, taskID, curUserID, sourceRefenceID, appointUserID, formXML);
                }
            }
            catch (Exception e)
            {
                // Failures during submission are only reported to WFExceptionHandler; the void
                // return gives the caller no signal either way.
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 提交任务
        /// </summary>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskID">任务的唯一标识</param>
        /// <param name="appointStepID">指定转入环节的唯一标识列表</param>
        /// <param name="appointUserID">通用节点指定办理人</param>
        /// <param name="curUserID">当前环节办理人的用户唯一标识</param>
        /// <param name="srid">操作指定序列标识id</param>
        /// <param name="formXml">当前环节需要填写的XML格式的业务表单</param>
        public void Submit(int instanceID, int taskBatchID, int taskID, ArrayList appointStepID, ArrayList appointUserID, string curUserID, string srid, string formXml)
        {
            // Variant that locates the instance by its ID alone, without model or scheme GUIDs,
            // and passes srid in the argument position that the other overload fills with
            // sourceRefenceID.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                // The batch lookup here works on a driver opened from the instance ID only.
                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //模型节点的提交
                    elem.Submit(appointStepID, taskID, curUserID, srid, appointUserID, formXml);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 创建流程实例（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="initiator">流程实例发起人的用户ID</param>
        /// <param name="sourceRefenceId">流程实例发起时的原始单据号（例如：请示单号）</param>
        /// <returns>流程实例启动时所创建的第一个任务的任务信息集合</returns>
        public Hashtable CreateInstance(Guid modelGuid, Guid schemeGuid, string initiator, string sourceRefenceId)
        {
            // The result table starts empty and stays empty unless a first-task context is
            // captured, so callers should check for the keys before reading them.
            Hashtable res = new Hashtable();
            try
            {
                WFConsole console = new WFConsole(modelGuid, schemeGuid);
                // A separate host object collects the FirstTaskAssigned arguments; being created
                // per call, it keeps a context captured by an earlier call out of this result. The
                // protected constructor is reachable here because this code is inside WFHost.
                WFHost host = new WFHost();
                // OnFirstTaskAssigned is private, so subscribing it from inside the class is how a
                // host receives this event; the handler only stores the arguments in the helper
                // host's priContext.
                console.FirstTaskAssigned += new FirstTaskAssignedEventHandler(host.OnFirstTaskAssigned);
                // The console's four bindings point at this host's handlers, not the helper's, so
                // a derived class's overrides still hear flow startup, step startup and task
                // events raised while the instance is created.
                EventBinding(ref console);
                console.Timer = this.Timer;
                console.Resource = this.Resource;
                // Any FirstTaskAssigned raised during this call fills host.priContext before the
                // call returns, which is why the context is read only afterwards.
                WFInstanceDriver inst = console.CreateInstance(initiator, sourceRefenceId);
                // The returned driver receives the same bindings, timer and resource set as
                // drivers built in the other methods.
                EventBinding(ref inst);
                inst.Timer = this.Timer;
                inst.Resource = this.Resource;
                // A null context means no FirstTaskAssigned was raised during creation; the table
                // is then returned empty.
                if (host.priContext != null)
                {
                    // Callers read these upper-case keys back by name; for example, a first task
                    // in batch 12 with task ID 34 yields TASK_BATCH_ID = 12 and TASK_ID = 34.
                    res.Add("MODEL_GUID",host.priContext.ModelGuid);
                    res.Add("SCHEME_GUID", host.priContext.SchemeGuid);
                    res.Add("STEP_ID", host.priContext.ModelStepId);
                    res.Add("INSTANCE_ID", host.priContext.InstanceID);
                    res.Add("TASK_BATCH_ID", host.priContext.TaskBatchID);
                    res.Add("TASK_ID", host.priContext.TaskID);
                    // CUR_USER_ID is taken from the initiator argument, not from the event
                    // arguments.
                    res.Add("CUR_USER_ID", initiator);
                }
            }
            catch (Exception e)
            {
                // After a caught exception the table built so far is still returned, which is
                // empty when the failure came before the first Add.
                WFExceptionHandler.Catch(e);
            }
            return res;
        }

        /// <summary>
        /// 创建流程实例（接口）
        /// </summary>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="initiator">流程实例发起人的用户ID</param>
        /// <param name="sourceRefenceId">流程实例发起时的原始单据号（例如：请示单号）</param>
        /// <returns>流程实例启动时所创建的第一个任务的任务信息集合</returns>
        public Hashtable CreateInstance(Guid schemeGuid, string initiator, string sourceRefenceId)
        {
            // Overload that builds the console from the scheme GUID alone; from there the helper
            // host, bindings, keys and failure behaviour match the overload above.
            Hashtable res = new Hashtable();
            try
            {
                WFConsole console = new WFConsole(schemeGuid);
                // Again a fresh helper host, so repeated or concurrent calls each read only their
                // own captured context.
                WFHost host = new WFHost();
                console.FirstTaskAssigned += new FirstTaskAssignedEventHandler(host.OnFirstTaskAssigned);
                EventBinding(ref console);
                console.Timer = this.Timer;
                console.Resource = this.Resource;
                WFInstanceDriver inst = console.CreateInstance(initiator, sourceRefenceId);
                EventBinding(ref inst);
                inst.Timer = this.Timer;
                inst.Resource = this.Resource;
                if (host.priContext != null)
                {
                    res.Add("MODEL_GUID", host.priContext.ModelGuid);
                    res.Add("SCHEME_GUID", host.priContext.SchemeGuid);
                    res.Add("STEP_ID", host.priContext.ModelStepId);
                    res.Add("INSTANCE_ID", host.priContext.InstanceID);
                    res.Add("TASK_BATCH_ID", host.priContext.TaskBatchID);
                    res.Add("TASK_ID", host.priContext.TaskID);
                    res.Add("CUR_USER_ID", initiator);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
            return res;
        }

        /// <summary>
        /// 获得下一环节的分指向
        /// </summary>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="curStepID">当前环节的唯一标识</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="curUserID">当前环节办理人的用户唯一标识</param>
        /// <returns>当前任务返回的分指向标识</returns>
        public int GetDirection(Guid schemeGuid, int curStepID, int instanceID, int taskBatchID, string curUserID)
        {
            // Opens the instance by scheme GUID and instance ID, moves to the task batch and asks
            // the current element for the branch direction that applies to curUserID.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                
                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //获得分指向
                    return elem.GetDirection(curUserID);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
            // 0 is returned when MoveTo fails or an exception is caught, so a caller cannot tell
            // those cases from an element that itself answers 0.
            return 0;      
        }

        /// <summary>
        /// 获得回退环节集（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="modelStepID">回退到的环节的唯一标识</param>
        /// <returns>后续环节的任务集</returns>
        public ArrayList GetRollSteps(Guid modelGuid, Guid schemeGuid, int instanceID, int modelStepID)
        {
            // Rollback candidates are read from the instance for the given model step; unlike most
            // instance operations there is no MoveTo, so no task batch is needed.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                
                //获得回退环节集合
                return drvInstance.GetRollSteps(modelStepID);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // The empty list doubles as the error result.
                return new ArrayList();
            }
        }

        /// <summary>
        /// 录入表单(入口流程) (接口)
        /// </summary>
        /// <param name="actorId">发起人ID</param>
        /// <returns></returns>
        public List<FirstStepActSchemeBasicInfo> GetEntries(string actorId)
        {
            // Static console call listing the entry schemes the actor can start; no console
            // object, bindings or injection are involved.
            try
            {
                return WFConsole.GetEntries(actorId);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // Errors give an empty generic list rather than null.
                return new List<FirstStepActSchemeBasicInfo>();
            }
        }

        /// <summary>
        /// 得到入口流程的初始化步骤
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <returns></returns>
        public ActivityModelStepsInfo GetRoot(Guid modelGuid, Guid schemeGuid)
        {
            // Builds a console and injects Timer and Resource but binds no events, so no host
            // handler runs while the root step is looked up.
            try
            {
                WFConsole wfConsole = new WFConsole(modelGuid, schemeGuid);
                wfConsole.Timer = this.Timer;
                wfConsole.Resource = this.Resource;
                return wfConsole.GetRoot();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // Unlike the list-returning methods this one gives null on failure, so callers
                // must null-check the result.
                return null;
            }
        }

        /// <summary>
        /// 取得可用的指定办理人类型（接口）
        /// </summary>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="stepId">需要指定办理人的环节的唯一标识</param>
        /// <returns>可用的指定办理人类型列表</returns>
        public ArrayList GetAssignRules(Guid schemeGuid, int stepId)
        {
            // There is no try/catch here, so unlike all the other public methods any exception
            // from AssignController reaches the caller.
            AssignController assign = new AssignController(); //分配器
            return assign.GetAssignRuleType(schemeGuid, stepId);
        }

        /// <summary>
        /// 回退至指定的已办理环节（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="modelStepID">环节的唯一标识（在基础建模中的唯一标识）</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskID">任务的唯一标识</param>
        /// <param name="appointStepID">回退的环节唯一标识ID列表</param>
        /// <param name="sourceRefenceID">业务的唯一标识（例如：客户编号）</param>
        /// <param name="curUserID">当前用户的ID</param>
        public void RollBack(Guid modelGuid, Guid schemeGuid, int modelStepID, int instanceID, int taskBatchID, int taskID, ArrayList appointStepID, string sourceRefenceID, string curUserID)
        {
            // Moves the instance to the current task batch and has its element roll the task back
            // to the listed steps; if MoveTo returns false the rollback is skipped without notice.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //模型节点的回退
                    elem.RollBack(taskID, appointStepID, sourceRefenceID, curUserID);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 流程撤回至存在撤回权限的环节(接口)
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="modelStepID">环节的唯一标识（在基础建模中的唯一标识）</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskID">任务的唯一标识</param>
        /// <param name="sourceRefenceID">业务的唯一标识（例如：客户编号）</param>
        /// <param name="curUserID">当前用户的ID</param>
        public void Retreat(Guid modelGuid, Guid schemeGuid, int modelStepID, int instanceID, int taskBatchID, int taskID, string sourceRefenceID, string curUserID)
        {
            // Withdraws the task through the element found at the task batch; the open, bind,
            // inject, MoveTo, act sequence mirrors RollBack, with no list of target steps passed.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //模型节点的撤回
                    elem.Retreat(taskID, sourceRefenceID, curUserID);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 阻办（接口）
        /// </summary>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <param name="modelStepID">环节的唯一标识（在基础建模中的唯一标识）</param>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskID">任务的唯一标识</param>
        public void HoldTask(Guid schemeGuid, int modelStepID, int instanceID, int taskBatchID, int taskID)
        {
            // Opens the instance by scheme GUID and instance ID and puts the task on hold through
            // the element at the task batch.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(schemeGuid, instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                
                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //阻办任务
                    elem.HoldTask(taskID);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }
                
        /// <summary>
        /// 释放（接口）
        /// </summary>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">释放的任务批次的唯一标识</param>
        public void Release(int instanceID, int taskBatchID)
        {
            // Works from the instance ID alone; the element at the task batch performs the release
            // with no further arguments.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //释放
                    elem.Release();
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 获得首环节录入表单的ID
        /// </summary>
        /// <param name="schemeGuid">流程方案的唯一标识</param>
        /// <returns>首环节录入表单的ID</returns>
        public string GetFirstStepFormID(Guid schemeGuid)
        {
            // Two transactions are opened up front, one on the scheme data source and one on the
            // model data source, and the three selects below run inside them.
            IDbTransaction DSScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            IDbTransaction DSModel = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            try
            {
                //获得基础方案.
                ArrayList basics = ActSchemeBasic.SelectList(schemeGuid, DSScheme);
                // Exactly one basic scheme row is required; zero or several rows give an empty
                // string. For example, a scheme GUID matching two rows returns "" without reading
                // the model.
                if (basics.Count == 1)
                {
                    //基础建模的唯一标识
                    Guid modelGuid = (basics[0] as ActSchemeBasic).ActivityModelGuid;
                    //获得第一节点
                    ArrayList firsts = cActivityModelSteps.SelectListFirst(modelGuid, DSModel);
                    // When the model has several first steps, only the first row returned is used.
                    if (firsts.Count > 0)
                    {
                        // The first step's ActivityModelStepId is the key that links the model
                        // step to its scheme step rows.
                        int modelStepID = (firsts[0] as cActivityModelSteps).ActivityModelStepId;
                        //获得方案环节
                        ArrayList schemes = ActSchemeStep.SelectList(schemeGuid, modelStepID, DSScheme);
                        // Among the scheme step rows for that step, the first one's TaskFormID is
                        // returned.
                        if (schemes.Count > 0)
                        {
                            return (schemes[0] as ActSchemeStep).TaskFormID;
                        }
                    }
                }
                // The empty string covers every case in which a lookup found nothing.
                return "";
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // The same empty string is returned on failure, so "" does not separate a missing
                // form from an error.
                return "";
            }
            finally
            {
                // Both commits run on every path, including after an exception; finally runs after
                // the return value is computed, so the result stands unless a commit throws, and
                // such an exception escapes to the caller because the catch above does not cover
                // finally.
                cSqlHelper.CommitTrans(DSScheme);
                cSqlHelper.CommitTrans(DSModel);
            }
        }

        /// <summary>
        /// 判断下一个步骤是否是"结束步骤"（接口）
        /// </summary>
        /// <param name="modelGuid">基础建模的唯一标识</param>
        /// <param name="modelStepID">环节的唯一标识</param>
        /// <returns></returns>
        public bool IsNextStop(Guid modelGuid, int modelStepID)
        {
            // Answers whether modelStepID links directly to the model's stop step: it first finds
            // the step whose ActionName is StopStep, then looks for a relation row from
            // modelStepID to that step.
            try
            {
                ISelectDataSourceFace selectSql = new SelectSQL();

                #region 获取“停止”环节的唯一标识
                selectSql.SelectFromTable("ActivityModelSteps");
                selectSql.DataBaseAlias = DataSource.DS_MODEL;
                selectSql.AddWhere("ActivityModelGuid", modelGuid);
                // The literal "StopStep" must match the ActionName stored for stop steps in
                // ActivityModelSteps.
                selectSql.AddWhere("ActionName", "StopStep");
                #endregion

                DataSet dsNext = selectSql.ExecuteDataSet();
                // A model with no stop step gives false; if it has several, only the first row
                // returned is checked.
                if (dsNext.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = dsNext.Tables[0].Rows[0];
                    // Converter turns the column value into the step ID used as ChildStepId in the
                    // second query.
                    int nextModelStepID = Converter.ToInt32(dr["ActivityModelStepId"]);
                    ISelectDataSourceFace selectSql1 = new SelectSQL();

                    #region  获取结构信息,获取通过该结束步骤的条件
                    selectSql1.SelectFromTable("ActivityModelStepRel");
                    selectSql1.DataBaseAlias = DataSource.DS_MODEL;
                    selectSql1.AddWhere("ActivityModelGuid", modelGuid);
                    selectSql1.AddWhere("ParentStepId", modelStepID);
                    // ParentStepId is the step asked about and ChildStepId the stop step, so only
                    // a direct edge counts; with edges 3→5 and 5→9 where 9 is the stop step, step
                    // 5 gives true and step 3 gives false.
                    selectSql1.AddWhere("ChildStepId", nextModelStepID);
                    #endregion

                    DataSet dsRel = selectSql1.ExecuteDataSet();
                    if (dsRel.Tables[0].Rows.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // A query failure is reported and read as false, the same answer as a step not
                // followed by the stop step.
                return false;
            }
        }

        /// <summary>
        /// 调用流程,返回指定的流程实例id
        /// </summary>
        /// <param name="schemeGuid"></param>
        /// <param name="sourceRefenceID"></param>
        /// <returns></returns>
        public int InvokeWorkflow(Guid schemeGuid, string sourceRefenceID)
        {
            // Starts a new instance of the scheme with an empty initiator and returns its instance
            // ID, or 0 after a caught exception.
            try
            {
                WFConsole wfConsole = new WFConsole(schemeGuid);
                EventBinding(ref wfConsole);
                wfConsole.Timer = Timer;
                wfConsole.Resource = Resource;
                // No FirstTaskAssigned listener is attached here, so only the instance ID is
                // reported back.
                WFInstanceDriver inst = wfConsole.CreateInstance("", sourceRefenceID);
                // The returned driver is used only to read InstanceID; it is neither bound nor
                // injected because nothing else is done with it.
                return inst.InstanceID;
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return 0;
            }
        }

        /// <summary>
        /// 撤销之前环节的办理（接口）
        /// </summary>
        /// <param name="modelGuid"></param>
        /// <param name="schemeGuid"></param>
        /// <param name="curStepId"></param>
        /// <param name="instanceId"></param>
        /// <param name="curTaskBatchId"></param>
        /// <param name="curTaskId"></param>
        /// <param name="revokeStepId"></param>
        public void Revoke(Guid modelGuid, Guid schemeGuid, int curStepId, int instanceId, int curTaskBatchId, int curTaskId, int[] revokeStepId)
        {
            // Moves to the current task batch and has its element undo the handling of the listed
            // steps for the current task; the revokeStepId array is passed on as given.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(modelGuid, schemeGuid, instanceId);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //判断是否进入批次
                if (drvInstance.MoveTo(curTaskBatchId))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //撤销环节的办理
                    elem.Revoke(curTaskId, revokeStepId);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }  

        /// <summary>
        /// 添加调用队列
        /// </summary>
        /// <param name="queue">调用队列数据包</param>
        public void AddInvokeQueue(DataSet queue)
        {
            // Copies the first row of the first table in the queue DataSet into a new
            // ActInstanceInvokeQueue row in the instance data source; further rows are ignored,
            // and an empty table ends in a caught exception with nothing inserted.
            try
            {
                //父实例的唯一标识
                int parentInstanceID = Converter.ToInt32(queue.Tables[0].Rows[0]["ParentInstanceID"]);
                //父批次的唯一标识
                int parentTaskBatchID = Converter.ToInt32(queue.Tables[0].Rows[0]["ParentTaskBatchID"]);
                //是否本地调用
                bool isLocalInvoke = Converter.ToBoolean(queue.Tables[0].Rows[0]["IsLocalInvoke"]);
                //是否同步调用
                bool isSynchInvoke = Converter.ToBoolean(queue.Tables[0].Rows[0]["IsSynchInvoke"]);
                //子实例的唯一标识
                int childInstanceID = Converter.ToInt32(queue.Tables[0].Rows[0]["ChildInstanceID"]);
                //数据包
                string dataBody = Converter.ToString(queue.Tables[0].Rows[0]["DataBody"]);
                //交换状态
                int exchangeState = Converter.ToInt32(queue.Tables[0].Rows[0]["ExchangeState"]);
                //子实例状态
                int childInstState = Converter.ToInt32(queue.Tables[0].Rows[0]["ChildInstState"]);
                //调用的远程IP。
                string remoteIP = Converter.ToString(queue.Tables[0].Rows[0]["RemoteIP"]);                
                
                #region 插入调用队列
                // Each value read above is written under the same column name, so the incoming
                // DataSet's column names must match the queue table's.
                IInsertDataSourceFace insertSql = new InsertSQL("ActInstanceInvokeQueue");
                insertSql.DataBaseAlias = DataSource.DS_INSTANCE;
                insertSql.AddFieldValue("ParentInstanceID", parentInstanceID);
                insertSql.AddFieldValue("ParentTaskBatchID", parentTaskBatchID);
                insertSql.AddFieldValue("IsLocalInvoke", isLocalInvoke);
                insertSql.AddFieldValue("IsSynchInvoke", isSynchInvoke);
                insertSql.AddFieldValue("ChildInstanceID", childInstanceID);
                insertSql.AddFieldValue("DataBody", dataBody);
                insertSql.AddFieldValue("ExchangeState", exchangeState);
                insertSql.AddFieldValue("ChildInstState", childInstState);
                insertSql.AddFieldValue("RemoteIP", remoteIP);
                // A single insert; errors are swallowed as elsewhere, so the caller cannot tell
                // whether the row was written.
                insertSql.ExecuteNonQuery();
                #endregion
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        } 

        /// <summary>
        /// 被调用者通过发送回调任务通知调用者的统一回调接口
        /// </summary>
        /// <param name="instanceID">调用者的唯一标识</param>
        /// <param name="taskBatchID">调用者的分支的唯一标识</param>
        /// <param name="sourceRefenceID">调用的回调信息</param>
        public void CallBack(int instanceID, int taskBatchID, string sourceRefenceID)
        {
            // Lets a called flow answer its caller: the calling instance is opened by ID, moved to
            // its task batch, and the element there receives sourceRefenceID as the callback data.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                // If the caller's batch cannot be located, the callback is dropped silently.
                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //模型节点的应答
                    elem.CallBack(sourceRefenceID);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 挂起实例
        /// </summary>
        /// <param name="instanceID">实例编号号</param>
        public void Halt(int instanceID)
        {
            // Suspends the whole instance; no task batch is involved, so there is no MoveTo step.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //挂起
                drvInstance.Halt();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 拦截实例
        /// </summary>
        /// <param name="instanceID">实例编号</param>
        public void Block(int instanceID)
        {
            // Blocks the whole instance; a FlowBlock raised by the driver reaches OnFlowBlock
            // through the binding above.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //拦截
                drvInstance.Block();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 解挂或解除阻断
        /// </summary>
        /// <param name="instanceID">实例编号</param>
        public void Resume(int instanceID)
        {
            // One entry point undoes both Halt and Block on the instance.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //解挂操作
                drvInstance.Resume();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }       

		/// <summary>
		/// 路由式结束
        /// </summary>
        /// <param name="instanceID">流程实例的唯一标识</param>
        /// <param name="taskBatchID">任务批次的唯一标识</param>
        /// <param name="taskId">任务的唯一标识</param>
        /// <param name="curUserId">当前环节办理人的用户唯一标识</param>
        public void RouteEnd(int instanceID, int taskBatchID, int taskId, string curUserId)
        {
            // Ends the route at the element found at the task batch for the given task and user;
            // skipped if MoveTo returns false.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceID);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;

                if (drvInstance.MoveTo(taskBatchID))
                {
                    //获得流程实例中的当前环节
                    WFInstanceElem elem = drvInstance.GetElement();
                    //路由结束
                    elem.RouteEnd(taskId, curUserId);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 冻结流程时间
        /// </summary>
        /// <param name="instanceId">流程实例的唯一标识</param>
        public void FreezeTime(int instanceId)
        {
            // Freezes the instance's time through the driver, which at this point holds the host's
            // injected timer.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceId);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //冻结流程时间操作
                drvInstance.FreezeTime();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 解冻流程时间
        /// </summary>
        /// <param name="instanceId">流程实例的唯一标识</param>
        public void ThawTime(int instanceId)
        {
            // Counterpart of FreezeTime; both act on the whole instance by ID without a task
            // batch.
            try
            {
                //创建流程实例对象
                WFInstanceDriver drvInstance = new WFInstanceDriver(instanceId);
                //捆绑内部对象的事件
                EventBinding(ref drvInstance);
                //注入资源包
                drvInstance.Timer = this.Timer;
                drvInstance.Resource = this.Resource;
                //解冻流程时间操作
                drvInstance.ThawTime();
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        #region 声明给允许派生类访问的事件
        /// <summary>
        /// 启动实例: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event FlowStartupEventHandler FlowStartup
        {
            // Adding here changes the same field that EventBinding reads, so a subscriber is
            // attached to every driver and console bound afterwards, but not to one bound earlier.
            add { flowStartupHandler += value; }
            // Removal follows delegate rules: removing a handler that was never added leaves the
            // field unchanged.
            remove { flowStartupHandler -= value; }
        }
        /// <summary>
        /// 完成实例: 可捕获 instanceID, schemeCode 信息
        /// </summary>
        protected event FlowFinishEventHandler FlowFinish
        {
            // Same pattern for each event below: a subscriber joins the virtual default handler
            // rather than replacing it, so both run when the driver raises the event.
            add { flowFinishHandler += value; }
            remove { flowFinishHandler -= value; }
        }
        /// <summary>
        /// 挂起实例: 可捕获 InstanceID 信息
        /// </summary>
        protected event FlowHaltEventHandler FlowHalt
        {
            add { flowHaltHandler += value; }
            remove { flowHaltHandler -= value; }
        }
        /// <summary>
        /// 拦截实例: 可捕获 InstanceID 信息
        /// </summary>
        protected event FlowBlockEventHandler FlowBlock
        {
            add { flowBlockHandler += value; }
            remove { flowBlockHandler -= value; }
        }
        /// <summary>
        /// 解挂或解除阻断实例: 可捕获 InstanceID 信息
        /// </summary>
        protected event FlowResumeEventHandler FlowResume
        {
            add { flowResumeHandler += value; }
            remove { flowResumeHandler -= value; }
        }
        /// <summary>
        /// 启动环节: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event StepStartupEventHandler StepStartup
        {
            add { stepStartupHandler += value; }
            remove { stepStartupHandler -= value; }
        }
        /// <summary>
        /// 完成环节: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event StepFinishEventHandler StepFinish
        {
            add { stepFinishHandler += value; }
            remove { stepFinishHandler -= value; }
        }
        /// <summary>
        /// 完成子实例: 可捕获 instanceID, schemeCode 信息
        /// </summary>
        protected event SubflowFinishEventHandler SubflowFinish
        {
            add { subflowFinishHandler += value; }
            remove { subflowFinishHandler -= value; }
        }
        /// <summary>
        /// 启动子实例: 可捕获 instanceID, schemeCode 信息
        /// </summary>
        protected event SubflowStartupEventHandler SubflowStartup
        {
            add { subflowStartupHandler += value; }
            remove { subflowStartupHandler -= value; }
        }
        /// <summary>
        /// 子流程调用: 可捕获 闸门条件、调用的子实例ID、调用的子方案代码、数据包、同步标识、本地标识、远程IP 等信息
        /// </summary>
        protected event SubflowCallEventHandler SubflowCall
        {
            // Subflow call arguments reach subscribers only from instance drivers, since the
            // console binding does not include this event.
            add { subflowCallHandler += value; }
            remove { subflowCallHandler -= value; }
        }
        /// <summary>
        /// 迟返回: 可捕获 父实例ID、父任务批次ID、来源回应 等3个对象信息
        /// </summary>
        protected event SubflowCallbackEventHandler SubflowCallback
        {
            add { subflowCallbackHandler += value; }
            remove { subflowCallbackHandler -= value; }
        }
        /// <summary>
        /// 任务创建: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskCreatedEventHandler TaskCreated
        {
            // TaskCreated is one of the four events also bound on consoles, so subscribers here
            // hear task creation from console and driver operations alike.
            add { taskCreatedHandler += value; }
            remove { taskCreatedHandler -= value; }
        }
        /// <summary>
        /// 任务删除: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskRemovedEventHandler TaskRemoved
        {
            add { taskRemovedHandler += value; }
            remove { taskRemovedHandler -= value; }
        }
        /// <summary>
        /// 任务激活: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskActivatedEventHandler TaskActivated
        {
            add { taskActivatedHandler += value; }
            remove { taskActivatedHandler -= value; }
        }
        /// <summary>
        /// 任务批量挂起: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskPendingEventHandler TaskPending
        {
            add { taskPendingHandler += value; }
            remove { taskPendingHandler -= value; }
        }
        /// <summary>
        /// 任务执行: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskExecutedEventHandler TaskExecuted
        {
            add { taskExecutedHandler += value; }
            remove { taskExecutedHandler -= value; }
        }
        /// <summary>
        /// 修改任务数据: 可捕获 instanceID, schemeCode, modelStepID 信息
        /// </summary>
        protected event TaskChangedEventHandler TaskChanged
        {
            // TaskChanged is wired only onto instance drivers.
            add { taskChangedHandler += value; }
            remove { taskChangedHandler -= value; }
        }

        #endregion

        #region 默认的事件响应函数
        /// <summary>
        /// 启动实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFlowStartup(Object sender, FlowStartupEventArgs e)
        {
        }

        /// <summary>
        /// 完成实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFlowFinish(Object sender, FlowFinishEventArgs e)
        {
        }

        /// <summary>
        /// 挂起实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFlowHalt(Object sender, FlowHaltEventArgs e)
        {
        }

        /// <summary>
        /// 拦截实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFlowBlock(Object sender, FlowBlockEventArgs e)
        {
        }

        /// <summary>
        /// 解挂或解除阻断实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnFlowResume(Object sender, FlowResumeEventArgs e)
        {
        }

        /// <summary>
        /// 启动环节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStepStartup(Object sender, StepStartupEventArgs e)
        {
        }

        /// <summary>
        /// 完成环节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnStepFinish(Object sender, StepFinishEventArgs e)
        {
        }

        /// <summary>
        /// 启动子实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSubflowStartup(Object sender, SubflowStartupEventArgs e)
        {
            // The try block is empty, so by default nothing runs; an override replaces the entire
            // method, this try/catch included.
            try
            {
            }
            catch (Exception exc)
            {
                WFExceptionHandler.Catch(exc);
            }            
        }

        /// <summary>
        /// 完成子实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSubflowFinish(Object sender, SubflowFinishEventArgs e)
        {
        }

        /// <summary>
        /// 调用子流程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSubflowCall(Object sender, SubflowCallEventArgs e)
        {
        }

        /// <summary>
        /// 迟返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSubflowCallback(Object sender, SubflowCallbackEventArgs e)
        {
            // As with OnSubflowStartup, the default is an empty guarded body that an override
            // replaces entirely.
            try
            {                
            }
            catch (Exception exc)
            {
                WFExceptionHandler.Catch(exc);
            }             
        }

        /// <summary>
        /// 响应首次办理人被派发.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFirstTaskAssigned(Object sender, FirstTaskAssignedEventArgs e)
        {                     
            // Only the helper host created inside CreateInstance subscribes this method; if the
            // event fires more than once the last arguments win, and CreateInstance reads them
            // after the console call returns.
            priContext = e;       
        }

        /// <summary>
        /// 任务创建
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskCreated(Object sender, TaskCreatedEventArgs e)
        { 
        }

        /// <summary>
        /// 任务删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskRemoved(Object sender, TaskEventArgs e)
        {
        }

        /// <summary>
        /// 任务激活
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskActivated(Object sender, TaskEventArgs e)
        {
        }
        
        /// <summary>
        /// 任务批量挂起 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskPending(Object sender, TaskEventArgs e)
        {
        }

        /// <summary>
        /// 任务执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskExecuted(Object sender, TaskExecutedEventArgs e)
        {
        }

        /// <summary>
        /// 修改任务数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnTaskChanged(Object sender, TaskChangedEventArgs e)
        {         
        }
        #endregion

    }
}
