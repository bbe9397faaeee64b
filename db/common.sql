-- The common module's tables (alias common): the actions a step's local handlers name, and the
-- code generator stand-in's counters (stubs/Common/TableCode.cs).
CREATE TABLE Sys_Action (ActionName VARCHAR(100) NOT NULL PRIMARY KEY, sort INT NOT NULL DEFAULT 0);
CREATE TABLE Sys_TableCode (
  EntityID VARCHAR(200) NOT NULL, FieldName VARCHAR(100) NOT NULL, LastCode INT NOT NULL,
  PRIMARY KEY (EntityID, FieldName));
