/*
 * Turns the rows of an IDataReader into a list of entities. For each row it creates an object of
 * the type registered in EntityMaps under the upper-cased table name, then copies every non-null
 * column into the property whose name matches it case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
namespace Raltafen.Quarofen.WF.Engine.Utility
{
    public class EntityConvertor<T>
    {
        EntityMaps priMap = EntityMaps.GetInstance();

        public EntityConvertor()
        {

        }


        /// <summary>
        /// 转换通用方法
        /// </summary>
        /// <param name="pDr">DataReader</param>
        /// <param name="pTableName">表名</param>
        /// <returns></returns>
        public List<T> Convert(IDataReader pDr, string pTableName)
        {
            if (pDr.Equals(null) && pTableName.Equals(string.Empty))
                throw new Exception("IDataReader is null");
            List<T> iRet = new List<T>();
            try
            {
                while (pDr.Read())
                {
                    // The map lookup uses the upper-cased table name, so actsteps becomes
                    // ACTSTEPS, and it is repeated for every row.
                    PropertyInfo[] pDrProperyArray = priMap[pTableName.ToUpper()].GetType().GetProperties();

                    Type[] type = new Type[0];
                    ConstructorInfo objConstructor = priMap[pTableName.ToUpper()].GetType().GetConstructor(type);
                    object[] objParam = new object[] { };
                    // The registered type needs a public parameterless constructor and must be
                    // castable to T.
                    T value = (T)objConstructor.Invoke(objParam);
                    for (int i = 0; i < pDr.FieldCount; i++)
                    {
                        // DBNull columns are skipped, so those properties keep the values set by
                        // the constructor.
                        if (pDr.GetValue(i) != DBNull.Value)
                        {
                            foreach (PropertyInfo info in pDrProperyArray)
                            {

                                if (string.Compare(info.Name, pDr.GetName(i), true) == 0)
                                {
                                    object columnValue = pDr.GetValue(i);
                                    // Guid properties fed string columns are parsed, bool
                                    // properties go through Converter.ToBoolean, and every other
                                    // property goes through Convert.ChangeType to its type.
                                    if (info.PropertyType.Equals(typeof(Guid)) && columnValue.GetType().Equals(typeof(string)))
                                    {
                                        info.SetValue(value, new Guid((string)columnValue), null);
                                    }
                                    else if(info.PropertyType.Equals(typeof(bool)))
                                    {
                                        info.SetValue(value, Converter.ToBoolean(columnValue),null);
                                    }
                                    else
                                    {
                                        info.SetValue(value, System.Convert.ChangeType(pDr.GetValue(i), info.PropertyType), null);
                                    }
                                }
                            }
                        }
                    }
                    iRet.Add(value);
                }
            }
            finally
            {
                // The reader is closed even when a row fails to convert, so the caller cannot read
                // from it afterwards.
                pDr.Close();
            }
            return iRet;
        }
    }
}
