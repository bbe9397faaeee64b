/*
 * Runs one sample flow from the console. It first loads sample.sql into the workflow_scheme
 * database, lists what alice may start, creates one instance, then repeats a step loop until a
 * flow-finish event arrives. The event overrides carry state into that loop. OnTaskCreated
 * overwrites taskBatch and task, and OnFlowFinish sets finished, which the while condition reads.
 * Each pass prints the next steps and their handlers. It then reads the transactor of the stored
 * task from ActInstanceTaskTodoList and submits that task as that user.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Example
{
    /// <summary>A host application: derives from WFHost, prints the events it receives, and walks the sample flow.</summary>
    public class ExampleHost : WFHost
    {
        /// <summary>
        /// Batch and task ids from the most recent TaskCreated event; each new event overwrites
        /// them, and Main submits whichever task they name at the time.
        /// </summary>
        private int taskBatch, task;
        /// <summary>
        /// False until OnFlowFinish runs during some engine call; the loop in Main checks it before
        /// each pass.
        /// </summary>
        private bool finished;

        protected override void OnFlowStartup(object sender, FlowStartupEventArgs e) { Print("FlowStartup", "instance " + e.InstanceID); }
        protected override void OnFlowFinish(object sender, FlowFinishEventArgs e) { finished = true; Print("FlowFinish", "instance " + e.InstanceID); }
        protected override void OnStepStartup(object sender, StepStartupEventArgs e) { Print("StepStartup", "step " + e.ModelStepId); }
        protected override void OnStepFinish(object sender, StepFinishEventArgs e) { Print("StepFinish", "step " + e.ModelStepId); }
        protected override void OnTaskExecuted(object sender, TaskExecutedEventArgs e) { Print("TaskExecuted", "batch " + e.BatchID + ", task " + e.TaskID); }

        protected override void OnTaskCreated(object sender, TaskCreatedEventArgs e)
        {
            // If several tasks are created before the next submit, only the last one is kept here
            // and submitted.
            taskBatch = e.BatchID;
            task = e.TaskID;
            Print("TaskCreated", "batch " + e.BatchID + ", task " + e.TaskID);
        }

        private static void Print(string name, string what) { Console.WriteLine("  event " + name + ": " + what); }

        public static void Main()
        {
            // Runs the whole of sample.sql, read from the program's own directory, as one text
            // command on the workflow_scheme connection before any engine call is made.
            cSqlHelper.ExecuteNonQuery(cSqlHelper.GetConnectionString("workflow_scheme"), CommandType.Text,
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql")));
            Guid model = new Guid("11111111-1111-1111-1111-111111111111"), scheme = new Guid("22222222-2222-2222-2222-222222222222");
            ExampleHost host = new ExampleHost();

            foreach (FirstStepActSchemeBasicInfo entry in host.GetEntries("alice"))
            {
                Console.WriteLine("alice may start: " + entry.SchemeName + " at step " + entry.ActivityModelStepId);
            }
            Console.WriteLine("CreateInstance by alice:");
            // The returned Hashtable is read by key: INSTANCE_ID and STEP_ID are cast straight to
            // int, so a value of any other boxed type throws InvalidCastException, while the batch
            // and task ids are only printed.
            Hashtable first = host.CreateInstance(model, scheme, "alice", "LEAVE-1");
            int instance = (int)first["INSTANCE_ID"];
            int step = (int)first["STEP_ID"];
            // Starts as the creator and is replaced by each handler printed below, so it ends as
            // the last handler of the last next step listed.
            string user = "alice";
            Console.WriteLine("  instance " + instance + ", step " + step + ", batch " + first["TASK_BATCH_ID"] + ", task " + first["TASK_ID"]);
            while (!host.finished)
            {
                // Every candidate overwrites step and user, so with two candidates the next pass
                // asks from the second one and its last handler.
                foreach (Hashtable next in host.GetNextSteps(model, scheme, step, user, ""))
                {
                    ActivityModelStepsInfo nextStep = (ActivityModelStepsInfo)next["STEP_DATA"];
                    Console.WriteLine("next step: " + nextStep.ActivityModelStepId + " " + nextStep.ActivityModelStepName + " (" + nextStep.ActionName + ")");
                    Hashtable users = host.GetNextUsers(model, scheme, nextStep.ActivityModelStepId, "");
                    // USERS_DATA is cast to an ArrayList of ActSchemeStepTransactor; an empty list
                    // leaves user as it was.
                    foreach (ActSchemeStepTransactor transactor in (ArrayList)users["USERS_DATA"])
                    {
                        Console.WriteLine("  its handler: " + transactor.ObjectType + " " + transactor.ObjectID);
                        user = transactor.ObjectID;
                    }
                    step = nextStep.ActivityModelStepId;
                }
                string submitter = (string)cSqlHelper.ExecuteDataset(cSqlHelper.GetConnectionString("workflow_instance"), CommandType.Text,
                    "SELECT TransactorID FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@i AND ActivityTaskBatchID=@b AND ActivityTaskID=@t",
                    cSqlHelper.NewSqlParameter("@i", instance), cSqlHelper.NewSqlParameter("@b", host.taskBatch), cSqlHelper.NewSqlParameter("@t", host.task)).Tables[0].Rows[0][0];
                Console.WriteLine("Submit by " + submitter + " (batch " + host.taskBatch + ", task " + host.task + "):");
                // Submits with two empty lists and an empty last argument. The loop ends only
                // after some call has raised FlowFinish.
                host.Submit(instance, host.taskBatch, host.task, new ArrayList(), new ArrayList(), submitter, "LEAVE-1", "");
            }
            Console.WriteLine("The flow has finished.");
        }
    }
}
