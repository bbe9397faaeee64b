-- The org directory stand-in's own tables (alias principle), read by stubs/Noah/Directory.cs.
CREATE TABLE Sys_users (
  user_id VARCHAR(64) NOT NULL PRIMARY KEY, user_name VARCHAR(100), domain_id VARCHAR(64) NOT NULL DEFAULT 'default',
  priority INT NOT NULL DEFAULT 0, leader_id VARCHAR(64) NULL);
CREATE TABLE Sys_organize (
  org_id VARCHAR(64) NOT NULL PRIMARY KEY, org_name VARCHAR(200), domain_id VARCHAR(64) NOT NULL DEFAULT 'default',
  parent_id VARCHAR(64) NULL, is_company TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE Sys_user_organize (
  user_id VARCHAR(64) NOT NULL, org_id VARCHAR(64) NOT NULL, is_main TINYINT(1) NOT NULL DEFAULT 0,
  PRIMARY KEY (user_id, org_id));
CREATE TABLE Sys_roles (
  role_id VARCHAR(64) NOT NULL PRIMARY KEY, role_name VARCHAR(200), domain_id VARCHAR(64) NOT NULL DEFAULT 'default');
CREATE TABLE Sys_role_users (
  role_id VARCHAR(64) NOT NULL, user_id VARCHAR(64) NOT NULL, PRIMARY KEY (role_id, user_id));
