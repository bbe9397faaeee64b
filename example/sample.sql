-- The example's definition: 1 Draft (alice) -> 2 Approve (bob) -> 3 End. Loaded anew at each start.
DELETE FROM ActivityModels WHERE ActivityModelGuid='11111111-1111-1111-1111-111111111111';
DELETE FROM ActivityModelSteps WHERE ActivityModelGuid='11111111-1111-1111-1111-111111111111';
DELETE FROM ActivityModelStepRel WHERE ActivityModelGuid='11111111-1111-1111-1111-111111111111';
DELETE FROM ActSchemeBasic WHERE ActivitySchemeGuid='22222222-2222-2222-2222-222222222222';
DELETE FROM ActSchemeStep WHERE ActivitySchemeGuid='22222222-2222-2222-2222-222222222222';
DELETE FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid='22222222-2222-2222-2222-222222222222';
DELETE FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid='22222222-2222-2222-2222-222222222222';
REPLACE INTO Sys_users (user_id, user_name) VALUES ('alice', 'Alice'), ('bob', 'Bob');
INSERT INTO ActivityModels (ActivityModelGuid, ActivityModelName, Version, LastModified)
  VALUES ('11111111-1111-1111-1111-111111111111', 'Leave request', '1', NOW());
INSERT INTO ActivityModelSteps (ActivityModelGuid, ActivityModelStepId, ActivityModelStepName, ActionName, IsRootStep) VALUES
  ('11111111-1111-1111-1111-111111111111', 1, 'Draft', 'OneActionStep', 1),
  ('11111111-1111-1111-1111-111111111111', 2, 'Approve', 'OneActionStep', 0),
  ('11111111-1111-1111-1111-111111111111', 3, 'End', 'StopStep', 0);
INSERT INTO ActivityModelStepRel (ActivityModelGuid, ParentStepId, ChildStepId) VALUES
  ('11111111-1111-1111-1111-111111111111', 1, 2), ('11111111-1111-1111-1111-111111111111', 2, 3);
INSERT INTO ActSchemeBasic (ActivitySchemeGuid, ActivityModelGuid, SchemeName, AuthorID, CreatedDateTime, LastModifyTime, TaskFormID)
  VALUES ('22222222-2222-2222-2222-222222222222', '11111111-1111-1111-1111-111111111111', 'Leave request', 'alice', NOW(), NOW(), 'LEAVE');
INSERT INTO ActSchemeStep (ActivitySchemeGuid, ActivityModelStepId, TaskFormID, TaskFormName) VALUES
  ('22222222-2222-2222-2222-222222222222', 1, 'LEAVE', 'Leave form'), ('22222222-2222-2222-2222-222222222222', 2, 'LEAVE', 'Leave form');
INSERT INTO ActSchemeStepTransactor (ActivitySchemeGuid, ActivityModelStepId, ID, ObjectType, ObjectID, ObjectName) VALUES
  ('22222222-2222-2222-2222-222222222222', 1, 1, 'User', 'alice', 'Alice'), ('22222222-2222-2222-2222-222222222222', 2, 1, 'User', 'bob', 'Bob');
INSERT INTO ActSchemeRuleAssign (ActivitySchemeGuid, ActivityModelStepId, AssignRuleID, AssignRuleType, RuleExp) VALUES
  ('22222222-2222-2222-2222-222222222222', 1, 1, 'BASE_ASSIGN_RULE', 'TASK_TYPE=approve'),
  ('22222222-2222-2222-2222-222222222222', 2, 1, 'BASE_ASSIGN_RULE', 'TASK_TYPE=approve');
