/*
 * Passes a task's instance, batch and task ids to event handlers. It also carries a name-to-value
 * table of task properties, which engine code fills through AddProp and handlers read through
 * PropValue.
 */
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskChangedEventArgs 提供任务创建，修改(更改密级/状态/重定向)，删除事件的附加信息。
	/// </summary>
	public class TaskChangedEventArgs : TaskEventArgs
	{
        private Hashtable propValue = new Hashtable();

		public TaskChangedEventArgs(int instanceId, int batchId, int taskId)
			: base(instanceId, batchId, taskId)
		{
		}

        /// <summary>
        /// 得到任务属性值的集合
        /// </summary>
	    public Hashtable PropValue
	    {
		    get { return propValue; }
	    }

        /// <summary>
        /// A name that is already present has its value replaced instead of throwing, so the last
        /// value set for a field wins.
        /// </summary>
        internal void AddProp(string fieldName, object fieldValue)
        {
            if (propValue.ContainsKey(fieldName))
            {
                propValue[fieldName] = fieldValue;
            }
            else
            {
                propValue.Add(fieldName, fieldValue); 
            }
        }
	}
}
