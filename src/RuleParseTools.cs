/*
 * Splits a rule expression on '|' and then on '=' into a Hashtable, uppercasing keys and
 * lowercasing values; for example, "Type=Merge|Mode=All" gives TYPE→merge and MODE→all.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine
{
	public class RuleParseTools
	{
		public RuleParseTools()
		{
		}
		public static System.Collections.Hashtable ParseRuleExp(string ruleExp)
		{
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			string [] expArr = ruleExp.Split("|".ToCharArray());
			foreach( string exp in expArr)
			{
				string [] exp_val = exp.Split("=".ToCharArray());
				// A segment without '=' throws IndexOutOfRangeException, and a key repeated after
				// uppercasing throws from Hashtable.Add.
				ht.Add(exp_val[0].ToUpper(),exp_val[1].ToLower());
			}
			return ht;
		}
	}
}
