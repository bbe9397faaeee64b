/*
 * IRoutinRouter that routes nowhere. It stores its constructor arguments and exposes them
 * read-only, but no method reads them. GetRetreatSteps and GetStartupSteps always return a new
 * empty list, and IsConverged always returns true. A step routed through it therefore has no
 * reject targets, starts no following steps and never waits at a join.
 */
using System;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
    internal class NothingRouter : IRoutinRouter
    {
        Guid priModelGuid = Guid.Empty;
        Guid priSchemeGuid = Guid.Empty;
        IList priSideSteps = new ArrayList();
        int priCurStepId;
        bool priDirection;

        /// <summary>
        /// sideSteps replaces the field's initial ArrayList by reference, so SideSteps returns the
        /// caller's own list, or null if null was passed.
        /// </summary>
        public NothingRouter(Guid modelGuid, Guid schemeGuid, int curStepId, IList sideSteps, bool direction)
        {
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
            priCurStepId = curStepId;
            priSideSteps = sideSteps;
            priDirection = direction;
        }

        public Guid ModelGuid
        {
            get { return priModelGuid; }
        }

        public Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }

        public IList SideSteps
        {
            get { return priSideSteps; }
        }

        public int CurStepId
        {
            get { return priCurStepId; }
        }

        public bool Direction
        {
            get { return priDirection; }
        }

        /// <summary>
        /// 获取回退环节集合
        /// </summary>
        /// <param name="modelGuid">活动模型编号</param>
        /// <param name="modelStepId">环节编号</param>
        /// <returns>回退环节集合</returns>
        public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
        {
            // Each call returns a fresh empty list, whatever the arguments, so callers may add to
            // it without affecting later calls.
            return new ArrayList();
        }


        public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
        {
            return new ArrayList();
        }

        public bool IsConverged(int instanceID, bool isPretreatment)
        {
            // Returns true for any instance and either pretreatment flag.
            return true;
        }
    }
}
