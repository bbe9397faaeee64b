using System;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
	/// <summary>
	/// 集合 : ModelStepCollection
	/// </summary>
	[Serializable]
	public class ModelStepCollection :ICollection
    {
        /// <summary>
        /// 维护集合的Arraylist类
        /// </summary>
		private ArrayList steps = new ArrayList();
        /// <summary>
        /// 无参数的构造方法
        /// </summary>
		public ModelStepCollection(){}
        /// <summary>
        /// 返回索引对应的步骤信息
        /// </summary>
		public ModelStep this[int index]
		{
			get 
			{
				// Returns null rather than throwing when the element at a valid index is not a
				// ModelStep; an index outside 0..Count-1 still throws.
				return steps[index] as ModelStep;
			}
		}
        /// <summary>
        /// 获取模型和步骤号对应的步骤对象
        /// </summary>
		public ModelStep this[Guid modelGuid, int stepId]
		{
			get
			{
				// Linear scan returning the first match, so with duplicate model/step pairs only
				// the earliest added is found; returns null when none match.
				foreach(ModelStep e in steps)
				{
					if (e.ModelGuid == modelGuid && e.StepID == stepId)
					{
						return e;
					}
				}
				return null;
			}
		}
        /// <summary>
        /// 获取特定类型的步骤信息
        /// </summary>
        public ModelStepCollection this[Guid modelGuid, string actionType]
        {
            get
            {
                // Builds a new collection holding the same step references, so removing from the
                // result leaves this collection unchanged.
                ModelStepCollection models = new ModelStepCollection();
                foreach (ModelStep e in steps)
                {
                    // Compares action types case-insensitively, among the steps of the given
                    // model. A null actionType or ActionType throws.
                    if (e.ModelGuid == modelGuid && e.MdlStepInfo.ActionType.ToLower().Equals(actionType.ToLower()))
                    {
                        models.Add(e);
                    }
                }
                return models;
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 删除集合对象
        /// </summary>
		public void RemoveRange(ModelStepCollection col)
		{
			// If col is this same collection, removing while enumerating invalidates the
			// enumerator and throws.
			foreach(ModelStep step in col)
			{
				this.Remove(step);
			}
		}
        /// <summary>
        /// 删除索引的对象
        /// </summary>
		public void RemoveAt(int index)
		{
			steps.RemoveAt(index);
		}
        /// <summary>
        /// 在对应位置插入对象
        /// </summary>
		public void Insert(int index, ModelStep step)
		{
			steps.Insert(index, step);
		}
        /// <summary>
        /// 删除对象
        /// </summary>
		public void Remove(ModelStep step)
		{
			// Removes only the first equal occurrence; an absent step is ignored.
			steps.Remove(step);
		}
        /// <summary>
        /// 是否包含对象
        /// </summary>
		public bool Contains(ModelStep step)
		{
			return steps.Contains(step);
		}
        /// <summary>
        /// 清空集合
        /// </summary>
		public void Clear()
		{
			steps.Clear();
		}
        /// <summary>
        /// 返回对象的索引
        /// </summary>
		public int IndexOf(ModelStep step)
		{
			return steps.IndexOf(step);
		}
        /// <summary>
        /// 在结尾增加对象
        /// </summary>
		public int Add(ModelStep step)
		{
			return steps.Add(step);
		}
        /// <summary>
        /// 结尾增加集合对象
        /// </summary>
		public void AddRange(ModelStepCollection col)
		{
			// Adds every element of col in enumeration order, referencing the same objects.
			steps.AddRange(col);
		}
        /// <summary>
        /// 是否固定大小
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 是否线程安全
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return steps.IsSynchronized;
            }
        }
        /// <summary>
        /// 获取集合对象的数量
        /// </summary>
		public int Count
		{
			get
			{
				return steps.Count;
			}
		}
        /// <summary>
        /// 将集合对象copy到数组
        /// </summary>
		public void CopyTo(Array array, int index)
		{
			steps.CopyTo(array, index);
		}
        /// <summary>
        /// 获取用于同步访问集合的对象
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return steps.SyncRoot;
            }
        }
        /// <summary>
        /// 获取一个迭代器
        /// </summary>
		public IEnumerator GetEnumerator()
		{
			return steps.GetEnumerator();
		}
	}
}
