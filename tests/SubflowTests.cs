/*
 * Tests sub-flows: a child instance started with no initiator, an InvokeStep that runs one child
 * and waits for it, a MatrixStep that starts only the appointed invoke, and the invoke queue and
 * CallBack that resume the parent. Child() and Parent() seed the two definitions, the host field
 * collects events, and the Db helpers read tasks and queue rows. While a child runs, the parent
 * holds an open task for transactor "0" on the invoking step's batch, and the tests use that task
 * as the sign of a waiting parent.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>Sub-flows: starting without an initiator, InvokeStep and MatrixStep children, the queue and the call back.</summary>
    public class SubflowTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with an empty
        /// Events list.
        /// </summary>
        private readonly RecordingHost host = new RecordingHost();

        /// <summary>A child scheme: 1 (u3) → 2 StopStep.</summary>
        private static Seed Child()
        {
            // Seed.User writes with REPLACE, so calling it again in each test overwrites the row
            // instead of failing.
            Seed.User("u3");
            return new Seed("Child").Step(1, "OneActionStep", root: true).Step(2, "StopStep").Rel(1, 2)
                .Transactor(1, "User", "u3").Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
        }

        /// <summary>A parent: 1 (u1) → 2 the given step → 4 (u2) → 3 StopStep.</summary>
        private static Seed Parent(string actionName)
        {
            Seed.User("u1");
            Seed.User("u2");
            // Step ids are only labels: the flow order 1 → 2 → 4 → 3 comes from the Rel rows
            // alone.
            return new Seed("Parent").Step(1, "OneActionStep", root: true).Step(2, actionName).Step(4, "OneActionStep").Step(3, "StopStep")
                .Rel(1, 2).Rel(2, 4).Rel(4, 3)
                .Transactor(1, "User", "u1").Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve")
                .Transactor(4, "User", "u2").Rule(4, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
        }

        /// <summary>
        /// Counts a handler's open tasks (TaskState 1) in one instance; passing "0" counts the
        /// parent's waiting task.
        /// </summary>
        private static int OpenTasks(int inst, string user)
        {
            return Db.Count("SELECT COUNT(*) FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND TransactorID=@p1 AND TaskState=1", inst, user);
        }

        private static int Queued(int parent)
        {
            // The id of a queued child of the parent; Scalar gives null when no row exists, and
            // Convert.ToInt32 turns null into 0.
            return Convert.ToInt32(Db.Scalar("SELECT ChildInstanceID FROM ActInstanceInvokeQueue WHERE ParentInstanceID=@p0", parent));
        }

        [Fact]
        public void InvokeWorkflowStartsAnInstanceWhoseFirstHandlersHaveOpenTasks()
        {
            Seed child = Child();

            // Returns the new instance id.
            int inst = host.InvokeWorkflow(child.Scheme, "REF");

            // No initiator is stored as an empty string, yet the first step's handler u3 still
            // gets an open task.
            Assert.Equal("", Db.Scalar("SELECT Initiator FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
            Assert.Equal(1, OpenTasks(inst, "u3"));
            Assert.Contains("FlowStartup", host.Names);
        }

        [Fact]
        public void AnInvokeStepRunsAChildAndGoesOnWhenTheChildEnds()
        {
            Seed child = Child(), parent = Parent("InvokeStep");
            // Seed.Step writes no InvokeHandler, so parent step 2 is pointed here at the child
            // scheme as a local call.
            Db.Exec("UPDATE ActSchemeStep SET InvokeHandler=@p1, IsLocalInvoke=1 WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", parent.Scheme, child.Scheme);
            int inst = (int)host.CreateInstance(parent.Model, parent.Scheme, "u1", "REF")["INSTANCE_ID"];

            // Submitting task 1 of batch 1 moves the parent on to step 2, which starts the child.
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");

            int childInst = Queued(inst);
            Assert.Equal(1, OpenTasks(childInst, "u3"));
            Assert.Equal(1, OpenTasks(inst, "0"));
            // The waiting task carries task id 1.
            Assert.Equal(1, Db.Scalar("SELECT ActivityTaskID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND TransactorID='0'", inst));
            Assert.Contains("SubflowCall", host.Names);
            Assert.Contains("SubflowStartup", host.Names);
            // The new task for u3 must be reported with the child's instance id, not the parent's.
            Assert.Contains(host.Of<TaskCreatedEventArgs>("TaskCreated"), e => e.InstanceID == childInst);
            // Cleared so the checks below see only what the child's submit causes.
            host.Events.Clear();

            host.Submit(childInst, 1, 1, new ArrayList(), new ArrayList(), "u3", "REF", "");

            // CurState 3 is the finished state reached at the child's StopStep.
            Assert.Equal(3, Db.Scalar("SELECT CurState FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", childInst));
            Assert.Equal(0, OpenTasks(inst, "0"));
            Assert.Equal(1, OpenTasks(inst, "u2"));
            Assert.Contains(host.Of<TaskCreatedEventArgs>("TaskCreated"), e => e.InstanceID == inst);
            // The prefixes keep only flow and sub-flow events: first the child finishes, then the
            // sub-flow finish, then the call back into the parent.
            Assert.Equal(new[] { "FlowFinish", "SubflowFinish", "SubflowCallback" }, host.Names.Where(n => n.StartsWith("Flow") || n.StartsWith("Subflow")));
        }

        [Fact]
        public void AMatrixStepStartsOneChildPerAppointedInvoke()
        {
            Seed child = Child(), parent = Parent("MatrixStep");
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            // Two invokes are listed for step 2, one for the child scheme and one for a GUID with
            // no scheme rows; only the child scheme is appointed below.
            Db.Exec("INSERT INTO ActSchemeStepInvokeList (ActivitySchemeGuid, ActivityModelStepId, InvokeID, InvokeGuid, InvokeName) VALUES (@p0, 2, 1, @p1, 'child'), (@p0, 2, 2, @p2, 'other')",
                parent.Scheme, child.Scheme, second);
            int inst = (int)host.CreateInstance(parent.Model, parent.Scheme, "u1", "REF")["INSTANCE_ID"];

            // The appointed invoke pairs step id 2 and a scheme GUID with a "|".
            host.Submit(inst, 1, 1, new ArrayList { "2|" + child.Scheme }, new ArrayList(), "u1", "REF", "");

            int childInst = Queued(inst);
            // A single queue row shows that the invoke which was not appointed started nothing.
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceInvokeQueue WHERE ParentInstanceID=@p0", inst));
            Assert.Equal(child.Scheme, (Guid)(Db.Scalar("SELECT ActivitySchemeGuid FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", childInst)));
            Assert.Equal(1, OpenTasks(childInst, "u3"));
            Assert.Contains("SubflowStartup", host.Names);
        }

        [Fact]
        public void AddInvokeQueueWritesTheRowAndCallBackSubmitsTheWaitingBatch()
        {
            Seed parent = Parent("InvokeStep");
            // A fresh GUID matches no scheme, so the queue row checked below is the one built by
            // hand.
            Db.Exec("UPDATE ActSchemeStep SET InvokeHandler=@p1, IsLocalInvoke=1 WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", parent.Scheme, Guid.NewGuid());
            int inst = (int)host.CreateInstance(parent.Model, parent.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");
            // Columns added by name alone are string columns, so the row's numbers are held as
            // text until they are written.
            DataTable queue = new DataTable();
            foreach (string column in new[] { "ParentInstanceID", "ParentTaskBatchID", "IsLocalInvoke", "IsSynchInvoke", "ChildInstanceID", "DataBody", "ExchangeState", "ChildInstState", "RemoteIP" })
            {
                queue.Columns.Add(column);
            }
            // Batch 2 is the parent's invoking batch; 999 only serves to find this row again
            // below.
            queue.Rows.Add(inst, 2, 1, 1, 999, "<data/>", 0, 0, "127.0.0.1");
            DataSet set = new DataSet();
            set.Tables.Add(queue);

            host.AddInvokeQueue(set);

            // DataBody comes back as written, and both the exchange state and the child state read
            // 0.
            Assert.Equal("<data/>", Db.Scalar("SELECT DataBody FROM ActInstanceInvokeQueue WHERE ParentInstanceID=@p0 AND ChildInstanceID=999", inst));
            Assert.Equal("0,0", Db.Scalar("SELECT CONCAT(ExchangeState, ',', ChildInstState) FROM ActInstanceInvokeQueue WHERE ParentInstanceID=@p0 AND ChildInstanceID=999", inst));
            // Adding the queue row leaves the parent's waiting task open.
            Assert.Equal(1, OpenTasks(inst, "0"));

            // CallBack with the parent and its waiting batch 2 closes the waiting task and opens
            // step 4 for u2.
            host.CallBack(inst, 2, "REF");

            Assert.Equal(0, OpenTasks(inst, "0"));
            Assert.Equal(1, OpenTasks(inst, "u2"));
        }

        [Fact]
        public void CallBackSubmitsEveryTaskOfTheBatchAndReportsEachNewTaskOnce()
        {
            Seed.User("u3");
            // Step 2 gets handlers u2 and u3 under an AND rule, so the batch completes only once
            // both tasks are submitted.
            Seed parent = Parent("OneActionStep").Transactor(2, "User", "u2").Transactor(2, "User", "u3")
                .Rule(2, "BASE_ASSIGN_RULE", "TASK_TYPE=approve").Rule(2, "AND_ASSIGN_RULE", "");
            int inst = (int)host.CreateInstance(parent.Model, parent.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");
            host.Events.Clear();

            // CallBack on batch 2 submits both of its open tasks.
            host.CallBack(inst, 2, "REF");

            // Both tasks read state 2, submitted; since the values are equal, the dictionary's
            // order does not matter.
            Assert.Equal(new[] { 2, 2 }, Db.Tasks(inst, 2).Values);
            Assert.Equal(1, OpenTasks(inst, "u2"));
            // Two tasks were submitted, yet the task for step 4 is reported only once.
            Assert.Single(host.Of<TaskCreatedEventArgs>("TaskCreated"), e => e.ModelStepID == 4);
        }
    }
}
