/*
 * Works out deadlines for a workflow instance: a scheme-wide one counted from instance startup,
 * and a step one counted from task batch creation. Each is pushed later by the pauses stored in
 * the delay queue. CountGlobalLimit and CountStepLimit Clear the shared lists, then feed every
 * pause to JoinQueue. JoinQueue keeps priQueue as merged intervals by splitting them into points
 * in priPoint, placing the new pair with JoinPoint, collapsing overlaps in MergePoint and pairing
 * the points back up in RenewQueue. The static GetDT and GetWT compute a due time from now and a
 * warning time before it, and both return a 1900 date when there is no value.
 */
using System;

using System.Collections;

using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.Common.WorkDateTime;

namespace Raltafen.Quarofen.WF.Engine.BLL
{ 
	/// <summary>
	/// 本类用于实现对流程实例活动超时检查判断
	/// 实现包括全局超时、环节超时判断
	/// 超时时限按环节节点要求判断
	/// 判断机制考虑到了实例挂起延迟的队列
	/// 判断过程涉及超时队列的拼装，超时时间点的维护
	/// </summary>
	public class TimeLimit
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="activitySchemeGuid">活动方案</param>
		/// <param name="activityInstanceID">活动实例</param>
		public TimeLimit(Guid activitySchemeGuid,int activityInstanceID)
		{
			// Only the IDs are stored; nothing is loaded until a check or count method runs, and
			// each of those reads the database afresh.
			priSchemeGuid = activitySchemeGuid;
			priInstanceID = activityInstanceID;
		}
		#region 属性
		/// <summary>
		/// 活动方案GUID
		/// </summary>
		public System.Guid SchemeGuid
		{
			get
			{
				return priSchemeGuid;
			}
		}
		/// <summary>
		/// 活动实例ID
		/// </summary>
		public int InstanceID
		{
			get
			{
				return priInstanceID;
			}
		}
		#endregion
		#region 方法
		/// <summary>
		/// 是否设置了方案全局超时
		/// </summary>
		/// <returns></returns>
		public bool IsGlobalLimit()
		{
			// While the instance is in a delay, no global limit is reported, whatever the scheme
			// says.
			bool blnInstanceDelay = ActInstanceDelayQueue.IsInstanceDelay(priInstanceID);
			if (blnInstanceDelay!=true)
			{
				IList lstScheme = ActSchemeBasicBLL.SelectBySchemeGuid(priSchemeGuid);
				ActSchemeBasicInfo scheme = lstScheme[0] as ActSchemeBasicInfo;
				// A null AllowTime also passes this test, since only the empty string is ruled
				// out.
				if("".Equals(scheme.AllowTime)!=true)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 计算方案全局超时期限
		/// </summary>
		/// <returns></returns>
		public DateTime CountGlobalLimit()
		{
			// JoinQueue merges into whatever priQueue already holds, so without this reset a
			// second count on the same object would add earlier pauses again.
			Clear();
			IList lstInstance = ActInstanceDelayQueue.SelectByInstanceID(priInstanceID);
			for(int i=0;i<lstInstance.Count;i++)
			{
				ActInstanceDelayQueueInfo info = lstInstance[i] as ActInstanceDelayQueueInfo;
				JoinQueue(info.StartTime,info.StopTime);
			}

			cCalendar calendar = new cCalendar();
			IList lstBasic = ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
			ActInstanceBasicInfo basic = lstBasic[0] as ActInstanceBasicInfo;
			IList lstScheme = ActSchemeBasicBLL.SelectBySchemeGuid(priSchemeGuid);
			ActSchemeBasicInfo scheme = lstScheme[0] as ActSchemeBasicInfo;
			if ("".Equals(scheme.AllowTime)!=true)
			{
				// int.Parse throws on a value such as "1.5" and nothing here catches it, unlike
				// GetDT, which parses a double inside a try.
				int allowtime = int.Parse(scheme.AllowTime);
				// Only days are handled for the scheme limit; any other unit falls through to the
				// 1900 result.
				switch (scheme.AllowTimeUnit)
				{
					case "天":
						for(int i=0;i<priQueue.Count;i++)
						{
							Hashtable hashTable = priQueue[i] as Hashtable;
							DateTime dtmStart = (DateTime)hashTable["START"];
							DateTime dtmEnd = (DateTime)hashTable["END"];
							// Example: AllowTime 5, with pauses that merge into one interval for
							// which getTimeLag gives 2, yields 7 days counted from StartupTime.
							allowtime = allowtime + calendar.getTimeLag(dtmStart,dtmEnd);
						}
						return calendar.getEndLimitDate(basic.StartupTime,allowtime);
				}				
			}
			return System.DateTime.Parse("1/1/1900 00:00:00");
		}
		/// <summary>
		/// 计算节点方案要求超时期限
		/// </summary>
		/// <returns></returns>
		public DateTime CountStepLimit(int stepId, int batchId)
		{
			Clear();
			// Only pauses recorded for this batch extend the step limit.
			IList lstInstance = ActInstanceDelayQueue.SelectByBatchID(priInstanceID,batchId);
			foreach(ActInstanceDelayQueueInfo info in lstInstance)
			{
				JoinQueue(info.StartTime,info.StopTime);
			}
			cCalendar calendar = new cCalendar();
			IList lstBasic = ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
			ActInstanceBasicInfo basic = lstBasic[0] as ActInstanceBasicInfo;
			IList lstScheme = ActSchemeBasicBLL.SelectBySchemeGuid(priSchemeGuid);
			ActSchemeBasicInfo scheme = lstScheme[0] as ActSchemeBasicInfo;
			IList lstActivityStep = ActSchemeStepBLL.SelectByStepId(priSchemeGuid,stepId);
			ActSchemeStepInfo step = lstActivityStep[0] as ActSchemeStepInfo;
			IList lstBatch = ActInstanceTaskBatchBLL.SelectByBatchID(priInstanceID,batchId);
			ActInstanceTaskBatchInfo batch = lstBatch[0] as ActInstanceTaskBatchInfo;
			if("".Equals(step.AllowTime)!=true)
			{
				int allowtime = int.Parse(step.AllowTime);
				switch(step.AllowTimeUnit)
				{
					case "天":
						for(int i=0;i<priQueue.Count;i++)
						{
							Hashtable hashTable = priQueue[i] as Hashtable;
							DateTime dtmStart = (DateTime)hashTable["START"];
							DateTime dtmEnd = (DateTime)hashTable["END"];
							allowtime = allowtime + calendar.getTimeLag(dtmStart,dtmEnd);
						}

						// Step limits count from the batch's creation time, not from instance
						// startup.
						return calendar.getEndLimitDate(batch.CreatedDateTime,allowtime);
					case "小时":
						for(int i=0;i<priQueue.Count;i++)
						{
							Hashtable hashTable = priQueue[i] as Hashtable;
							DateTime dtmStart = (DateTime)hashTable["START"];
							DateTime dtmEnd = (DateTime)hashTable["END"];
							// Hour limits use getTimeLagHour for each pause and then
							// getEndLimitTime, while day limits use getTimeLag and
							// getEndLimitDate.
							allowtime = allowtime + calendar.getTimeLagHour(dtmStart,dtmEnd);
						}

						return calendar.getEndLimitTime(batch.CreatedDateTime,allowtime);
				}				
			}
			return System.DateTime.Parse("1/1/1900 00:00:00");
		}
		/// <summary>
		/// 清除
		/// </summary>
		private void Clear()
		{
			priQueue = new ArrayList();
			priPoint = new ArrayList();
		}
		#endregion

		/// <summary>
		/// 根据时间类型计算超时时间
		/// </summary>
		/// <param name="dueTime">持续时间</param>
		/// <param name="dueTimeUnit">单位</param>
		/// <returns></returns>
		public static DateTime GetDT(string dueTime,string dueTimeUnit)
		{
			// This 1900 value is the no-result marker, and GetWT checks for it by year.
			DateTime dt = System.DateTime.Parse("1/1/1900 00:00:00");

			try
			{
				// A null or empty duration or unit returns the marker without building a calendar.
				if(dueTime == null || dueTimeUnit == null || dueTime == "" || dueTimeUnit == "")
				{
					return dt;
				}
				cCalendar calendar = new cCalendar(System.DateTime.Now);
		

				// Days, months and years cast the parsed value to int, dropping the fraction,
				// while hours keep it: "1.5" with 天 adds one day, and with 小时 adds one and a half
				// hours.
				double iLag =double.Parse(dueTime);

				// A unit other than the four listed leaves the marker in dt.
				switch(dueTimeUnit)
				{
					case "天":

						dt = calendar.AddDays((int)iLag);
						break;
					case "小时":

						dt = calendar.AddHours(iLag);
						break;
					// Months and years use plain DateTime arithmetic from the current time instead
					// of cCalendar.
					case "月":

						dt= System.DateTime.Now.AddMonths((int)iLag);
						break;
					case "年":

						dt = System.DateTime.Now.AddYears((int)iLag);
						break;
				}		
			
			}
			catch(Exception ex)
			{
				// A parse failure or calendar error is reported, and the marker is returned
				// instead of an exception.
				Utility.WFExceptionHandler.Catch(ex);
			}
			
			
			return dt;
		}

		/// <summary>
		/// 提前小时天月年
		/// </summary>
		/// <param name="dueTime"></param>
		/// <param name="warningTime"></param>
		/// <param name="warningTimeUnit"></param>
		/// <returns></returns>
		public static DateTime GetWT(DateTime dueTime,string warningTime,string warningTimeUnit)
		{
			DateTime dt = System.DateTime.Parse("1/1/1900 00:00:00");

			try
			{
				if(warningTime == null || warningTimeUnit == null || warningTime == "" || warningTimeUnit == "")
				{
					return dt;
				}

				cCalendar calendar= new cCalendar(dueTime);

				// A due time that is itself the 1900 marker, as GetDT returns, gives no warning
				// time.
				if(dueTime.Year == 1900)
				{
					return dt;
				}


				double iLag = double.Parse(warningTime);
				
				switch (warningTimeUnit)
				{
					case "天":

						dt = calendar.SubtractDays((int)iLag);
						break;

					case "小时":

						dt = calendar.SubtractHours(iLag);
						break;

					case "月":

						// Example: warning "2" with 月 gives the due time moved two months earlier.
						dt = dueTime.AddMonths(-(int)iLag);
						break;

					case "年":

						dt = dueTime.AddYears(-(int)iLag);
						break;
				}

				
			}
			catch(Exception ex)
			{
				Utility.WFExceptionHandler.Catch(ex);
			}
			
			return dt;
		}


		#region 内部方法
		/// <summary>
		/// priQueue holds Hashtables with START and END DateTimes, merged into sorted,
		/// non-overlapping intervals; priPoint holds single-entry Hashtables that map a DateTime to
		/// "0" for a start or "1" for an end.
		/// </summary>
		private void JoinQueue(DateTime startTime,DateTime endTime)
		{
			Hashtable hashTable = new Hashtable();
			// Both ends keep their time of day, so the hour lag of a pause is its own; the day lag
			// counts by date either way.
			if (priQueue.Count==0)
			{
				hashTable.Add("START",startTime);
				hashTable.Add("END",endTime);
				priQueue.Add(hashTable);
			}
			else
			{
				/*检查时间队列的进入以及合并*/
				priPoint = new ArrayList();
				// Since the queue is sorted and disjoint, listing each START and then its END
				// gives points already in time order, which JoinPoint relies on.
				for(int i=0;i<priQueue.Count;i++)
				{
					hashTable = priQueue[i] as Hashtable;
					Hashtable hashStart = new Hashtable();
					hashStart.Add(hashTable["START"],"0");
					Hashtable hashEnd = new Hashtable();
					hashEnd.Add(hashTable["END"],"1");
					priPoint.Add(hashStart);
					priPoint.Add(hashEnd);
				}
				JoinPoint(startTime,"0");
				JoinPoint(endTime,"1");
				MergePoint();
				RenewQueue();
			}	
		}

		/// <summary>
		/// Walks the sorted points and inserts the new one before the first point it is not later
		/// than, between a point and a later neighbour, or at the end; a time equal to an existing
		/// point therefore goes in front of it.
		/// </summary>
		private void JoinPoint(DateTime time,string type)
		{
			Hashtable hashTable;
			if(priPoint.Count==0)
			{
				hashTable = new Hashtable();
				hashTable.Add(time,type);
				priPoint.Add(hashTable);
			}
			else
			{
				for(int i=0;i<priPoint.Count;i++)
				{
					hashTable = priPoint[i] as Hashtable;
					IDictionaryEnumerator bwd = hashTable.GetEnumerator();
					if (bwd.MoveNext())
					{
						DateTime timeCurrent = ((DateTime)bwd.Key);
						if (time>timeCurrent)
						{
							if(i+1<priPoint.Count)
							{
								Hashtable hashTableNext = priPoint[i+1] as Hashtable;
								IDictionaryEnumerator bwdNext = hashTableNext.GetEnumerator();
								if (bwdNext.MoveNext())
								{
									DateTime timeNext = ((DateTime)bwdNext.Key);
									if (time<timeNext)
									{
										hashTable = new Hashtable();
										hashTable.Add(time,type);
										priPoint.Insert(i+1,hashTable);
										return;
									}
								}
							}
							else
							{
								hashTable = new Hashtable();
								hashTable.Add(time,type);
								priPoint.Add(hashTable);
								return;
							}
						}
						else
						{
							hashTable = new Hashtable();
							hashTable.Add(time,type);
							priPoint.Insert(i,hashTable);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sweeps the points with a nesting counter: a start is kept only when the count goes from
		/// 0 to 1, and an end only when the count falls back to 0, so only the outer edges of
		/// overlapping intervals remain. Example: queue [1,4] plus new [3,6] gives points
		/// 1s,3s,4e,6e with counts 1,2,1,0, leaving 1s and 6e.
		/// </summary>
		private void MergePoint()
		{
			DateTime time = default(DateTime);
			string state = string.Empty;
			if (priPoint.Count==0) return;
			Hashtable hashTable = priPoint[0] as Hashtable;
			IDictionaryEnumerator bwd = hashTable.GetEnumerator();
			ArrayList lstPoint = new ArrayList();
			if (bwd.MoveNext())
			{
				time = ((DateTime)bwd.Key);
				state = ((string)bwd.Value);
				int iStart = 0;
				for(int i=0;i<priPoint.Count;i++)
				{
					hashTable = priPoint[i] as Hashtable;
					bwd = hashTable.GetEnumerator();
					if (bwd.MoveNext())
					{
						DateTime timeCurrent = ((DateTime)bwd.Key);
						string stateCurrent = ((string)bwd.Value);
						if (stateCurrent.Equals("0"))
						{
							if(0==iStart++)
							{
								Hashtable hashAdd = new Hashtable();
								hashAdd.Add(timeCurrent,stateCurrent);
								lstPoint.Add(hashAdd);
							}						
						}
						else
						{
							if(0==--iStart)
							{
								Hashtable hashAdd = new Hashtable();
								hashAdd.Add(timeCurrent,stateCurrent);
								lstPoint.Add(hashAdd);
							}
						}
					}		
				}
			}	
			priPoint = lstPoint;
		}

		private void RenewQueue()
		{
			priQueue = new ArrayList();
			for(int i=0;i<priPoint.Count;i++)
			{
				Hashtable hashPointStart = priPoint[i] as Hashtable;
				IDictionaryEnumerator bwd = hashPointStart.GetEnumerator();
				if (bwd.MoveNext())
				{
					DateTime timeStart = ((DateTime)bwd.Key);
					if(i+1<priPoint.Count)
					{
						Hashtable hashPointEnd = priPoint[i+1] as Hashtable;
						IDictionaryEnumerator bwdEnd = hashPointEnd.GetEnumerator();
						if (bwdEnd.MoveNext())
						{
							DateTime timeEnd = ((DateTime)bwdEnd.Key);
							Hashtable hashPoint = new Hashtable();
							hashPoint.Add("START",timeStart);
							hashPoint.Add("END",timeEnd);
							priQueue.Add(hashPoint);
						}
					}
				}
				// Together with the loop's own increment this steps by two, pairing points 0-1,
				// 2-3 and so on; an odd last point is dropped.
				i++;
			}	
		}
		#endregion

		#region 成员
		/// <summary>
		/// 方案ID，用于获取流程实例关联的活动方案超时判断要求
		/// </summary>
		private System.Guid priSchemeGuid;
		/// <summary>
		/// 流程实例ID，用于获取流程实例的持续时间
		/// </summary>
		private int priInstanceID;
		/// <summary>
		/// 队列，用于记录流程实例延迟的时间和持续的时间，从而获取准确的结束时间
		/// </summary>
		private ArrayList priQueue = new ArrayList();
		/// <summary>
		/// 点，在合并队列的过程中用到，用于判断时间
		/// </summary>
		private ArrayList priPoint = new ArrayList(); 
		#endregion	
	}
}
