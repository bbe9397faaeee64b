/*
 * Runs the custom hooks configured for a workflow step before or after it executes. ExeBefore and
 * ExeAfter differ only in the event name they look up. Each reads the step's hook records and
 * parameters from the scheme database inside one transaction, then evaluates each parameter
 * expression through cScriptHost with the form XML, instance ID and user ID. For an ASPX hook, the
 * joined query string is sent to ExterAdapter.CallAspxPin; DLL, WebService and other types are
 * accepted but do nothing.
 */
using System;
using System.Collections;

using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.ScriptEngine;
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 步骤自定义调用的解析执行
	/// </summary>
	public class CustomHandleParse
	{
		/// <summary>
		/// All members are static; an instance holds no state.
		/// </summary>
		public CustomHandleParse()
		{
		}


		#region 遍历执行前自定义调用
		/// <summary>
		/// 遍历执行前自定义调用
		/// </summary>
		public static void ExeBefore(Guid schemeGuid,int modelStepID,int instanceID,string formXML,string curUserID)
		{
			//1.读取自定义调用
            IDbTransaction dbtrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				// The event name "ExeBefore" selects both the hooks and their parameters; both
				// reads go through dbtrans.
				ArrayList actSchemeStepCHdlList = ActSchemeStepCHdl.SelectList(schemeGuid,modelStepID,"ExeBefore",dbtrans);
				if(actSchemeStepCHdlList.Count>0)
				{
					// Only the first matching hook runs; any further rows for the same step and
					// event are ignored.
					ActSchemeStepCHdl actSchemeStepCHdl = (ActSchemeStepCHdl)actSchemeStepCHdlList[0];
					ArrayList paramList = ActSchemeStepCHdlParam.SelectListByEventType(schemeGuid,modelStepID,"ExeBefore",dbtrans);
					//2.执行自定义调用
					cScriptHost scriptHost = new cScriptHost();

					// Only "ASPX" does work. The match is case-sensitive, so "aspx" falls to
					// default and nothing is called.
					switch(actSchemeStepCHdl.InvokeType)
					{
						case "ASPX":

							// With no parameters strParam stays empty, and the page is still
							// called, with an empty string.
							string strParam = string.Empty;
							//参数 如A&B&C=aaa，vbscript解析后变为 A=value&B=value&C=aaa
							for(int j = 0; j < paramList.Count; j++)
							{
								// Joins parameters as key=value pairs with '&'. For keys A and B
								// it yields "A=1&B=2". Values are URL-encoded, so '&', '=' or a
								// space in a value stays in that value.
								if(strParam.Length > 0)
								{
                                    strParam += "&";
								}
								strParam += ((ActSchemeStepCHdlParam)paramList[j]).KeyName;

								// The host is given the form XML, instance and user before each
								// evaluation, so every expression can read them.
								scriptHost.ExtFormXML = formXML; 
								scriptHost.ExtInstanceID = instanceID;
								scriptHost.ExtUserID = curUserID;
								struHostReturn props = scriptHost.ExpressionRun(((ActSchemeStepCHdlParam)paramList[j]).ValueType,
									((ActSchemeStepCHdlParam)paramList[j]).ValueExp);
								// A key A whose expression yields "x y" adds "A=x%20y". A null
								// RtnValue makes ToString throw here, which ends the hook through
								// the catch.
								strParam += "=" + Uri.EscapeDataString(props.RtnValue.ToString());
							}
							// Called once, after every parameter has been joined.
							ExterAdapter.CallAspxPin(actSchemeStepCHdl.InvokeAddress,strParam); 

							break;
						case "DLL":
							break;
						case "WebService":
							break;
						default:
							break;
					}
				}

			}
			catch (Exception ex)
			{
				// A failure of the hook is reported and thrown on, so the step does not proceed as
				// if the hook ran.
				WFExceptionHandler.Catch(ex);
				throw;
			}
			finally
			{
				// Ends the transaction, which this method uses only for reads, on both the normal
				// and the rethrow paths.
				cSqlHelper.CommitTrans(dbtrans);
			}
		}
		#endregion

		#region 遍历执行后自定义调用
		/// <summary>
		/// 遍历执行后自定义调用
		/// </summary>
		public static void ExeAfter(Guid schemeGuid,int modelStepID,int instanceID,string formXML,string curUserID)
		{
			//1.读取自定义调用
            IDbTransaction dbtrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				// Same steps as ExeBefore, keyed on the event name "ExeAfter".
				ArrayList actSchemeStepCHdlList = ActSchemeStepCHdl.SelectList(schemeGuid,modelStepID,"ExeAfter",dbtrans);
				if(actSchemeStepCHdlList.Count>0)
				{
					ActSchemeStepCHdl actSchemeStepCHdl = (ActSchemeStepCHdl)actSchemeStepCHdlList[0];
					ArrayList paramList = ActSchemeStepCHdlParam.SelectListByEventType(schemeGuid,modelStepID,"ExeAfter",dbtrans);
					//2.执行自定义调用
					cScriptHost scriptHost = new cScriptHost();

					switch(actSchemeStepCHdl.InvokeType)
					{
						case "ASPX":

							string strParam = string.Empty;
							//参数 如A&B&C=aaa，vbscript解析后变为 A=value&B=value&C=aaa
							for(int j = 0; j < paramList.Count; j++)
							{
								if(strParam.Length > 0)
								{
									strParam += "&";
								}
								strParam += ((ActSchemeStepCHdlParam)paramList[j]).KeyName;

								scriptHost.ExtFormXML = formXML; 
								scriptHost.ExtInstanceID = instanceID;
								scriptHost.ExtUserID = curUserID;
								struHostReturn props = scriptHost.ExpressionRun(((ActSchemeStepCHdlParam)paramList[j]).ValueType,
									((ActSchemeStepCHdlParam)paramList[j]).ValueExp);
								strParam += "=" + Uri.EscapeDataString(props.RtnValue.ToString());
							}
							// As in ExeBefore, only the ASPX branch makes an outside call.
							ExterAdapter.CallAspxPin(actSchemeStepCHdl.InvokeAddress,strParam); 

							break;
						case "DLL":
							break;
						case "WebService":
							break;
						default:
							break;
					}
				}

			}
			catch (Exception ex)
			{
				// Failures are reported and thrown on here too.
				WFExceptionHandler.Catch(ex);
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbtrans);
			}
		}
		#endregion
	}
}
