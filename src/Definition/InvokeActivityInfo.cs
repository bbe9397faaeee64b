/*
 * Plain holder for an invoked activity: a guid, a name and flags for local and synchronous
 * invocation, with defaults of Guid.Empty, an empty string and false, and no logic of its own.
 */
namespace Raltafen.Quarofen.WF.Engine.Definition
{
    using System;
    using Raltafen.Quarofen.WF.Engine.Entity;

    public class InvokeActivityInfo
    {
        private Guid invokeGuid = Guid.Empty;
        private string invokeName = string.Empty;
        private bool isLocal = false;
        private bool isSynch = false;

        public InvokeActivityInfo()
        {
        }

        public Guid InvokeGuid
        {
            get { return invokeGuid; }
            set { invokeGuid = value; }
        }

        public string InvokeName
        {
            get { return invokeName; }
            set { invokeName = value; }
        }

        public bool IsLocal
        {
            get { return isLocal; }
            set { isLocal = value; }
        }

        public bool IsSynch
        {
            get { return isSynch; }
            set { isSynch = value; }
        }
    }
}
