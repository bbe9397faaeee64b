/*
 * Checks which steps GetNextSteps offers after a given step for each router kind: a plain
 * connector, AND and OR branches, the two merges, void steps and auto steps. Each test seeds its
 * own model and scheme and asks a new RecordingHost, and no test creates an instance. The ref
 * overload also hands back a Hashtable describing the router it met, whose TYPE and
 * SIDE_CONNECTOR_ID the tests check.
 */
using System;
using System.Collections;
using System.Linq;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.RoutinRouter;
using Xunit;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>The job "preview the next steps", through each router.</summary>
    public class PreviewTests
    {
        /// <summary>
        /// Each listed entry is a Hashtable whose STEP_DATA holds the step definition. Sorting the
        /// ids makes the assertions ignore listing order.
        /// </summary>
        private static int[] Next(Seed seed, int step, string formXml = "")
        {
            return new RecordingHost().GetNextSteps(seed.Model, seed.Scheme, step, "u1", formXml).Cast<Hashtable>()
                .Select(h => ((ActivityModelStepsInfo)h["STEP_DATA"]).ActivityModelStepId).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void GetNextStepsListsOnlyTheStepsTheRouterOpensNext()
        {
            Seed seed = Seed.Linear();
            RecordingHost host = new RecordingHost();
            // Filled by the ref call with a description of the router after the step.
            Hashtable shape = null;

            IList steps = host.GetNextSteps(seed.Model, seed.Scheme, 1, "u1", "", ref shape);

            Hashtable step = Assert.IsType<Hashtable>(Assert.Single(steps));
            // STEP_TYPE is "0" here, where the connector fixes the next step, and "1" on a manual
            // branch, where the user chooses.
            Assert.Equal("0", step["STEP_TYPE"]);
            Assert.Equal(2, ((ActivityModelStepsInfo)step["STEP_DATA"]).ActivityModelStepId);
            Assert.Equal(ERouterType.SIMPLE_CONNECTOR, shape["TYPE"]);
            // Only step 2 reports that its next step is the stop step.
            Assert.False(host.IsNextStop(seed.Model, 1));
            Assert.True(host.IsNextStop(seed.Model, 2));
        }

        [Fact]
        public void AndBranchOpensEveryBranch()
        {
            Seed seed = Seed.Branches("AND_BRANCH", "AND_MERGE");
            Hashtable shape = null;

            new RecordingHost().GetNextSteps(seed.Model, seed.Scheme, 1, "u1", "", ref shape);

            Assert.Equal(new[] { 4, 5 }, Next(seed, 1));
            Assert.Equal(ERouterType.AND_BRANCH, shape["TYPE"]);
            // 10 is the branch connector Seed.Branches places after step 1, the same id the script
            // rules are keyed on.
            Assert.Equal(10, shape["SIDE_CONNECTOR_ID"]);
        }

        [Fact]
        public void ManualBranchListsEveryBranchForTheUserToChoose()
        {
            Seed seed = Seed.Branches("OR_BRANCH", "OR_MERGE", "ACTIVE_TYPE=manual");

            IList steps = new RecordingHost().GetNextSteps(seed.Model, seed.Scheme, 1, "u1", "");

            Assert.Equal(new[] { 4, 5 }, Next(seed, 1));
            Assert.All(steps.Cast<Hashtable>(), h => Assert.Equal("1", h["STEP_TYPE"]));
        }

        [Fact]
        public void ScriptBranchChoosesByTheFormsValues()
        {
            Seed seed = Seed.Branches("OR_BRANCH", "OR_MERGE", "ACTIVE_TYPE=script");
            // Each rule is keyed by connector 10 and a target step. The amount in the form XML
            // decides which one holds: 150 opens step 4 and 50 opens step 5.
            Db.Exec("INSERT INTO ActSchemeCustomRule (ActivitySchemeGuid, ActivityConnectorID, NextStepId, RuleExp) VALUES (@p0, 10, 4, 'form.amount > 100'), (@p0, 10, 5, 'form.amount <= 100')", seed.Scheme);

            Assert.Equal(new[] { 4 }, Next(seed, 1, "<form><amount>150</amount></form>"));
            Assert.Equal(new[] { 5 }, Next(seed, 1, "<form><amount>50</amount></form>"));
        }

        [Fact]
        public void ABranchStepPreviewsTheMergedStep()
        {
            // Runs once for each merge kind; a branch step previews merge step 6 either way, and
            // the shape's TYPE names the merge.
            foreach (string merge in new[] { "AND_MERGE", "OR_MERGE" })
            {
                Seed seed = Seed.Branches("AND_BRANCH", merge);
                Hashtable shape = null;

                new RecordingHost().GetNextSteps(seed.Model, seed.Scheme, 4, "u2", "", ref shape);

                Assert.Equal(new[] { 6 }, Next(seed, 4));
                Assert.Equal(Enum.Parse(typeof(ERouterType), merge), shape["TYPE"]);
            }
        }

        [Fact]
        public void AVoidStepIsPassedThroughToTheStepsBehindIt()
        {
            // The void step 7 lies on the path from step 1, yet the preview lists step 2 behind
            // it.
            Seed seed = Seed.Through(7, "VoidStep");

            Assert.Equal(new[] { 2 }, Next(seed, 1));
        }

        [Fact]
        public void AnAutoStepIsListedOnlyWhenVisible()
        {
            foreach (bool visible in new[] { true, false })
            {
                Seed seed = Seed.Through(8, "AutoStep");
                // IsVisible decides whether auto step 8 is listed itself or passed through to step
                // 2.
                Db.Exec("INSERT INTO ActSchemeStepAuto (ActivitySchemeGuid, ActivityModelStepId, InvokeType, InvokeAddress, IsVisible) VALUES (@p0, 8, 'ASPX', '', @p1)", seed.Scheme, visible);

                Assert.Equal(visible ? new[] { 8 } : new[] { 2 }, Next(seed, 1));
            }
        }
    }
}
