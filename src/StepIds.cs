using System;
using System.Data;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// The step ids in the first column of every row of a relation query, joined by commas for
	/// an IN filter (rows 3, 5 and 8 give "3,5,8").
	/// </summary>
	internal static class StepIds
	{
		public static string Join(DataTable relations)
		{
			return string.Join(",", Array.ConvertAll(relations.Select(), r => r[0].ToString()));
		}
	}
}
