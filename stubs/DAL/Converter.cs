// Stand-in for Raltafen.Quarofen.DAL.Converter, part of the data-access library that can't be had:
// turns DataRow and reader cells (DBNull, strings, numbers, Guids) into plain values.
using System;

namespace Raltafen.Quarofen.DAL
{
    public static class Converter
    {
        public static int ToInt32(object value)
        {
            if (value == null || value == DBNull.Value || (value is string && ((string)value).Trim().Length == 0))
            {
                return 0;
            }
            return System.Convert.ToInt32(value);
        }

        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        public static Guid ToGuid(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return Guid.Empty;
            }
            return value is Guid ? (Guid)value : new Guid(value.ToString());
        }

        public static bool ToBoolean(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = value.ToString().Trim();
            bool result;
            return bool.TryParse(text, out result) ? result : text.Length > 0 && text != "0";
        }
    }
}
