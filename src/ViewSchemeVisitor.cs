/*
 * Holds one row of the ViewSchemeVisitor view: model, scheme and step identity, a root-step flag,
 * an object type and ID, the scheme name, and the task form. Select runs a parameterized lookup by
 * object type and ID inside the caller's transaction and returns a raw reader, which SelectList
 * converts into objects with ConvertProvider. SelectListBySchemeID instead opens and commits its
 * own scheme-source transaction and returns an empty list on error.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Definition;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// ViewSchemeVisitor
	/// 自动生成的模型对象类,请不要在这里修改代码可重新生成此文件.
	/// </summary>
	public class ViewSchemeVisitor
	{
		/// <summary>
		/// Both GUIDs start as Guid.Empty rather than a fresh value.
		/// </summary>
		private System.Guid priActivityModelGuid=System.Guid.Empty;
		private System.Guid priActivitySchemeGuid=System.Guid.Empty;
		private int priActivityModelStepId;
		private bool priIsRootStep;
		private string priObjectType;
		private string priObjectID;
		private string priSchemeName;
		private string priTaskFormID;
		private string priTaskFormName;

        
        public System.Guid ActivityModelGuid
        {
            get{return priActivityModelGuid;}
            set{priActivityModelGuid = value;}
        }
        public System.Guid ActivitySchemeGuid
        {
            get{return priActivitySchemeGuid;}
            set{priActivitySchemeGuid = value;}
        }
        public int ActivityModelStepId
        {
            get{return priActivityModelStepId;}
            set{priActivityModelStepId = value;}
        }
        public bool IsRootStep
        {
            get{return priIsRootStep;}
            set{priIsRootStep = value;}
        }
        public string ObjectType
        {
            get{return priObjectType;}
            set{priObjectType = value;}
        }
        public string ObjectID
        {
            get{return priObjectID;}
            set{priObjectID = value;}
        }
        public string SchemeName
        {
            get{return priSchemeName;}
            set{priSchemeName = value;}
        }
        public string TaskFormID
        {
            get{return priTaskFormID;}
            set{priTaskFormID = value;}
        }
        public string TaskFormName
        {
            get{return priTaskFormName;}
            set{priTaskFormName = value;}
        }
                
		/// <summary>
		/// Runs on the caller's transaction and neither commits nor handles errors here, so any
		/// exception reaches the caller. The reader comes back unconverted for the caller to
		/// consume.
		/// </summary>
		public static System.Data.IDataReader Select(string objectType, string objectID, System.Data.IDbTransaction transaction)
		{
			System.Data.IDbTransaction trans = transaction;
			int commandType=(int) System.Data.CommandType.Text;
			string commandText= ViewSchemeVisitorSelect;
			// Both parameters are always set, so a row matches only when ObjectType and ObjectID
			// both equal the given values.
			System.Data.IDbDataParameter[] parameters = new System.Data.IDbDataParameter[2];
			parameters[0] = cSqlHelper.NewSqlParameter("@ObjectType",objectType);
			parameters[1] = cSqlHelper.NewSqlParameter("@ObjectID",objectID);
			return cSqlHelper.ExecuteReader(trans,(System.Data.CommandType) commandType,commandText,parameters);
		}

		/// <summary>
		/// Passes the caller's transaction through, and the type name "ViewSchemeVisitor" tells
		/// ConvertProvider how to map the rows.
		/// </summary>
		public static System.Collections.ArrayList SelectList(string objectType, string objectID, System.Data.IDbTransaction transaction)
		{
			ConvertProvider provider=new ConvertProvider();
			return provider.Convert(Select(objectType, objectID, transaction),"ViewSchemeVisitor");
		}

		
		/// <summary>
		/// Unlike Select, this method owns its transaction on the scheme data source and filters by
		/// scheme GUID alone.
		/// </summary>
		public static System.Collections.ArrayList SelectListBySchemeID(System.Guid activitySchemeGuid)
		{
			System.Data.IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				ConvertProvider provider=new ConvertProvider();
				return provider.Convert(cSqlHelper.ExecuteReader(
					trans,
					(System.Data.CommandType) System.Data.CommandType.Text,
					@"SELECT ActivityModelGuid,ActivitySchemeGuid,ActivityModelStepId,IsRootStep,ObjectType,ObjectID,SchemeName,TaskFormID,TaskFormName FROM ViewSchemeVisitor WHERE ActivitySchemeGuid=@ActivitySchemeGuid",
					cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid)
					)
					,"ViewSchemeVisitor"
					);
			}
			catch(System.Exception e)
			{
				// Failures are reported and turned into an empty list, which the caller cannot
				// tell apart from a scheme with no rows.
				WFExceptionHandler.Catch(e);
				return new System.Collections.ArrayList();
			}
			finally
			{
				// The commit runs after the conversion or after the error handling.
				cSqlHelper.CommitTrans(trans);
			}
		}

		/// <summary>
		/// 选择可见性方案视属性的数据字符串.
		/// </summary>
		private static string ViewSchemeVisitorSelect=
			@"SELECT ActivityModelGuid,ActivitySchemeGuid,ActivityModelStepId,IsRootStep,ObjectType,ObjectID,SchemeName,TaskFormID,TaskFormName FROM ViewSchemeVisitor WHERE ObjectType=@ObjectType AND ObjectID=@ObjectID";
	}
}
