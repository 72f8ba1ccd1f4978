/*
 * Chamber operations (issue 8): each manual operation goes through OP.DoOperation with string
 * arguments, as a WCF client sends them, to RTEntity.Invoke, the PM state machine, its routine,
 * the devices and the simulated chamber, and the PM comes back to Idle. Manual operations are
 * refused in auto mode and in a state that has no transition for them. Short times are set
 * through UpdateSC and put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.WCF;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Like the other "RT" classes, these tests share one running RT and its simulated chamber.
    /// That is why the tests below close the valves they open and put changed configuration back.
    /// </summary>
    [Collection("RT")]
    public class ChamberOperationTests
    {
        // sets configuration values through UpdateSC and puts the old ones back on Dispose
        private sealed class Config : IDisposable
        {
            /// <summary>
            /// Keyed by configuration name. The values are the objects SC.GetItemValue returned,
            /// and Dispose writes them back as text.
            /// </summary>
            private readonly Dictionary<string, object> _old = new Dictionary<string, object>();

            public Config Set(string name, object value)
            {
                // The old value is recorded only on the first Set of a name. A second Set of the
                // same name, as in VentAndPumpDownTakeOverFromEachOther, therefore still restores
                // the value from before the test.
                if (!_old.ContainsKey(name))
                    _old[name] = SC.GetItemValue(name);
                // The value goes through OP as text, the way a client sends it, so 1 becomes "1"
                // and a rounded double such as 750000 becomes "750000".
                OP.DoOperation("UpdateSC", name, value.ToString());
                // Returning this lets several Sets chain inside a using header.
                return this;
            }

            public void Dispose()
            {
                // Each changed name is written back once, however many times it was set.
                foreach (var item in _old)
                    OP.DoOperation("UpdateSC", item.Key, item.Value.ToString());
            }
        }

        private static int PmState
        {
            // DATA.Poll returns an object that is unboxed as int, so every comparison uses PMState
            // values cast to int.
            get { return (int)DATA.Poll("PMC.State"); }
        }

        private static double Pressure
        {
            get { return DeviceModel.PressureMeterChamber.Value; }
        }

        private static bool WaitState(PMState state, int ms = 10000)
        {
            // Returns false if the state is not reached within ms, which defaults to 10 s. Some
            // callers pass a short window and assert that the state never comes.
            return RtFixture.WaitFor(() => PmState == (int)state, ms);
        }

        private static int LastEventId()
        {
            // The highest Id is the newest event. This mark is taken before an operation, so later
            // queries with Id greater than it see only events that the operation caused.
            var last = EV.QueryDBEvent("SELECT * FROM \"EventData\" ORDER BY \"Id\" DESC LIMIT 1");
            // An empty table gives 0, so a following "Id > 0" query sees every event.
            return last.Count == 0 ? 0 : last[0].Id;
        }

        private static bool WaitEvent(int after, EventEnum id, string text)
        {
            // LIKE with % on both sides matches any description that contains the text, for
            // example the operation name 'GasFlow'.
            string sql = string.Format("SELECT * FROM \"EventData\" WHERE \"Id\" > {0} AND \"EventEnum\" = '{1}' AND \"Description\" LIKE '%{2}%'", after, id, text);
            return RtFixture.WaitFor(() => EV.QueryDBEvent(sql).Count > 0);
        }

        // runs an operation until its routine reports the end and the PM is back in Idle
        private static void Run(string operation, params object[] args)
        {
            // Requires Idle first, because an operation sent from another state may be refused,
            // and the finish wait below would then time out.
            Assert.Equal((int)PMState.Idle, PmState);
            // The mark must be taken before DoOperation. If it were taken after, a fast routine's
            // finish event could have an Id at or below the mark and be missed.
            int last = LastEventId();
            OP.DoOperation(operation, args);
            // Only ModuleRoutineFinish events from source PMA that are newer than the mark count,
            // so a finish left by an earlier Run is not taken for this one.
            string sql = string.Format("SELECT * FROM \"EventData\" WHERE \"Id\" > {0} AND \"Source\" = 'PMA' AND \"EventEnum\" = 'ModuleRoutineFinish'", last);
            // The routine gets up to 60 s, and then the PM gets the default 10 s to reach Idle.
            Assert.True(RtFixture.WaitFor(() => EV.QueryDBEvent(sql).Count > 0, 60000), operation + " did not finish");
            Assert.True(WaitState(PMState.Idle), operation + " did not come back to Idle");
        }

        // pumps 10000 mTorr below the present pressure; the pump valve stays open
        private static void PumpDown(Config config)
        {
            // At a present pressure of 760000 the base becomes 750000. Math.Round drops the
            // fraction, so the text sent through UpdateSC is a whole number.
            config.Set("System_PumpBasePressure", Math.Round(Pressure - 10000));
            Run("PumpDown");
        }

        private static void StopPumping()
        {
            // StopPumpDown closes the pump valve but leaves the main pump running, as
            // StopPumpDownClosesThePumpValve checks.
            Run("StopPumpDown");
        }

        private static void GasFlow(params object[] setpoints)
        {
            // Each argument is one MFC's set point, in MFC order and as text. "0" leaves that
            // MFC's valve closed, as the next test checks.
            Run("GasFlow", setpoints);
        }

        [Fact]
        public void PumpDownClosesAllValvesAndPumpsToBasePressure()
        {
            using (var config = new Config())
            {
                string reason;
                // Opening the purge valve first gives PumpDown's closing of all valves something
                // to show.
                Assert.True(DeviceModel.ValveChamberPurge.TurnValve(true, out reason), reason);
                // TurnValve returns before Status follows, so the test waits for the feedback.
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPurge.Status), "purge valve did not open");

                PumpDown(config);

                Assert.False(DeviceModel.ValveChamberPurge.Status, "close all valves left the purge valve open");
                Assert.True(DeviceModel.ValveChamberPump.Status);
                // Read after Run has ended, so the routine must have gone below the base pressure
                // that PumpDown set.
                Assert.True(Pressure < SC.GetValue<double>("System_PumpBasePressure"), "pressure " + Pressure);
                Assert.True((bool)DATA.Poll("PMA.IsPumpingOk"));
                // PumpDown leaves the pump valve open, so StopPumping closes it for the tests that
                // follow.
                StopPumping();
            }
        }

        [Fact]
        public void StopPumpDownClosesThePumpValve()
        {
            using (var config = new Config())
            {
                PumpDown(config);
                StopPumping();

                Assert.False(DeviceModel.ValveChamberPump.Status);
                Assert.True(DeviceModel.MainPump.IsRunning);
            }
        }

        [Fact]
        public void VentClosesThePumpValveAndRaisesThePressure()
        {
            // A one-second vent with no delay keeps the test short. Both values return on Dispose.
            using (var config = new Config().Set("System_VentTime", 1).Set("System_VentDelayTime", 0))
            {
                PumpDown(config);
                double start = Pressure;

                // Vent is sent directly and not through Run, so that the Venting state and the
                // open vent valve can be seen before it ends.
                OP.DoOperation("Vent");
                Assert.True(WaitState(PMState.Venting));
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberVent.Status), "vent valve did not open");
                Assert.True(WaitState(PMState.Idle));

                Assert.False(DeviceModel.ValveChamberPump.Status);
                Assert.False(DeviceModel.ValveChamberVent.Status);
                // The vent must lift the pressure more than 5000 mTorr above its pumped-down
                // value.
                Assert.True(Pressure > start + 5000, "pressure " + Pressure);
            }
        }

        [Fact]
        public void GasFlowOpensTheMfcValvesOfItsSetpoints()
        {
            using (var config = new Config())
            {
                PumpDown(config);
                // MFC 1 and 3 get 50 and 30. MFC 2 and 4 get 0.
                GasFlow("50", "0", "30", "0");

                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveMfc1.Status && DeviceModel.ValveMfc3.Status), "MFC valves did not open");
                Assert.False(DeviceModel.ValveMfc2.Status);
                // The thresholds sit below the set points (40 of 50, 20 of 30), so feedback that
                // is still ramping up passes.
                Assert.True(RtFixture.WaitFor(() => DeviceModel.MfcGas1.FeedBack > 40 && DeviceModel.MfcGas3.FeedBack > 20), "no flow");
                Assert.True((bool)DATA.Poll("PMA.IsGasFlowOk"));

                Run("StopGasFlow");
                // Valve status follows after the routine has ended, hence the WaitFor.
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveMfc1.Status && !DeviceModel.ValveMfc3.Status), "MFC valves stayed open");

                // a later gas flow with fewer set points leaves the others closed
                GasFlow("50");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveMfc1.Status), "MFC valve 1 did not open");
                // Only one set point is given, so only the MFC 1 valve opens, and MFC 3 stays
                // closed after the earlier stop.
                Assert.False(DeviceModel.ValveMfc3.Status);
                Run("StopGasFlow");
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveMfc1.Status), "MFC valve 1 stayed open");
                StopPumping();
            }
        }

        [Fact]
        public void StopGasFlowClosesTheMfcValvesAndRampsToZero()
        {
            using (var config = new Config())
            {
                PumpDown(config);
                GasFlow("50");

                Run("StopGasFlow");

                // the routine ends once the valves are told to close; their feedback follows
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveMfc1.Status), "MFC valve stayed open");
                // Flow feedback ramps down after the valve closes, so the test waits for it to
                // drop below 1 instead of expecting zero at once.
                Assert.True(RtFixture.WaitFor(() => DeviceModel.MfcGas1.FeedBack < 1), "MFC still flows");
                StopPumping();
            }
        }

        [Fact]
        public void CoolingAndStopCoolingFinish()
        {
            // Needs no pump-down or configuration. Each Run checks Idle before and after.
            Run("Cooling");
            Run("StopCooling");
        }

        [Fact]
        public void RfPowerRunsForItsTimeThenTurnsRfAndGasOff()
        {
            using (var config = new Config())
            {
                PumpDown(config);
                GasFlow("50");

                // Sent directly with four text arguments, as a client sends them, and not through
                // Run, so that the PowerOn state and the RF being on can be checked while it runs.
                OP.DoOperation("RfPower", "Time", "1", "20", "80");
                Assert.True(WaitState(PMState.PowerOn), "RF power did not start");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.Rf.IsRfOn), "RF did not come on");
                // Reaching Idle without any stop command shows that the RF run ended on its own.
                Assert.True(WaitState(PMState.Idle));

                Assert.True(RtFixture.WaitFor(() => !DeviceModel.Rf.IsRfOn), "RF stayed on");
                // The end of the RF run also closes the gas line, so the MFC 1 valve shuts without
                // StopGasFlow.
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveMfc1.Status), "gas line stayed open");
                StopPumping();
            }
        }

        [Fact]
        public void CyclePurgePurgesAndPumpsAgain()
        {
            using (var config = new Config())
            {
                PumpDown(config);
                // One purge cycle, a one-second vent and no stable times keep the purge within the
                // 20 s wait below. The purge pump pressure is 10000 below the present pressure,
                // like PumpDown's base.
                config.Set("ProcessConfig_PurgeCycleCount", 1).Set("ProcessConfig_PurgeVentTime", 1)
                    .Set("ProcessConfig_PurgePumpStableTime", 0).Set("ProcessConfig_PurgeVentStableTime", 0)
                    .Set("ProcessConfig_PurgePumpPressure", Math.Round(Pressure - 10000));

                OP.DoOperation("CyclePurge");
                Assert.True(WaitState(PMState.CyclePurge), "cycle purge did not start");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPurge.Status), "purge valve did not open");
                Assert.True(WaitState(PMState.Idle, 20000));

                Assert.False(DeviceModel.ValveChamberPurge.Status);
                // The cycle purge ends with pumping and the pump valve open, so StopPumping
                // follows.
                Assert.True(DeviceModel.ValveChamberPump.Status);
                StopPumping();
            }
        }

        [Fact]
        public void LeakCheckSavesAResultThatIsListedAndDeleted()
        {
            var query = new QueryDataService();
            // Counting before the check lets the test expect exactly one new result.
            int before = query.GetHistoryLeakCheck().Count;
            using (var config = new Config().Set("System_PumpBasePressure", Math.Round(Pressure - 10000)))
            {
                // The mode is sent as "Chamber" and read back below as ChamberOnly, while "Lid" in
                // a later test does not start a check.
                OP.DoOperation("LeakCheck", "0", "0", "Chamber", "False", "False", "False", "False", "False");
                Assert.True(WaitState(PMState.LeakCheck), "leak check did not start");
                // The chamber status and the elapsed time are both published while the check runs.
                Assert.Equal((int)PMState.LeakCheck, (int)DATA.Poll("Chamber.PMStatus"));
                Assert.NotNull(DATA.Poll("System.LeakCheckElapseTime"));
                Assert.True(WaitState(PMState.Idle));
            }
            // Checked after the using block has put the configuration back: the finished leak
            // check leaves the pump valve closed.
            Assert.False(DeviceModel.ValveChamberPump.Status);

            var results = query.GetHistoryLeakCheck();
            Assert.Equal(before + 1, results.Count);
            var result = results.Last();
            // The result stores status and mode as enum names, and Enum.Parse throws on any name
            // that is not in the enum.
            Assert.Equal(LeakCheckStatus.Pass, (LeakCheckStatus)Enum.Parse(typeof(LeakCheckStatus), result.LeakCheckStatus));
            Assert.Equal(LeakCheckMode.ChamberOnly, (LeakCheckMode)Enum.Parse(typeof(LeakCheckMode), result.LeakCheckMode));

            // Deleting the result keeps the history from growing over repeated runs.
            OP.DoOperation("DeleteLeakCheckResult", result.Id);
            Assert.DoesNotContain(query.GetHistoryLeakCheck(), r => r.Id == result.Id);
        }

        [Fact]
        public void LeakCheckAbortSavesAnAbortedResult()
        {
            var query = new QueryDataService();
            int before = query.GetHistoryLeakCheck().Count;
            using (var config = new Config().Set("System_PumpBasePressure", Math.Round(Pressure - 10000)))
            {
                OP.DoOperation("LeakCheck", "0", "1", "ChamberOnly", "False", "False", "False", "False", "False");
                Assert.True(WaitState(PMState.LeakCheck), "leak check did not start");
                // the wait of one minute begins once the pump valve is closed again
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPump.Status), "pump valve did not open");
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveChamberPump.Status), "pump valve did not close");

                // The abort arrives during the waiting phase, and it must still save a result,
                // marked Aborted.
                OP.DoOperation("LeakCheckAbort");
                Assert.True(WaitState(PMState.Idle));
            }

            var results = query.GetHistoryLeakCheck();
            Assert.Equal(before + 1, results.Count);
            Assert.Equal(LeakCheckStatus.Aborted, (LeakCheckStatus)Enum.Parse(typeof(LeakCheckStatus), results.Last().LeakCheckStatus));
            // The aborted result is deleted as well, so the history stays as it was.
            OP.DoOperation("DeleteLeakCheckResult", results.Last().Id);
        }

        [Fact]
        public void LeakCheckWithAnUnknownModeDoesNotStart()
        {
            var query = new QueryDataService();
            int before = query.GetHistoryLeakCheck().Count;

            OP.DoOperation("LeakCheck", "0", "0", "Lid", "False", "False", "False", "False", "False");

            // A 1 s window. False means the PM never entered LeakCheck.
            Assert.False(WaitState(PMState.LeakCheck, 1000));
            Assert.Equal(before, query.GetHistoryLeakCheck().Count);
            // No routine ran, so no result was written and the pump valve stayed closed.
            Assert.False(DeviceModel.ValveChamberPump.Status);
        }

        [Fact]
        public void AbortStopsPumpingAndClosesThePumpValve()
        {
            // A base pressure of 1 keeps the pump down running long enough to be seen in Pumping
            // and then aborted.
            using (var config = new Config().Set("System_PumpBasePressure", 1))
            {
                OP.DoOperation("PumpDown");
                Assert.True(WaitState(PMState.Pumping));
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPump.Status), "pump valve did not open");

                OP.DoOperation("Abort");
                Assert.True(WaitState(PMState.Idle));
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveChamberPump.Status), "pump valve stayed open");
            }
        }

        [Fact]
        public void VentAndPumpDownTakeOverFromEachOther()
        {
            // A base pressure of 1 and a 30 s vent keep each phase running, so the next operation
            // arrives while the previous one is still going.
            using (var config = new Config().Set("System_PumpBasePressure", 1).Set("System_VentTime", 30).Set("System_VentDelayTime", 0))
            {
                OP.DoOperation("PumpDown");
                Assert.True(WaitState(PMState.Pumping));
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPump.Status), "pump valve did not open");

                OP.DoOperation("Vent");
                Assert.True(WaitState(PMState.Venting));
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberVent.Status), "vent valve did not open");

                // A second Set of this name. Dispose still restores the value from before the
                // test, and this target lets the new pump down finish.
                config.Set("System_PumpBasePressure", Math.Round(Pressure - 10000));
                OP.DoOperation("PumpDown");
                Assert.True(WaitState(PMState.Pumping));
                Assert.True(WaitState(PMState.Idle));
                // The pump down that took over closed the vent valve and left the pump valve open.
                Assert.False(DeviceModel.ValveChamberVent.Status);
                Assert.True(DeviceModel.ValveChamberPump.Status);
                StopPumping();
            }
        }

        [Fact]
        public void AnOperationWithoutTransitionInTheCurrentStateIsRefused()
        {
            using (var config = new Config().Set("System_VentTime", 30).Set("System_VentDelayTime", 0))
            {
                int last = LastEventId();
                // The 30 s vent keeps the PM in Venting when GasFlow arrives.
                OP.DoOperation("Vent");
                Assert.True(WaitState(PMState.Venting));

                OP.DoOperation("GasFlow", "50");

                // The refusal is logged as an AutoModeCanNotDoBecauseOfPm event naming GasFlow,
                // even outside auto mode.
                Assert.True(WaitEvent(last, EventEnum.AutoModeCanNotDoBecauseOfPm, "GasFlow"), "no refusal");
                Assert.Equal((int)PMState.Venting, PmState);
                Assert.False(DeviceModel.ValveMfc1.Status);

                // Abort ends the long vent so that later tests start from Idle.
                OP.DoOperation("Abort");
                Assert.True(WaitState(PMState.Idle));
                Assert.True(RtFixture.WaitFor(() => !DeviceModel.ValveChamberVent.Status), "vent valve stayed open");
            }
        }

        // a reset clears what an earlier buzzer left; the devices reset on their own thread
        private static void ResetTower()
        {
            OP.DoOperation("MCMD_RESET");
            // The reset is carried out on the devices' own thread, and the sleep gives it time
            // before the next step.
            Thread.Sleep(500);
        }

        [Fact]
        public void ResetClearsAlarmsTheSignalTowerAndTheChamberError()
        {
            ResetTower();
            // The buzzer is sounded before the alarm so the reset below can be shown to silence
            // it.
            OP.DoOperation("BuzzerOn");
            // the alarm takes the PM to Error
            EV.PostMessage("System", EventEnum.DefaultAlarm, "chamber operation test alarm");
            Assert.True(WaitState(PMState.Error));
            Assert.NotEmpty(EV.GetAlarmEvent());
            Assert.True(RtFixture.WaitFor(() => DeviceModel.SignalTowerBuzzer.Value), "buzzer did not sound");

            // One reset has to clear the alarm list, the buzzer and the PM's Error state.
            OP.DoOperation("MCMD_RESET");

            Assert.True(WaitState(PMState.Idle));
            Assert.Empty(EV.GetAlarmEvent());
            Assert.True(RtFixture.WaitFor(() => !DeviceModel.SignalTowerBuzzer.Value), "buzzer still sounds");
        }

        [Fact]
        public void PmOnlineAndPmOfflineSetTheChamberOnlineFlag()
        {
            Assert.True(WaitState(PMState.Idle));
            OP.DoOperation("PmOnline");
            Assert.True(RtFixture.WaitFor(() => (bool)DATA.Poll("PMC.IsOnlineMode")), "not online");
            OP.DoOperation("PmOffline");
            // Ends offline so that later tests see the flag as it was.
            Assert.True(RtFixture.WaitFor(() => !(bool)DATA.Poll("PMC.IsOnlineMode")), "still online");
        }

        [Fact]
        public void RecoverProcessErrorVentsAndOpensTheLidAfterAFailedPreProcess()
        {
            // a base pressure that the pumping cannot reach within its 2 s limit
            Assert.True(RecipeFileManager.Instance.SaveAsRecipe("RT", "RecoverProcessError",
                "<TableRecipeData PressureMode=\"Pressure\" BasePressure=\"1\" PumpDownLimit=\"2\" PurgeActive=\"false\" ElectrodeTemp=\"50\" MatchPositionC1=\"50\" MatchPositionC2=\"50\" Barcode=\"\">"
                + "<Step StepNo=\"1\" Name=\"Step1\" Loop=\"\" EndBy=\"None\" Time=\"00:00:01\" Rf.SetPowerOnTime=\"00:00:00\" PressureControl.SetChamberPressure=\"200\" MfcGas1=\"0\" MfcGas2=\"0\" MfcGas3=\"0\" MfcGas4=\"0\" Rf.SetMode=\"ContinuousWaveMode\" Rf.SetPower=\"0\" /></TableRecipeData>"));
            using (var config = new Config())
            {
                // A one-second vent keeps the recovery short.
                config.Set("System_VentTime", 1);
                Assert.True(WaitState(PMState.Idle));
                // Sends a lot id and the recipe saved above.
                OP.DoOperation("RunRecipe", "LOT-RECOVER", "RecoverProcessError");
                // Allows up to 30 s for the 2 s pump-down limit to fail the pre-process.
                Assert.True(WaitState(PMState.Error, 30000), "the pre-process did not fail");
                OP.DoOperation("MCMD_RESET");
                Assert.True(WaitState(PMState.Idle));
                // The failed pre-process leaves the pump valve open, and the recovery must close
                // it while venting.
                Assert.True(DeviceModel.ValveChamberPump.Status, "the failed pre-process left the pump valve closed");

                double start = Pressure;
                // The argument names the recipe of the failed run.
                OP.DoOperation("RecoverProcessError", "RecoverProcessError");
                Assert.True(WaitState(PMState.PostProcess), "no PostProcess");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberVent.Status), "vent valve did not open");
                Assert.True(WaitState(PMState.Idle, 60000), "no Idle after the recovery");
                Assert.False(DeviceModel.ValveChamberPump.Status);
                Assert.True(Pressure > start + 5000, "pressure " + Pressure);
                // The recovery ends with the lid open, not just with the chamber vented.
                Assert.Equal(LidState.Open, DeviceModel.ChamberLid.LidStatus);
            }
        }

        [Fact]
        public void BuzzerOnSoundsAndBuzzerOffSilences()
        {
            ResetTower();
            OP.DoOperation("BuzzerOn");
            Assert.True(RtFixture.WaitFor(() => DeviceModel.SignalTowerBuzzer.Value), "buzzer did not sound");

            OP.DoOperation("BuzzerOff");
            Assert.True(RtFixture.WaitFor(() => !DeviceModel.SignalTowerBuzzer.Value), "buzzer still sounds");
            ResetTower();
        }

        [Fact]
        public void AutoModeRefusesManualOperationsUntilManual()
        {
            // Saved so the test can show that the refused set-power command changed nothing.
            float power = DeviceModel.Rf.PowerSetPoint;
            OP.DoOperation("Auto");
            try
            {
                Assert.True(RtFixture.WaitFor(() => (bool)DATA.Poll("System.IsAutoMode")), "not in auto mode");
                Assert.True((bool)DATA.Poll("PMA.IsAutoMode"));
                int last = LastEventId();

                OP.DoOperation("PumpDown");
                // A device command in auto mode must be refused too, which the unchanged set point
                // below confirms.
                OP.DoOperation("DEVICE_CMD", "Rf", "SetPower", (power + 10).ToString());

                Assert.True(WaitEvent(last, EventEnum.AutoModeCanNotDoBecauseOfPm, "PumpDown"), "pump down not refused");
                // A short 500 ms window in which Pumping is expected never to appear.
                Assert.False(WaitState(PMState.Pumping, 500));
                Assert.False(DeviceModel.ValveChamberPump.Status);
                Assert.Equal(power, DeviceModel.Rf.PowerSetPoint);
            }
            finally
            {
                // Manual runs in finally so that a failed assertion does not leave the RT in auto
                // mode for later tests.
                OP.DoOperation("Manual");
            }
            Assert.True(RtFixture.WaitFor(() => !(bool)DATA.Poll("System.IsAutoMode")), "still in auto mode");
        }

        [Fact]
        public void DeviceCommandRunsTheDeviceOperation()
        {
            float power = DeviceModel.Rf.PowerSetPoint;
            OP.DoOperation("DEVICE_CMD", "Rf", "SetPower", "300");
            // Checked at once with no wait, so DEVICE_CMD must have set the set point by the time
            // DoOperation returns.
            Assert.Equal(300f, DeviceModel.Rf.PowerSetPoint);
            // Puts the saved set point back.
            OP.DoOperation("DEVICE_CMD", "Rf", "SetPower", power.ToString());
        }

        [Fact]
        public void TheUiRfCommandsSetTheRf()
        {
            // Saved so that finally can restore them.
            float power = DeviceModel.Rf.PowerSetPoint, c1 = DeviceModel.Rf.MatchPositionC1, c2 = DeviceModel.Rf.MatchPositionC2;
            string mode = SC.GetItemValue("System_MatchMode").ToString();
            OP.DoOperation("Set", "Rf", "Power", "250");
            OP.DoOperation("Set", "Rf", "C1", "30");
            OP.DoOperation("Set", "Rf", "C2", "40");
            // The match mode is set both on the RF and in configuration, and the configuration
            // value is checked at the end of the try block.
            OP.DoOperation("Set", "Rf", "MatchMode", "0");
            OP.DoOperation("SetConfig", "System_MatchMode", "0");
            // DeviceControl true is what turns the RF on. Its false in finally turns it off, which
            // is awaited after the restore.
            OP.DoOperation("Set", "Rf", "DeviceControl", "true");
            try
            {
                Assert.Equal(250f, DeviceModel.Rf.PowerSetPoint);
                Assert.True(RtFixture.WaitFor(() => DeviceModel.Rf.IsRfOn && DeviceModel.Rf.MatchPositionC1 == 30 && DeviceModel.Rf.MatchPositionC2 == 40
                    && DeviceModel.Rf.MatchMode == 0), "RF did not follow");
                var rf = (AITRfData)DATA.Poll("Device.System.Rf");
                Assert.True(rf.IsRfOn);
                Assert.Equal("0", SC.GetItemValue("System_MatchMode").ToString());
            }
            finally
            {
                // The RF is turned off before the set points are restored.
                OP.DoOperation("Set", "Rf", "DeviceControl", "false");
                OP.DoOperation("Set", "Rf", "Power", power.ToString());
                OP.DoOperation("Set", "Rf", "C1", c1.ToString());
                OP.DoOperation("Set", "Rf", "C2", c2.ToString());
                OP.DoOperation("Set", "Rf", "MatchMode", mode);
                OP.DoOperation("SetConfig", "System_MatchMode", mode);
            }
            Assert.True(RtFixture.WaitFor(() => !DeviceModel.Rf.IsRfOn), "RF stayed on");
        }

        [Fact]
        public void UpdateScChangesTheConfigurationValue()
        {
            // Passed as the text "3", the stored value reads back as the double 3.0.
            using (new Config().Set("System_VentDelayTime", "3"))
            {
                Assert.Equal(3.0, SC.GetValue<double>("System_VentDelayTime"));
            }
        }
    }
}
