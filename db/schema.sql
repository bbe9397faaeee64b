-- The engine's tables and views, on MariaDB (started with lower_case_table_names=1).
-- Guid: CHAR(36); bool: TINYINT(1); DateTime: DATETIME; int: INT.

-- Model (alias workflow_model)
CREATE TABLE ActivityModels (
  ActivityModelGuid CHAR(36) NOT NULL PRIMARY KEY,
  ActivityModelName VARCHAR(200), ActivityModelDescription VARCHAR(1000), Version VARCHAR(50),
  ActivityModelBlob LONGTEXT, ActivityModelAuthor VARCHAR(100),
  IsVisibilityOpen TINYINT(1) NOT NULL DEFAULT 0, IsMutable TINYINT(1) NOT NULL DEFAULT 0,
  IsActive TINYINT(1) NOT NULL DEFAULT 1, LastModified DATETIME NOT NULL,
  IsNewVersion TINYINT(1) NOT NULL DEFAULT 1);

CREATE TABLE ActivityModelSteps (
  ActivityModelGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  ActivityModelStepName VARCHAR(200), ActionName VARCHAR(50), ActivityModelStepDescription VARCHAR(1000),
  ActionTypeId CHAR(36), DefaultActivationMessage VARCHAR(1000),
  IsActivationMessageImmutable TINYINT(1) NOT NULL DEFAULT 0, IsRootStep TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (ActivityModelGuid, ActivityModelStepId));

CREATE TABLE ActivityModelStepRel (
  ActivityModelGuid CHAR(36) NOT NULL, ParentStepId INT NOT NULL, ChildStepId INT NOT NULL);

CREATE TABLE ActivityConnector (
  ActivityModelGuid CHAR(36) NOT NULL, ActivityConnectorID INT NOT NULL, ConnectorType INT NOT NULL DEFAULT 0,
  PreSteps VARCHAR(200), NextSteps VARCHAR(200), RealConnector TINYINT(1) NOT NULL DEFAULT 1);

-- Scheme (alias workflow_scheme)
CREATE TABLE ActSchemeBasic (
  ActivitySchemeGuid CHAR(36) NOT NULL PRIMARY KEY, ActivityModelGuid CHAR(36) NOT NULL,
  SchemeName VARCHAR(200), AuthorID VARCHAR(64), AuthorName VARCHAR(100),
  CreatedDateTime DATETIME NOT NULL, LastModifyTime DATETIME NOT NULL, SchemeDescription VARCHAR(1000),
  IsVisibility TINYINT(1) NOT NULL DEFAULT 1, TaskFormID VARCHAR(100), TaskFormName VARCHAR(200),
  HasExProp TINYINT(1) NOT NULL DEFAULT 0, SchemeMonitor VARCHAR(200), SchemeAccess VARCHAR(200),
  IsShare TINYINT(1) NOT NULL DEFAULT 0, AllowTime VARCHAR(20) NOT NULL DEFAULT '', AllowTimeUnit VARCHAR(20) NOT NULL DEFAULT '',
  WarningTime VARCHAR(20) NOT NULL DEFAULT '', WarningTimeUnit VARCHAR(20) NOT NULL DEFAULT '',
  OpinionStepId INT NOT NULL DEFAULT 0, ActType VARCHAR(50), IsFared TINYINT(1) NOT NULL DEFAULT 0, FaredOrg VARCHAR(200));

CREATE TABLE ActSchemeStep (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  TaskFormID VARCHAR(100), TaskFormName VARCHAR(200), TaskFormACL VARCHAR(1000),
  AllowTime VARCHAR(20) NOT NULL DEFAULT '', AllowTimeUnit VARCHAR(20) NOT NULL DEFAULT '', TaskAutoHandler VARCHAR(200),
  IsLocalInvoke TINYINT(1) NULL, NodePlatformID VARCHAR(100), NodePlatformName VARCHAR(200),
  InvokeHandler CHAR(36) NULL, InvokeName VARCHAR(200) NULL,
  HasLocalHandle TINYINT(1) NOT NULL DEFAULT 0, HasExtendProp TINYINT(1) NOT NULL DEFAULT 0, StepMonitor VARCHAR(200),
  HasCustomHandle TINYINT(1) NOT NULL DEFAULT 0, HasExternalActivity TINYINT(1) NOT NULL DEFAULT 0,
  HasMapping TINYINT(1) NOT NULL DEFAULT 0,
  WarningTime VARCHAR(20) NOT NULL DEFAULT '', WarningTimeUnit VARCHAR(20) NOT NULL DEFAULT '',
  PRIMARY KEY (ActivitySchemeGuid, ActivityModelStepId));

