/*
 * Keeps TaskBatch objects in an ArrayList and exposes them as an ICollection with typed access. It
 * adds lookups by model Guid and batch id and by action type, each scanning the list in order.
 */
using System;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	public class TaskBatchCollection:ICollection
	{
		private ArrayList batchs = new ArrayList();

		public TaskBatchCollection()
		{
		}
		
		public TaskBatch this[int index]
		{
			get 
			{
				// The as cast yields null for an element that is not a TaskBatch; an index outside
				// 0..Count-1 throws from ArrayList.
				return batchs[index] as TaskBatch;
			}
		}

		public TaskBatch this[Guid modelGuid , int batchId]
		{
			get
			{

                // Returns the first batch whose ModelGuid and TaskBatchID both match, or null if
                // none does.
                foreach (TaskBatch batch in batchs)
                {
                    if (batch.ModelGuid == modelGuid && batch.TaskBatchID == batchId)
                        return batch;
                }

				return null;
			}
		}

		public TaskBatchCollection this[Guid modelGuid , string actionType]
		{
			get
			{
				TaskBatchCollection batches = new TaskBatchCollection();

                foreach (TaskBatch batch in this)
                {
                    // Compares ActionType without regard to case by lowercasing both sides, so
                    // "Approve" and "approve" match. A null on either side throws here. The result
                    // is a new collection, empty when nothing matches.
                    if (batch.MdlStepInfo.ActionType.ToLower().Equals(actionType.ToLower() ) )
                        batches.Add(batch);
                }

				return batches;
			}
		}

		public bool IsReadOnly
		{
			get 
			{ 
				return false;
			}
		}

		public void RemoveRange(TaskBatchCollection col)
		{
			// col must not be this same collection, because removing from the ArrayList while
			// enumerating it throws InvalidOperationException. Remove drops only the first equal
			// entry and ignores batches that are not present.
			foreach (TaskBatch batch in col)
			{
				Remove(batch);
			}
		}


        public void RemoveAt(int index)
        {
            batchs.RemoveAt(index);
        }

		public void Insert(int index,TaskBatch batch)
		{
			batchs.Insert(index,batch);
		}
		public void Remove(TaskBatch batch)
		{
			batchs.Remove(batch);
		}
		public bool Contains(TaskBatch batch)
		{
			return batchs.Contains(batch);
		}

      
		public void Clear()
		{
			batchs.Clear();
		}

		public int IndexOf(TaskBatch batch)
		{
			return batchs.IndexOf(batch);
		}

		/// <summary>
		/// Returns the index where the batch was stored, which equals Count before the call.
		/// </summary>
		public int Add(TaskBatch batch)
		{
			return batchs.Add(batch);
		}

		public void AddRange(TaskBatchCollection col)
		{
			batchs.AddRange(col);
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsSynchronized 
		{ 
			get { return batchs.IsSynchronized; }
		}
	
		public int Count 
		{
			get { return batchs.Count; }
		}
		
		public void CopyTo(Array array, int index) 
		{
			batchs.CopyTo(array , index);
		}

		public object SyncRoot 
		{ 
			get{return batchs.SyncRoot; }
		}

		public IEnumerator GetEnumerator() 
		{
			return batchs.GetEnumerator();
		}
	}
}
