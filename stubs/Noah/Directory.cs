// Stand-in for the org directory Raltafen.Noah (Principal, Principal.Configuration, Privileges),
// another product that can't be had. It answers from its own tables in the "principle" alias
// (db/principle.sql): Sys_users (with each user's leader), Sys_organize (with its parent and
// whether it is a company), Sys_user_organize (a user's organisations, the main one marked),
// Sys_roles and Sys_role_users. The domain id comes from the setting WF_NOAH_DOMAIN ("default").
using System;
using System.Collections.Generic;
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Noah.Principal.Configuration
{
    public class ConfigManager
    {
        private static readonly ConfigManager instance = new ConfigManager();

        public static ConfigManager GetInstance() { return instance; }

        public string Noah_domainId
        {
            get { return Environment.GetEnvironmentVariable("WF_NOAH_DOMAIN") ?? "default"; }
        }
    }
}

namespace Raltafen.Noah.Principal
{
    /// <summary>Main: the user's main organisation; self: direct members only; all and OwnOrganize: every one.</summary>
    public enum QueryScope { Main, self, all, OwnOrganize }

    internal static class Directory
    {
        internal static DataTable Query(string sql, params object[] values)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i] = cSqlHelper.NewSqlParameter("@p" + i, values[i]);
            }
            return cSqlHelper.ExecuteDataset(cSqlHelper.GetConnectionString("principle"), CommandType.Text, sql, parameters).Tables[0];
        }

        internal static UserCollection Users(string domainId, string sql, params object[] values)
        {
            UserCollection users = new UserCollection();
            foreach (DataRow row in Query(sql, values).Rows)
            {
                users.Add(new SimpleUser(domainId, row["user_id"].ToString()));
            }
            return users;
        }
    }

    public class UserCollection : List<SimpleUser> { }

    public class OrganizeCollection : List<SimpleOrganize> { }

    public class OUFactory
    {
        public static SimpleUserManager CreateUserManager(string domainId) { return new SimpleUserManager(domainId); }

        public static SimpleOrgManager CreateOrgManager(string domainId) { return new SimpleOrgManager(domainId); }
    }

    public class SimpleUserManager
    {
        private readonly string domainId;

        internal SimpleUserManager(string domainId) { this.domainId = domainId; }

        public bool IsExist(string userId)
        {
            return Directory.Query("SELECT user_id FROM Sys_users WHERE domain_id=@p0 AND user_id=@p1", domainId, userId).Rows.Count > 0;
        }

        /// <summary>The user, or null when the domain has none of that id.</summary>
        public SimpleUser GetUser(string userId)
        {
            return IsExist(userId) ? new SimpleUser(domainId, userId) : null;
        }
    }

    public class SimpleOrgManager
    {
        private readonly string domainId;

        internal SimpleOrgManager(string domainId) { this.domainId = domainId; }

        public SimpleOrganize GetOrganize(string orgId)
        {
            DataTable org = Directory.Query("SELECT org_id, org_name FROM Sys_organize WHERE domain_id=@p0 AND org_id=@p1", domainId, orgId);
            return org.Rows.Count == 0 ? null : new SimpleOrganize(domainId, org.Rows[0]);
        }
    }

    public class SimpleUser
    {
        private readonly string domainId;

        internal SimpleUser(string domainId, string id)
        {
            this.domainId = domainId;
            ID = id;
        }

        public string ID { get; private set; }

        /// <summary>The user's organisations, the main one first; Main gives the main one alone.</summary>
        public OrganizeCollection GetOrganize(QueryScope scope)
        {
            OrganizeCollection orgs = new OrganizeCollection();
            foreach (DataRow row in Directory.Query(
                "SELECT o.org_id, o.org_name FROM Sys_user_organize u JOIN Sys_organize o ON o.org_id=u.org_id AND o.domain_id=@p0 " +
                "WHERE u.user_id=@p1 ORDER BY u.is_main DESC, o.org_id", domainId, ID).Rows)
            {
                orgs.Add(new SimpleOrganize(domainId, row));
                if (scope == QueryScope.Main)
                {
                    break;
                }
            }
            return orgs;
        }

        /// <summary>The nearest company at or above the user's main organisation; null when there is none.</summary>
        public SimpleOrganize GetCompany()
        {
            OrganizeCollection main = GetOrganize(QueryScope.Main);
            string orgId = main.Count == 0 ? null : main[0].ID;
            while (orgId != null)
            {
                DataTable org = Directory.Query("SELECT org_id, org_name, parent_id, is_company FROM Sys_organize WHERE domain_id=@p0 AND org_id=@p1", domainId, orgId);
                if (org.Rows.Count == 0)
                {
                    return null;
                }
                if (Converter.ToBoolean(org.Rows[0]["is_company"]))
                {
                    return new SimpleOrganize(domainId, org.Rows[0]);
                }
                orgId = org.Rows[0]["parent_id"] == DBNull.Value ? null : org.Rows[0]["parent_id"].ToString();
            }
            return null;
        }

        /// <summary>The leader the given number of levels above the user (1: the direct leader).</summary>
        public UserCollection GetManager(int level)
        {
            UserCollection users = new UserCollection();
            users.Add(this);
            for (int i = 0; i < level && users.Count > 0; i++)
            {
                users = Directory.Users(domainId, "SELECT leader_id AS user_id FROM Sys_users WHERE domain_id=@p0 AND user_id=@p1 AND leader_id IS NOT NULL", domainId, users[0].ID);
            }
            return users;
        }

        /// <summary>The users the given number of levels below the user (1: those it leads directly).</summary>
        public UserCollection GetEmployee(int level)
        {
            UserCollection users = new UserCollection();
            users.Add(this);
            for (int i = 0; i < level; i++)
            {
                UserCollection below = new UserCollection();
                foreach (SimpleUser user in users)
                {
                    below.AddRange(Directory.Users(domainId, "SELECT user_id FROM Sys_users WHERE domain_id=@p0 AND leader_id=@p1 ORDER BY user_id", domainId, user.ID));
                }
                users = below;
            }
            return users;
        }
    }

    public class SimpleOrganize
    {
        private readonly string domainId;

        internal SimpleOrganize(string domainId, DataRow row)
        {
            this.domainId = domainId;
            ID = row["org_id"].ToString();
            Name = Converter.ToString(row["org_name"]);
        }

        public string ID { get; private set; }
        public string Name { get; private set; }

        /// <summary>The organisation's members; with any scope but self, those of its sub-organisations too.</summary>
        public UserCollection GetUser(QueryScope scope)
        {
            UserCollection users = Directory.Users(domainId, "SELECT user_id FROM Sys_user_organize WHERE org_id=@p0 ORDER BY user_id", ID);
            if (scope != QueryScope.self)
            {
                foreach (DataRow child in Directory.Query("SELECT org_id, org_name FROM Sys_organize WHERE domain_id=@p0 AND parent_id=@p1", domainId, ID).Rows)
                {
                    foreach (SimpleUser user in new SimpleOrganize(domainId, child).GetUser(scope))
                    {
                        if (!users.Exists(u => u.ID == user.ID))
                        {
                            users.Add(user);
                        }
                    }
                }
            }
            return users;
        }
    }
}

