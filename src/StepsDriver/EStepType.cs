namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 步骤类型
	/// </summary>
	public enum EStepType 
	{
		/// <summary>
		/// 开始步骤
		/// </summary>
		STARTSTEP  = 0    ,
		/// <summary>
		/// 结束步骤
		/// </summary>
		STOPSTEP           ,
		/// <summary>
		/// 多人步骤
		/// </summary>
		MULTIACTIONSTEP	   ,
		/// <summary>
		/// 单人步骤
		/// </summary>
		ONEACTIONSTEP      ,
		/// <summary>
		/// 调用程序步骤
		/// </summary>
		INVOKESTEP           ,
		/// <summary>
		/// 自动步骤
		/// </summary>
		AUTOSTEP           ,
		/// <summary>
		/// 空步骤
		/// </summary>
		VOIDSTEP           ,
		/// <summary>
		/// 矩阵步骤
		/// </summary>
		MATRIXSTEP         ,
		/// <summary>
		/// 未被定义的步骤
		/// </summary>
		UNDEFINEDSTEP      ,
	}
}
