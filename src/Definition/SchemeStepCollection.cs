namespace Raltafen.Quarofen.WF.Engine.Definition
{

	using System;
	using System.Collections;

	/// <summary>
	/// SchemeStepCollection 的摘要说明。
	/// </summary>
	public class SchemeStepCollection : ICollection
	{
		#region 定义
		/// <summary>
		/// All members delegate to this list, so ordering, duplicates and null entries follow
		/// ArrayList rules.
		/// </summary>
		private ArrayList steps = new ArrayList();
		#endregion

		#region 公共方法
		/// <summary>
		/// 根据索引位置返回步骤
		/// </summary>
		public SchemeStep this[int index] 
		{
			// Returns null if the item at the index is not a SchemeStep; an index out of range
			// throws.
			get { return steps[index] as SchemeStep; }
		}

		/// <summary>
		/// 获得一个方案步骤
		/// </summary>
		/// <param name="schemeGuid">方案ID</param>
		/// <param name="stepId">步骤ID</param>
		/// <returns>方案步骤</returns>
		public SchemeStep this[Guid schemeGuid, int stepId] 
		{
			get 
			{
				// Linear search that returns the first match; duplicates after it are never
				// reached.
				foreach(SchemeStep step in this.steps)
				{
					if(step.SchemeGuid == schemeGuid
						&& step.StepID == stepId)
					{
						return step;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// 获得一个方案步骤的动作类型，用来判断是否是资源预约步骤
		/// </summary>
		/// <param name="schemeGuid">方案ID</param>
		/// <param name="actionType">动作类型</param>
		/// <returns>方案步骤</returns>
		public SchemeStepCollection this[Guid schemeGuid, string actionType] 
		{
			get 
			{
				SchemeStepCollection result = new SchemeStepCollection();
				// A null action type gives an empty collection instead of throwing.
				if(actionType == null)
					return result;
				foreach(SchemeStep step in this.steps)
				{
					// Comparison ignores case; steps with no action type are skipped.
					if(step.ScmStepInfo.ActionType != null
						&& step.ScmStepInfo.ActionType.ToLower().Equals(actionType.ToLower()))
					{
						result.Add(step);
					}
				}
				return result;
			}
		}		
		#endregion
		#region ICollection 成员
		/// <summary>
		/// 
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return false;
            
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="col"></param>
		public void RemoveRange(SchemeStepCollection col)
		{
			// Iterating the argument while removing from this collection throws if the argument is
			// this collection itself.
			foreach(SchemeStep step in col)
			{
				this.Remove(step);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			this.steps.RemoveAt(index);

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="step"></param>
		public void Insert(int index, SchemeStep step)
		{
			this.steps.Insert(index, step);

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="step"></param>
		public void Remove(SchemeStep step)
		{
			this.steps.Remove(step);

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="step"></param>
		/// <returns></returns>
		public bool Contains(SchemeStep step)
		{
			return this.steps.Contains(step);
		}

		/// <summary>
		/// 
		/// </summary>
		public void Clear()
		{
			this.steps.Clear();

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="step"></param>
		/// <returns></returns>
		public int IndexOf(SchemeStep step)
		{
			return this.steps.IndexOf(step);
			 
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="step"></param>
		/// <returns></returns>
		public int Add(SchemeStep step)
		{
			return this.steps.Add(step); 
			
			
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="col"></param>
		public void AddRange(SchemeStepCollection col)
		{
			// Adds the collection's items by enumerating it, since SchemeStepCollection implements
			// ICollection.
			this.steps.AddRange(col);
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return false; 
             
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return this.steps.IsSynchronized;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int Count
		{
			get
			{
			  return this.steps.Count; 
				
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo(Array array, int index)
		{
			this.steps.CopyTo(array,index);
          

		}

		/// <summary>
		/// 
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return this.steps.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable 成员

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return this.steps.GetEnumerator();
		}

		#endregion
	}
}
