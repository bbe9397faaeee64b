namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
	/// <summary>
	/// 路由规则
	/// </summary>
	public enum ERouterType 
	{
		/// <summary>
		/// 简单连接,无运算符
		/// </summary>
		SIMPLE_CONNECTOR  = 0    ,
		/// <summary>
		/// 和聚合
		/// </summary>
		AND_MERGE            ,
		/// <summary>
		/// 或聚合
		/// </summary>
		OR_MERGE	         ,
		/// <summary>
		/// 和分支
		/// </summary>
		AND_BRANCH           ,
		/// <summary>
		/// 手动分支
		/// </summary>
		MANUAL_BRANCH        ,
		/// <summary>
		/// 脚本分支
		/// </summary>
		SCRIPT_BRANCH        ,
		/// <summary>
		/// 不进行路由
		/// </summary>
		NOTHING				 ,
	}
}
