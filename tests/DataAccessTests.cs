/*
 * Calls the engine's BLL methods straight against the database and checks the rows with Db.
 * Instance adds one instance row, then one open-task row in batch 1 for each state given, with
 * task ids 1, 2 and so on.
 */
using System;
using System.Collections;
using System.Linq;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The data-access rules that starting an instance rests on, through the engine's own calls.</summary>
    public class DataAccessTests
    {
        private static int Instance(params int[] taskStates)
        {
            int inst = ActInstanceBasicBLL.Add(Guid.NewGuid(), DateTime.Now, DateTime.Now, "u1", "1", 1);
            for (int i = 0; i < taskStates.Length; i++)
            {
                Db.Exec("INSERT INTO ActInstanceTaskTodoList (ActivityInstanceID, ActivityTaskBatchID, ActivityTaskID, TransactorID, TaskState) VALUES (@p0, 1, @p1, 'u1', @p2)",
                    inst, i + 1, taskStates[i]);
            }
            return inst;
        }

        [Fact]
        public void AddReadsBackTheNewestIdInItsOwnTransaction()
        {
            int first = Instance();
            int second = Instance();

            Assert.True(second > first);
            Assert.Equal(second, Db.Scalar("SELECT MAX(ActivityInstanceID) FROM ActInstanceBasic"));
        }

        [Fact]
        public void AFailedAddIsRolledBackAndGivesZero()
        {
            int before = Db.Count("SELECT COUNT(*) FROM ActInstanceBasic");

            // An initiator id of 300 characters makes the insert fail. Add then returns 0 and
            // leaves the row count unchanged.
            int id = ActInstanceBasicBLL.Add(Guid.NewGuid(), DateTime.Now, DateTime.Now, new string('x', 300), "1", 1);

            Assert.Equal(0, id);
            Assert.Equal(before, Db.Count("SELECT COUNT(*) FROM ActInstanceBasic"));
        }

        [Fact]
        public void ClausesOnOneFieldAreOredAndFieldsAnded()
        {
            // Tasks 1 to 4 get states 0, 1, 2 and -1. The second instance's state-1 row checks
            // that the instance filter also applies. States 1 or 0 match tasks 2 and 1, but not 3,
            // 4 or the other instance's row.
            int inst = Instance(0, 1, 2, -1);
            Instance(1);

            IList open = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(inst, 1, 1, 0);

            Assert.Equal(new[] { 1, 2 }, open.Cast<ActInstanceTaskTodoListInfo>().Select(t => t.ActivityTaskID).OrderBy(i => i));
        }

        [Fact]
        public void ADBNullValueIsWrittenAsNull()
        {
            int inst = Instance();

            ActInstanceBasicBLL.StartDelay(inst);

            // StartDelay is expected to leave DueTime as a database NULL, not as a default date.
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT DueTime FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst));
        }
    }
}
