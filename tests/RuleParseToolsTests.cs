/*
 * Checks RuleParseTools.ParseRuleExp. It splits an expression on '|' into key=value pairs,
 * upper-cases keys and lower-cases values, and throws IndexOutOfRangeException for a part without
 * '='.
 */
using System;
using System.Collections;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    public class RuleParseToolsTests
    {
        [Fact]
        public void ParseRuleExpUpperCasesKeysAndLowerCasesValues()
        {
            Hashtable rule = RuleParseTools.ParseRuleExp("task_type=Approve|READ_USER=U1");

            Assert.Equal("approve", rule["TASK_TYPE"]);
            Assert.Equal("u1", rule["READ_USER"]);
            Assert.Throws<IndexOutOfRangeException>(() => RuleParseTools.ParseRuleExp("TASK_TYPE"));
        }
    }
}
