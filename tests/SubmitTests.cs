/*
 * Tests Submit across step kinds and routing: a linear walk to the stop step, an AND handler rule,
 * an unknown batch, multi-action, void and auto steps with their HTTP posts, AND and OR branches
 * and merges, and manual or scripted branch choice. Each test seeds a definition, starts it with
 * Start, and then drives it with the Submit helper, which looks up the open task id itself. The
 * checks read batch rows, task states, instance state and event names, and BatchSteps shows which
 * steps were opened and in what order.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    public class SubmitTests
    {
        private static int OpenTask(int inst, int batch, string user)
        {
            // The id of the user's open task in a batch, or 0 when there is none, because a null
            // from Scalar converts to 0.
            return Convert.ToInt32(Db.Scalar("SELECT ActivityTaskID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=@p1 AND TransactorID=@p2 AND TaskState=1", inst, batch, user));
        }

        [Fact]
        public void SubmitWalksTheLinearDefinitionToItsEnd()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Events.Clear();

            // The long overload also takes the model and scheme; its extra list and Hashtable are
            // passed empty.
            host.Submit(seed.Model, seed.Scheme, 1, new ArrayList(), inst, 1, 1, "u1", "REF", new ArrayList(), new Hashtable(), "");

            DataRow batch1 = Db.Rows("SELECT * FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1", inst).Rows[0];
            // Completing batch 1 stamps its CompleteDateTime.
            Assert.NotEqual(DBNull.Value, batch1["CompleteDateTime"]);
            // No task of batch 1 may stay in any state other than 2, and u1's task also appears in
            // the done list.
            Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1 AND TaskState<>2", inst));
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskHaveDone WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1 AND TransactorID='u1'", inst));
            // Batches are numbered in the order they are created, so batch 2 is the one for step
            // 2.
            Assert.Equal(2, Db.Scalar("SELECT ActivityModelStepId FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst));
            int task = OpenTask(inst, 2, "u2");
            Assert.Equal("2", Db.Scalar("SELECT CurStep FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
            // One submit raises, in order: the task executed, the step it closes, the next step
            // starting and that step's new task.
            Assert.Equal(new[] { "TaskExecuted", "StepFinish", "StepStartup", "TaskCreated" }, host.Names.Distinct());
            host.Events.Clear();

            host.Submit(inst, 2, task, new ArrayList(), new ArrayList(), "u2", "REF", "");

            DataRow basic = Db.Rows("SELECT * FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst).Rows[0];
            // Reaching StopStep 3 sets CurState 3, CurStep "3" and a CompleteTime.
            Assert.Equal(3, basic["CurState"]);
            Assert.Equal("3", basic["CurStep"]);
            Assert.NotEqual(DBNull.Value, basic["CompleteTime"]);
            Assert.Contains("FlowFinish", host.Names);
        }
    
        /// <summary>
        /// Clears the startup events, so each test sees only what its own submits raise.
        /// </summary>
        private static int Start(Seed seed, RecordingHost host, string initiator = "u1")
        {
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, initiator, "REF")["INSTANCE_ID"];
            host.Events.Clear();
            return inst;
        }

        /// <summary>
        /// Submits the user's open task in the batch; appointSteps become the first list, the step
        /// ids a manual branch is to open.
        /// </summary>
        private static void Submit(RecordingHost host, int inst, int batch, string user, string formXml = "", params string[] appointSteps)
        {
            host.Submit(inst, batch, OpenTask(inst, batch, user), new ArrayList(appointSteps), new ArrayList(), user, "REF", formXml);
        }

        /// <summary>Each batch of the instance as its step id, in order.</summary>
        private static int[] BatchSteps(int inst)
        {
            // Batch ids grow with each new batch, so ordering by them lists the steps in the order
            // they were opened; for example, a branch from 1 to 4 and 5 gives [1, 4, 5].
            return Db.Rows("SELECT ActivityModelStepId FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 ORDER BY ActivityTaskBatchID", inst)
                .Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
        }

        private static int BatchOf(int inst, int step)
        {
            // MAX picks the newest batch of the step in case it was opened more than once.
            return Convert.ToInt32(Db.Scalar("SELECT MAX(ActivityTaskBatchID) FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityModelStepId=@p1", inst, step));
        }

        [Fact]
        public void AnAndStepIsCompleteOnlyAfterEveryHandlerSubmits()
        {
            // Step 2 gains handler u3 and an AND rule, so both u2 and u3 must submit.
            Seed seed = Seed.Linear().Transactor(2, "User", "u3").Rule(2, "AND_ASSIGN_RULE", "");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);
            Submit(host, inst, 1, "u1");

            Submit(host, inst, 2, "u2");

            // After u2 alone, no batch for the stop step exists yet.
            Assert.Equal(new[] { 1, 2 }, BatchSteps(inst));
            // With u2's task done, the step waits on u3: u2 cannot go on and gets direction 0,
            // while u3 can.
            Assert.False(host.IsNextEnable(seed.Model, seed.Scheme, 2, inst, 2, "u2"));
            Assert.Equal(0, host.GetDirection(seed.Scheme, 2, inst, 2, "u2"));
            Assert.True(host.IsNextEnable(seed.Model, seed.Scheme, 2, inst, 2, "u3"));
            Submit(host, inst, 2, "u3");
            // u3's submit completes step 2, and the instance finishes at StopStep 3.
            Assert.Equal(3, Db.Scalar("SELECT CurState FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
        }

        [Fact]
        public void SubmittingAnUnknownBatchChangesNothing()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            // Batch 9 does not exist: no batch is added, u1's task 1 stays open and no event is
            // raised.
            host.Submit(inst, 9, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");

            Assert.Equal(new[] { 1 }, BatchSteps(inst));
            Assert.Equal(1, OpenTask(inst, 1, "u1"));
            Assert.Empty(host.Events);
        }

        [Fact]
        public void AMultiActionStepOpensItsTasksWithoutTaskCreated()
        {
            // Step 2 is a MultiActionStep with two handlers.
            Seed seed = new Seed().Step(1, "OneActionStep", root: true).Step(2, "MultiActionStep").Step(3, "StopStep").Rel(1, 2).Rel(2, 3)
                .Transactor(1, "User", "u1").Transactor(2, "User", "u2").Transactor(2, "User", "u3")
                .Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve").Rule(2, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            Submit(host, inst, 1, "u1");

            // Both tasks of batch 2 are open, yet only StepStartup may be raised, with no
            // TaskCreated.
            Assert.Equal(2, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2 AND TaskState=1", inst));
            Assert.Contains("StepStartup", host.Names);
            Assert.DoesNotContain("TaskCreated", host.Names);
        }

        [Fact]
        public void AVoidStepIsPassedThrough()
        {
            // Step 7, a VoidStep, sits between steps 1 and 2.
            Seed seed = Seed.Through(7, "VoidStep");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            Submit(host, inst, 1, "u1");

            // No batch is written for step 7; after batch 1 the next batch is for step 2.
            Assert.Equal(new[] { 1, 2 }, BatchSteps(inst));
            Assert.Equal("2", Db.Scalar("SELECT CurStep FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
        }

        [Fact]
        public void AnAutoStepPostsItsParametersAndCustomHandlersPostTheirs()
        {
            // The listener keeps every POST made to it and is closed when the block ends.
            using (Listener page = new Listener())
            {
                Seed seed = Seed.Through(8, "AutoStep");
                // Auto step 8 posts to the listener's "auto" path.
                Db.Exec("INSERT INTO ActSchemeStepAuto (ActivitySchemeGuid, ActivityModelStepId, InvokeType, InvokeAddress, IsVisible) VALUES (@p0, 8, 'ASPX', @p1, 0)", seed.Scheme, page.Url + "auto");
                // ValueExp is an expression: for instance 42, instanceId + " x" gives "42 x",
                // which is posted as inst=42%20x.
                Db.Exec("INSERT INTO ActSchemeStepAutoParam (ActivitySchemeGuid, ActivityModelStepId, KeyName, ValueType, ValueExp) VALUES (@p0, 8, 'inst', 'string', 'instanceId + \" x\"')", seed.Scheme);
                // Custom handlers post after step 1 executes and before step 2 does, each to its
                // own path.
                Db.Exec("INSERT INTO ActSchemeStepCHdl (ActivitySchemeGuid, ActivityModelStepId, EventType, InvokeType, InvokeAddress) VALUES (@p0, 1, 'ExeAfter', 'ASPX', @p1), (@p0, 2, 'ExeBefore', 'ASPX', @p2)",
                    seed.Scheme, page.Url + "after", page.Url + "before");
                // For u1 with amount "7 & 8", "who" becomes "u1:7 & 8" and is posted as
                // u1%3A7%20%26%208; "n" evaluates 1 + 1 to 2.
                Db.Exec("INSERT INTO ActSchemeStepCHdlParam (ActivitySchemeGuid, ActivityModelStepId, EventType, KeyName, ValueType, ValueExp) VALUES (@p0, 1, 'ExeAfter', 'who', 'string', 'userId + \":\" + form.amount'), (@p0, 2, 'ExeBefore', 'n', 'number', '1 + 1')", seed.Scheme);
                RecordingHost host = new RecordingHost();
                int inst = Start(seed, host);

                // The XML entity &amp; reads back as &, so the form's amount is "7 & 8".
                Submit(host, inst, 1, "u1", "<form><amount>7 &amp; 8</amount></form>");

                // Posts may arrive in any order, so the received list is sorted; the expected list
                // is already in sorted order, and each entry is the path, a "?" and the encoded
                // body.
                Assert.Equal(new[] { "/after?who=u1%3A7%20%26%208", "/auto?inst=" + inst + "%20x", "/before?n=2" }, page.Received.OrderBy(r => r));
                // The auto step passes straight on, leaving u2 an open task on step 2's batch.
                Assert.Equal(1, OpenTask(inst, BatchOf(inst, 2), "u2"));

                Submit(host, inst, BatchOf(inst, 2), "u2");
                Assert.Contains("FlowFinish", host.Names);
            }
        }

        [Fact]
        public void AnAndBranchOpensEveryBranchAndAnAndMergeWaitsForThemAll()
        {
            Seed seed = Seed.Branches("AND_BRANCH", "AND_MERGE");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            // Submitting step 1 opens both branches, so batches follow for 4 and then 5.
            Submit(host, inst, 1, "u1");
            Assert.Equal(new[] { 1, 4, 5 }, BatchSteps(inst));
            // While branch 5 is still open, u2 on branch 4 cannot go on through the AND merge.
            Assert.False(host.IsNextEnable(seed.Model, seed.Scheme, 4, inst, BatchOf(inst, 4), "u2"));
            Submit(host, inst, BatchOf(inst, 4), "u2");
            // Branch 4 alone does not open step 6.
            Assert.Equal(new[] { 1, 4, 5 }, BatchSteps(inst));

            // With branch 4 done, u3 holds the last open branch and can go on.
            Assert.True(host.IsNextEnable(seed.Model, seed.Scheme, 5, inst, BatchOf(inst, 5), "u3"));
            Submit(host, inst, BatchOf(inst, 5), "u3");
            // The merge opens step 6 only after both branches are submitted.
            Assert.Equal(new[] { 1, 4, 5, 6 }, BatchSteps(inst));
        }

        [Fact]
        public void AnOrMergeOpensTheMergedStepWhenEveryOpenBranchIsSubmitted()
        {
            Seed seed = Seed.Branches("AND_BRANCH", "OR_MERGE");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);
            Submit(host, inst, 1, "u1");

            Submit(host, inst, BatchOf(inst, 4), "u2");
            // Both branches were opened, so the OR merge still waits while branch 5 is open.
            Assert.Equal(new[] { 1, 4, 5 }, BatchSteps(inst));
            Submit(host, inst, BatchOf(inst, 5), "u3");

            Assert.Equal(new[] { 1, 4, 5, 6 }, BatchSteps(inst));
        }

        [Fact]
        public void AManualBranchOpensTheAppointedStep()
        {
            // A manual OR branch lets the submitter choose the next step.
            Seed seed = Seed.Branches("OR_BRANCH", "OR_MERGE", "ACTIVE_TYPE=manual");
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            // Step 5 is appointed as text, so only its batch opens and step 4 gets none.
            Submit(host, inst, 1, "u1", "", "5");

            Assert.Equal(new[] { 1, 5 }, BatchSteps(inst));
        }

        [Fact]
        public void AScriptBranchOpensTheStepTheFormChooses()
        {
            Seed seed = Seed.Branches("OR_BRANCH", "OR_MERGE", "ACTIVE_TYPE=script");
            // Script rules on branch connector 10: an amount over 100 leads to step 4, and an
            // amount of 100 or less leads to step 5.
            Db.Exec("INSERT INTO ActSchemeCustomRule (ActivitySchemeGuid, ActivityConnectorID, NextStepId, RuleExp) VALUES (@p0, 10, 4, 'form.amount > 100'), (@p0, 10, 5, 'form.amount <= 100')", seed.Scheme);
            RecordingHost host = new RecordingHost();
            int inst = Start(seed, host);

            // Amount 150 meets only the first rule, so step 4 opens alone.
            Submit(host, inst, 1, "u1", "<form><amount>150</amount></form>");

            Assert.Equal(new[] { 1, 4 }, BatchSteps(inst));
        }
    }
}
