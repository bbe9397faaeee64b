/*
 * Tests the send-back and withdraw calls. GetRollSteps lists earlier steps a task may go back to.
 * RollBack and Retreat close the current task and open a new batch at an earlier step. Revoke lets
 * a sender take back what it passed on. Every test uses TimedHost, whose timer fixes each step's
 * due time, so the new batch's DueDateTime can be asserted exactly. AtStep2 runs an instance from
 * step 1 to step 2 and keeps u1's task id, which Revoke needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The jobs "send a task back" and "withdraw what was sent on".</summary>
    public class SendBackTests
    {
        /// <summary>A host whose timer gives every step task the same due time.</summary>
        private class TimedHost : RecordingHost
        {
            /// <summary>
            /// Every step task created through this host gets this due time.
            /// </summary>
            public static readonly DateTime Due = new DateTime(2030, 1, 2, 3, 4, 5);

            private class FixedTimer : WFTimer
            {
                public override DateTime GetStepDuetime(ActSchemeStep step) { return Due; }
            }

            private readonly WFTimer timer = new FixedTimer();

            /// <summary>
            /// Overriding Timer is how the host picks up the fixed due time.
            /// </summary>
            protected override WFTimer Timer { get { return timer; } }
        }

        private readonly RecordingHost host = new TimedHost();
        private Seed seed;
        private int inst, u1Task;

        /// <summary>Set A with u4 also a handler of step 1, run by u1 from step 1 to step 2.</summary>
        private void AtStep2()
        {
            Seed.User("u4");
            // u4 becomes a second handler of step 1, so a send-back shows that only u1, the
            // handler who acted, gets an open task again.
            seed = Seed.Linear().Transactor(1, "User", "u4");
            Hashtable first = host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF");
            inst = (int)first["INSTANCE_ID"];
            u1Task = (int)first["TASK_ID"];
            host.Submit(inst, 1, u1Task, new ArrayList(), new ArrayList(), "u1", "REF", "");
            host.Events.Clear();
        }

        /// <summary>
        /// Reads the id of u2's task in batch 2; batch 2 is expected to hold that one task.
        /// </summary>
        private int U2Task { get { return Convert.ToInt32(Db.Scalar("SELECT ActivityTaskID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst)); } }

        /// <summary>The tasks of a batch: user to state.</summary>
        private Dictionary<string, int> Batch(int batch)
        {
            return Db.Tasks(inst, batch);
        }

        private void AssertBackToStep1()
        {
            // u2's task ends in state -1, and batch 3 is a new batch at step 1. u1's task there is
            // open with the fixed due time, while u4's is created closed in state 2.
            Assert.Equal(-1, Batch(2)["u2"]);
            Assert.Equal(1, Db.Scalar("SELECT ActivityModelStepId FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=3", inst));
            Assert.Equal(new Dictionary<string, int> { { "u1", 1 }, { "u4", 2 } }, Batch(3));
            Assert.Equal(TimedHost.Due, Db.Scalar("SELECT DueDateTime FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=3 AND TransactorID='u1'", inst));
            Assert.Equal(new[] { "TaskExecuted", "TaskCreated" }, host.Names.Distinct());
        }

        [Fact]
        public void GetRollStepsListsTheEarlierStepsThatRan()
        {
            AtStep2();

            ArrayList steps = host.GetRollSteps(seed.Model, seed.Scheme, inst, 2);

            Assert.Equal(new[] { 1 }, steps.Cast<cActivityModelSteps>().Select(s => s.ActivityModelStepId));
        }

        [Fact]
        public void GetRollStepsLeavesOutStepsThatCantTakeWorkBackOrNeverRan()
        {
            // Step 4 also leads into step 2 but never runs in this instance, and step 7 is void.
            // Neither is offered, leaving only step 1.
            seed = Seed.Through(7, "VoidStep").Step(4, "OneActionStep").Rel(4, 2);
            inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");

            ArrayList steps = host.GetRollSteps(seed.Model, seed.Scheme, inst, 2);

            Assert.Equal(new[] { 1 }, steps.Cast<cActivityModelSteps>().Select(s => s.ActivityModelStepId));
        }

        [Fact]
        public void RollBackSendsTheTaskBackToTheAppointedStepsEarlierHandlers()
        {
            AtStep2();

            // The ArrayList names step 1 as the target step.
            host.RollBack(seed.Model, seed.Scheme, 2, inst, 2, U2Task, new ArrayList { 1 }, "REF", "u2");

            AssertBackToStep1();
        }

        [Fact]
        public void RollBackToAStepThatNeverRanMakesNoBatch()
        {
            AtStep2();

            // Step 3 never ran, so u2's task is still sent back but no third batch is created.
            host.RollBack(seed.Model, seed.Scheme, 2, inst, 2, U2Task, new ArrayList { 3 }, "REF", "u2");

            Assert.Equal(-1, Batch(2)["u2"]);
            Assert.Equal(2, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0", inst));
            Assert.DoesNotContain("TaskCreated", host.Names);
        }

        [Fact]
        public void RetreatSendsTheTaskBackToTheDirectPredecessor()
        {
            AtStep2();

            // Retreat takes no target list; going to the direct predecessor gives the same result
            // as rolling back to step 1.
            host.Retreat(seed.Model, seed.Scheme, 2, inst, 2, U2Task, "REF", "u2");

            AssertBackToStep1();
        }

        [Fact]
        public void RevokeWithdrawsTheLaterStepsOpenTasksAndReopensTheCurrentTask()
        {
            AtStep2();

            // u1 withdraws what batch 1 sent to step 2. u2's open task is closed with TaskRemoved,
            // and u1's task reopens in state 1 with TaskCreated.
            host.Revoke(seed.Model, seed.Scheme, 1, inst, 1, u1Task, new[] { 2 });

            Assert.Equal(new Dictionary<string, int> { { "u2", 2 } }, Batch(2));
            Assert.Equal(1, Batch(1)["u1"]);
            Assert.Equal(new[] { "TaskRemoved", "TaskCreated" }, host.Names);
        }

        [Fact]
        public void RevokeOfAStepWithNothingOpenOnlyReopensTheCurrentTask()
        {
            AtStep2();

            // Step 3 has no open task, so u2's step-2 task stays open and only u1's reopening is
            // raised.
            host.Revoke(seed.Model, seed.Scheme, 1, inst, 1, u1Task, new[] { 3 });

            Assert.Equal(new Dictionary<string, int> { { "u2", 1 } }, Batch(2));
            Assert.Equal(new[] { "TaskCreated" }, host.Names);
        }
    }
}
