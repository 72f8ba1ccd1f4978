/*
 * Recipe runs (issue 9): RunRecipe [product, recipe] takes a recipe written through the recipe
 * file manager from loading through pre-process, process and post-process back to idle, with its
 * history read back through the query service; skip, error pause, resume and abort act on a
 * running recipe and a later run's loop runs all its times; an invalid recipe is refused with its
 * pop-up.
 */
using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.Common.Interface;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Platform;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Each test gets its own instance, because xUnit builds one per test. The constructor shortens
    /// System_VentTime before each run, and Dispose puts back the value read into the field. All
    /// tests drive the one RT held by the RT collection's fixture, so they wait for Idle before
    /// starting.
    /// </summary>
    [Collection("RT")]
    public class RecipeRunTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this reads the configured vent
        /// time before the constructor overwrites it with 1.
        /// </summary>
        private readonly double _ventTime = SC.GetValue<double>("System_VentTime");

        // a short vent at the end of post-process keeps the runs fast
        public RecipeRunTests()
        {
            SC.SetItemValue("System_VentTime", 1);
        }

        /// <summary>
        /// Restores the vent time saved at construction, so later tests in the collection see the
        /// configured value again.
        /// </summary>
        public void Dispose()
        {
            SC.SetItemValue("System_VentTime", _ventTime);
        }

        /// <summary>
        /// Opening tag of the recipe body. Save appends the steps and the closing tag. The first
        /// test removes ElectrodeTemp from it to show that this attribute is optional.
        /// </summary>
        private const string Header = "<TableRecipeData PressureMode=\"Pressure\" BasePressure=\"700000\" PumpDownLimit=\"120\" PurgeActive=\"false\" ElectrodeTemp=\"50\" MatchPositionC1=\"50\" MatchPositionC2=\"50\" Barcode=\"\">";

        // a step of the recipe format: EndBy None lasts Time
        private static string Step(int no, string time, int mfc1, int mfc2, string loop = "")
        {
            // Placeholder {0} fills both StepNo and Name. For example, Step(2, "00:00:02", 0, 50)
            // gives StepNo="2" Name="Step2" Loop="" Time="00:00:02" MfcGas1="0" MfcGas2="50". RF
            // power 0 and chamber pressure 200 are the same for every step.
            return string.Format("<Step StepNo=\"{0}\" Name=\"Step{0}\" Loop=\"{4}\" EndBy=\"None\" Time=\"{1}\" Rf.SetPowerOnTime=\"00:00:00\" PressureControl.SetChamberPressure=\"200\" MfcGas1=\"{2}\" MfcGas2=\"{3}\" MfcGas3=\"0\" MfcGas4=\"0\" Rf.SetMode=\"ContinuousWaveMode\" Rf.SetPower=\"0\" />",
                no, time, mfc1, mfc2, loop);
        }

        private static void Save(string name, params string[] steps)
        {
            // Saves under the "RT" chamber and fails the test at once if the file manager refuses
            // the recipe.
            Assert.True(RecipeFileManager.Instance.SaveAsRecipe("RT", name, Header + string.Concat(steps) + "</TableRecipeData>"));
        }

        /// <summary>
        /// Opens an unsecured net.tcp channel to the first endpoint configured for the
        /// QueryDataService; each caller closes it when done.
        /// </summary>
        private static IQueryDataService Query()
        {
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            var endpoint = services.Services["Torrozo.Hestia.RT.WCF.QueryDataService"].Endpoints[0];
            return ChannelFactory<IQueryDataService>.CreateChannel(new NetTcpBinding(SecurityMode.None), new EndpointAddress(endpoint.Address));
        }

        private static object Poll(string key)
        {
            return DATA.Poll(key);
        }

        private static bool IsState(PMState state)
        {
            // The polled state is compared as an int against the enum value.
            return (int)Poll("PMC.State") == (int)state;
        }

        /// <summary>
        /// Builds an EventData query for one event name from since on, formatted to the
        /// millisecond. It repeats the query until a row comes back or ms elapses; false means no
        /// such event was stored in time.
        /// </summary>
        private static bool WaitForEvent(IQueryDataService query, DateTime since, string eventEnum, int ms = 10000)
        {
            string sql = string.Format("SELECT * FROM \"EventData\" WHERE \"EventEnum\" = '{0}' AND \"OccuringTime\" >= '{1:yyyy-MM-dd HH:mm:ss.fff}'", eventEnum, since);
            return RtFixture.WaitFor(() => query.QueryDBEvent(sql).Count > 0, ms);
        }

        private static DataLogItem Run(IQueryDataService query, DateTime since, string recipe)
        {
            // Single throws unless exactly one history log entry of the recipe lies between since
            // and a minute from now, so a test's since must come after any earlier run of the same
            // recipe.
            return query.GetHistoryDataLogList(since, DateTime.Now.AddMinutes(1), recipe).Single();
        }

        private static void StartAndWaitForProcess(string lot, string recipe)
        {
            // The chamber may still be in post-process from an earlier run, so the start waits up
            // to 30 s for Idle before asking for RunRecipe. The 60 s wait for Process covers
            // loading and pre-process.
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle), 30000), "PM is not idle");
            OP.DoOperation(RtOperation.RunRecipe.ToString(), lot, recipe);
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Process), 60000), "the recipe did not reach Process");
        }

        [Fact]
        public void TwoStepRecipeRunsToIdleAndItsHistoryIsReadBack()
        {
            // the electrode temperature of the recipe's head is optional
            Assert.True(RecipeFileManager.Instance.SaveAsRecipe("RT", "RecipeRunTwoSteps",
                Header.Replace(" ElectrodeTemp=\"50\"", "") + Step(1, "00:00:01", 100, 0) + Step(2, "00:00:02", 0, 50) + "</TableRecipeData>"));
            Assert.Contains("RecipeRunTwoSteps", RecipeFileManager.Instance.GetRecipes("RT", false));
            var query = Query();
            // A second of margin before the start keeps events stamped at the start inside the >=
            // filter of the event queries.
            DateTime since = DateTime.Now.AddSeconds(-1);

            StartAndWaitForProcess("LOT-TWO", "RecipeRunTwoSteps");
            Assert.Equal("RecipeRunTwoSteps", Poll("PMA.RunRecipe"));
            Assert.Equal("LOT-TWO", Poll("PMA.LotId"));
            Assert.EndsWith("-RecipeRunTwoSteps", (string)Poll("PMA.CurrentRecipeRun"));
            // Both steps end by time, so the current step mode reads EndByCondition.Time.
            Assert.Equal((int)EndByCondition.Time, Poll("PMA.CurStepMode"));
            Assert.True((int)Poll("PMA.TotalRepeatCountRecipe") >= 1);

            // each step's commands reach the devices: the MFC set points ramp over the step
            Assert.True(RtFixture.WaitFor(() => DeviceModel.MfcGas1.SetPoint > 10), "step 1 did not set MFC1");
            // Waits for step 2 itself, since MFC2 is at zero during step 1.
            Assert.True(RtFixture.WaitFor(() => (int)Poll("PMA.CurStepIndex") == 2 && DeviceModel.MfcGas2.SetPoint > 10), "step 2 did not set MFC2");
            // RecipeRunTime gives the current step's time in seconds as text: step 2's Time of
            // 00:00:02 reads "2".
            Assert.Equal("2", Poll("PMA.RecipeRunTime"));

            Assert.True(RtFixture.WaitFor(() => IsState(PMState.PostProcess), 10000), "no PostProcess");
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle), 60000), "no Idle after PostProcess");

            // By now the run is over, so one second is enough for each of these events to be
            // found.
            foreach (var name in new[] { "DefaultRecipeBegin", "DefaultRecipeStepBegin", "DefaultRecipeStepEnd", "DefaultRecipeEnd", "LotStart", "LotFinished" })
                Assert.True(WaitForEvent(query, since, name, 1000), name + " was not stored");

            Assert.Contains("RecipeRunTwoSteps", query.GetHistoryRecipeList(since, DateTime.Now.AddMinutes(1)));
            // the run's recipe kept under LLA/HistoryRecipe stays out of the recipe list
            Assert.DoesNotContain(RecipeFileManager.Instance.GetRecipes("LLA", false), x => x.Contains("HistoryRecipe"));
            var run = Run(query, since, "RecipeRunTwoSteps");
            // An empty ProcessEndTime would mean the run was not recorded as finished.
            Assert.NotEqual("", run.ProcessEndTime);
            Assert.EndsWith("-RecipeRunTwoSteps", run.DataLogName);

            // One StepEnd row is stored per finished step under the run's guid, so two steps give
            // two rows.
            string steps = string.Format("SELECT * FROM \"SusceptorData\" WHERE \"SusceptorId\" = '{0}' AND \"ItemType\" = 'StepEnd'", run.RecipeRunGuid);
            Assert.Equal(2, Torrozo.Core.RT.DBCore.DB.ExecuteDataset(steps).Tables[0].Rows.Count);

            // the data collection wrote the run's step index once a second
            var data = query.GetHistoryData(new[] { "PMA.CurStepIndex" }, run.RecipeRunGuid);
            Assert.Contains(data, x => x.dbName == "PMA.CurStepIndex" && x.value == 1);
            Assert.Contains(data, x => x.dbName == "PMA.CurStepIndex" && x.value == 2);
            ((ICommunicationObject)query).Close();
        }

        [Fact]
        public void SkipErrorPauseResumeAndAbortActOnTheRunningRecipe()
        {
            // Each step lasts a minute, so the recipe is still inside a step when skip, pause,
            // resume and abort are sent. Steps 1 and 2 form a loop of two passes.
            Save("RecipeRunControl", Step(1, "00:01:00", 100, 0, "Loop 2"), Step(2, "00:01:00", 0, 50, "Loop End"), Step(3, "00:01:00", 0, 0));
            var query = Query();
            DateTime since = DateTime.Now.AddSeconds(-1);

            StartAndWaitForProcess("LOT-CTRL", "RecipeRunControl");
            Assert.True(RtFixture.WaitFor(() => (int)Poll("PMA.CurStepIndex") == 1));

            // Skipping step 1 moves the run on to step 2.
            OP.DoOperation(RtOperation.RecipeSkipStep.ToString());
            Assert.True(RtFixture.WaitFor(() => (int)Poll("PMA.CurStepIndex") == 2), "skip did not reach step 2");
            Assert.True(WaitForEvent(query, since, "DefaultRecipeSkipStepBegin"), "no skip event");
            // the skipped step's time was rewritten: a new running name
            Assert.Contains("-RecipeRunControl-(", (string)Poll("PMA.CurrentRecipeRun"));

            // an alarm during Process pauses the recipe, once
            EV.PostMessage("System", EventEnum.DefaultAlarm, "recipe run test alarm");
            // The alarm must pause the recipe without leaving Process.
            Assert.True(WaitForEvent(query, since, "DefaultRecipePause"), "the alarm did not pause the recipe");
            Assert.True(IsState(PMState.Process));
            // The half second gives any second pause event time to be stored, so Single proves the
            // alarm paused the recipe only once.
            System.Threading.Thread.Sleep(500);
            string pauses = string.Format("SELECT * FROM \"EventData\" WHERE \"EventEnum\" = 'ChamberErrorPauseRecipe' AND \"OccuringTime\" >= '{0:yyyy-MM-dd HH:mm:ss.fff}'", since);
            Assert.Single(query.QueryDBEvent(pauses));

            OP.DoOperation(RtOperation.RecipeResume.ToString());
            Assert.True(WaitForEvent(query, since, "DefaultRecipeResume"), "no resume");
            // Resume carries on in step 2 rather than restarting the recipe.
            Assert.Equal(2, Poll("PMA.CurStepIndex"));

            OP.DoOperation(RtOperation.RecipeAbort.ToString());
            // Abort leaves Process within 5 s; the chamber then needs up to 60 s more to return to
            // Idle.
            Assert.True(RtFixture.WaitFor(() => !IsState(PMState.Process), 5000), "abort did not leave Process");
            Assert.True(WaitForEvent(query, since, "DefaultRecipeAbort"), "no abort event");
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle), 60000), "no Idle after the abort");

            var run = Run(query, since, "RecipeRunControl");
            // The aborted run keeps one ProcErrorInfo row under its guid.
            string aborted = string.Format("SELECT * FROM \"SusceptorData\" WHERE \"SusceptorId\" = '{0}' AND \"ItemType\" = 'ProcErrorInfo'", run.RecipeRunGuid);
            Assert.Equal(1, Torrozo.Core.RT.DBCore.DB.ExecuteDataset(aborted).Tables[0].Rows.Count);

            // the next run's loop, after this one was aborted within its loop, runs all its times
            Save("RecipeRunLoop", Step(1, "00:00:01", 100, 0, "Loop 2"), Step(2, "00:00:01", 0, 50, "Loop End"));
            // A new since keeps the control run's events out of the loop check below.
            since = DateTime.Now.AddSeconds(-1);
            StartAndWaitForProcess("LOT-LOOP", "RecipeRunLoop");
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle), 60000), "no Idle after the loop");
            // Matches only the begin events of Step1 of RecipeRunLoop. With Loop 2 over steps 1
            // and 2, Step1 begins twice, so a count of 2 shows the loop ran in full.
            string loopStarts = string.Format("SELECT * FROM \"EventData\" WHERE \"EventEnum\" = 'DefaultRecipeStepBegin' AND \"Description\" LIKE '%RecipeRunLoop%, 1, Step1' AND \"OccuringTime\" >= '{0:yyyy-MM-dd HH:mm:ss.fff}'", since);
            Assert.Equal(2, query.QueryDBEvent(loopStarts).Count);
            ((ICommunicationObject)query).Close();
        }

        [Fact]
        public void AnInvalidRecipeIsRefusedWithItsPopUp()
        {
            // MFC1 is set to 9999 in the only step; the pop-up checked below must name MfcGas1 as
            // the reason for the refusal.
            Save("RecipeRunInvalid", Step(1, "00:00:01", 9999, 0));
            var query = Query();
            DateTime since = DateTime.Now.AddSeconds(-1);
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle), 30000), "PM is not idle");

            OP.DoOperation(RtOperation.RunRecipe.ToString(), "LOT-BAD", "RecipeRunInvalid");

            // Warnings stored since the test began; the pop-up is recognised by its Source naming
            // the recipe and its Description naming MfcGas1.
            string sql = string.Format("SELECT * FROM \"EventData\" WHERE \"EventEnum\" = 'GUIMessageBoxWarning' AND \"OccuringTime\" >= '{0:yyyy-MM-dd HH:mm:ss.fff}'", since);
            Assert.True(RtFixture.WaitFor(() => query.QueryDBEvent(sql).Count > 0), "no pop-up");
            var popUp = query.QueryDBEvent(sql).Last();
            Assert.Contains("RecipeRunInvalid", popUp.Source);
            Assert.Contains("MfcGas1", popUp.Description);
            // the refusal is an alarm: the chamber waits in Error for the reset
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Error)), "no Error");
            // MCMD_RESET clears the Error, so the chamber returns to Idle for the tests that
            // follow.
            OP.DoOperation(RtOperation.MCMD_RESET.ToString());
            Assert.True(RtFixture.WaitFor(() => IsState(PMState.Idle)), "no Idle after the reset");
            // A refused recipe leaves no run in the history.
            Assert.Empty(query.GetHistoryDataLogList(since, DateTime.Now.AddMinutes(1), "RecipeRunInvalid"));
            ((ICommunicationObject)query).Close();
        }
    }
}
