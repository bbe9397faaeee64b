/*
 * Holds one delay-queue record for a flow instance: the activity instance and task batch it
 * belongs to, its queue id, and the start and stop times of the delay. Each value is a plain
 * get/set property over a private field.
 */
using System;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL;
namespace Raltafen.Quarofen.WF.Engine.Entity
{
  public  class ActInstanceDelayQueueInfo
    {
        private int priActivityInstanceID;
      /// <summary>
      ///  流程实例编号
      /// </summary>
        public int ActivityInstanceID
        {
            get { return priActivityInstanceID; }
            set { priActivityInstanceID = value; }
        }
        private int priActivityTaskBatchID;
      /// <summary>
        ///  任务批次编号
      /// </summary>
        public int ActivityTaskBatchID
        {
            get { return priActivityTaskBatchID; }
            set { priActivityTaskBatchID = value; }
        }
        private int priDelayID;
      /// <summary>
      ///  延迟队列编号
      /// </summary>
        public int DelayID
        {
            get { return priDelayID; }
            set { priDelayID = value; }
        }
        /// <summary>
        /// Both times stay DateTime.MinValue until set, and the class stores whatever start and
        /// stop pair it is given, without relating one to the other.
        /// </summary>
        private DateTime priStartTime;
      /// <summary>
      /// 延迟开始时间
      /// </summary>
        public DateTime StartTime
        {
            get { return priStartTime; }
            set { priStartTime = value; }
        }
        private DateTime priStopTime;
      /// <summary>
      /// 延迟结束时间
      /// </summary>
        public DateTime StopTime
        {
            get { return priStopTime; }
            set { priStopTime = value; }
        }
    }
}
