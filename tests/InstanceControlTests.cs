/*
 * Drives a RecordingHost through the instance-control calls (route to end, halt, block, resume,
 * freeze and thaw) and checks three things after each: the rows left in the instance, task and
 * delay tables, and the event names the host recorded. It also checks the TimeLimit and cCalendar
 * arithmetic directly. Most tests start from AtStep2, which builds a linear scheme, starts an
 * instance and submits step 1, so each call under test meets two open step-2 tasks, one for u2 and
 * one for u3. Tests rewrite allowances, start times and pause rows between host calls, so the
 * order of the Db.Exec lines and the calls matters. In the asserted values a task reads 1 open, 0
 * parked and 2 closed, and an instance reads 1 running, 0 blocked, 2 halted and 3 finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Raltafen.Quarofen.Common.WorkDateTime;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The instance-control jobs and the time limits they rest on.</summary>
    public class InstanceControlTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so every test gets a fresh host
        /// whose Events list grows across its calls until cleared.
        /// </summary>
        private readonly RecordingHost host = new RecordingHost();
        private Seed seed;
        private int inst;

        /// <summary>Set A (its step 1 allowed 2 days) run to step 2, where u2 and u3 hold open tasks.</summary>
        private void AtStep2()
        {
            // Registers u3 as a user before it is added as a second handler of step 2 beside u2.
            Seed.User("u3");
            seed = Seed.Linear().Transactor(2, "User", "u3");
            // Step 2 gets an allowance of 2 in the day unit; the limit tests count it from batch
            // 2's creation time.
            Db.Exec("UPDATE ActSchemeStep SET AllowTime='2', AllowTimeUnit='天' WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", seed.Scheme);
            // CreateInstance returns a Hashtable whose INSTANCE_ID holds the new id; the instance
            // opens batch 1 at step 1 for u1.
            inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];
            // u1 submits task 1 of batch 1 with empty lists, which opens batch 2 at step 2 with
            // one task each for u2 and u3.
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");
            // Drops the creation and submit events so the assertions see only what the call under
            // test raised.
            host.Events.Clear();
        }

        /// <summary>
        /// Queries the row again on every access, so each read reflects the database after the
        /// latest host call.
        /// </summary>
        private DataRow Instance { get { return Db.Rows("SELECT * FROM ActInstanceBasic WHERE ActivityInstanceID=@p0", inst).Rows[0]; } }

        /// <summary>
        /// Maps each transactor of a batch to the state of its task.
        /// </summary>
        private Dictionary<string, int> Tasks(int batch)
        {
            return Db.Tasks(inst, batch);
        }

        [Fact]
        public void RouteEndFinishesTheInstanceAtOnce()
        {
            AtStep2();

            // u2 ends the route from its step-2 task. u2's task closes as executed, u3's open task
            // is removed, and the instance moves to step 3 and finishes.
            host.RouteEnd(inst, 2, 1, "u2");

            Assert.Equal(new Dictionary<string, int> { { "u2", 2 }, { "u3", 2 } }, Tasks(2));
            Assert.Equal(3, Instance["CurState"]);
            Assert.Equal("3", Instance["CurStep"]);
            // Distinct only checks which kinds of event occurred, in first-seen order. The next
            // assertion pins the removals to exactly one, the task u2 did not execute.
            Assert.Equal(new[] { "TaskExecuted", "TaskRemoved", "FlowFinish" }, host.Names.Distinct());
            Assert.Single(host.Of<TaskEventArgs>("TaskRemoved"));
        }

        [Fact]
        public void HaltRemovesTheOpenTasksAndHaltsTheInstance()
        {
            AtStep2();

            // Halt closes both open tasks, raising a removal event for each, and then raises
            // FlowHalt. The tasks end in state 2, as they do after RouteEnd.
            host.Halt(inst);

            Assert.Equal(new Dictionary<string, int> { { "u2", 2 }, { "u3", 2 } }, Tasks(2));
            Assert.Equal(2, Instance["CurState"]);
            Assert.Equal(new[] { "TaskRemoved", "TaskRemoved", "FlowHalt" }, host.Names);
        }

        [Fact]
        public void BlockParksTheTasksAndStopsTheClockAndResumeStartsThemAgain()
        {
            AtStep2();
            // A 5-day scheme allowance gives the instance a DueTime, so the test can watch Block
            // clear it and Resume set it again.
            Db.Exec("UPDATE ActSchemeBasic SET AllowTime='5', AllowTimeUnit='天' WHERE ActivitySchemeGuid=@p0", seed.Scheme);
            // Fixes batch 2's creation time so that, with the 2 allowed days, its step limit falls
            // exactly where the pause row is later made to start.
            Db.Exec("UPDATE ActInstanceTaskBatch SET CreatedDateTime='2026-01-05 10:00:00' WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst);

            // Block parks both tasks in state 0, sets the instance state to 0, clears DueTime and
            // opens one delay row for batch 2 with no StopTime.
            host.Block(inst);

            Assert.Equal(0, Instance["CurState"]);
            Assert.Equal(DBNull.Value, Instance["DueTime"]);
            Assert.Equal(new Dictionary<string, int> { { "u2", 0 }, { "u3", 0 } }, Tasks(2));
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceDelayQueue WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2 AND StopTime IS NULL", inst));
            Assert.Equal(new[] { "TaskChanged", "TaskChanged", "FlowBlock" }, host.Names);
            host.Events.Clear();
            // A second Block on an already blocked instance raises nothing and adds no second open
            // delay row.
            host.Block(inst);
            Assert.Empty(host.Events);

            // The pause now starts at batch 2's step limit (creation plus the 2 allowed days), so
            // when Resume stops the pause no allowance is left.
            Db.Exec("UPDATE ActInstanceDelayQueue SET StartTime='2026-01-07 10:00:00' WHERE ActivityInstanceID=@p0", inst);
            // Resume puts both tasks back in state 1, sets StopTime on the open delay row and
            // recomputes DueTime.
            host.Resume(inst);

            Assert.Equal(1, Instance["CurState"]);
            Assert.Equal(new Dictionary<string, int> { { "u2", 1 }, { "u3", 1 } }, Tasks(2));
            Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM ActInstanceDelayQueue WHERE ActivityInstanceID=@p0 AND StopTime IS NULL", inst));
            Assert.Equal(new[] { "TaskChanged", "TaskChanged", "FlowResume" }, host.Names);
            Assert.NotEqual(DBNull.Value, Instance["DueTime"]);
            // No allowance is left, so the new limit is the end of the pause. That is today, or
            // the first working day after it, at the batch's creation hour of 10.
            DateTime limit = (DateTime)host.Of<TaskChangedEventArgs>("TaskChanged").First().PropValue["LimitTime"];
            DateTime day = DateTime.Today;
            while (!cCalendar.IsWorkDay(day)) day = day.AddDays(1);
            Assert.Equal(day.AddHours(10), limit);
        }

        [Fact]
        public void FreezeAndThawStopAndStartTheClockWithoutChangingTheState()
        {
            AtStep2();
            // A 3-day scheme allowance gives Freeze and Thaw a DueTime to clear and recompute.
            Db.Exec("UPDATE ActSchemeBasic SET AllowTime='3', AllowTimeUnit='天' WHERE ActivitySchemeGuid=@p0", seed.Scheme);

            // FreezeTime stops the clock as Block does, but it leaves the state at 1 and raises no
            // flow event. It still clears DueTime, opens a delay row and raises a TaskChanged for
            // each open task.
            host.FreezeTime(inst);

            Assert.Equal(1, Instance["CurState"]);
            Assert.Equal(DBNull.Value, Instance["DueTime"]);
            Assert.Equal(1, Db.Count("SELECT COUNT(*) FROM ActInstanceDelayQueue WHERE ActivityInstanceID=@p0 AND StopTime IS NULL", inst));
            Assert.Equal(new[] { "TaskChanged", "TaskChanged" }, host.Names);
            host.Events.Clear();
            // Backdating the open pause by a week gives it a length that ThawTime must add when it
            // closes the pause.
            Db.Exec("UPDATE ActInstanceDelayQueue SET StartTime=@p1 WHERE ActivityInstanceID=@p0", inst, DateTime.Now.AddDays(-7));

            host.ThawTime(inst);

            Assert.Equal(1, Instance["CurState"]);
            // The expected DueTime counts from the instance start: the 3 allowed days plus 5, the
            // working days the test counts for the week-long pause.
            Assert.Equal(new cCalendar().getEndLimitDate((DateTime)Instance["StartupTime"], 3 + 5), Instance["DueTime"]);
            Assert.Equal(0, Db.Count("SELECT COUNT(*) FROM ActInstanceDelayQueue WHERE ActivityInstanceID=@p0 AND StopTime IS NULL", inst));
            Assert.Equal(new[] { "TaskChanged", "TaskChanged" }, host.Names);
        }

        [Fact]
        public void TheLimitsOfAnInstanceCountFromItsStartAndLeaveThePausesOut()
        {
            AtStep2();
            Db.Exec("UPDATE ActSchemeBasic SET AllowTime='3', AllowTimeUnit='天' WHERE ActivitySchemeGuid=@p0", seed.Scheme);
            // Pins the instance start and batch 2's creation so both limits become fixed values
            // rather than values relative to now.
            Db.Exec("UPDATE ActInstanceBasic SET StartupTime='2026-01-05 10:00:00' WHERE ActivityInstanceID=@p0", inst);
            Db.Exec("UPDATE ActInstanceTaskBatch SET CreatedDateTime='2026-01-05 10:00:00' WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst);
            // TimeLimit reads the stored rows on each Count call, so the inserts and updates below
            // change its later answers.
            TimeLimit limit = new TimeLimit(seed.Scheme, inst);

            // The global limit is the instance start plus the 3 scheme days. The step limit is
            // batch 2's creation plus its 2 days, one day earlier.
            Assert.Equal(new DateTime(2026, 1, 8, 10, 0, 0), limit.CountGlobalLimit());
            Assert.Equal(new DateTime(2026, 1, 7, 10, 0, 0), limit.CountStepLimit(2, 2));

            // Adds a closed pause on batch 2 that begins at the old step limit. Both limits move
            // five calendar days later, so a pause on one batch also lengthens the instance-wide
            // limit.
            Db.Exec("INSERT INTO ActInstanceDelayQueue (ActivityInstanceID, ActivityTaskBatchID, DelayID, StartTime, StopTime) VALUES (@p0, 2, 1, '2026-01-07 10:00:00', '2026-01-12 09:00:00')", inst);
            Assert.Equal(new DateTime(2026, 1, 13, 10, 0, 0), limit.CountGlobalLimit());
            Assert.Equal(new DateTime(2026, 1, 12, 10, 0, 0), limit.CountStepLimit(2, 2));

            // With the hour unit, the step limit is the 10 allowed working hours plus the working
            // hours inside the pause, counted from creation, and it no longer lands on the
            // creation hour.
            Db.Exec("UPDATE ActSchemeStep SET AllowTime='10', AllowTimeUnit='小时' WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", seed.Scheme);
            Assert.Equal(new DateTime(2026, 1, 9, 11, 0, 0), limit.CountStepLimit(2, 2)); // the pause's 7 + 8 + 8 working hours
        }

        [Fact]
        public void EachUnitGivesItsDueTimeAndTheWarningComesBefore()
        {
            // GetDT counts from the current time, so each result is bracketed between the time
            // taken before the call and the time after it.
            DateTime before = DateTime.Now;
            Assert.InRange(TimeLimit.GetDT("1", "年"), before.AddYears(1), DateTime.Now.AddYears(1));
            Assert.InRange(TimeLimit.GetDT("2", "月"), before.AddMonths(2), DateTime.Now.AddMonths(2));
            DateTime days = TimeLimit.GetDT("3", "天");
            // The day unit may spread 3 days over as many as 5 calendar days; the extra 0.01
            // covers time spent during the call.
            Assert.InRange((days - before).TotalDays, 3, 5.01);
            // The hour unit is bounded only loosely: at least 4 clock hours and at most 4 days
            // later.
            Assert.InRange(TimeLimit.GetDT("4", "小时"), before.AddHours(4), before.AddDays(4));
            // An empty amount yields a date in 1900 rather than an exception.
            Assert.Equal(1900, TimeLimit.GetDT("", "天").Year);

            // GetWT steps back from a due time by a warning amount. Two days back lands four
            // calendar days earlier, and three hours back lands on an earlier day at 15 o'clock,
            // so days and hours step back through the work calendar. Months step back by the plain
            // calendar.
            DateTime due = new DateTime(2026, 1, 12, 10, 0, 0);
            Assert.Equal(new DateTime(2026, 1, 8, 10, 0, 0), TimeLimit.GetWT(due, "2", "天"));
            Assert.Equal(new DateTime(2026, 1, 9, 15, 0, 0), TimeLimit.GetWT(due, "3", "小时"));
            Assert.Equal(due.AddMonths(-1), TimeLimit.GetWT(due, "1", "月"));
            // A due time in 1900 comes back unchanged in year, so the 1900 value passes through
            // warnings too.
            Assert.Equal(1900, TimeLimit.GetWT(new DateTime(1900, 1, 1), "1", "天").Year);
        }

        [Fact]
        public void TheSchemesAndTheStepsAllowedTimeGiveTheDueTimes()
        {
            // Limits are written before CreateInstance because the instance and its first task get
            // their due times when they are created.
            seed = Seed.Linear();
            Db.Exec("UPDATE ActSchemeBasic SET AllowTime='1', AllowTimeUnit='年' WHERE ActivitySchemeGuid=@p0", seed.Scheme);
            Db.Exec("UPDATE ActSchemeStep SET AllowTime='2', AllowTimeUnit='月' WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=1", seed.Scheme);
            // The lower bound starts a second early so the range still holds if stored times are
            // coarser than DateTime.Now.
            DateTime before = DateTime.Now.AddSeconds(-1);

            inst = (int)host.CreateInstance(seed.Model, seed.Scheme, "u1", "REF")["INSTANCE_ID"];

            // The instance DueTime follows the scheme's 1-year allowance, and step 1's to-do row
            // follows the step's 2-month allowance.
            Assert.InRange((DateTime)Instance["DueTime"], before.AddYears(1), DateTime.Now.AddYears(1));
            Assert.InRange((DateTime)Db.Scalar("SELECT DueDateTime FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0", inst), before.AddMonths(2), DateTime.Now.AddMonths(2));

            // Step 2's allowance must be set before the submit, because batch 2's due time is
            // fixed when its tasks are created.
            Db.Exec("UPDATE ActSchemeStep SET AllowTime='10', AllowTimeUnit='小时' WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=2", seed.Scheme);
            before = DateTime.Now.AddSeconds(-1);
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), "u1", "REF", "");
            // Hours are added through cCalendar, so the bracket is 10 working hours from the times
            // before and after the submit, not 10 clock hours.
            Assert.InRange((DateTime)Db.Scalar("SELECT DueDateTime FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=2", inst),
                new cCalendar(before).AddHours(10), new cCalendar(DateTime.Now).AddHours(10));
        }
    }
}
