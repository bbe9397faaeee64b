/*
 * Holds the fields of one subflow invocation queue entry, linking a parent instance and its task
 * batch to a child instance, along with call-mode flags, an optional data body, exchange and child
 * states, a remote IP and a direction. It has no behaviour beyond get and set, so every value is
 * whatever the code filling it supplies.
 */
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 子流程调用
	/// </summary>
	public class ActInstanceInvokeQueueInfo
	{
		private int priParentInstanceID;
		private int priParentTaskBatchID;
		/// <summary>
		/// Both flags start false, so an entry counts as remote and asynchronous until they are
		/// set.
		/// </summary>
		private bool priIsLocalInvoke=false;
		private bool priIsSynchInvoke=false;
		private int priChildInstanceID;
		/// <summary>
		/// The strings start empty, so reading an unset entry gives an empty string rather than
		/// null.
		/// </summary>
		private string priDataBody=string.Empty;
		private int priExchangeState;
		private int priChildInstState;
		private string priRemoteIP=string.Empty;
		/// <summary>
		/// The ints start at 0, which for Direction is the value its summary lists for a response.
		/// </summary>
		private int priDirection;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ActInstanceInvokeQueueInfo() : base(){}
		
		/// <summary>
		/// 父流程实例标识
		/// </summary>
		public int ParentInstanceID
		{
			get{ return this.priParentInstanceID; }
			set { this.priParentInstanceID = value; }
		}
		/// <summary>
		/// 父流程环节标识
		/// </summary>
		public int ParentTaskBatchID
		{
			get{ return this.priParentTaskBatchID; }
			set { this.priParentTaskBatchID = value; }
		}

		/// <summary>
		/// 是否为本地调用
		/// </summary>
		public bool IsLocalInvoke
		{
			get{ return this.priIsLocalInvoke; }
			set{ this.priIsLocalInvoke = value; }
		}

		/// <summary>
		/// 是否为同步调用方式
		/// </summary>
		public bool IsSynchInvoke
		{
			get{ return this.priIsSynchInvoke; }
			set{ this.priIsSynchInvoke = value; }
		}

		/// <summary>
		/// 子流程实例标识
		/// </summary>
		public int ChildInstanceID
		{
			get{ return this.priChildInstanceID; }
			set{ this.priChildInstanceID = value; }
		}

		/// <summary>
		/// 可能携带的数据内容
		/// </summary>
		public string DataBody
		{
			get{ return this.priDataBody; }
			set{ this.priDataBody = value; }
		}

		/// <summary>
		/// 请求或者响应队列元素的状态
		/// </summary>
		public int ExchangeState
		{
			get{ return this.priExchangeState; }
			set{ this.priExchangeState = value; }
		}

		/// <summary>
		///  获取或设置子流程实例状态（-1，0，1， 2）
		/// </summary>
		public int ChildInstState
		{
			get{ return this.priChildInstState; }
			set{ this.priChildInstState = value; }
		}

		/// <summary>
		///  获取或设置远程IP
		/// </summary>
		public string RemoteIP
		{
			get{ return this.priRemoteIP; }
			set{ this.priRemoteIP = value; }
		}

		/// <summary>
		/// 请求,响应(1,0)
		/// </summary>
		public int Direction
		{
			get{ return this.priDirection; }
			set{ this.priDirection = value; }
		}
	}
}
