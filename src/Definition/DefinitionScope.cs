namespace Raltafen.Quarofen.WF.Engine.Definition
{
    /// <summary>
    /// 定义节点时进行查询或操作时的范围
    /// </summary>
    public enum DefinitionScope
    {
        /// <summary>
        /// OneLevel covers only direct children; SubTree includes every level below.
        /// </summary>
        OneLevel = 0, //一级目录
        SubTree = 1, //整个子树
    }
}
