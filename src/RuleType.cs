/*
 * Defines string constants naming the assignment, merge, branch and waiting rule kinds that the
 * engine compares against. AssignController upper-cases stored assignment types before comparing
 * them with BASE_ASSIGN_RULE, and it tags transactor lists with a type name, COMBINE_ASSIGN_RULE
 * or UNDIFINED_ASSIGN_RULE.
 */
namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// RuleType 的摘要说明。
    /// </summary>
    public class RuleType
    {
        /// <summary>
        /// AssignController.GetAssignRuleType drops this type, so the base rule never reaches the
        /// assignment parser's type list.
        /// </summary>
        public const string BASE_ASSIGN_RULE = "BASE_ASSIGN_RULE"; //基础分派规则
        public const string AND_ASSIGN_RULE = "AND_ASSIGN_RULE"; //“与签”分派规则
        public const string THRESHOLD_ASSIGN_RULE = "THRESHOLD_ASSIGN_RULE"; //“任意N人”分派规则
        public const string MANUAL_ASSIGN_RULE = "MANUAL_ASSIGN_RULE"; //“人工选择”分派规则
        public const string EXCLUSIVE_ASSIGN_RULE = "EXCLUSIVE_ASSIGN_RULE"; //“独占选择”分派规则
		public const string PRI_ASSIGN_RULE = "PRI_ASSIGN_RULE"; //"权限"分派规则
		public const string WORKLOAD_ASSIGN_RULE = "WORKLOAD_ASSIGN_RULE"; //"工作量压力"分派规则
		public const string CYCLE_ASSIGN_RULE = "CYCLE_ASSIGN_RULE"; //"循环"分派规则
        public const string USER_DEFINE_RULE = "USER_DEFINE_RULE"; //“用户自定义”分派规则
        /// <summary>
        /// AssignController.GetTransactorList uses this and UNDIFINED_ASSIGN_RULE as the leading
        /// tag when a step has several rule types or none.
        /// </summary>
        public const string COMBINE_ASSIGN_RULE = "COMBINE_ASSIGN_RULE"; //多重规则组合
        public const string UNDIFINED_ASSIGN_RULE = "UNDIFINED_ASSIGN_RULE"; //无规则
        public const string AND_MERGE = "AND_MERGE"; //“全等于”合并规则
        public const string OR_MERGE = "OR_MERGE"; //“或”合并规则
        public const string VOTE_MERGE = "VOTE_MERGE"; //“投票”合并规则
        public const string CUSTOM_MERGE = "CUSTOM_MERGE"; //“用户自定义”合并规则
        public const string AND_BRANCH = "AND_BRANCH"; //“与”分支规则
        public const string OR_BRANCH = "OR_BRANCH"; //“或”分支规则
        /// <summary>
        /// These two values are lower-case, so a comparison that upper-cases its input first, as
        /// AssignController does for assignment types, could not match them.
        /// </summary>
        public const string OR_BRANCH_MANUAL = "manual"; //手动选择分支的判断方式
        public const string OR_BRANCH_SCRIPT = "script";//脚本判断分支的判断方式
        public const string CUSTOM_BRANCH = "CUSTOM_BRANCH"; //“用户自定义”分支规则
        //等待规则
        public const string WARNING_WAITING_RULE="WARNING_WAITING_RULE";//"警告等待步骤"规则
        public const string CANCEL_WAITING_RULE="CANCEL_WAITING_RULE";//"撤销等待步骤等"规则
        public const string STEP_WAITING_RULE="STEP_WAITING_RULE";//等待步骤完成规则
        public const string SUBFLOW_WAITING_RULE="SUBFLOW_WAITING_RULE";//等待子流程完成规则

    }
}
