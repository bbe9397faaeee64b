/*
 * Writes workflow definitions straight into tables: the constructor adds a model and its scheme
 * under fresh GUIDs, and chained calls add steps, links, handlers, assignment rules and connectors
 * to them. Static helpers write users, organizations and roles, and Linear, Through and Branches
 * build the sets the tests use. Flow order comes only from the Rel rows, and the per-step ids of
 * handlers and rules are numbered from the rows already there.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>
    /// Definitions written as rows, each under new GUIDs so that tests sharing the database don't meet.
    /// </summary>
    public class Seed
    {
        /// <summary>
        /// Every row a Seed writes carries one of these two GUIDs.
        /// </summary>
        public readonly Guid Model = Guid.NewGuid();
        public readonly Guid Scheme = Guid.NewGuid();

        public static void User(string id, int priority = 0, string leader = null)
        {
            // REPLACE overwrites an existing user, so tests can call this again; the id doubles as
            // the name.
            Db.Exec("REPLACE INTO Sys_users (user_id, user_name, priority, leader_id) VALUES (@p0, @p0, @p1, @p2)", id, priority, leader);
        }

        /// <summary>An organisation of the directory stand-in; the user's first one given is the main one.</summary>
        public static void Org(string id, string parent = null, bool company = false, params string[] members)
        {
            // A null parent leaves the organization at the top level.
            Db.Exec("REPLACE INTO Sys_organize (org_id, org_name, parent_id, is_company) VALUES (@p0, @p0, @p1, @p2)", id, parent, company);
            foreach (string user in members)
            {
                // COUNT(*) counts the user's existing memberships, so is_main is true only for the
                // user's first organization.
                Db.Exec("INSERT INTO Sys_user_organize (user_id, org_id, is_main) SELECT @p0, @p1, COUNT(*) = 0 FROM Sys_user_organize WHERE user_id=@p0", user, id);
            }
        }

        public static void Role(string id, params string[] members)
        {
            // The id doubles as the role name, and REPLACE lets tests write the same role again.
            Db.Exec("REPLACE INTO Sys_roles (role_id, role_name) VALUES (@p0, @p0)", id);
            foreach (string user in members)
            {
                Db.Exec("REPLACE INTO Sys_role_users (role_id, user_id) VALUES (@p0, @p1)", id, user);
            }
        }

        /// <summary>A name no other test uses.</summary>
        public static string Unique(string prefix)
        {
            // Appends the first 8 hex characters of a new GUID to the prefix.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A model and its scheme, with no steps yet.</summary>
        public Seed(string name = "Linear")
        {
            Db.Exec("INSERT INTO ActivityModels (ActivityModelGuid, ActivityModelName, Version, LastModified) VALUES (@p0, @p1, '1', NOW())", Model, name);
            // The scheme-level form is "FORM"; each step then sets its own.
            Db.Exec("INSERT INTO ActSchemeBasic (ActivitySchemeGuid, ActivityModelGuid, SchemeName, AuthorID, CreatedDateTime, LastModifyTime, TaskFormID) " +
                "VALUES (@p0, @p1, @p2, 'author', NOW(), NOW(), 'FORM')", Scheme, Model, name);
        }

        /// <summary>A step of the model with its scheme step row.</summary>
        public Seed Step(int id, string actionName, bool root = false)
        {
            // Each step is named "Step" plus its id; root marks where an instance starts, and the
            // tests mark step 1.
            Db.Exec("INSERT INTO ActivityModelSteps (ActivityModelGuid, ActivityModelStepId, ActivityModelStepName, ActionName, IsRootStep) VALUES (@p0, @p1, @p2, @p3, @p4)",
                Model, id, "Step" + id, actionName, root);
            // The form id and name are "F" plus the step id, for example F1 for step 1.
            Db.Exec("INSERT INTO ActSchemeStep (ActivitySchemeGuid, ActivityModelStepId, TaskFormID, TaskFormName) VALUES (@p0, @p1, @p2, @p2)",
                Scheme, id, "F" + id);
            return this;
        }

        public Seed Rel(int parent, int child)
        {
            // Step ids need not follow the flow; in the sub-flow parent, 2 leads to 4 and then to
            // 3.
            Db.Exec("INSERT INTO ActivityModelStepRel (ActivityModelGuid, ParentStepId, ChildStepId) VALUES (@p0, @p1, @p2)", Model, parent, child);
            return this;
        }

        /// <summary>A handler of a step: ObjectType User, Dept, Role, Rela or Runt.</summary>
        public Seed Transactor(int step, string type, string objectId)
        {
            // The ID is one more than the step's existing handlers; in Through, step 2's u2 gets
            // 1, and a handler added afterwards gets 2.
            Db.Exec("INSERT INTO ActSchemeStepTransactor (ActivitySchemeGuid, ActivityModelStepId, ID, ObjectType, ObjectID, ObjectName) " +
                "SELECT @p0, @p1, COUNT(*) + 1, @p2, @p3, @p3 FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=@p1",
                Scheme, step, type, objectId);
            return this;
        }

        public Seed Rule(int step, string type, string ruleExp)
        {
            // Rule ids are numbered the same way: Linear's base rule on step 2 is 1, and an AND
            // rule added later is 2.
            Db.Exec("INSERT INTO ActSchemeRuleAssign (ActivitySchemeGuid, ActivityModelStepId, AssignRuleID, AssignRuleType, RuleExp) " +
                "SELECT @p0, @p1, COUNT(*) + 1, @p2, @p3 FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@p0 AND ActivityModelStepId=@p1",
                Scheme, step, type, ruleExp);
            return this;
        }

        /// <summary>A connector of the model (type 0 branch, 1 merge) and its scheme's routing rule.</summary>
        public Seed Connector(int id, int type, string preSteps, string nextSteps, string ruleType, string ruleExp = "")
        {
            // preSteps and nextSteps are comma-separated step ids, such as "4,5".
            Db.Exec("INSERT INTO ActivityConnector (ActivityModelGuid, ActivityConnectorID, ConnectorType, PreSteps, NextSteps) VALUES (@p0, @p1, @p2, @p3, @p4)",
                Model, id, type, preSteps, nextSteps);
            // Each connector gets a single routing rule, with id 1.
            Db.Exec("INSERT INTO ActSchemeRuleRoutin (ActivitySchemeGuid, ActivityConnectorID, RoutinRuleID, RoutinRuleType, RuleExp) VALUES (@p0, @p1, 1, @p2, @p3)",
                Scheme, id, ruleType, ruleExp);
            return this;
        }

        /// <summary>
        /// Set B: root 1 (u1) branches through connector 10 to 4 (u2) and 5 (u3), which merge through
        /// connector 11 into 6 (u1), then 3 StopStep.
        /// </summary>
        public static Seed Branches(string branchRule, string mergeRule, string branchExp = "")
        {
            foreach (string user in new[] { "u1", "u2", "u3" })
            {
                User(user);
            }
            // The Rel rows repeat the links that the two connectors route, so steps 4 and 5 both
            // lead on to 6.
            Seed seed = new Seed("Branches")
                .Step(1, "OneActionStep", root: true).Step(4, "OneActionStep").Step(5, "OneActionStep").Step(6, "OneActionStep").Step(3, "StopStep")
                .Rel(1, 4).Rel(1, 5).Rel(4, 6).Rel(5, 6).Rel(6, 3)
                .Connector(10, 0, "1", "4,5", branchRule, branchExp).Connector(11, 1, "4,5", "6", mergeRule);
            // Each step is paired with its only handler; step 6 goes back to u1.
            foreach (var step in new[] { Tuple.Create(1, "u1"), Tuple.Create(4, "u2"), Tuple.Create(5, "u3"), Tuple.Create(6, "u1") })
            {
                seed.Transactor(step.Item1, "User", step.Item2).Rule(step.Item1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
            }
            return seed;
        }

        /// <summary>Set A with one more step, of the given action, between steps 1 and 2.</summary>
        public static Seed Through(int id, string actionName)
        {
            User("u1");
            User("u2");
            // The added step gets no handler and no rule.
            return new Seed()
                .Step(1, "OneActionStep", root: true).Step(id, actionName).Step(2, "OneActionStep").Step(3, "StopStep")
                .Rel(1, id).Rel(id, 2).Rel(2, 3)
                .Transactor(1, "User", "u1").Transactor(2, "User", "u2")
                .Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve").Rule(2, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
        }

        /// <summary>Set A: root 1 (u1) → 2 (u2) → 3 StopStep, each handler's task to approve.</summary>
        public static Seed Linear()
        {
            User("u1");
            User("u2");
            return new Seed()
                .Step(1, "OneActionStep", root: true).Step(2, "OneActionStep").Step(3, "StopStep")
                .Rel(1, 2).Rel(2, 3)
                .Transactor(1, "User", "u1").Transactor(2, "User", "u2")
                .Rule(1, "BASE_ASSIGN_RULE", "TASK_TYPE=approve").Rule(2, "BASE_ASSIGN_RULE", "TASK_TYPE=approve");
        }
    }
}
