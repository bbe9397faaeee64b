#region

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;

#endregion

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
    /// <summary>
    /// 分配规则类型
    /// </summary>
    public enum EAssignType : long
    {
        /// <description> 
        /// 基础分配规则
        /// </description>
        BASE_ASSIGN_RULE = 0x01,
        /// <description> 
        /// 需要全部参与所有人签核
        /// </description>
        AND_ASSIGN_RULE = 0x02,
        /// <description> 
        /// 阈值签核
        /// </description>
        THRESHOLD_ASSIGN_RULE = 0x04,
        /// <description> 
        /// 手动分配规则
        /// </description>
        MANUAL_ASSIGN_RULE = 0x08,
        /// <description> 
        /// 互斥签核
        /// </description>
        EXCLUSIVE_ASSIGN_RULE = 0x10,
        /// <description> 
        /// 优先级分配规则
        /// </description>
        PRI_ASSIGN_RULE = 0x20,
        /// <description> 
        /// 工作量分配
        /// </description>
        WORKLOAD_ASSIGN_RULE = 0x40,
        /// <description> 
        /// 轮循分配
        /// </description>
        CYCLE_ASSIGN_RULE = 0x80,
        /// <description> 
        /// 用户自定义分配规则
        /// </description>
        USER_DEFINE_RULE = 0x100,
        /// <description> 
        /// 按优先级取前若干人分配
        /// </description>
        TP_ASSIGN_RULE = 0x200,
        /// <description> 
        /// 按工作量分配
        /// </description>
        TW_ASSIGN_RULE = 0x400,
        /// <description> 
        /// EM分配规则
        /// </description>
        EM_ASSIGN_RULE = 0x800
    }
}
