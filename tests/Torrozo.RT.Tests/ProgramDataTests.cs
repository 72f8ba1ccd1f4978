/*
 * The program's data: recipe files saved, loaded and checked through the recipe file manager,
 * the process records written to and read from PostgreSQL, and the data collection writing the
 * live values into the day's table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrozo.Common.Util;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.RT.Job;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Routine.Process;
using Torrozo.Platform;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Shares the "RT" collection, so these tests never run in parallel with FactoryAutomationTests
    /// against the same RT.
    /// </summary>
    [Collection("RT")]
    public class ProgramDataTests
    {
        [Fact]
        public void RecipeIsSavedLoadedAndCheckedAgainstTheFormat()
        {
            string content = File.ReadAllText(Path.Combine(PathManager.GetRecipeDir(), "RT", "Sample.rcp"));
            var recipes = RecipeFileManager.Instance;
            // Saves under a new name and loads it back, so the round trip must return the text
            // unchanged.
            Assert.True(recipes.SaveAsRecipe("RT", "DataTestRecipe", content));
            Assert.Equal(content, recipes.LoadRecipe("RT", "DataTestRecipe", true));

            List<string> reasons;
            Assert.True(recipes.CheckRecipe("RT", content, out reasons), string.Concat(reasons));
            // Replace inserts the unknown attribute into every Step element. The check must then
            // fail and name the attribute among its reasons.
            Assert.False(recipes.CheckRecipe("RT", content.Replace("<Step ", "<Step Unknown.Item=\"1\" "), out reasons));
            Assert.Contains(reasons, r => r.Contains("Unknown.Item"));
            // A recipe that does not exist loads as an empty string.
            Assert.Equal("", recipes.LoadRecipe("RT", "NoSuchRecipe", true));
        }

        [Fact]
        public void ProcessRecordsAreWrittenAndReadBack()
        {
            var job = Singleton<JobManager>.Instance.StartJob();
            job.RecipeBaseName = "DataTestRecipe";
            job.RecipeRunningName = "DataTestRun";
            job.ProcessModuleName = "PMA";
            job.ProcessStartTime = DateTime.Now;
            // Starts the RecipeRunHistory row keyed by the job's RecipeRunId.
            ProcessRecorder.Instance.BeginNewProcess(job);
            // The remark contains a single quote and must be read back unchanged.
            ProcessRecorder.Instance.AddRecord(job.RecipeRunId, CarrierDataType.StepStart, "1", "step it's on");

            var run = DB.ExecuteDataset(string.Format("SELECT * FROM \"RecipeRunHistory\" WHERE \"RecipeRunGuid\" = '{0}'", job.RecipeRunId));
            Assert.Equal("DataTestRun", run.Tables[0].Rows[0]["UserDefinedId"]);
            var records = DB.ExecuteDataset(string.Format("SELECT * FROM \"SusceptorData\" WHERE \"SusceptorId\" = '{0}'", job.RecipeRunId));
            Assert.Equal("step it's on", records.Tables[0].Rows[0]["ItemRemark"]);
            // A failing query returns null instead of throwing.
            Assert.Null(DB.ExecuteDataset("SELECT * FROM \"NoSuchTable\""));
            // the failure is an alarm that takes the chamber to Error until the reset
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsError), "the database failure raised no alarm");
            OP.DoOperation("MCMD_RESET");
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsIdle), "PM did not come back to Idle");
        }

        [Fact]
        public void DataCollectionWritesTheLiveValuesIntoTheDaysTable()
        {
            // The day's tables are named by the date followed by a dot, so the pattern matches any
            // of today's tables.
            string prefix = DateTime.Now.ToString("yyyyMMdd") + ".%";
            Assert.True(RtFixture.WaitFor(() =>
            {
                // information_schema finds today's table that has a PMC.State column, and the wait
                // keeps polling until that table exists.
                var tables = DB.ExecuteDataset(string.Format("SELECT table_name FROM information_schema.columns WHERE table_name LIKE '{0}' AND column_name = 'PMC.State'", prefix));
                if (tables == null || tables.Tables[0].Rows.Count == 0)
                    return false;
                // The time column holds ticks, so the rows written in the last five seconds are
                // those whose time exceeds the ticks of five seconds ago.
                var rows = DB.ExecuteDataset(string.Format("SELECT \"PMC.State\" FROM \"{0}\" WHERE time > {1}", tables.Tables[0].Rows[0][0], DateTime.Now.AddSeconds(-5).Ticks));
                return rows != null && rows.Tables[0].Rows.Count > 0;
            }, 10000), "no row of live values was written");
        }
    }
}
