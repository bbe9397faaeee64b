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
            return Convert.ToInt32(Db.Scalar("SELECT ActivityTaskID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=@p1 AND TransactorID=@p2 AND TaskState=1", inst, batch, user));
        }

        [Fact]
        public void SubmitWalksTheLinearDefinitionToItsEnd()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Events.Clear();

            host.Submit(seed.Model, seed.Scheme, 1, new ArrayList(), inst, 1, 1, "u1", "REF", new ArrayList(), new Hashtable(), "");

            DataRow batch1 = Db.Rows("SELECT * FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1", inst).Rows[0];
            Assert.NotEqual(DBNull.Value, batch1["CompleteDateTime"]);
            Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1 AND TaskState<>2", inst));
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceTaskHaveDone WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=1 AND TransactorID='u1'", inst));
            Assert.Equal(2, Db.Scalar("SELECT ActivityModelStepId FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst));
            int task = OpenTask(inst, 2, "u2");
            Assert.Equal("2", Db.Scalar("SELECT CurStep FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
            Assert.Equal(new[] { "TaskExecuted", "StepFinish", "StepStartup", "TaskCreated" }, host.Names.Distinct());
            host.Events.Clear();

            host.Submit(inst, 2, task, new ArrayList(), new ArrayList(), "u2", "REF", "");

            DataRow basic = Db.Rows("SELECT * FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst).Rows[0];
            Assert.Equal(3, basic["CurState"]);
            Assert.Equal("3", basic["CurStep"]);
            Assert.NotEqual(DBNull.Value, basic["CompleteTime"]);
            Assert.Contains("FlowFinish", host.Names);
        }
    }
}