CREATE TABLE ActSchemeStepAuto (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  InvokeType VARCHAR(20), InvokeAddress VARCHAR(500), IsVisible TINYINT(1) NOT NULL DEFAULT 0);

CREATE TABLE ActSchemeStepAutoParam (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  KeyName VARCHAR(100), ValueType VARCHAR(20), ValueExp TEXT);

CREATE TABLE ActSchemeStepCHdl (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  EventType VARCHAR(20), InvokeType VARCHAR(20), InvokeAddress VARCHAR(500));

CREATE TABLE ActSchemeStepCHdlParam (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, EventType VARCHAR(20),
  KeyName VARCHAR(100), ValueType VARCHAR(20), ValueExp TEXT);

CREATE TABLE ActSchemeStepLHdl (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL,
  LHandleID VARCHAR(100), LHandleName VARCHAR(200), LHandleGrant VARCHAR(200), LHandeCase VARCHAR(200));

CREATE TABLE ActSchemeStepTransactor (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, ID INT NOT NULL,
  ObjectType VARCHAR(20), ObjectID VARCHAR(200), ObjectName VARCHAR(200), IsReadOnly TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (ActivitySchemeGuid, ActivityModelStepId, ID));

CREATE TABLE ActSchemeRuleAssign (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, AssignRuleID INT NOT NULL,
  AssignRuleType VARCHAR(50) NOT NULL, RuleExp TEXT,
  PRIMARY KEY (ActivitySchemeGuid, ActivityModelStepId, AssignRuleID));

CREATE TABLE ActSchemeRuleRoutin (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityConnectorID INT NOT NULL, RoutinRuleID INT NOT NULL,
  RoutinRuleType VARCHAR(50), RuleExp TEXT, RealConnector TINYINT(1) NOT NULL DEFAULT 1);

CREATE TABLE ActSchemeRuleWaiting (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, WarningType VARCHAR(50), RuleExp TEXT);

CREATE TABLE ActSchemeCustomRule (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityConnectorID INT NOT NULL, NextStepId INT NOT NULL, RuleExp TEXT);

CREATE TABLE ActSchemeConnectorTaskRule (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityConnectorID INT NOT NULL,
  SelectedType VARCHAR(20) NOT NULL DEFAULT 'multi', StepRuleExp TEXT);

CREATE TABLE ActSchemeStepInvokeList (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, InvokeID INT NOT NULL,
  InvokeGuid CHAR(36), InvokeName VARCHAR(200) NOT NULL DEFAULT '',
  IsLocalInvoke TINYINT(1) NOT NULL DEFAULT 1, IsSynch TINYINT(1) NOT NULL DEFAULT 1);

CREATE TABLE ActSchemeAgent (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, LHandleID INT NOT NULL DEFAULT 0,
  ObjectType VARCHAR(20), ObjectID VARCHAR(200), ObjectName VARCHAR(200));

CREATE TABLE ActAuditIdea (
  ActivitySchemeGuid CHAR(36) NOT NULL, ActivityModelStepId INT NOT NULL, FieldId VARCHAR(100), FieldName VARCHAR(200));

-- Instance (alias workflow_instance)
CREATE TABLE ActInstanceBasic (
  ActivityInstanceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, ActivitySchemeGuid CHAR(36) NOT NULL,
  StartupTime DATETIME, CompleteTime DATETIME NULL, DueTime DATETIME NULL, Initiator VARCHAR(64) NOT NULL DEFAULT '',
  CurStep VARCHAR(200), CurState INT NOT NULL DEFAULT 1, Fared VARCHAR(200), DisuseTime DATETIME NULL);

CREATE TABLE ActInstanceTaskBatch (
  ActivityInstanceID INT NOT NULL, ActivityTaskBatchID INT NOT NULL, ActivityModelStepId INT NOT NULL,
  CreatedDateTime DATETIME, CompleteDateTime DATETIME NULL, DueDateTime DATETIME NULL,
  ResourceSetName VARCHAR(200) NULL, ResourceSetID VARCHAR(200) NULL,
  PRIMARY KEY (ActivityInstanceID, ActivityTaskBatchID));

