/*
 * Names two connector kinds: Branch as 0 and Merge as 1.
 */
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
    public enum ConnectorType
    {
        Branch = 0, //分支
        Merge = 1, //聚合
    }
}
