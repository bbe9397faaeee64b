/*
 * Provides one shared Hashtable that maps an upper-cased entity name to a prebuilt instance of
 * that entity's Info class. The static readonly field builds the map once, when the class is first
 * used, and GetInstance returns that same object on every call.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine;


namespace Raltafen.Quarofen.WF.Engine.Utility
{
	/// <summary>
	/// 实体类配置表
	/// </summary>
	public class EntityMaps : Hashtable
	{
        #region 私有构造函数和静态初始化器
        //实例化
        private static readonly EntityMaps mapsInstance = new EntityMaps();
        /// <summary>
        /// 私有构造方法
        /// </summary>
        private EntityMaps()
        {
            // Keys go through the culture-sensitive ToUpper and Hashtable compares keys
            // case-sensitively, so a lookup must upper-case the name the same way. Hashtable.Add
            // throws on a duplicate key, so a repeated name here would make the static
            // initialization fail.
            this.Add("ActivityConnector".ToUpper(), new ActivityConnectorInfo());
            this.Add("ActivityModelSteps".ToUpper(), new ActivityModelStepsInfo());
            this.Add("ActGroupManager".ToUpper(), new ActGroupManagerInfo());
            this.Add("ActGroupMember".ToUpper(), new ActGroupMemberInfo());
            this.Add("ActGroupProperty".ToUpper(), new ActGroupPropertyInfo());
            this.Add("ActSchemeBasic".ToUpper(), new ActSchemeBasicInfo());
            this.Add("ActSchemeStep".ToUpper(), new ActSchemeStepInfo());
            this.Add("ActSchemeStepAuto".ToUpper(), new ActSchemeStepAutoInfo());
            this.Add("ActSchemeStepLHdl".ToUpper(), new ActSchemeStepLHdlInfo());
            this.Add("ActSchemeRuleRoutin".ToUpper(), new ActSchemeRuleRoutinInfo());
            this.Add("ActSchemeCustomRule".ToUpper(), new ActSchemeCustomRuleInfo());
            this.Add("ActInstanceBasic".ToUpper(), new ActInstanceBasicInfo());
            this.Add("ActInstanceDelayQueue".ToUpper(), new ActInstanceDelayQueueInfo());
            this.Add("ActInstanceTaskBatch".ToUpper(), new ActInstanceTaskBatchInfo());
            this.Add("ActInstanceTaskTodoList".ToUpper(), new ActInstanceTaskTodoListInfo());
            this.Add("ActInstanceTaskHaveDone".ToUpper(), new ActInstanceTaskHaveDoneInfo());
            this.Add("ActInstanceInvokeQueue".ToUpper(), new ActInstanceInvokeQueueInfo());
            this.Add("ActInstanceGroupRT".ToUpper(), new ActInstanceGroupRtInfo());
            this.Add("ActAuditIdea".ToUpper(), new ActAuditIdeaInfo());
        }
		#endregion

        #region 获取单例
        /// <summary>
        /// 获取单例对象
        /// </summary>
        /// <returns></returns>
        public static EntityMaps GetInstance()
        {
            // Every caller gets the same map and the same stored entity objects, so a change made
            // through one caller is seen by all the others.
            return mapsInstance;
        }
		#endregion
	}
}
