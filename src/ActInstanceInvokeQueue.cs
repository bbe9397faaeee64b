/*
 * Holds one row of the ActInstanceInvokeQueue table, which links a parent workflow instance and
 * task batch to a child instance, along with flags for local and synchronous invocation, a data
 * body, exchange and child states, a remote IP and a direction. The two static queries read these
 * rows from the instance data source inside a transaction they open themselves. ConvertProvider
 * turns the reader into objects by the type name "ActInstanceInvokeQueue". If a query fails, the
 * error goes to WFExceptionHandler and an empty list comes back. The transaction is committed in a
 * finally block on both the success and the failure path.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// 嵌套流程的实例交互队列控制
    /// </summary>
    public class ActInstanceInvokeQueue
    {
        private int priParentInstanceID;
        private int priParentTaskBatchID;
        /// <summary>
        /// Both flags default to false, so a new object stands for a remote, asynchronous call
        /// until they are set.
        /// </summary>
        private bool priIsLocalInvoke = false;
        private bool priIsSynchInvoke = false;
        private int priChildInstanceID;
        /// <summary>
        /// Strings start empty rather than null.
        /// </summary>
        private string priDataBody = String.Empty;
        private int priExchangeState;
        private int priChildInstState;
        private string priRemoteIP = string.Empty;
        /// <summary>
        /// The queries compare this value with -1 for child-side lookups and with 1 for parent-side
        /// lookups of remote rows. It is filtered on but is not among the selected columns.
        /// </summary>
        private int priDirection;

        public ActInstanceInvokeQueue()
        {
        }

        public int ParentInstanceID
        {
            get { return priParentInstanceID; }
            set { priParentInstanceID = value; }
        }
        public int ParentTaskBatchID
        {
            get { return priParentTaskBatchID; }
            set { priParentTaskBatchID = value; }
        }
        public bool IsLocalInvoke
        {
            get { return priIsLocalInvoke; }
            set { priIsLocalInvoke = value; }
        }
        public bool IsSynchInvoke
        {
            get { return priIsSynchInvoke; }
            set { priIsSynchInvoke = value; }
        }
        public int ChildInstanceID
        {
            get { return priChildInstanceID; }
            set { priChildInstanceID = value; }
        }
        public string DataBody
        {
            get { return priDataBody; }
            set { priDataBody = value; }
        }
        public int ExchangeState
        {
            get { return priExchangeState; }
            set { priExchangeState = value; }
        }
        public int ChildInstState
        {
            get { return priChildInstState; }
            set { priChildInstState = value; }
        }
        public string RemoteIP
        {
            get { return priRemoteIP; }
            set { priRemoteIP = value; }
        }
        public int Direction
        {
            get { return priDirection; }
            set { priDirection = value; }
        }

        /// <summary>
        /// Returns every local row for the child, but only those remote rows whose Direction is -1.
        /// For example, a row with ChildInstanceID=5, IsLocalInvoke=0 and Direction=1 is skipped
        /// here, yet SelectListByParentID returns it for its parent.
        /// </summary>
        private static string ActInstanceInvokeQueueSelectByChildID =
            "SELECT ParentInstanceID,ParentTaskBatchID,IsLocalInvoke,IsSynchInvoke,ChildInstanceID,DataBody,ExchangeState,ChildInstState,RemoteIP FROM ActInstanceInvokeQueue WHERE (ChildInstanceID=@ChildInstanceID AND IsLocalInvoke=1) OR (ChildInstanceID=@ChildInstanceID AND IsLocalInvoke=0 AND Direction=-1)";
        /// <summary>
        /// 根据childInstanceID查询实例交互队列信息
        /// </summary>
        public static ArrayList SelectListByChildID(int childInstanceID)
        {
            // The transaction is taken before the try block so that the finally block always has
            // one to commit. If this call throws, the exception leaves the method unhandled.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);

            try
            {
                ConvertProvider provider = new ConvertProvider();
                return provider.Convert(
                    cSqlHelper.ExecuteReader(
                    trans,
                    (CommandType) CommandType.Text,
                    ActInstanceInvokeQueueSelectByChildID,
                    cSqlHelper.NewSqlParameter("@ChildInstanceID", childInstanceID)
                    )
                    ,
                    "ActInstanceInvokeQueue"
                    );
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // A failed read returns an empty list, which looks the same to the caller as
                // finding no rows.
                return new ArrayList();
            }
            finally
            {
                // Runs after the return value or the empty list has been produced, so the commit
                // follows both the read and the exception handling.
                cSqlHelper.CommitTrans(trans);
            }
        }

        /// <summary>
        /// Mirrors the child query: local rows always match, while remote rows match only when
        /// Direction is 1.
        /// </summary>
        private static string ActInstanceInvokeQueueSelectByParentID =
            "SELECT ParentInstanceID,ParentTaskBatchID,IsLocalInvoke,IsSynchInvoke,ChildInstanceID,DataBody,ExchangeState,ChildInstState,RemoteIP FROM ActInstanceInvokeQueue WHERE (ParentInstanceID=@ParentInstanceID AND IsLocalInvoke=1) OR (ParentInstanceID=@ParentInstanceID AND IsLocalInvoke=0 AND Direction=1)";
        /// <summary>
        /// 根据parentInstanceID查询实例交互队列信息
        /// </summary>
        public static ArrayList SelectListByParentID(int parentInstanceID)
        {
            // Same pattern as the child lookup, with the transaction opened on the instance data
            // source.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);

            try
            {
                ConvertProvider provider = new ConvertProvider();
                return provider.Convert(
                    cSqlHelper.ExecuteReader(
                    trans,
                    (CommandType) CommandType.Text,
                    ActInstanceInvokeQueueSelectByParentID,
                    cSqlHelper.NewSqlParameter("@ParentInstanceID", parentInstanceID)
                    )
                    ,
                    "ActInstanceInvokeQueue"
                    );
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // On error the caller gets an empty list, the same as when no rows match.
                return new ArrayList();
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
        }
    }
}
