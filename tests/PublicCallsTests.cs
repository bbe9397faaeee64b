/*
 * Exercises the data and definition calls a host makes beside WFHost. These cover browsing schemes
 * and model steps, reading instances, batches and work lists, reading a step's side rules, and
 * authoring models, connectors and scheme rules. Test data comes from Seed and RecordingHost.
 * Calls that need an IDbTransaction get one from InTransaction, which opens it by data-source
 * alias and commits it in a finally block. Row order is ignored through sorted ids or single
 * values, except where a test asserts an order itself.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Runtime;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The public calls a host makes beside WFHost.</summary>
    public class PublicCallsTests
    {
        /// <summary>
        /// Runs the work on a transaction opened for the alias and commits it in the finally block,
        /// so even a throwing call commits before the exception leaves; there is no rollback path.
        /// </summary>
        private static T InTransaction<T>(string alias, Func<IDbTransaction, T> work)
        {
            IDbTransaction trans = cSqlHelper.GetTransByAlias(alias);
            try { return work(trans); }
            finally { cSqlHelper.CommitTrans(trans); }
        }

        /// <summary>
        /// Reduces any list of ModelStep-derived objects to their sorted step ids.
        /// </summary>
        private static int[] Ids(IEnumerable steps)
        {
            return steps.Cast<ModelStep>().Select(s => s.StepID).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void DefinitionsAreBrowsedAndSearched()
        {
            Seed seed = Seed.Branches("AND_BRANCH", "AND_MERGE");
            // A name unique to this scheme makes the name searches below return exactly one
            // scheme.
            Db.Exec("UPDATE ActSchemeBasic SET SchemeName=@p1 WHERE ActivitySchemeGuid=@p0", seed.Scheme, "Browse " + seed.Scheme);
            ActivityScheme scheme = ActivityScheme.GetBySchemeId(seed.Scheme);

            Assert.Equal(seed.Model, scheme.ModelGuid);
            // The branch scheme has five steps, with step 1 as its root.
            Assert.Equal(5, scheme.GetStep().Count);
            Assert.Equal(1, scheme.GetRootStep().StepID);
            // OneLevel gives direct neighbours only. SubTree walks every following or preceding
            // step, so step 1 reaches 3, 4, 5 and 6, and step 6 goes back to 1, 4 and 5.
            Assert.Equal(new[] { 4, 5 }, Ids(new ModelStep(seed.Model, 1).GetNext(DefinitionScope.OneLevel)));
            Assert.Equal(new[] { 4, 5 }, Ids(new ModelStep(seed.Model, 6).GetPrev(DefinitionScope.OneLevel)));
            Assert.Equal(new[] { 3, 4, 5, 6 }, Ids(new SchemeStep(seed.Model, seed.Scheme, 1).GetNext(DefinitionScope.SubTree)));
            Assert.Equal(new[] { 1, 4, 5 }, Ids(new SchemeStep(seed.Model, seed.Scheme, 6).GetPrev(DefinitionScope.SubTree)));
            Assert.Equal(10, SchemeConnector.GetByPrevStep(seed.Model, seed.Scheme, 1).ConnectorID);
            Assert.True(ActivityScheme.IsExist(seed.Scheme));
            Assert.Contains(ActivityScheme.GetAll().Cast<ActivityScheme>(), s => s.SchemeGuid == seed.Scheme);
            Assert.Equal(seed.Scheme, ActivityScheme.FindBySchemeName("Browse " + seed.Scheme).Cast<ActivityScheme>().Single().SchemeGuid);
            Assert.Equal(seed.Scheme, InTransaction(DataSource.DS_SCHEME, t => ActSchemeBasic.SelecListBySchemeName("Browse " + seed.Scheme, t)).Cast<ActSchemeBasic>().Single().ActivitySchemeGuid);
            Assert.Contains(InTransaction(DataSource.DS_SCHEME, t => ActSchemeBasic.SelectAllList(t)).Cast<ActSchemeBasic>(), s => s.ActivitySchemeGuid == seed.Scheme);
            Assert.Contains(ActSchemeBasicBLL.SelectAll().Cast<ActSchemeBasicInfo>(), s => s.ActivitySchemeGuid == seed.Scheme);
            Assert.Contains(ActSchemeBasicBLL.SelectAllByNewVersion().Cast<ActSchemeBasicInfo>(), s => s.ActivitySchemeGuid == seed.Scheme);
            // Visitors come back one row per entry, and u1 appears in two of them.
            Assert.Equal(new[] { "u1", "u1", "u2", "u3" }, ViewSchemeVisitor.SelectListBySchemeID(seed.Scheme).Cast<ViewSchemeVisitor>().Select(v => v.ObjectID).OrderBy(s => s));
        }

        [Fact]
        public void AnInvokeStepsSchemeIsASubScheme()
        {
            // Two seeds: a one-step child scheme, and a parent scheme with root step 1 and an
            // invoke step 2.
            Seed child = new Seed("Child"), parent = new Seed().Step(1, "OneActionStep", root: true).Step(2, "InvokeStep");
            // The invoke step's InvokeHandler holds the child scheme's guid, which GetSubScheme
            // follows.
            Db.Exec("UPDATE ActSchemeStep SET InvokeHandler=@p1 WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", parent.Scheme, child.Scheme);

            Assert.Equal(child.Scheme, ActivityScheme.GetBySchemeId(parent.Scheme).GetSubScheme().Cast<ActivityScheme>().Single().SchemeGuid);
        }

        [Fact]
        public void AnInstanceAndItsTasksAreInspected()
        {
            Seed seed = Seed.Branches("AND_BRANCH", "AND_MERGE");
            RecordingHost host = new RecordingHost();
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");
            // Batch 3's creation time is pinned so the value read back can be compared to the
            // second.
            Db.Exec("UPDATE ActInstanceTaskBatch SET CreatedDateTime='2026-02-03 04:05:06' WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=3", inst);

            ActivityInstance instance = ActivityInstance.GetByInstanceID(inst);
            // After the AND branch both branch steps are current, and CurrentStep holds them as
            // strings.
            Assert.Equal(new[] { "4", "5" }, instance.InstanceInfo.CurrentStep.OrderBy(s => s));
            Assert.Equal(ActiveState.Active, instance.InstanceInfo.State);
            Assert.Equal(3, instance.GetTodoTask().Count);

            TaskTodo todo = TaskTodo.GetByTaskID(inst, 3, 1);
            Assert.Equal("u3", todo.TransactorID);
            Assert.Equal(5, todo.StepID);
            Assert.Equal(inst, todo.GetInstance().InstanceID);
            TaskBatch batch = todo.GetBatch();
            Assert.Equal(new DateTime(2026, 2, 3, 4, 5, 6), batch.InfoBatch.CreateTime);
            // Filtering the batch by the Active and Hangup states returns only u3's open task.
            Assert.Equal("u3", batch.GetTaskTodo(Runtime.TaskState.Active, Runtime.TaskState.Hangup).Cast<TaskTodo>().Single().TransactorID);
            // Batch 1's one-level successors are batches 2 and 3, one per branch.
            Assert.Equal(new[] { 2, 3 }, new TaskBatch(seed.Model, seed.Scheme, 1, inst, 1).GetNext(DefinitionScope.OneLevel).Cast<TaskBatch>().Select(b => b.TaskBatchID).OrderBy(i => i));
        }

        [Fact]
        public void WorkListsAreReadPerUserInstanceAndBatch()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");

            Assert.Equal("u2", ActInstanceTaskTodoListBLL.SelectByTransactorID(inst, 2, "u2").Cast<ActInstanceTaskTodoListInfo>().Single().TransactorID);
            // Only batch 2 has a task in state 1; u1's row in batch 1 stays in the to-do list with
            // state 2 and also appears in the have-done list.
            Assert.Equal(new[] { 2 }, ActInstanceTaskTodoListBLL.SelectByTaskState(inst, 1).Cast<ActInstanceTaskTodoListInfo>().Select(t => t.ActivityTaskBatchID));
            Assert.Equal(2, ActInstanceTaskTodoListBLL.SelectByBatchID(inst, 1).Cast<ActInstanceTaskTodoListInfo>().Single().TaskState);
            Assert.Equal("u1", ActInstanceTaskHaveDoneBLL.SelectByBatchID(inst, 1).Cast<ActInstanceTaskHaveDoneInfo>().Single().TransactorID);
            Assert.Equal("u1", ActInstanceBasicBLL.SelectByInstanceID(inst).Single().Initiator);
            Assert.Equal(new[] { 1, 2 }, ActInstanceTaskBatchBLL.SelectByInstanceID(inst).Cast<ActInstanceTaskBatchInfo>().Select(b => b.ActivityModelStepId).OrderBy(i => i));
            Assert.Equal("u2", InTransaction(DataSource.DS_INSTANCE, t => ActInstanceTaskTodoList.SelectList(inst, 2, t)).Cast<ActInstanceTaskTodoList>().Single().TransactorID);
            Assert.Equal("u1", InTransaction(DataSource.DS_INSTANCE, t => ActInstanceTaskHaveDone.SelectList(inst, 1, 1, t)).Cast<ActInstanceTaskHaveDone>().Single().TransactorID);
        }

        [Fact]
        public void AStepsSideRulesAreRead()
        {
            Seed seed = Seed.Linear();
            string first = Seed.Unique("act"), second = Seed.Unique("act");
            // The sort values are the reverse of insertion order, and the handle list below comes
            // back ordered by its action's sort value.
            Db.Exec("INSERT INTO Sys_Action (ActionName, sort) VALUES (@p0, 2), (@p1, 1)", first, second);
            Db.Exec("INSERT INTO ActSchemeStepLHdl (ActivitySchemeGuid, ActivityModelStepId, LHandleID, LHandleName, LHandeCase) VALUES (@p0, 1, @p1, 'first', 'c1'), (@p0, 1, @p2, 'second', 'c2')", seed.Scheme, first, second);
            Db.Exec("INSERT INTO ActSchemeAgent (ActivitySchemeGuid, ActivityModelStepId, LHandleID, ObjectType, ObjectID) VALUES (@p0, 1, 3, 'person', 'u9')", seed.Scheme);
            Db.Exec("INSERT INTO ActSchemeRuleWaiting (ActivitySchemeGuid, ActivityModelStepId, WarningType, RuleExp) VALUES (@p0, 1, 'AND_WAITING_RULE', 'X=1')", seed.Scheme);
            Db.Exec("INSERT INTO ActAuditIdea (ActivitySchemeGuid, ActivityModelStepId, FieldId, FieldName) VALUES (@p0, 1, 'opinion', 'Opinion')", seed.Scheme);

            Assert.Equal(new[] { "second", "first" }, ActSchemeStepLHdlBLL.SelectByStepId(seed.Scheme, 1).Cast<ActSchemeStepLHdlInfo>().Select(h => h.LHandleName));
            Assert.Equal("c2", ActSchemeStepLHdlBLL.SelectByHandleID(seed.Scheme, 1, second).Cast<ActSchemeStepLHdlInfo>().Single().LHandeCase);
            Assert.Equal("u9", InTransaction(DataSource.DS_SCHEME, t => ActSchemeAgent.SelectListByStepID(seed.Scheme, 1, t)).Cast<ActSchemeAgentData>().Single().ObjectID);
            Assert.Equal("AND_WAITING_RULE", InTransaction(DataSource.DS_SCHEME, t => ActSchemeRuleWaiting.SelectList(seed.Scheme, 1, t)).Cast<ActSchemeRuleWaiting>().Single().WarningType);
            Assert.Equal("Opinion", ActAuditIdea.SelectListByStepID(seed.Scheme, 1).Cast<ActAuditIdea>().Single().FieldName);
            Assert.Equal("opinion", ActAuditIdeaBLL.SelectByStepID(seed.Scheme, 1).Single().FieldId);

            // A random high instance id with no seeded instance keeps these commission rows apart
            // from other tests' instances.
            int inst = new Random().Next(100000, int.MaxValue);
            InTransaction(DataSource.DS_INSTANCE, t => BLL.ActInstanceCommission.Insert(inst, 1, 1, "u7", t));
            Assert.Equal("u7", InTransaction(DataSource.DS_INSTANCE, t => BLL.ActInstanceCommission.SelectListByTaskID(inst, 1, 1, t)).Cast<ActInstanceCommissionData>().Single().TransactorID);
        }

        [Fact]
        public void DefinitionsAreAuthored()
        {
            // A new model guid, plus a scheme guid taken from an otherwise empty Seed.
            Guid model = Guid.NewGuid(), scheme = new Seed().Scheme;
            // All model writes run in one transaction. Step 1 is added and deleted, step 2 is
            // changed to a stop step, and connector 7 is added and then updated to point at step
            // 3.
            InTransaction(DataSource.DS_MODEL, t =>
            {
                cActivityModels.Add(model, "Authored", "", "1", "", "me", true, true, true, DateTime.Now, t);
                cActivityModels.Update(model, "Renamed", "", "2", "", "me", true, true, true, DateTime.Now, t);
                cActivityModelSteps.Add(model, 1, "One", "OneActionStep", "", Guid.Empty, "", false, true, t);
                cActivityModelSteps.Add(model, 2, "Two", "OneActionStep", "", Guid.Empty, "", false, false, t);
                cActivityModelSteps.Update(model, 2, "End", "StopStep", "", Guid.Empty, "", false, false, t);
                cActivityModelSteps.Delete(model, 1, t);
                ModelConnector.Add(new ModelConnector(model, 7, 0, "1", "2"), t);
                ModelConnector.Update(new ModelConnector(model, 7, 1, "1", "3"), t);
                return 0;
            });
            Assert.Equal("Renamed", Db.Scalar("SELECT ActivityModelName FROM ActivityModels WHERE ActivityModelGuid=@p0", model));
            // The only stop step left in the model is the renamed step 2.
            Assert.Equal("StopStep", InTransaction(DataSource.DS_MODEL, t => cActivityModelSteps.SelectListStop(model, t)).Cast<cActivityModelSteps>().Single().ActionName);
            // The rows are loaded inside the transaction; ConvertProvider then maps them to
            // cActivityModelSteps objects by table name.
            Assert.Contains(new ConvertProvider().Convert(InTransaction(DataSource.DS_MODEL, t => new DataTableReader(Load(cActivityModelSteps.SelectAll(t)))), "ActivityModelSteps").Cast<cActivityModelSteps>(), s => s.ActivityModelGuid == model);
            Assert.Equal("3", InTransaction(DataSource.DS_MODEL, t => ModelConnector.Select(model, 7, t)).Cast<ModelConnector>().Single().NextSteps);

            InTransaction(DataSource.DS_SCHEME, t =>
            {
                // Rule 2 and transactor 1 are deleted, so only the updated rule 1 and the second
                // transactor remain. The remaining transactor reads back ID 2, so IDs follow
                // insert order in this fresh scheme.
                ActSchemeRuleAssign.Add(scheme, 1, 1, "BASE_ASSIGN_RULE", "TASK_TYPE=read", t);
                ActSchemeRuleAssign.Add(scheme, 1, 2, "PRI_ASSIGN_RULE", "", t);
                ActSchemeRuleAssign.Update(scheme, 1, 1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve", t);
                ActSchemeRuleAssign.Delete(scheme, 1, 2, t);
                ActSchemeStepTransactor.Insert(scheme, 1, "User", "u1", "u1", false, t);
                ActSchemeStepTransactor.Insert(scheme, 1, "User", "u2", "u2", false, t);
                ActSchemeStepTransactor.Delete(scheme, 1, 1, t);
                // Returning UpdateIsVisibility's result gives the lambda the value InTransaction
                // needs for its T.
                return ActSchemeBasic.UpdateIsVisibility(scheme, false, t);
            });
            Assert.Equal("TASK_TYPE=approve", InTransaction(DataSource.DS_SCHEME, t => ActSchemeRuleAssign.SelectList(scheme, 1, t)).Cast<ActSchemeRuleAssign>().Single().RuleExp);
            ActSchemeStepTransactor left = InTransaction(DataSource.DS_SCHEME, t => ActSchemeStepTransactor.SelectList(scheme, 1, t)).Cast<ActSchemeStepTransactor>().Single();
            Assert.Equal(2, left.ID);
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT IsVisibility FROM ActSchemeBasic WHERE ActivitySchemeGuid=@p0", scheme)));

            // Cleanup deletes the connector, then the steps, then the model itself.
            InTransaction(DataSource.DS_MODEL, t =>
            {
                ModelConnector.Delete(model, 7, t);
                cActivityModelSteps.DeleteAllByActivityModelGuid(model, t);
                cActivityModels.Delete(model, t);
                return 0;
            });
            Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM ActivityModelSteps WHERE ActivityModelGuid=@p0", model) + Db.Count("SELECT COUNT(*) FROM ActivityModels WHERE ActivityModelGuid=@p0", model));
        }

        [Fact]
        public void DefinitionsReadBackAsStored()
        {
            string author = Seed.Unique("author");
            // Adds an AND_MERGE connector 20 from step 1 to void step 7.
            Seed seed = Seed.Through(7, "VoidStep").Connector(20, 1, "1", "7", "AND_MERGE");
            // The unique author makes the author search return only this scheme, whose
            // OpinionStepId is set to 5.
            Db.Exec("UPDATE ActSchemeBasic SET AuthorID=@p1, OpinionStepId=5 WHERE ActivitySchemeGuid=@p0", seed.Scheme, author);
            Db.Exec("INSERT INTO ActSchemeStepLHdl (ActivitySchemeGuid, ActivityModelStepId, LHandleID, LHandleName, LHandeCase) VALUES (@p0, 1, 'h', 'h', 'amount>100')", seed.Scheme);

            Assert.Equal("amount>100", InTransaction(DataSource.DS_SCHEME, t => ActSchemeStepLHdl.SelectAllList(seed.Scheme, 1, t)).Cast<ActSchemeStepLHdl>().Single().LHandeCase);
            Assert.Equal(5, InTransaction(DataSource.DS_SCHEME, t => ActSchemeBasic.SelectListByAuthorID(author, t)).Cast<ActSchemeBasic>().Single().OpinionStepId);
            ModelConnector connector = InTransaction(DataSource.DS_MODEL, t => ModelConnector.Select(seed.Model, 20, t)).Cast<ModelConnector>().Single();
            // The connector read back is changed and written back whole; the stored column then
            // shows the new target.
            connector.NextSteps = "2";
            InTransaction(DataSource.DS_MODEL, t => ModelConnector.Update(connector, t));
            Assert.Equal("2", Db.Scalar("SELECT NextSteps FROM ActivityConnector WHERE ActivityModelGuid=@p0 AND ActivityConnectorID=20", seed.Model));
            // Definition.ModelConnector reads the same row and maps the merge router to
            // ConnectorType.Merge.
            Assert.Equal(ConnectorType.Merge, new Definition.ModelConnector(seed.Model, 20).Type);
            // Step 1's successors are step 2 and void step 7, and step 2's predecessors are steps
            // 1 and 7.
            Assert.Equal(new[] { 2, 7 }, Ids(new SchemeStep(seed.Model, seed.Scheme, 1).GetNext(DefinitionScope.OneLevel)));
            Assert.Equal(new[] { 1, 7 }, Ids(new ModelStep(seed.Model, 2).GetPrev(DefinitionScope.OneLevel)));
            // A relation from step 7 to itself leaves step 1's successors unchanged, with no
            // repeat.
            Seed loop = Seed.Through(7, "VoidStep").Rel(7, 7);
            Assert.Equal(new[] { 2, 7 }, Ids(new SchemeStep(loop.Model, loop.Scheme, 1).GetNext(DefinitionScope.OneLevel)));
        }

        [Fact]
        public void InstanceRecordsReadBackAsStored()
        {
            Seed seed = Seed.Linear();
            int inst = (int)new RecordingHost().CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            // Two rows for batch 9, one written through the DAL and one through the BLL. Ordering
            // by task id shows both kept their DataSource value.
            InTransaction(DataSource.DS_INSTANCE, t => { ActInstanceTaskHaveDone.Insert(inst, 9, 1, "u1", "", DateTime.Now, 2, "DS-X", t); return 0; });
            ActInstanceTaskHaveDoneBLL.Add(inst, 9, 2, "u1", "", DateTime.Now, 2, "DS-Y");

            Assert.Contains(InTransaction(DataSource.DS_INSTANCE, t => Load(ActInstanceBasic.SelectAll(t))).Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ActivityInstanceID"]) == inst);
            Assert.Equal(new[] { "DS-X", "DS-Y" }, Db.Rows("SELECT DataSource FROM ActInstanceTaskHaveDone WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=9 ORDER BY ActivityTaskID", inst).Rows.Cast<DataRow>().Select(r => r[0] as string));
        }

        [Fact]
        public void GetAcceptorListsTheHandlersOfEveryStep()
        {
            Seed.User("u3");
            Seed seed = Seed.Linear().Transactor(2, "User", "u3");

            IList acceptors = Transactor.GetAcceptor(seed.Model, seed.Scheme);

            // Each step-and-handler pair across the scheme is listed once: u1 on step 1, u2 and u3
            // on step 2.
            Assert.Equal(new[] { "1:u1", "2:u2", "2:u3" }, acceptors.Cast<ActSchemeStepTransactor>().Select(a => a.ActivityModelStepId + ":" + a.ObjectID).OrderBy(a => a));
        }

        /// <summary>
        /// Used inside the transaction lambdas so the reader is drained into a table before
        /// InTransaction commits.
        /// </summary>
        private static DataTable Load(IDataReader reader)
        {
            DataTable table = new DataTable();
            table.Load(reader);
            return table;
        }
    }
}
