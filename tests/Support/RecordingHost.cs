/*
 * Records each event the engine raises on the host, in arrival order, as its name paired with its
 * argument object, so tests can check the sequence of names and also the fields of chosen events.
 * The assembly attribute runs tests one at a time because all of them share one database, which
 * keeps checks such as the unchanged ActInstanceBasic count reliable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.EventUtil;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>A host application's part: derives from WFHost and records the events it receives.</summary>
    public class RecordingHost : WFHost
    {
        /// <summary>
        /// Tests clear this list between submits to look at the events of a single action.
        /// </summary>
        public readonly List<KeyValuePair<string, object>> Events = new List<KeyValuePair<string, object>>();

        public IEnumerable<string> Names { get { return Events.Select(e => e.Key); } }

        /// <summary>
        /// Casts each matching argument to T; since the query is deferred, a wrong T throws only
        /// when the result is enumerated.
        /// </summary>
        public IEnumerable<T> Of<T>(string name)
        {
            return Events.Where(e => e.Key == name).Select(e => (T)e.Value);
        }

        private void Record(string name, object e) { Events.Add(new KeyValuePair<string, object>(name, e)); }

        /// <summary>
        /// Each override stores the engine's argument as is under a fixed name, and those names are
        /// what the tests compare.
        /// </summary>
        protected override void OnFlowStartup(object sender, FlowStartupEventArgs e) { Record("FlowStartup", e); }
        protected override void OnFlowFinish(object sender, FlowFinishEventArgs e) { Record("FlowFinish", e); }
        protected override void OnFlowHalt(object sender, FlowHaltEventArgs e) { Record("FlowHalt", e); }
        protected override void OnFlowBlock(object sender, FlowBlockEventArgs e) { Record("FlowBlock", e); }
        protected override void OnFlowResume(object sender, FlowResumeEventArgs e) { Record("FlowResume", e); }
        protected override void OnStepStartup(object sender, StepStartupEventArgs e) { Record("StepStartup", e); }
        protected override void OnStepFinish(object sender, StepFinishEventArgs e) { Record("StepFinish", e); }
        protected override void OnSubflowStartup(object sender, SubflowStartupEventArgs e) { Record("SubflowStartup", e); }
        protected override void OnSubflowFinish(object sender, SubflowFinishEventArgs e) { Record("SubflowFinish", e); }
        protected override void OnSubflowCall(object sender, SubflowCallEventArgs e) { Record("SubflowCall", e); }
        protected override void OnSubflowCallback(object sender, SubflowCallbackEventArgs e) { Record("SubflowCallback", e); }
        protected override void OnTaskCreated(object sender, TaskCreatedEventArgs e) { Record("TaskCreated", e); }
        protected override void OnTaskRemoved(object sender, TaskEventArgs e) { Record("TaskRemoved", e); }
        protected override void OnTaskActivated(object sender, TaskEventArgs e) { Record("TaskActivated", e); }
        protected override void OnTaskPending(object sender, TaskEventArgs e) { Record("TaskPending", e); }
        protected override void OnTaskExecuted(object sender, TaskExecutedEventArgs e) { Record("TaskExecuted", e); }
        protected override void OnTaskChanged(object sender, TaskChangedEventArgs e) { Record("TaskChanged", e); }
    }
}