CREATE TABLE ActInstanceTaskTodoList (
  ActivityInstanceID INT NOT NULL, ActivityTaskBatchID INT NOT NULL, ActivityTaskID INT NOT NULL,
  TransactorID VARCHAR(64) NOT NULL, EntityID VARCHAR(200) NULL, TaskType INT NOT NULL DEFAULT 1,
  ReceivedDateTime DATETIME, DueDateTime DATETIME NULL, TargetDateTime DATETIME, TaskState INT NOT NULL DEFAULT 1,
  SourceRefenceID VARCHAR(200) NULL, DataSource VARCHAR(200) NULL);

CREATE TABLE ActInstanceTaskHaveDone (
  ActivityInstanceID INT NOT NULL, ActivityTaskBatchID INT NOT NULL, ActivityTaskID INT NOT NULL,
  TransactorID VARCHAR(64), EntityID VARCHAR(200) NULL, TargetDateTime DATETIME, TaskState INT NOT NULL DEFAULT 2,
  DataSource VARCHAR(200) NULL);

CREATE TABLE ActInstanceInvokeQueue (
  ParentInstanceID INT NOT NULL, ParentTaskBatchID INT NOT NULL, IsLocalInvoke TINYINT(1) NOT NULL DEFAULT 1,
  IsSynchInvoke TINYINT(1) NOT NULL DEFAULT 1, ChildInstanceID INT NOT NULL, DataBody TEXT,
  ExchangeState INT NOT NULL DEFAULT -1, ChildInstState INT NOT NULL DEFAULT -1, RemoteIP VARCHAR(100),
  Direction INT NOT NULL DEFAULT 1);

CREATE TABLE ActInstanceDelayQueue (
  ActivityInstanceID INT NOT NULL, ActivityTaskBatchID INT NOT NULL, DelayID INT NOT NULL,
  StartTime DATETIME, StopTime DATETIME NULL);

CREATE TABLE ActInstanceRuntimeTransactor (
  ActivityInstanceID INT NOT NULL, ActivityModelStepId INT NOT NULL, ActivitySchemeGuid CHAR(36),
  ID INT NOT NULL, ObjectType VARCHAR(20), ObjectID VARCHAR(200), ObjectName VARCHAR(200));

CREATE TABLE ActInstanceCommission (
  ActivityInstanceID INT NOT NULL, ActivityTaskBatchID INT NOT NULL, ActivityTaskID INT NOT NULL, TransactorID VARCHAR(64));

-- A to-do task with its batch's step, its instance's limit and its scheme's model.
CREATE VIEW ViewTaskTodoProp AS
SELECT t.ActivityInstanceID, t.ActivityTaskBatchID, t.ActivityTaskID, t.TransactorID, t.EntityID, t.TaskType,
       t.ReceivedDateTime, t.DueDateTime, t.TargetDateTime, t.TaskState, t.SourceRefenceID, t.DataSource,
       b.ActivityModelStepId, i.ActivitySchemeGuid, s.ActivityModelGuid, i.DueTime AS GlobalDueTime
FROM ActInstanceTaskTodoList t
JOIN ActInstanceTaskBatch b ON b.ActivityInstanceID = t.ActivityInstanceID AND b.ActivityTaskBatchID = t.ActivityTaskBatchID
JOIN ActInstanceBasic i ON i.ActivityInstanceID = t.ActivityInstanceID
JOIN ActSchemeBasic s ON s.ActivitySchemeGuid = i.ActivitySchemeGuid;

-- Who may see a scheme: the handlers named on its steps.
CREATE VIEW ViewSchemeVisitor AS
SELECT s.ActivityModelGuid, s.ActivitySchemeGuid, t.ActivityModelStepId, m.IsRootStep, t.ObjectType, t.ObjectID,
       s.SchemeName, s.TaskFormID, s.TaskFormName
FROM ActSchemeBasic s
JOIN ActSchemeStepTransactor t ON t.ActivitySchemeGuid = s.ActivitySchemeGuid
JOIN ActivityModelSteps m ON m.ActivityModelGuid = s.ActivityModelGuid AND m.ActivityModelStepId = t.ActivityModelStepId;
