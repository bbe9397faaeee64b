/*
 * Tests how the engine finds users through the org directory tables: scheme entry lists, next-step
 * users, and the Dept, Role, Rela and Runt transactor types. FirstTasks and SecondTasks build a
 * fresh instance and read one step's tasks as a user-to-TaskType map. In these tests, read tasks
 * show as 0 and approve tasks as 1. OneStep gives a one-step scheme whose root names one
 * transactor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Raltafen.Quarofen.WF.Engine.Entity;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The jobs that find users through the org directory stand-in.</summary>
    public class DirectoryJobTests
    {
        /// <summary>The first step's tasks of a new instance: user to task type.</summary>
        private static Dictionary<string, int> FirstTasks(Seed seed, string initiator)
        {
            RecordingHost host = new RecordingHost();
            Hashtable res = host.CreateInstance(seed.Model, seed.Scheme, initiator, "REF");
            Assert.NotEmpty(res);
            // Reads batch 1, the root step's tasks, keyed by user with the TaskType column as the
            // value.
            return Db.Tasks((int)res["INSTANCE_ID"], 1, "TaskType");
        }

        private static Seed OneStep(string type, string objectId, string rule = "TASK_TYPE=approve")
        {
            return new Seed().Step(1, "OneActionStep", root: true).Step(2, "StopStep").Rel(1, 2)
                .Transactor(1, type, objectId).Rule(1, "BASE_ASSIGN_RULE", rule);
        }

        [Fact]
        public void GetEntriesListsTheSchemesWhoseRootNamesTheUserItsDepartmentOrItsRole()
        {
            string user = Seed.Unique("e"), org = Seed.Unique("o"), role = Seed.Unique("r");
            Seed.User(user);
            Seed.Org(org, members: user);
            Seed.Role(role, user);
            Seed byUser = OneStep("User", user), byDept = OneStep("Dept", org), byRole = OneStep("Role", role);
            Seed other = OneStep("User", "nobody");
            // A fifth scheme also names the user but is made invisible, so it must not be listed.
            // The scheme naming nobody must not be listed either.
            Db.Exec("UPDATE ActSchemeBasic SET IsVisibility=0 WHERE ActivitySchemeGuid=@p0", OneStep("User", user).Scheme);

            List<FirstStepActSchemeBasicInfo> entries = new RecordingHost().GetEntries(user);

            Assert.Equal(new[] { byUser.Scheme, byDept.Scheme, byRole.Scheme }.OrderBy(g => g),
                entries.Select(e => e.ActivitySchemeGuid).OrderBy(g => g));
            Assert.All(entries, e => Assert.Equal(1, e.ActivityModelStepId));
            // A user with no directory rows gets an empty list.
            Assert.Empty(new RecordingHost().GetEntries(Seed.Unique("ghost")));
        }

        [Fact]
        public void GetNextUsersGivesTheStepsTransactorsAndGetAssignRulesItsRulesButBase()
        {
            Seed seed = OneStep("User", "u1").Transactor(1, "Role", "r1").Rule(1, "MANUAL_ASSIGN_RULE", "");
            RecordingHost host = new RecordingHost();

            Hashtable users = host.GetNextUsers(seed.Model, seed.Scheme, 1, "");

            // Step 1 has transactors, so USERS_TYPE is "1", and USERS_DATA holds the raw
            // transactor rows rather than resolved users. The StopStep at step 2 has none and
            // gives "0".
            Assert.Equal("1", users["USERS_TYPE"]);
            Assert.Equal(new[] { "r1", "u1" }, ((ArrayList)users["USERS_DATA"]).Cast<ActSchemeStepTransactor>().Select(t => t.ObjectID).OrderBy(s => s));
            // The BASE rule is left out of the list, so only the added MANUAL rule remains.
            Assert.Equal(new[] { "MANUAL_ASSIGN_RULE" }, host.GetAssignRules(seed.Scheme, 1).Cast<string>());
            Assert.Equal("0", host.GetNextUsers(OneStep("User", "u1").Model, seed.Scheme, 2, "")["USERS_TYPE"]);
        }

        [Fact]
        public void DeptTransactorsGiveTheDirectMembersOfTheDepartment()
        {
            string a = Seed.Unique("a"), b = Seed.Unique("b"), dept = Seed.Unique("d"), sub = Seed.Unique("s");
            Seed.User(a);
            Seed.User(b);
            Seed.Org(dept, members: a);
            Seed.Org(sub, parent: dept, members: b);

            // The user is also named by a User row, read after the Dept row (rows come in descending ID).
            Dictionary<string, int> tasks = FirstTasks(OneStep("User", a).Transactor(1, "Dept", dept + "[DEPT]"), "");

            // b belongs only to the sub-department, so b gets no task. a, named both ways, shows
            // up once.
            Assert.Equal(new[] { a }, tasks.Keys);
        }

        [Fact]
        public void RoleTransactorsGiveTheRolesMembers()
        {
            string a = Seed.Unique("a"), b = Seed.Unique("b"), role = Seed.Unique("r");
            Seed.Role(role, a, b);

            // Seed.User is not called for these users, so role membership alone is enough to name
            // them.
            Dictionary<string, int> tasks = FirstTasks(OneStep("Role", role), "");

            Assert.Equal(new[] { a, b }.OrderBy(s => s), tasks.Keys.OrderBy(s => s));
        }

        /// <summary>The second step's tasks once the first step's handler has submitted: user to task type.</summary>
        private static Dictionary<string, int> SecondTasks(string submitter, string type, string objectId, Action<int> beforeSubmit = null)
        {
            Seed seed = new Seed().Step(1, "OneActionStep", root: true).Step(2, "OneActionStep").Step(3, "StopStep").Rel(1, 2).Rel(2, 3)
                .Transactor(1, "User", submitter).Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve")
                .Transactor(2, type, objectId).Rule(2, "BASE_ASSIGN_RULE", "TASK_TYPE=read");
            RecordingHost host = new RecordingHost();
            int inst = (int)host.CreateInstance(seed.Model, seed.Scheme, submitter, "REF")["INSTANCE_ID"];
            if (beforeSubmit != null)
            {
                // Runs after the instance exists but before step 1 is submitted, so rows it adds
                // are in place when step 2's handlers are worked out.
                beforeSubmit(inst);
            }
            host.Submit(inst, 1, 1, new ArrayList(), new ArrayList(), submitter, "REF", "");
            return Db.Tasks(inst, 2, "TaskType");
        }

        [Fact]
        public void RelaTransactorsFollowLeadersTheSponsorAndTheSameOrganisation()
        {
            string boss = Seed.Unique("boss"), mid = Seed.Unique("mid"), me = Seed.Unique("me"), low = Seed.Unique("low");
            Seed.User(boss);
            Seed.User(mid, leader: boss);
            Seed.User(me, leader: mid);
            Seed.User(low, leader: me);
            string org = Seed.Unique("o"), elsewhere = Seed.Unique("x"), role = Seed.Unique("r"), peer = Seed.Unique("peer");
            Seed.User(peer);
            Seed.Org(org, members: new[] { me, peer });
            Seed.Org(elsewhere, members: mid);
            Seed.Role(role, peer, mid);

            // The leader chain is boss, mid, me, low. Two levels above the submitter me is boss,
            // and two levels below mid is low. sameorg keeps peer, who shares me's organisation
            // and is in the role, but not mid, who is in the role and in another organisation.
            // sponsor gives me, who created the instance.
            Assert.Equal(new[] { boss }, SecondTasks(me, "Rela", "uplevel(0,2)").Keys);
            Assert.Equal(new[] { low }, SecondTasks(me, "Rela", "dwlevel(" + mid + ",2)").Keys);
            Assert.Equal(new[] { peer }, SecondTasks(me, "Rela", "sameorg(" + role + ")").Keys);
            Assert.Equal(new[] { me }, SecondTasks(me, "Rela", "sponsor()").Keys);
        }

        [Fact]
        public void RuntTransactorsAreTheInstancesRuntimeHandlers()
        {
            Dictionary<string, int> tasks = SecondTasks("u1", "Runt", "", inst => Db.Exec(
                "INSERT INTO ActInstanceRuntimeTransactor (ActivityInstanceID, ActivityModelStepId, ID, ObjectType, ObjectID) VALUES (@p0, 2, 1, 'user', 'u3')", inst));

            // The runtime row inserted before step 1's submission is the only source of step 2's
            // handler here. u3 gets a task with type 0, the read type the step's rule sets.
            Assert.Equal(new Dictionary<string, int> { { "u3", 0 } }, tasks);
        }

        [Fact]
        public void MixedTaskTypeGivesReadTasksToTheReadUsers()
        {
            Seed seed = OneStep("User", "u1", "TASK_TYPE=mixed|READ_USER=u2,u3").Transactor(1, "User", "u2");

            Dictionary<string, int> tasks = FirstTasks(seed, "");

            // u1 is a transactor who is not in READ_USER and gets type 1. u2 is both a transactor
            // and a read user and gets type 0.
            Assert.Equal(1, tasks["u1"]);
            Assert.Equal(0, tasks["u2"]);
        }
    }
}
