/*
 * Turns the rows of a data reader into entity objects. Convert looks up a template instance in the
 * cEntityMap singleton by the upper-cased table name and uses only that instance's runtime type.
 * For each row it creates a fresh object with the type's parameterless constructor. It then copies
 * each non-null column into the property whose name matches the column, ignoring case. cEntityMap
 * is built once, so every ConvertProvider shares the same map.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 转换服务器类，IDataReader转换为对象
	/// </summary>
	public class ConvertProvider
	{
		/// <summary>
		/// This is the same singleton for every instance; its keys are upper-case, which is why
		/// Convert calls ToUpper.
		/// </summary>
		cEntityMap priMap=cEntityMap.GetInstance();
		/// <summary>
		/// 构造函数
		/// </summary>
		public ConvertProvider()
		{
		}

		/// <summary>
		/// 对象转换
		/// </summary>
		/// <param name="pDr">IDataReader</param>
		/// <param name="pTableName">Table目标名称</param>
		/// <returns></returns>
		public ArrayList Convert(IDataReader pDr,string pTableName)
		{
            // A null reader or an empty table name is refused.
            if (pDr == null || pTableName.Equals(string.Empty))
                throw new Exception("IDataReader is null");

			// One object is added per row, in reader order, so a reader with no rows gives an
			// empty list.
			ArrayList  ar=new ArrayList();
			try
			{
                while (pDr.Read())
                {
                    // The map entry is only a template: the properties and constructor come from
                    // its type, and the stored instance itself is never filled.
                    PropertyInfo[] arTInfo = priMap[pTableName.ToUpper()].GetType().GetProperties();
                    Type[] param = { };

                    ConstructorInfo con_info = priMap[pTableName.ToUpper()].GetType().GetConstructor(param);
                    Object[] obj = { };
                    Object objConfig = con_info.Invoke(obj);

                    for (int j = 0; j <= pDr.FieldCount - 1; j++)
                    {
                        // DBNull columns are skipped, so the property keeps whatever the new
                        // object's field initialiser set.
                        if (pDr.GetValue(j) != System.DBNull.Value)
                        {
                            foreach (PropertyInfo property in arTInfo)
                            {
                                // The match ignores case, so a column "LHANDLEID" fills LHandleID;
                                // a column with no matching property is ignored.
                                if (string.Compare(property.Name, pDr.GetName(j), true) == 0)
                                {
                                    Object vObject = pDr.GetValue(j);
                                    // A Guid delivered as a string is parsed with the Guid
                                    // constructor, and booleans go through Converter.ToBoolean.
                                    // Every other value goes through Convert.ChangeType, which
                                    // throws when the value cannot become the property's type.
                                    if (property.PropertyType.Equals(typeof(System.Guid)) && vObject.GetType().Equals(typeof(String)))
                                        property.SetValue(objConfig, new System.Guid(vObject.ToString()), null);
                                    else
                                        if (property.PropertyType.Equals(typeof(System.Boolean)))
                                            property.SetValue(objConfig, Converter.ToBoolean(vObject), null);
                                        else
                                            property.SetValue(objConfig, System.Convert.ChangeType(pDr.GetValue(j), property.PropertyType), null);
                                }
                            }
                        }
                    }
                    ar.Add(objConfig);
                }
			}
			finally
			{
				// This runs on success and on any exception, so this method always closes the
				// reader and the caller must not reuse it.
				pDr.Close();
			}
			return ar;
	
		}
	}
	#region 对象映射类
	
	/// <summary>
	/// 对象映射类
	/// </summary>
	public class cEntityMap : Hashtable
	{
		#region 静态成员
		/// <summary>
		/// Created once when the class is first used; the private constructor prevents any other
		/// instance.
		/// </summary>
		private static readonly cEntityMap mapInstance = new cEntityMap();
		#endregion
		#region 构造函数
        // 防止显式创建对象
        private cEntityMap()
        {
            // Hashtable.Add throws on a duplicate key, so each name here must be unique after
            // upper-casing.
            this.Add("ActivityConnector".ToUpper(), new ModelConnector());
            this.Add("ActivityModels".ToUpper(), new cActivityModels());
            this.Add("ActivityModelSteps".ToUpper(), new cActivityModelSteps());


            this.Add("ActSchemeBasic".ToUpper(), new ActSchemeBasic());
            this.Add("ActSchemeStep".ToUpper(), new ActSchemeStep());
            this.Add("ActSchemeStepAuto".ToUpper(), new ActSchemeStepAuto());
            this.Add("ActSchemeStepAutoParam".ToUpper(), new ActSchemeStepAutoParam());
            this.Add("ActSchemeStepCHdl".ToUpper(), new ActSchemeStepCHdl());
            this.Add("ActSchemeStepCHdlParam".ToUpper(), new ActSchemeStepCHdlParam());

            //活动步骤人工处理参数配置
            this.Add("ActSchemeRuleAssign".ToUpper(), new ActSchemeRuleAssign());
            //活动步骤人工路由配置
            this.Add("ActSchemeRuleRoutin".ToUpper(), new ActSchemeRuleRoutin());

            this.Add("ActSchemeStepTransactor".ToUpper(), new ActSchemeStepTransactor());
            this.Add("ActInstanceBasic".ToUpper(), new ActInstanceBasic());
            this.Add("ActInstanceTaskBatch".ToUpper(), new ActInstanceTaskBatch());
            this.Add("ActInstanceTaskTodoList".ToUpper(), new ActInstanceTaskTodoList());
            this.Add("ActInstanceTaskHaveDone".ToUpper(), new ActInstanceTaskHaveDone());
            this.Add("ActInstanceInvokeQueue".ToUpper(), new ActInstanceInvokeQueue());

            // This is a second key for the same entity type, so rows converted under either name
            // become ActInstanceTaskBatch objects.
            this.Add("ActInstanceTaskBatchID".ToUpper(), new ActInstanceTaskBatch());

            //流程实例化过程层级设置
            this.Add("ActSchemeCustomRule".ToUpper(), new ActSchemeCustomRule());
            //逻辑处理规则
            this.Add("ActSchemeStepLHdl".ToUpper(), new ActSchemeStepLHdl());
            //意见历史记录
            this.Add("ActAuditIdea".ToUpper(), new ActAuditIdea());
            //访问视图
            this.Add("ViewSchemeVisitor".ToUpper(), new ViewSchemeVisitor());
            this.Add("ActSchemeAgent".ToUpper(), new Entity.ActSchemeAgentData());
            this.Add("ActInstanceCommission".ToUpper(), new Entity.ActInstanceCommissionData());  
            this.Add("ActSchemeRuleWaiting".ToUpper(), new ActSchemeRuleWaiting());
        }
		#endregion
		#region 公共方法
		public static cEntityMap GetInstance()
		{
			return mapInstance;
		}		 	
		#endregion
	}
	#endregion
}
