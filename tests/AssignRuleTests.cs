/*
 * Each test seeds a three-step scheme, has u1 create an instance and submit step 1, then checks
 * what one assignment rule on step 2 did with its two handlers, a and b. The checks read the
 * per-user numbers that Db.Tasks gives for batch 2, or whether the instance reached CurState 3.
 * Step2 sets the fields inst and seed. States, SubmitStep2, TaskOf, Finished and the HoldTask
 * calls all read those fields, so Step2 must run first. A second Step2 call in the same test moves
 * the helpers to the new instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>Each assignment rule on step 2: the parser it names gives the users and decides when the step is complete.</summary>
    public class AssignRuleTests
    {
        /// <summary>
        /// Records the engine events that the exclusive-rule tests read through Events, Names and
        /// Of.
        /// </summary>
        private readonly RecordingHost host = new RecordingHost();
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own two handler
        /// ids and shares no rows with other tests.
        /// </summary>
        private readonly string a = Seed.Unique("a"), b = Seed.Unique("b");
        private int inst;
        private Seed seed;

        /// <summary>Step 1 (u1) → step 2 (handlers a, b, under the rule) → 3 StopStep; u1 submits step 1.</summary>
        private Dictionary<string, int> Step2(string rule, string ruleExp, ArrayList appointUserID = null, string baseRule = "TASK_TYPE=approve")
        {
            // The priorities differ so that PRI and TP have a winner. The expected results give
            // the task to b, whose priority is 5, over a, whose priority is 1.
            Seed.User(a, priority: 1);
            Seed.User(b, priority: 5);
            seed = new Seed().Step(1, "OneActionStep", root: true).Step(2, "OneActionStep").Step(3, "StopStep").Rel(1, 2).Rel(2, 3)
                .Transactor(1, "User", "u1").Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve")
                .Transactor(2, "User", a).Transactor(2, "User", b).Rule(2, "BASE_ASSIGN_RULE", baseRule);
            // A null rule leaves step 2 with only its base rule. The HoldTask test uses this to
            // see the call change nothing.
            if (rule != null)
            {
                seed.Rule(2, rule, ruleExp);
            }
            inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            // u1 submits task 1 of step 1. Appointments for step 2, when given, go in with this
            // submission, so they must be in place before step 2's tasks are made.
            host.Submit(inst, 1, 1, new ArrayList(), appointUserID ?? new ArrayList(), "u1", "REF", "");
            return States();
        }

        /// <summary>
        /// Returns the user-to-number map of step 2's tasks. A user the rule did not pick has no
        /// entry.
        /// </summary>
        private Dictionary<string, int> States()
        {
            return Db.Tasks(inst, 2);
        }

        private void SubmitStep2(string user)
        {
            // Finds the user's step 2 task by id, so it fails if the rule gave that user no task
            // row.
            host.Submit(inst, 2, TaskOf(user), new ArrayList(), new ArrayList(), user, "REF", "");
        }

        private bool Finished
        {
            // The instance counts as finished once ActInstanceBasic shows CurState 3 for it.
            get { return 3 == Convert.ToInt32(Db.Scalar("SELECT CurState FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst)); }
        }

        private static ArrayList Appoint(params string[] users)
        {
            // Builds one appointment entry for step 2 in the shape Submit takes: a list of
            // hashtables, each with STEP_ID and a USER_ID list.
            return new ArrayList { new Hashtable { { "STEP_ID", 2 }, { "USER_ID", new ArrayList(users) } } };
        }

        private int TaskOf(string user)
        {
            return Convert.ToInt32(Db.Scalar("SELECT ActivityTaskID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2 AND TransactorID=@p1", inst, user));
        }

        [Fact]
        public void HoldTaskClaimsATaskOfAnExclusiveStepAndReleaseReopensTheOthers()
        {
            Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 1 } }, Step2("EXCLUSIVE_ASSIGN_RULE", ""));
            // Clears the events raised by creating the instance and submitting step 1, so that
            // Single below sees only what HoldTask and Release raise.
            host.Events.Clear();

            // b claims its task. a's task drops from 1 to 0, and one TaskActivated event names b's
            // task.
            host.HoldTask(seed.Scheme, 2, inst, 2, TaskOf(b));

            Assert.Equal(new Dictionary<string, int> { { a, 0 }, { b, 1 } }, States());
            Assert.Equal(TaskOf(b), host.Of<Raltafen.Quarofen.WF.Engine.EventUtil.TaskEventArgs>("TaskActivated").Single().TaskID);
            // Releasing the step puts both tasks back to 1, and one TaskPending event names a's
            // task.
            host.Release(inst, 2);
            Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 1 } }, States());
            Assert.Equal(TaskOf(a), host.Of<Raltafen.Quarofen.WF.Engine.EventUtil.TaskEventArgs>("TaskPending").Single().TaskID);
        }

        [Fact]
        public void AnExclusiveStepIsCompleteWhenTheClaimedTaskIsSubmitted()
        {
            Step2("EXCLUSIVE_ASSIGN_RULE", "");
            // a submits without claiming, and the instance does not move on. Only after b claims
            // and submits does it finish.
            SubmitStep2(a);
            Assert.False(Finished);

            host.HoldTask(seed.Scheme, 2, inst, 2, TaskOf(b));
            SubmitStep2(b);
            Assert.True(Finished);
        }

        [Fact]
        public void HoldTaskOnAStepWithoutTheExclusiveRuleChangesNothing()
        {
            Step2(null, "");

            host.HoldTask(seed.Scheme, 2, inst, 2, TaskOf(b));

            Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 1 } }, States());
            // Events are not cleared in this test, so no TaskActivated event may appear anywhere
            // since the instance was made.
            Assert.DoesNotContain("TaskActivated", host.Names);
        }

        [Fact]
        public void EmGivesTheAppointedUserTheTask()
        {
            // Appointing b gives b state 1 and a state 2. Once b alone submits, the instance
            // finishes.
            Assert.Equal(new Dictionary<string, int> { { a, 2 }, { b, 1 } }, Step2("EM_ASSIGN_RULE", "", Appoint(b)));
            SubmitStep2(b);
            Assert.True(Finished);
        }

        [Fact]
        public void ManualGivesTheAppointedUsersTheirTasks()
        {
            Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 2 } }, Step2("MANUAL_ASSIGN_RULE", "", Appoint(a)));
            SubmitStep2(a);
            Assert.True(Finished);
        }

        [Fact]
        public void ThresholdRoutesOnOnlyWhenEnoughTasksWereNotSentBack()
        {
            // With count 3 and only two handlers, both submissions still leave the step open. With
            // percent 100, the step opens only after the second of two submissions.
            Step2("THRESHOLD_ASSIGN_RULE", "THRESHOLD_TYPE=count|THRESHOLD_VALUE=3");
            SubmitStep2(a);
            SubmitStep2(b);
            Assert.False(Finished);

            Step2("THRESHOLD_ASSIGN_RULE", "THRESHOLD_TYPE=percent|THRESHOLD_VALUE=100");
            SubmitStep2(a);
            Assert.False(Finished);
            SubmitStep2(b);
            Assert.True(Finished);
        }

        [Fact]
        public void CycleHandsTheTaskOnInTheSequence()
        {
            // USER_SEQ lists b first, so b starts at 1 and a at 0. When b submits, b goes to 2 and
            // a to 1. When a then submits, the instance finishes.
            Assert.Equal(new Dictionary<string, int> { { a, 0 }, { b, 1 } }, Step2("CYCLE_ASSIGN_RULE", "USER_SEQ=[" + b + "," + a + "]"));
            SubmitStep2(b);
            Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 2 } }, States());
            Assert.False(Finished);
            SubmitStep2(a);
            Assert.True(Finished);
        }

        [Fact]
        public void PriGivesTheTaskToTheHighestPriority()
        {
            Assert.Equal(new Dictionary<string, int> { { a, 2 }, { b, 1 } }, Step2("PRI_ASSIGN_RULE", ""));
        }

        [Fact]
        public void TpGivesTheTasksToTheTopPriorities()
        {
            // With count 1, only b gets state 1, and its submission alone finishes the instance.
            // Percent 30 of two handlers gives the same single pick.
            Assert.Equal(new Dictionary<string, int> { { a, 2 }, { b, 1 } }, Step2("TP_ASSIGN_RULE", "THRESHOLD_TYPE=count|THRESHOLD_VALUE=1"));
            SubmitStep2(b);
            Assert.True(Finished);
            Assert.Equal(new Dictionary<string, int> { { a, 2 }, { b, 1 } }, Step2("TP_ASSIGN_RULE", "THRESHOLD_TYPE=percent|THRESHOLD_VALUE=30"));
        }

        [Fact]
        public void TwAndWorkloadGiveTheTaskToTheLeastLoaded()
        {
            foreach (string rule in new[] { "TW_ASSIGN_RULE", "WORKLOAD_ASSIGN_RULE" })
            {
                // These rows are seeded under instance 0 so that they weigh only on the users'
                // load. a has one open row and b has two done rows, and a is expected to get the
                // task. The loop adds the same rows again on the second pass, doubling both
                // counts.
                Db.Exec("INSERT INTO ActInstanceTaskTodoList (ActivityInstanceID, ActivityTaskBatchID, ActivityTaskID, TransactorID, TaskState) VALUES (0, 0, 1, @p0, 1)", a);
                Db.Exec("INSERT INTO ActInstanceTaskHaveDone (ActivityInstanceID, ActivityTaskBatchID, ActivityTaskID, TransactorID, TargetDateTime) VALUES (0, 0, 1, @p0, NOW()), (0, 0, 2, @p0, NOW())", b);

                Assert.Equal(new Dictionary<string, int> { { a, 1 }, { b, 2 } }, Step2(rule, "THRESHOLD_TYPE=count|THRESHOLD_VALUE=1"));
            }
        }

        [Fact]
        public void AUserDefinedRuleGivesTheUsersItsScriptNames()
        {
            // The script returns "u3|b" as one text. Both named users get state 1, even u3, who is
            // not a step transactor. a, named on the step but not by the script, gets no task.
            Assert.Equal(new Dictionary<string, int> { { "u3", 1 }, { b, 1 } }, Step2("USER_DEFINE_RULE", "['u3', '" + b + "'].join('|')"));
        }
    }
}