namespace Raltafen.Noah.Privileges
{
    using Raltafen.Noah.Principal;
    using Raltafen.Noah.Principal.Configuration;

    public enum OwnScope { Self }

    public class Role
    {
        public Role(string roleId) { RoleID = roleId; }

        public string RoleID { get; private set; }

        /// <summary>The role's own members.</summary>
        public UserCollection GetUser(OwnScope scope)
        {
            return Directory.Users(ConfigManager.GetInstance().Noah_domainId,
                "SELECT user_id FROM Sys_role_users WHERE role_id=@p0 ORDER BY user_id", RoleID);
        }
    }

    public class RoleCollection : List<Role> { }

    public interface IRoleUser
    {
        RoleCollection GetRolesByUserId(string userId);
    }

    public class AboutRoleFactory
    {
        public IRoleUser CreateRoleUserInstance(string domainId) { return new RoleUser(domainId); }

        private class RoleUser : IRoleUser
        {
            private readonly string domainId;

            internal RoleUser(string domainId) { this.domainId = domainId; }

            public RoleCollection GetRolesByUserId(string userId)
            {
                RoleCollection roles = new RoleCollection();
                foreach (DataRow row in Directory.Query(
                    "SELECT r.role_id FROM Sys_role_users u JOIN Sys_roles r ON r.role_id=u.role_id AND r.domain_id=@p0 WHERE u.user_id=@p1 ORDER BY r.role_id", domainId, userId).Rows)
                {
                    roles.Add(new Role(row["role_id"].ToString()));
                }
                return roles;
            }
        }
    }
}
