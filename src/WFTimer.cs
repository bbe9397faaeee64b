/*
 * Works out due times for workflow schemes and steps from their configured limits, returning 1
 * January 1900 when no limit applies. StepController hands its WFTimer to step drivers, and both
 * methods are virtual, so a replacement timer can change the rules.
 */
using System;
using Raltafen.Quarofen.Common.WorkDateTime;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// Summary description for WFTimer.
	/// </summary>
	public class WFTimer
	{
		public WFTimer()
		{
		}
		/// <summary>
		/// 获取流程的超时时间(在流程设计的时候能为此流程设定一个处理时限）
		/// </summary>
		/// <param name="scheme"></param>
		/// <returns></returns>
		public virtual DateTime GetSchemeDuetime(ActivityScheme scheme)
		{
			
			if(scheme.SchemeInfo.IsProcessLimit)
			{
				return TimeLimit.GetDT(scheme.SchemeInfo.ProcessLength.ToString(),scheme.SchemeInfo.ProcessUnit);
			}
			else
			{				
				// 1900-01-01 stands for "no limit" here, so callers compare against this date
				// rather than check for a missing value.
				return System.DateTime.Parse("1/1/1900 00:00:00");				
			}
		}

		/// <summary>
		/// 获取当前任务的超时时间
		/// </summary>
		/// <param name="step"></param>
		/// <returns></returns>
		public virtual DateTime GetStepDuetime(ActSchemeStep step)
		{
			string length="";
			string unit="";
			DateTime dt=System.DateTime.Parse("1/1/1900 00:00:00");
			if(step.AllowTime!=null && !"".Equals(step.AllowTime))
			{
				length=step.AllowTime;
			}
			// A due time is set only when AllowTime is non-empty and not exactly "0",
			// AllowTimeUnit is non-empty and HasExternalActivity is false; otherwise the 1900
			// value is returned.
			if(length!=string.Empty && length!="0" && step.AllowTimeUnit!=null &&!"".Equals(step.AllowTimeUnit))
			{
				if(step.HasExternalActivity==false)
				{
					unit=step.AllowTimeUnit.Trim() ;	
					cCalendar cCalendarParameter=new cCalendar(System.DateTime.Now);
					// The unit is trimmed but the length is not, and an unrecognised unit leaves
					// the 1900 value. For example, "1" with "月" on 31 January gives the last day
					// of February, because AddMonths clamps to the end of the month.
					switch(unit)
					{
						case "月":
							dt=System.DateTime.Now.AddMonths(Convert.ToInt32(length)) ; 
							break;
						case "天":
							dt=cCalendarParameter.AddDays(length);  
							break;
						// Counts working hours on the calendar.
						case "小时":
							dt=cCalendarParameter.AddHours(Convert.ToInt32(length));
							break;
					}
				} 
			}
			return dt;
		}
		
	}
}
