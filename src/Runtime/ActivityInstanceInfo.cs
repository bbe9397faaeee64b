/*
 * Holds the runtime details of one flow instance: its creator, the IDs of its current steps, its
 * run state, and its create, finish and limit times. Each of these sits behind a get/set property
 * that stores and returns the field with no checks. Until they are set, the three dates hold 1
 * January 1900, the creator is an empty string, the step array has no elements and the state is
 * Active. The date string gives the same date whether month or day is read first.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	/// <summary>
	/// 流程实例运行时刻的静态信息。
	/// 作为一个稳定的结构，供外部按需引用。
	/// </summary>
	public class ActivityInstanceInfo:ISchedule
	{
        /// <summary>
        /// 创建日期；
        /// </summary>
        protected DateTime createTime = DateTime.Parse("1/1/1900 00:00:00");
        /// <summary>
        /// 结束时间；
        /// </summary>
        protected DateTime finishTime = DateTime.Parse("1/1/1900 00:00:00");
        /// <summary>
        /// 时限
        /// </summary>
        protected DateTime limitTime = DateTime.Parse("1/1/1900 00:00:00");
        /// <summary>
        /// 创建人
        /// </summary>
        protected string creatorID = string.Empty;
        /// <summary>
        /// 当前步骤ID数组；
        /// </summary>
        protected string[] currentStep = new string[0];
        /// <summary>
        /// 当前的运行时刻；
        /// </summary>
        protected ActiveState state = ActiveState.Active;

        /// <summary>
        /// 流程实例的构造函数
        /// </summary>
        public ActivityInstanceInfo()
        {
        }

        /// <summary>
        /// 创建者
        /// </summary>
        public string CreatorID 
        {
            get
            {
                return creatorID;
            }
            set
            {
                creatorID = value;
            }
        }
        /// <summary>
        /// 当时步骤ModelStepID 
        /// </summary>
        public string[] CurrentStep 
        {
            // Returns the stored array itself, so a caller that changes its elements also changes
            // this instance's current steps.
            get
            {
                return currentStep;
            }
            set
            {
                // Stores the given array as it is. Null is accepted, and after that the getter
                // returns null rather than an empty array.
                currentStep = value;
            }
        }
        /// <summary>
        /// 当前运行时状态
        /// </summary>
        public ActiveState State 
        {
            get
            {
                return state;
            }
            // Any state can be assigned at any time; no transition from the current state is
            // checked.
            set
            {
                state = value;
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime 
        {
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime FinishTime
        {
            get
            {
                return finishTime;
            }
            set
            {
                finishTime = value;
            }
        }

        /// <summary>
        /// 时限
        /// </summary>
        public DateTime LimitTime
        {
            get
            {
                return limitTime;
            }
            set
            {
                limitTime = value;
            }
        }
	}
}
