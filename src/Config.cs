/*****************************************
*公共配置信息
*主要用于存放公共常量等信息
*****************************************
*/


namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// Shared constants. Step and object type values are lower-case because callers compare them
	/// after trimming and lower-casing.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// 年
		/// </summary>
		public const string TIME_UNIT_YEAR = "年";
		/// <summary>
		/// 月
		/// </summary>
		public const string TIME_UNIT_MONTH = "月";
		/// <summary>
		/// 天
		/// </summary>
		public const string TIME_UNIT_DAY = "天";
		/// <summary>
		/// 小时
		/// </summary>
		public const string TIME_UNIT_HOUR = "小时";
		/// <summary>
		/// 角色
		/// </summary>
		public const string OBJECT_TYPE_ROLE = "role";
		/// <summary>
		/// 部门
		/// </summary>
		public const string OBJECT_TYPE_DEPT = "dept";
		/// <summary>
		/// 用户
		/// </summary>
		public const string OBJECT_TYPE_USER = "user";
		/// <summary>
		/// 关系
		/// </summary>
		public const string OBJECT_TYPE_RELA = "rela";
		/// <summary>
		/// 动态参与者
		/// </summary>
		public const string OBJECT_TYPE_RUNT = "runt";
		/// <summary>
		/// 上级
		/// </summary>
		public const string OBJ_TYPE_RELA_UP = "uplevel";
		/// <summary>
		/// 下属
		/// </summary>
		public const string OBJ_TYPE_RELA_DW = "dwlevel";
		/// <summary>
		/// 发起人
		/// </summary>
		public const string OBJ_TYPE_RELA_IN = "sponsor";
		/// <summary>
		/// 同组
		/// </summary>
		public const string OBJ_TYPE_RELA_SO = "sameorg";
		/// <summary>
		/// 开始
		/// </summary>
		public const string STEP_TYPE_START = "startstep";
		/// <summary>
		/// 人工环节
		/// </summary>
		public const string STEP_TYPE_ONE = "oneactionstep";
		/// <summary>
		/// 多人并行
		/// </summary>
		public const string STEP_TYPE_MULTI = "multiactionstep";
		/// <summary>
		/// 结束
		/// </summary>
		public const string STEP_TYPE_STOP = "stopstep";
		/// <summary>
		/// 虚拟
		/// </summary>
		public const string STEP_TYPE_VOID = "voidstep";
		/// <summary>
		/// 自动
		/// </summary>
		public const string STEP_TYPE_AUTO = "autostep";
		/// <summary>
		/// 调用
		/// </summary>
		public const string STEP_TYPE_INVOKE = "invokestep";
		/// <summary>
		/// webService
		/// </summary>
		public const string INVOKE_TYPE_WEBSERVICE = "WebService";
		/// <summary>
		/// DLL
		/// </summary>
		public const string INVOKE_TYPE_DLL = "DLL";
		/// <summary>
		/// aspx
		/// </summary>
		public const string INVOKE_TYPE_ASPX = "ASPX";
		/// <summary>
		/// 执行前
		/// </summary>
		public const string EVENT_EXE_BEFORE = "ExeBefore";
		/// <summary>
		/// 执行后
		/// </summary>
		public const string EVENT_EXE_AFTER = "ExeAfter";

		public Config()
		{
		}
	}
}
