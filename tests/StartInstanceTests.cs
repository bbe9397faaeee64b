/*
 * Checks that starting an instance writes its basic row, a first task batch on the root step and
 * one open task for the initiator, and raises the startup events in order. It also covers the
 * scheme-only overload, an unknown definition that writes and raises nothing, and reading back the
 * root step and the first form. Each test seeds a definition with Seed, drives a RecordingHost and
 * reads the tables back through Db.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    public class StartInstanceTests
    {
        [Fact]
        public void CreateInstanceWritesTheInstanceItsFirstBatchAndTheInitiatorsTask()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();

            // The result holds the new instance's ids; step, batch and task ids each start at 1
            // within a new instance.
            Hashtable res = host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF-1");

            int inst = (int)res["INSTANCE_ID"];
            Assert.Equal(seed.Model, res["MODEL_GUID"]);
            Assert.Equal(seed.Scheme, res["SCHEME_GUID"]);
            Assert.Equal(1, res["STEP_ID"]);
            Assert.Equal(1, res["TASK_BATCH_ID"]);
            Assert.Equal(1, res["TASK_ID"]);
            Assert.Equal("u1", res["CUR_USER_ID"]);
            DataRow basic = Db.Rows("SELECT * FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst).Rows[0];
            // CurState 1 marks a running instance, and the submit tests expect 3 once the stop
            // step is reached; CurStep is stored as text, hence "1".
            Assert.Equal(1, basic["CurState"]);
            Assert.Equal("1", basic["CurStep"]);
            Assert.Equal("u1", basic["Initiator"]);
            DataRow batch = Db.Rows("SELECT * FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0", inst).Rows[0];
            Assert.Equal(1, batch["ActivityModelStepId"]);
            Assert.Equal("REF-1", batch["ResourceSetID"]);
            DataTable todo = Db.Rows("SELECT * FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0", inst);
            Assert.Single(todo.Rows);
            Assert.Equal("u1", todo.Rows[0]["TransactorID"]);
            // TaskState 1 is an open task; submitted tasks read 2 in the submit tests.
            Assert.Equal(1, todo.Rows[0]["TaskState"]);
            Assert.Equal(1, todo.Rows[0]["TaskType"]);
            // Distinct drops repeated names, so this checks which kinds of event came and in what
            // order, not how many of each.
            Assert.Equal(new[] { "FlowStartup", "StepStartup", "TaskCreated" }, host.Names.Distinct());
        }
    
        [Fact]
        public void CreateInstanceBySchemeAloneFindsTheModel()
        {
            Seed seed = Seed.Linear();

            // No model is given here; the test expects it to be found from the scheme's row.
            Hashtable res = new RecordingHost().CreateInstance(seed.Scheme, "u1", "REF-2");

            Assert.Equal(seed.Model, res["MODEL_GUID"]);
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND TransactorID='u1' AND TaskState=1", res["INSTANCE_ID"]));
        }

        [Fact]
        public void CreateInstanceOfAnUnknownSchemeGivesAnEmptyTableAndWritesNothing()
        {
            RecordingHost host = new RecordingHost();
            int before = Db.Count("SELECT COUNT(*) FROM ActInstanceBasic");

            Hashtable res = host.CreateInstance(Guid.NewGuid(), Guid.NewGuid(), "u1", "REF-3");

            // Fresh GUIDs match no rows, so the result is empty, and the unchanged row count and
            // empty event list show that nothing was written or raised.
            Assert.Empty(res);
            Assert.Equal(before, Db.Count("SELECT COUNT(*) FROM ActInstanceBasic"));
            Assert.Empty(host.Events);
        }

        [Fact]
        public void GetRootAndGetFirstStepFormIDReadTheRootStep()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();

            Assert.Equal(1, host.GetRoot(seed.Model, seed.Scheme).ActivityModelStepId);
            Assert.Equal("F1", host.GetFirstStepFormID(seed.Scheme));
            // Seed gives each step the form id F plus its step id, so root step 1 gives F1; an
            // unknown scheme gives an empty string, not null.
            Assert.Equal("", host.GetFirstStepFormID(Guid.NewGuid()));
        }
    }
}
