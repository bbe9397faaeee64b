using System;
using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.Common;
using Raltafen.Quarofen.WF.Engine;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Raltafen.Noah.Principal;
using Raltafen.Noah.Principal.Configuration;
using Raltafen.Noah.Privileges;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.ScriptEngine;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// Transactor 的摘要说明
    /// </summary>
    public class Transactor
    {
        public Transactor()
        {
        }


        /// <summary>
        /// 取得历史办理人列表
        /// </summary>
        /// <param name="stepId">步骤Id</param>
        /// <param name="instanceId">流程实例Id</param>
        public static ArrayList GetHistoryUserInfo(int stepId, int instanceId)
        {
            ArrayList adTrans = new ArrayList();
            ArrayList taskBatchList = new ArrayList();
            Hashtable htUser = new Hashtable();

            // This is the template row: TASK_TYPE "0" and TASK_STAT "1" are strings here, and only
            // USER_ID changes from one entry to the next.
            htUser.Add("USER_ID", "");
            htUser.Add("TASK_TYPE", "0");
            htUser.Add("TASK_STAT", "1");

            // Batches are visited in the order SelectByStepId returns them.
            IList taskBatchs = ActInstanceTaskBatchBLL.SelectByStepId(instanceId, stepId);
            foreach (ActInstanceTaskBatchInfo taskBatch in taskBatchs)
            {
                IList todoList = ActInstanceTaskTodoListBLL.SelectByBatchID(instanceId, taskBatch.ActivityTaskBatchID);
                if (todoList.Count == 0)
                {
                    continue;
                }

                foreach (ActInstanceTaskTodoListInfo todo in todoList)
                {
                    htUser["USER_ID"] = todo.TransactorID;
                    adTrans.Add(htUser.Clone());
                }
                break;
            }

            return adTrans;
        }

        /// <summary>
        /// 初始化用户任务数据列表
        /// </summary>
        /// <param name="schemeGuid">步骤方案Guid</param>
        /// <param name="modelStepID">步骤Id</param>
        /// <param name="instanceID">流程实例Id</param>
        /// <param name="htBase">基础数据</param>
        /// <param name="curUserID">当前用户Id</param>
        /// <param name="formXml">当前表单的xml</param>
        /// <returns>待办</returns>
        public static ArrayList InitUserInfo(Guid schemeGuid, int modelStepId, int instanceID, Hashtable htBase, string curUserID, string formXml)
        {
            // One scheme transaction serves both the handler reads and the assignment-rule reads.
            // The finally block commits it whether the method returns a list, returns null or
            // catches an error.
            IDbTransaction tranScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                ArrayList userList = new ArrayList();
                ArrayList userIdList = new ArrayList();
                Hashtable htT = new Hashtable();

                htT.Add("USER_ID", "");
                htT.Add("TASK_TYPE", "0");
                htT.Add("TASK_STAT", "1");


                ArrayList lTrans = ActSchemeStepTransactor.SelectList(schemeGuid, modelStepId, tranScheme);
                foreach (ActSchemeStepTransactor transactor in lTrans)
                {
                    // Markers are stripped only when the id ends with one; for example "D01[DEPT]"
                    // becomes "D01", while "[DEPT]D01" is left as it is. The ObjectType switch
                    // below, not the marker, decides how the id is treated.
                    if (transactor.ObjectID.EndsWith("[DEPT]") || transactor.ObjectID.EndsWith("[COMPANY]"))
                    {
                        transactor.ObjectID = transactor.ObjectID.Replace("[DEPT]", string.Empty);
                        transactor.ObjectID = transactor.ObjectID.Replace("[COMPANY]", string.Empty);
                    }
                }

                string strDomainId = ConfigManager.GetInstance().Noah_domainId;
                for (int i = 0; i < lTrans.Count; i++)
                {
                    // ObjectType is lower-cased and trimmed, so "Dept " and "dept" reach the same
                    // case, and an unknown type adds nobody. Every branch checks IsContainsUser
                    // before adding, so a user reached through several rows appears once, in
                    // first-seen order.
                    switch ((lTrans[i] as ActSchemeStepTransactor).ObjectType.ToLower().Trim())
                    {
                        // 按部门岗位处理
                        case "dept":

                            UserCollection uc = OUFactory.CreateOrgManager(strDomainId).GetOrganize((lTrans[i] as ActSchemeStepTransactor).ObjectID).GetUser(QueryScope.self);

                            foreach (SimpleUser user in uc)
                            {
                                htT["USER_ID"] = user.ID;
                                if (!IsContainsUser(userList, user.ID))
                                {
                                    userList.Add(htT.Clone());
                                }
                            }
                            break;

                        // 按角色处理
                        case "role":

                            Role role = new Role((lTrans[i] as ActSchemeStepTransactor).ObjectID);
                            UserCollection userCollection = role.GetUser(OwnScope.Self);
                            foreach (SimpleUser user in userCollection)
                            {
                                htT["USER_ID"] = user.ID;
                                if (!IsContainsUser(userList, user.ID))
                                {
                                    userList.Add(htT.Clone());
                                }
                            }
                            break;

                        // 按用户处理
                        case "user":
                            // The ObjectID itself is taken as the user id, without any lookup.
                            htT["USER_ID"] = (lTrans[i] as ActSchemeStepTransactor).ObjectID;
                            if (!IsContainsUser(userList, (lTrans[i] as ActSchemeStepTransactor).ObjectID))
                            {
                                userList.Add(htT.Clone());
                            }
                            break;

                        // 按相关用户处理
                        case "rela":
                            // Here ObjectID is a relation expression that GetRelatedUser resolves
                            // against this instance and the current user.
                            ArrayList arrUsers = GetRelatedUser((lTrans[i] as ActSchemeStepTransactor).ObjectID, instanceID, curUserID);
                            for (int i1 = 0; i1 < arrUsers.Count; i1++)
                            {
                                htT["USER_ID"] = arrUsers[i1].ToString();
                                if (!IsContainsUser(userList, arrUsers[i1].ToString()))
                                {
                                    userList.Add(htT.Clone());
                                }
                            }
                            break;
                        case "runt":
                            // Runtime handlers are looked up by this instance and step, not by
                            // ObjectID, and each returned ObjectId is used as a user id. Several
                            // "runt" rows fetch the same list, but the duplicate check keeps each
                            // user once.
                            List<ActInstanceRuntimeTransactorInfo> objts = ActInstanceRuntimeTransactorBLL.
                                GetTransactorInfos(instanceID, modelStepId);

                            foreach (ActInstanceRuntimeTransactorInfo objt in objts)
                            {
                                htT["USER_ID"] = objt.ObjectId;
                                if (!IsContainsUser(userList, objt.ObjectId))
                                {
                                    userList.Add(htT.Clone());
                                }
                            }
                            break;
                        default:

                            break;
                    }

                }

                // 取得设置的用户设置规则，动态计算待办列表并赋值
                ArrayList lAssign = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, tranScheme);

                // Rules are applied in list order. Each USER_DEFINE_RULE whose script returns a
                // non-null string starts userList anew, so the last such rule wins and everything
                // gathered above is discarded. Other rule types change nothing here.
                for (int i = 0; i < lAssign.Count; i++)
                {
                    ActSchemeRuleAssign actSchemeRuleAssign = lAssign[i] as ActSchemeRuleAssign;
                    if ("USER_DEFINE_RULE".Equals(actSchemeRuleAssign.AssignRuleType))
                    {
                        cScriptHost host = new cScriptHost();
                        host.ExtFormXML = formXml;
                        // The script runs with the form xml available through ExtFormXML, and its
                        // return type and value decide whether the rule applies.
                        struHostReturn mStruHostReturn = host.RuleScriptRun(actSchemeRuleAssign.RuleExp);

                        if ("string".Equals(mStruHostReturn.RtnType)
                            && mStruHostReturn.RtnValue != null)
                        {
                            string strTmp = (string)(object)mStruHostReturn.RtnValue;
                            // A return of "u1|u2|u1" yields three entries, because the parts are
                            // neither trimmed nor de-duplicated, unlike the handler rows above. An
                            // empty string yields one entry with an empty USER_ID.
                            string[] sUsers = strTmp.Split('|');

                            userList = new ArrayList();
                            for (int i2 = 0; i2 < sUsers.Length; i2++)
                            {
                                htT["USER_ID"] = sUsers[i2];
                                userList.Add(htT.Clone());
                            }
                        }

                    }
                }

                // 根据当前的基础数据，赋值节点的任务类型
                switch (htBase["TASK_TYPE"].ToString())
                {
                    // TASK_TYPE is overwritten with an int, 0 or 1, replacing the template's
                    // string "0". If htBase has no TASK_TYPE, the ToString call throws and the
                    // catch returns null.
                    case "read":
                        for (int i = 0; i < userList.Count; i++)
                        {
                            (userList[i] as Hashtable)["TASK_TYPE"] = 0;
                        }
                        break;
                    case "approve":
                        for (int i = 0; i < userList.Count; i++)
                        {
                            (userList[i] as Hashtable)["TASK_TYPE"] = 1;
                        }
                        break;
                    case "mixed":
                        // In mixed mode the users named by READ_USER read (0), every other user
                        // approves (1).
                        ArrayList transList = GetAllTransactor(htBase["READ_USER"].ToString());

                        // With READ_USER "u1,u2", user u2 gets 0 and user u3 gets 1.
                        for (int i = 0; i < userList.Count; i++)
                        {
                            (userList[i] as Hashtable)["TASK_TYPE"] = GetTaskTypeByUser((userList[i] as Hashtable)["USER_ID"].ToString(), transList);
                        }
                        break;
                    default:
                        // Any other task type returns null rather than a list, even when handlers
                        // were found, so callers get null both from here and from the catch.
                        return null;
                }



                return userList;

            }
            catch (Exception ex)
            {
                // The error goes to WFExceptionHandler and the caller receives null.
                WFExceptionHandler.Catch(ex);
                return null;
            }
            finally
            {
                cSqlHelper.CommitTrans(tranScheme);
            }
        }

        /// <summary>
        /// GetRelatedUser
        /// </summary>
        /// <param name="relaExp">关系表达式</param>
        /// <param name="curUserID">当前用户Id</param>
        /// <returns>取得相关用户</returns>
        public static ArrayList GetRelatedUser(string relaExp, int instanceID, string curUserID)
        {
            string strDomainId = ConfigManager.GetInstance().Noah_domainId;
            // The first seven characters, lower-cased, choose the relation. An expression shorter
            // than seven characters makes Substring throw, and an unknown prefix yields an empty
            // list.
            string strRelaType = relaExp.Substring(0, 7).ToLower();

            switch (strRelaType)
            {
                case "uplevel"://上级
                    // The arguments are the text after the eighth character up to, but not
                    // including, the last character. For example, "uplevel(0,2)" yields "0,2", so
                    // sAttr is ["0","2"].
                    string[] sAttr = relaExp.Substring(8, relaExp.Length - 9).Split(",".ToCharArray());

                    SimpleUser user = null;
                    // A first argument of "0" means the current user, and any other value is
                    // looked up as a user id. The second argument must parse as an int before it
                    // is passed to GetManager.
                    if (sAttr[0].Equals("0"))
                    {
                        user = OUFactory.CreateUserManager(strDomainId).GetUser(curUserID);
                    }
                    else
                    {
                        user = OUFactory.CreateUserManager(strDomainId).GetUser(sAttr[0]);
                    }

                    UserCollection manager = user.GetManager(int.Parse(sAttr[1]));
                    ArrayList ar1 = new ArrayList();
                    foreach (SimpleUser simpleUser in manager)
                    {
                        ar1.Add(simpleUser.ID);
                    }
                    return ar1;
                case "dwlevel"://下级
                    // Same argument layout as uplevel, for example "dwlevel(0,1)", with the second
                    // value passed to GetEmployee.
                    string[] sAttr1 = relaExp.Substring(8, relaExp.Length - 9).Split(",".ToCharArray());

                    SimpleUser user1 = null;
                    if (sAttr1[0].Equals("0"))
                    {
                        user1 = OUFactory.CreateUserManager(strDomainId).GetUser(curUserID);
                    }
                    else
                    {
                        user1 = OUFactory.CreateUserManager(strDomainId).GetUser(sAttr1[0]);
                    }

                    UserCollection ec = user1.GetEmployee(int.Parse(sAttr1[1]));
                    ArrayList ar2 = new ArrayList();
                    foreach (SimpleUser simpleUser in ec)
                    {
                        ar2.Add(simpleUser.ID);
                    }
                    return ar2;
                case "sponsor":
                    ArrayList arSponsor = new ArrayList();
                    // Uses its own instance-data transaction. The first element of SelectList is
                    // read, so the instance must have at least one row, and the result holds the
                    // single initiator id.
                    IDbTransaction tranInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
                    ActInstanceBasic instance =
                        (ActInstanceBasic)(ActInstanceBasic.SelectList(instanceID, tranInstance)[0]);
                    arSponsor.Add(instance.Initiator);
                    cSqlHelper.CommitTrans(tranInstance);
                    return arSponsor;
                case "sameorg":
                    // The text between the delimiters is passed to Role, so "sameorg(R1)" gives
                    // "R1".
                    string userid = relaExp.Substring(8, relaExp.Length - 9);
                    ArrayList returnid = new ArrayList();
                    Role r = new Role(userid);
                    UserCollection uc = r.GetUser(OwnScope.Self);
                    // Only the first organization is compared, for the current user and for each
                    // role member alike. Members whose first organization id equals the current
                    // user's are returned.
                    SimpleOrganize so =
                        OUFactory.CreateUserManager(strDomainId).GetUser(curUserID).GetOrganize(
                            QueryScope.all)[0];
                    foreach (SimpleUser user2 in uc)
                    {
                        if (user2.GetOrganize(QueryScope.all)[0].ID == so.ID)
                        {
                            returnid.Add(user2.ID);
                        }
                    }
                    return returnid;
                default:
                    return new ArrayList();
            }
        }

        /// <summary>
        /// GetAllTransactor
        /// </summary>
        /// <param name="baseRuleExp">RuleExp表达式</param>
        /// <returns>全部办理人</returns>
        private static ArrayList GetAllTransactor(string baseRuleExp)
        {
            // READ_USER names the users who only read, separated by ',' (e.g. READ_USER=u1,u2).
            ArrayList al = new ArrayList(baseRuleExp.Split(','));
            // An empty READ_USER yields one empty entry, which matches no non-empty user id.
            return al;
        }


        /// <summary>
        /// 判断是否包含重复的用户
        /// </summary>
        /// <returns></returns>
        private static bool IsContainsUser(ArrayList lUserData, string strUserID)
        {
            // The scan is linear and compares each entry's USER_ID through ToString with
            // case-sensitive Equals, so "U1" and "u1" count as different users.
            for (int i = 0; i < lUserData.Count; i++)
            {
                if ((lUserData[i] as Hashtable)["USER_ID"].ToString().Equals(strUserID))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 取得办理人的办理类型
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="transList"></param>
        /// <returns></returns>
        private static int GetTaskTypeByUser(string userID, ArrayList transList)
        {
            // ArrayList.Contains relies on Equals, so ids must match exactly. For instance, "u1,
            // u2" splits into "u1" and " u2", and user u2 then gets 1.
            if (transList.Contains(userID))
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// 得到办理人和抄送人
        /// </summary>
        /// <param name="modelGuid"></param>
        /// <param name="schemeGuid"></param>
        /// <returns></returns>
        public static IList GetAcceptor(System.Guid modelGuid, System.Guid schemeGuid)
        {
            // The model's steps are read through the model transaction, and each step's handler
            // rows for the scheme (ActSchemeStepTransactor) through the scheme transaction.
            IDbTransaction tModel = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            IDbTransaction tScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                // Rows are appended step by step in the order the model's steps come back, which
                // gives one flat list with no grouping by step and no de-duplication.
                ArrayList steps = new ArrayList();
                foreach (cActivityModelSteps step in cActivityModelSteps.SelectAllListByModelGuid(modelGuid, tModel))
                {
                    steps.AddRange(ActSchemeStepTransactor.SelectList(schemeGuid, step.ActivityModelStepId, tScheme));
                }
                return steps;
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                // Unlike InitUserInfo, a failure here returns an empty list, not null.
                return new ArrayList();
            }
            finally
            {
                // Both transactions are committed in finally, on success and on error alike.
                cSqlHelper.CommitTrans(tModel);
                cSqlHelper.CommitTrans(tScheme);
            }
        }
    }
}
