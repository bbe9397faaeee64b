/*
 * Reads the invoke type, invoke address and visibility of one scheme step from the
 * ActSchemeStepAuto table. SelectByStepID runs a parameterized text query on the caller's
 * transaction and returns the open reader. SelectListByStepID passes that reader to
 * ConvertProvider, which turns its rows into an ArrayList. An instance of the class is a plain
 * holder for one row, with one property per selected column. No connection or transaction is
 * opened here, so the caller supplies and owns it.
 */
using System;
using Raltafen.Quarofen.DAL;
using System.Data;
using System.Collections;


namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 对应数据表: ActSchemeStepAuto
	/// 生成日期：2005-7-20 16:14:59
	///</summary>
	public class ActSchemeStepAuto
	{
		#region 私有成员变量
		/// <summary>
		/// Fields start as Guid.Empty, 0, empty strings and false, so an instance that was never
		/// filled from a row holds no null strings.
		/// </summary>
		private Guid priActivitySchemeGuid = Guid.Empty;
		private int priActivityModelStepId=0;
		private string priInvokeType=string.Empty;
		private string priInvokeAddress=string.Empty;
		private bool priIsVisible=false;
		#endregion
        #region 构造函数
        public ActSchemeStepAuto()
        {
        }
        #endregion

        #region 属性
        public Guid ActivitySchemeGuid
		{
			get{ return priActivitySchemeGuid;}
			set{ priActivitySchemeGuid=value;}
		}
		
		public int ActivityModelStepId
		{
			get{ return priActivityModelStepId;}
			set{ priActivityModelStepId=value;}
		}
		
		public string InvokeType
		{
			get{ return priInvokeType;}
			set{ priInvokeType=value;}
		}
		
		public string InvokeAddress
		{
			get{ return priInvokeAddress;}
			set{ priInvokeAddress=value;}
		}
		
		public bool IsVisible
		{
			get{ return priIsVisible;}
			set{ priIsVisible=value;}
		}
		#endregion
        #region 公有方法
        /// <summary>
		/// 通过方案GUID和模型步骤ID获取步骤方案(ActSchemeStep)
		/// </summary> 
		/// <returns>Datareader</returns>
		public static IDataReader SelectByStepID(Guid activitySchemeGuid,int activityModelStepId, System.Data.IDbTransaction transaction)
		{
			IDbTransaction tran=transaction;
			CommandType ct=CommandType.Text;
			string spName=ActSchemeStepAutoSelectByStepID;
			// The two parameter names must match the placeholders in
			// ActSchemeStepAutoSelectByStepID, or the query fails.
			IDbDataParameter[] prams=new IDbDataParameter[2];
			prams[0]=cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid);
			prams[1]=cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId);
			return cSqlHelper.ExecuteReader(tran,ct,spName,prams);
		}
		/// <summary>
		/// 通过方案GUID和模型步骤ID获取步骤方案列表(ActSchemeStep)
		/// </summary>
		/// <returns>ArrayList</returns>
		public static ArrayList SelectListByStepID(Guid activitySchemeGuid,int activityModelStepId, System.Data.IDbTransaction transaction)
		{
			ConvertProvider convertProvider = new ConvertProvider();
			// The second argument names this class for ConvertProvider, which turns the reader's
			// rows into the returned list.
			return convertProvider.Convert(SelectByStepID(activitySchemeGuid,activityModelStepId, transaction),"ActSchemeStepAuto");
		}

        #endregion

        #region 私有字符串常量

		/// <summary>
		/// Both WHERE terms must match, so rows are filtered on the pair of scheme GUID and model
		/// step ID together.
		/// </summary>
		private static string ActSchemeStepAutoSelectByStepID= "SELECT ActivitySchemeGuid,ActivityModelStepId,InvokeType,InvokeAddress,IsVisible FROM ActSchemeStepAuto WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
        #endregion

    }
}
