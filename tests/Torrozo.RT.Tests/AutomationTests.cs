/*
 * Automatic production in the running RT, with SimHestia as the transfer module's PLC:
 * each Job operation moves JobEntity, TMEntity and the chamber platform; an auto run takes a load
 * into the chamber and runs the PM recipe; an error before the run starts returns the job to
 * manual; a servo moves at the speed it is given; the transfer module follows its DIs; a barcode
 * sent through a pseudo-terminal reaches the rail and the host's answer ends the scan; a magazine
 * type is saved and read back; carrier load and unload are notified.
 */
using FabConnect.SecsGemInterface.GemModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Text.RegularExpressions;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Simulator;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.Common.Interface;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Device.Custom;
using Torrozo.Hestia.RT.MaterialTracking;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Simulator;
using Torrozo.Hestia.RT.SusceptorData;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// The "RT" collection makes xUnit run these tests one at a time rather than in parallel with
    /// other classes of that collection. Each test's constructor and Dispose bring the job back to
    /// manual, so every test starts from the same state.
    /// </summary>
    [Collection("RT")]
    public class AutomationTests : IDisposable
    {
        private const string TmRecipe = "AutoTestTray";
        /// <summary>
        /// LoadStationInTotalLayer="6" is the slot count that the magazine tests read back. The
        /// AO_Product_width and AO_Box_width values, 120 and 130, are what the auto run test
        /// expects on the transfer platform's outputs.
        /// </summary>
        private const string MagazineXml = "<MagazineList Current=\"a0000000-0000-0000-0000-000000000001\">"
            + "<Magazine id=\"a0000000-0000-0000-0000-000000000001\" name=\"" + TmRecipe + "\" description=\"auto test\" "
            + "AO_Product_width=\"120\" AO_Product_length=\"200\" AO_Box_width=\"130\" AO_PB_CHB__scan_position=\"55\">"
            + "<Position LoadStationInTotalLayer=\"6\" /></Magazine></MagazineList>";
        // the chamber platform's recipe (module System): pumps only to 700000 mTorr and runs one 2 s step
        private const string PmRecipe = "AutoTestRecipe";
        /// <summary>
        /// The constructor saves this recipe again before every test. Its single step lasts 2 s,
        /// which keeps a run short.
        /// </summary>
        private const string PmRecipeContent = "<TableRecipeData PressureMode=\"Pressure\" BasePressure=\"700000\" PumpDownLimit=\"120\" PurgeActive=\"false\" "
            + "ElectrodeTemp=\"50\" MatchPositionC1=\"50\" MatchPositionC2=\"50\" Barcode=\"\">"
            + "<Step StepNo=\"1\" Name=\"Step1\" Loop=\"\" EndBy=\"None\" Time=\"00:00:02\" Rf.SetPowerOnTime=\"00:00:00\" PressureControl.SetChamberPressure=\"200\" "
            + "MfcGas1=\"100\" MfcGas2=\"0\" MfcGas3=\"0\" MfcGas4=\"0\" Rf.SetMode=\"ContinuousWaveMode\" Rf.SetPower=\"0\" /></TableRecipeData>";

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test. A recipe that
        /// cannot be saved fails the test before it does anything.
        /// </summary>
        public AutomationTests()
        {
            Assert.True(RecipeFileManager.Instance.SaveAsRecipe(ModuleName.System.ToString(), PmRecipe, PmRecipeContent));
            ToManual();
        }

        public void Dispose()
        {
            // DI_Feeding_complete is unforced before the return to manual. A test that failed
            // while feeding therefore does not leave the input forced on for the next one.
            Feed(false);
            ToManual();
        }

        /// <summary>
        /// Each read polls the current state number again, and callers compare it with the enum
        /// cast to int. Nothing is cached, so a value read after a wait is current.
        /// </summary>
        private static int Job => (int)DATA.Poll("App.JobState");
        private static int Tm => (int)DATA.Poll("TM.StateMachine");
        private static int Platform => (int)DATA.Poll("ChamberPlatform.State");

        /// <summary>
        /// Forces the feeding input, then waits until TransferPlatform.IsFeeded shows the same
        /// value. Once this returns, the caller knows the input has reached the device model.
        /// </summary>
        private static void Feed(bool complete)
        {
            DiForce force = Singleton<DiForce>.Instance;
            force.ForceValues["DI_Feeding_complete"] = complete;
            Assert.True(RtFixture.WaitFor(() => DeviceModel.TransferPlatform.IsFeeded == complete), "the feeding input did not follow");
        }

        /// <summary>
        /// Stops a running or preparing job first, and waits until it settles in Auto with the
        /// transfer module no longer auto-running. It then waits up to 180 s for PM to be Idle,
        /// because a recipe may still be ending. After JobManual it requires the job, the transfer
        /// module, the platform and PM's auto mode all to show manual within 10 s.
        /// </summary>
        private static void ToManual()
        {
            if (Job == (int)JobState.Running || Job == (int)JobState.PrepareAutoRun)
            {
                OP.DoOperation(RtOperation.JobStop.ToString());
                Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Auto && !Singleton<TMEntity>.Instance.IsAutoRunningState), "the job did not stop");
            }
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsIdle, 180000), "PM did not return to Idle");
            // JobManual is skipped when the job is already in Manual, so calling this twice in a
            // row does no harm.
            if (Job != (int)JobState.Manual)
                OP.DoOperation(RtOperation.JobManual.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Manual && Tm == (int)TMState.Manual
                && Platform == (int)ChamberPlatformState.Offline && !Singleton<PMEntity>.Instance.IsAutoMode, 10000), "not back in manual");
        }

        /// <summary>
        /// JobAuto is requested only after the chamber lid reports Open, which this helper waits up
        /// to 30 s for.
        /// </summary>
        private static void ToAuto()
        {
            Assert.True(RtFixture.WaitFor(() => DeviceModel.ChamberLid.LidStatus == Core.RT.Device.Unit.LidState.Open, 30000), "the lid is not open");
            OP.DoOperation(RtOperation.JobAuto.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Auto), "the job did not reach Auto");
        }

        /// <summary>
        /// Saves the magazine type named TmRecipe, then loads it and the given PM recipe into the
        /// job, and waits until App.JobTm and App.JobPm show both names. A recipe that does not
        /// exist, such as "NoSuchRecipe", still passes this wait and only fails once a load reaches
        /// the chamber.
        /// </summary>
        private static void SelectRecipes(string pmRecipe)
        {
            OP.DoOperation(RtOperation.SaveMagazineType.ToString(), MagazineXml);
            OP.DoOperation(RtOperation.JobTmLoadRecipe.ToString(), TmRecipe);
            OP.DoOperation(RtOperation.JobPmLoadRecipe.ToString(), pmRecipe);
            Assert.True(RtFixture.WaitFor(() => (string)DATA.Poll("App.JobTm") == TmRecipe && (string)DATA.Poll("App.JobPm") == pmRecipe));
        }

        /// <summary>
        /// Callers must have called ToAuto and SelectRecipes first. Only reaching Running is waited
        /// for, up to 10 s. The transfer module's AutoRunning state and the platform's
        /// OnlineWaitLoad state are read right after, without waiting.
        /// </summary>
        private static void Run()
        {
            OP.DoOperation(RtOperation.JobRun.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Running, 10000), "the job did not reach Running");
            Assert.Equal((int)TMState.AutoRunning, Tm);
            Assert.Equal((int)ChamberPlatformState.OnlineWaitLoad, Platform);
        }

        /// <summary>
        /// In Auto, the transfer module reaches AutoIdle, PMA reports auto mode and
        /// DI_TM_Auto_Model_ is on. JobManual reverses all three, and the manual side is checked
        /// through DI_TM_Manual__Model_.
        /// </summary>
        [Fact]
        public void AutoAndManualSwitchTheTransferModuleAndTheChamber()
        {
            ToAuto();
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoIdle));
            Assert.True((bool)DATA.Poll("PMA.IsAutoMode"));
            Assert.True(DeviceModel.TransferPlatform.DI_TM_Auto_Model_.Value);

            OP.DoOperation(RtOperation.JobManual.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Manual && Tm == (int)TMState.Manual), "not back in manual");
            Assert.True(RtFixture.WaitFor(() => !(bool)DATA.Poll("PMA.IsAutoMode")));
            Assert.True(DeviceModel.TransferPlatform.DI_TM_Manual__Model_.Value);
        }

        [Fact]
        public void AutoRunTakesALoadIntoTheChamberAndRunsThePmRecipe()
        {
            ToAuto();
            SelectRecipes(PmRecipe);
            Run();
            // These values equal the widths in MagazineXml, which shows the loaded magazine type
            // reached the transfer platform's outputs once the run started.
            Assert.Equal(120f, DeviceModel.TransferPlatform.AO_Product_width.Value);
            Assert.Equal(130f, DeviceModel.TransferPlatform.AO_Box_width.Value);
            Assert.True(DeviceModel.TransferPlatform.DO_ask__feeding_.Value);

            // The feeding input stays on only until the platform takes the load into
            // OnlineProcess. The recipe start and the processed count are checked after the input
            // is off again.
            Feed(true);
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.OnlineProcess), "the load did not reach the chamber");
            Feed(false);
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsProcessMode), "the PM recipe did not start");
            // The count is compared with exactly 1 after this single load.
            Assert.True(RtFixture.WaitFor(() => (int)DATA.Poll("App.JobPmProcessedCount") == 1), "the processed count did not rise");
            // Up to 180 s for the recipe to end. The platform then returns to OnlineWaitLoad,
            // ready for a next load, with PM Idle.
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.OnlineWaitLoad, 180000), "the recipe did not end");
            Assert.True(Singleton<PMEntity>.Instance.IsIdle);

            // The count is read after the recipe ended and again after JobStop, and it must be one
            // higher. So the batch is counted by the stop, not by the end of the recipe.
            int batches = SC.GetValue<int>("System_TotalBatchCount");
            OP.DoOperation(RtOperation.JobStop.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Auto && Tm == (int)TMState.AutoIdle
                && Platform == (int)ChamberPlatformState.Offline), "the run did not stop");
            Assert.Equal(batches + 1, SC.GetValue<int>("System_TotalBatchCount"));
        }

        /// <summary>
        /// Aborting from Running ends in the same states as JobStop in the auto run test: job in
        /// Auto, transfer module in AutoIdle, platform Offline.
        /// </summary>
        [Fact]
        public void AbortEndsTheRun()
        {
            ToAuto();
            SelectRecipes(PmRecipe);
            Run();
            OP.DoOperation(RtOperation.JobAbort.ToString());
            Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Auto && Tm == (int)TMState.AutoIdle
                && Platform == (int)ChamberPlatformState.Offline), "the run was not aborted");
        }

        /// <summary>
        /// JobTmRun starts only the transfer module. It reaches AutoRunning while the job stays in
        /// Auto, and JobTmStop returns it to AutoIdle.
        /// </summary>
        [Fact]
        public void TransferModuleRunsAndStopsAlone()
        {
            ToAuto();
            SelectRecipes(PmRecipe);
            OP.DoOperation(RtOperation.JobTmRun.ToString());
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoRunning), "TM did not run");
            Assert.Equal((int)JobState.Auto, Job);
            OP.DoOperation(RtOperation.JobTmStop.ToString());
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoIdle), "TM did not stop");
        }

        /// <summary>
        /// Without a run, the platform goes online and offline alone. DO_ask__feeding_ follows it:
        /// on in OnlineWaitLoad and off in Offline.
        /// </summary>
        [Fact]
        public void ChamberPlatformGoesOnlineAndOffline()
        {
            ToAuto();
            OP.DoOperation(RtOperation.JobPmOnline.ToString());
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.OnlineWaitLoad), "the platform did not go online");
            Assert.True(DeviceModel.TransferPlatform.DO_ask__feeding_.Value);
            OP.DoOperation(RtOperation.JobPmOffline.ToString());
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.Offline), "the platform did not go offline");
            Assert.False(DeviceModel.TransferPlatform.DO_ask__feeding_.Value);
        }

        /// <summary>
        /// With a PM recipe that does not exist, the load is still taken, but the platform stops in
        /// OnlineProcessError. JobPmProcessDone, sent after the chamber reset, releases it back to
        /// OnlineWaitLoad.
        /// </summary>
        [Fact]
        public void ProcessDoneReleasesThePlatformAfterAFailedLoad()
        {
            ToAuto();
            SelectRecipes("NoSuchRecipe");
            Run();
            Feed(true);
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.OnlineProcessError), "the platform did not stop on the missing recipe");
            Feed(false);
            // the missing recipe's alarm took the chamber to Error
            ResetChamber();
            OP.DoOperation(RtOperation.JobPmProcessDone.ToString());
            Assert.True(RtFixture.WaitFor(() => Platform == (int)ChamberPlatformState.OnlineWaitLoad), "the platform was not released");
        }

        /// <summary>
        /// Tests that raise an alarm call this. Without the reset, PM would stay in Error, and
        /// ToManual in Dispose would wait its full 180 s for Idle and then fail.
        /// </summary>
        private static void ResetChamber()
        {
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsError), "the alarm did not take the chamber to Error");
            OP.DoOperation(RtOperation.MCMD_RESET.ToString());
            Assert.True(RtFixture.WaitFor(() => Singleton<PMEntity>.Instance.IsIdle), "the reset did not bring the chamber back to Idle");
        }

        /// <summary>
        /// The alarm input is forced before JobRun, so the run is requested while TM is in its
        /// error state. The job then goes back to Manual rather than to Running. The finally block
        /// lifts the force even when an assertion fails.
        /// </summary>
        [Fact]
        public void AnErrorBeforeTheRunStartsReturnsTheJobToManual()
        {
            ToAuto();
            SelectRecipes(PmRecipe);
            Singleton<DiForce>.Instance.ForceValues["DI_TM_Alarm__Model"] = true;
            try
            {
                Assert.True(RtFixture.WaitFor(() => Singleton<TMEntity>.Instance.IsErrorState), "TM did not show the error");
                OP.DoOperation(RtOperation.JobRun.ToString());
                // Casting the polled number to JobState puts the state's name into the failure
                // message.
                Assert.True(RtFixture.WaitFor(() => Job == (int)JobState.Manual, 10000), "the job did not go back to manual: " + (JobState)Job);
            }
            finally
            {
                Singleton<DiForce>.Instance.ForceValues["DI_TM_Alarm__Model"] = false;
            }
            // With the alarm input off again, TM leaves its error state on its own.
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.Manual), "TM did not leave the error");
            // the transfer module's alarm took the chamber to Error, where it stayed in auto mode
            ResetChamber();
            // Sent after the reset because the chamber stayed in auto mode. Dispose's ToManual
            // requires PM not to be in auto mode.
            OP.DoOperation(RtOperation.Manual.ToString());
        }

        /// <summary>
        /// Stopping only the transfer module during a run leaves the job Running. The operation
        /// named by the string "JobTmRecoveredRun" must bring TM back to AutoRunning within 10 s.
        /// </summary>
        [Fact]
        public void TmRecoveredRunRestartsTheTransferModuleInARun()
        {
            ToAuto();
            SelectRecipes(PmRecipe);
            Run();
            OP.DoOperation(RtOperation.JobTmStop.ToString());
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoIdle), "TM did not stop");
            Assert.Equal((int)JobState.Running, Job);
            OP.DoOperation("JobTmRecoveredRun");
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoRunning, 10000), "TM was not recovered");
        }

        /// <summary>
        /// Forcing the origin input lets servo on end in Homed. MoveOffset gets "7" and then "10",
        /// and the test expects the first, 7, to remain the speed set point while the motor moves.
        /// </summary>
        [Fact]
        public void AServoMovesAtTheSpeedItIsGiven()
        {
            var motor = DeviceModel.MotorPushBarIn;
            Singleton<DiForce>.Instance.ForceValues["DI_Sign_PB_IN_motor_with_origin_"] = true;
            try
            {
                Assert.True(DEVICE.Do("MotorPushBarIn.SetServoOn", 0, false));
                Assert.True(RtFixture.WaitFor(() => motor.State == (int)Core.RT.Device.Unit.ServoState.Homed), "the motor was not homed");
                Assert.True(DEVICE.Do("MotorPushBarIn.MoveOffset", 0, false, "7", "10"));
                Assert.True(RtFixture.WaitFor(() => motor.State == (int)Core.RT.Device.Unit.ServoState.Moving), "the motor did not move");
                // the device layer's monitor runs meanwhile
                System.Threading.Thread.Sleep(500);
                Assert.Equal(7f, motor.ServoSpeedSetPoint);
            }
            finally
            {
                // These cleanup calls run even after a failed assertion, and their results are not
                // checked, so each step is still tried. The origin input force is removed last.
                DEVICE.Do("MotorPushBarIn.Stop", 0, false);
                DEVICE.Do("MotorPushBarIn.SetServoOff", 0, false);
                Singleton<DiForce>.Instance.ForceValues["DI_Sign_PB_IN_motor_with_origin_"] = false;
            }
        }

        /// <summary>
        /// Runs in manual. The alarm input alone puts TM in ManualError, the polled
        /// TransferPlatform data shows the input, and an alarm event with source TransferModule is
        /// present. When the force is lifted, TM returns to Manual and the chamber is reset.
        /// </summary>
        [Fact]
        public void TransferModuleFollowsItsAlarmInput()
        {
            Assert.Equal((int)TMState.Manual, Tm);
            Singleton<DiForce>.Instance.ForceValues["DI_TM_Alarm__Model"] = true;
            try
            {
                Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.ManualError), "TM did not show the error");
                var data = (AITTransferPlatformData)DATA.Poll("Device.TransferModule.TransferPlatform");
                Assert.True(data.DI_TM_Alarm__Model);
                Assert.Contains(EV.GetAlarmEvent(), a => a.Source == "TransferModule");
            }
            finally
            {
                Singleton<DiForce>.Instance.ForceValues["DI_TM_Alarm__Model"] = false;
            }
            Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.Manual), "TM did not leave the error");
            // the transfer module's alarm takes the chamber to Error too
            ResetChamber();
        }

        /// <summary>
        /// socat creates two linked pseudo-terminals. Rail 1's scanner is swapped, through
        /// reflection on its private _scanner field, for one opened on the first pty, and the test
        /// writes on the second as the scanner device. The test needs a socat executable it can
        /// start.
        /// </summary>
        [Fact]
        public void ScannedBarcodeReachesTheRailAndTheHostAnswerEndsTheScan()
        {
            var ptys = new List<string>();
            var socat = new Process
            {
                StartInfo = new ProcessStartInfo("socat", "-d -d pty,raw,echo=0 pty,raw,echo=0")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                },
            };
            // With -d -d, socat reports each pty it creates on stderr. The regex takes the path
            // from each "PTY is" line, and the paths are added under a lock because the handler
            // runs on another thread.
            socat.ErrorDataReceived += (s, e) =>
            {
                var m = e.Data == null ? null : Regex.Match(e.Data, @"PTY is (\S+)");
                if (m != null && m.Success)
                    lock (ptys) ptys.Add(m.Groups[1].Value);
            };
            // Events are gathered under a lock because FireEvent may call the handler from other
            // threads.
            var events = new List<EventItem>();
            Action<EventItem> onEvent = e => { lock (events) events.Add(e); };
            Rail rail = DEVICE.GetDevice<Rail>().Single(r => r.Name == "Rail1");
            FieldInfo scannerField = typeof(Rail).GetField("_scanner", BindingFlags.NonPublic | BindingFlags.Instance);
            // The shipped scanner is kept so that the outer finally can put it back. scanner stays
            // null until the replacement exists, so the finally block terminates only a scanner
            // that was made.
            var shipped = (IoBarcodeScanner)scannerField.GetValue(rail);
            var scanner = (IoBarcodeScanner)null;
            socat.Start();
            socat.BeginErrorReadLine();
            Singleton<EventManager>.Instance.FireEvent += onEvent;
            try
            {
                Assert.True(RtFixture.WaitFor(() => { lock (ptys) return ptys.Count == 2; }), "socat gave no pty pair");
                // the scanner of rail 1 plugged into one end of the pair; the test plays the scanner on the other
                shipped.Terminate();
                scanner = new IoBarcodeScanner(0, ptys[0], 15000, 1);
                scanner.Initialize();
                scannerField.SetValue(rail, scanner);
                var device = new System.IO.Ports.SerialPort(ptys[1]);
                device.Open();
                try
                {
                    // Scanning is enabled only for this test and switched off again in the inner
                    // finally.
                    SC.SetItemValue("System_EnableScanner", true);
                    ToAuto();
                    SelectRecipes(PmRecipe);
                    OP.DoOperation(RtOperation.JobTmRun.ToString());
                    Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoRunning), "TM did not run");

                    // Written without a line ending; the scanner's Tag must still become exactly
                    // "LOT-0001".
                    device.Write("LOT-0001");
                    Assert.True(RtFixture.WaitFor(() => scanner.Tag == "LOT-0001"), "the scanner read nothing");
                    ExceptionCase.SensorRailInRight1 = true;
                    // After the read, TM must reach AutoRunning_Hosting within 10 s. The tag must
                    // then be on the rail, and CarrierReadID and RecipeRequest must have been
                    // fired with rail 0 and the lot.
                    Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoRunning_Hosting, 10000), "the scan did not finish");
                    Assert.Equal("LOT-0001", rail.MaterialTag);
                    lock (events)
                    {
                        Assert.Contains(events, e => e.EventEnum == "CarrierReadID" && e.dvid["LotId"] == "LOT-0001");
                        Assert.Contains(events, e => e.EventEnum == "RecipeRequest" && e.dvid["RailId"] == "0" && e.dvid["LotId"] == "LOT-0001");
                    }

                    // the scan waits for the host
                    System.Threading.Thread.Sleep(4000);
                    // After 4 s with no answer, TM is still in AutoRunning_Hosting and the
                    // scan-succeeded output is off.
                    Assert.Equal((int)TMState.AutoRunning_Hosting, Tm);
                    Assert.False(DeviceModel.TransferPlatform._doScanSucceeded.Value);

                    // the host answers through the factory-automation link
                    var host = new GemHost(SC.GetSCString("System_FaLocalIPAddress").Value);
                    // The link is enabled before the host connects. The RECIPE-RESPONSE command
                    // names rail 0 and PmRecipe, and it must be acknowledged with HCACK 0.
                    OP.DoOperation("FACommand", "FAEnable");
                    Assert.True(host.Connect());
                    Assert.Equal(0, FactoryAutomationTests.Hcack(host.Send(FactoryAutomationTests.RemoteCommand(41, "RECIPE-RESPONSE",
                        "RailId", "0", "RecipeId", PmRecipe, "Priority", "2", "Valid", "true"))));
                    // After the answer, TM is back in AutoRunning, the scan-succeeded output is
                    // on, HostStatus is Successful and the rail's MaterialTag is cleared to an
                    // empty string.
                    Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoRunning, 10000), "the host answer did not end the scan");
                    Assert.True(DeviceModel.TransferPlatform._doScanSucceeded.Value);
                    Assert.Equal(HostRespStatus.Successful, rail.HostStatus);
                    Assert.Equal("", rail.MaterialTag);

                    // a scan started now waits for a new read, not for the one already received
                    Assert.True(scanner.Scan());
                    scanner.Monitor();
                    scanner.Monitor();
                    Assert.Equal(ScanResult.Unknown, scanner.Result);
                }
                finally
                {
                    // This inner cleanup runs before the transfer module is stopped. The outer
                    // finally still restores the rail, unsubscribes the event handler and kills
                    // socat if stopping fails.
                    ExceptionCase.SensorRailInRight1 = false;
                    SC.SetItemValue("System_EnableScanner", false);
                    OP.DoOperation("FACommand", "FADisable");
                    device.Close();
                }
                OP.DoOperation(RtOperation.JobTmStop.ToString());
                Assert.True(RtFixture.WaitFor(() => Tm == (int)TMState.AutoIdle), "TM did not stop");
            }
            finally
            {
                Singleton<EventManager>.Instance.FireEvent -= onEvent;
                if (scanner != null)
                    scanner.Terminate();
                scannerField.SetValue(rail, shipped);
                socat.Kill();
                socat.WaitForExit(2000);
            }
        }

        /// <summary>
        /// The saved type is read back three ways: through the QueryDataService endpoint from the
        /// app config, through the MaterialTracking data, and through what MagazineSerializer
        /// deserializes.
        /// </summary>
        [Fact]
        public void MagazineTypeIsSavedAndReadBack()
        {
            OP.DoOperation(RtOperation.SaveMagazineType.ToString(), MagazineXml.Replace("auto test", "saved"));
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            var endpoint = services.Services["Torrozo.Hestia.RT.WCF.QueryDataService"].Endpoints[0];
            // The first endpoint of the service in the config is used, with an unsecured net.tcp
            // binding. The channel from CreateChannel also implements ICommunicationObject, which
            // is how it is closed.
            var query = ChannelFactory<IQueryDataService>.CreateChannel(new NetTcpBinding(SecurityMode.None), new EndpointAddress(endpoint.Address));
            string config = query.GetMagazineConfig();
            ((ICommunicationObject)query).Close();
            Assert.Contains("description=\"saved\"", config);
            Assert.Contains("name=\"" + TmRecipe + "\"", config);

            var type = (Core.Equipment.MagazineDefine.MagazineType)DATA.Poll("MaterialTracking.MagazineType");
            Assert.Equal(TmRecipe, type.Name);
            // 6 is the LoadStationInTotalLayer of MagazineXml. FM1 and the stored magazines
            // LoadRobot[0] and FM[3] must all have 6 slots.
            Assert.Equal(6, type.Slot);
            var magazine = (Core.Equipment.MagazineDefine.Magazine)DATA.Poll("MaterialTracking.MagazineFM1");
            Assert.Equal(6, magazine.SubstrateTypeArray.Length);

            // the inventory persisted, as the next start reads it back
            var saved = new MagazineSerializer().Deserializer();
            Assert.Equal(6, saved[ModuleName.LoadRobot][0].SubstrateTypeArray.Length);
            Assert.Equal(6, saved[ModuleName.FM][3].SubstrateTypeArray.Length);
        }

        /// <summary>
        /// Deleting LoadRobot index 1 removes both the polled MagazineTM2 and the stored entry.
        /// Index 1 is polled under the key TM2.
        /// </summary>
        [Fact]
        public void MagazinesAreDeletedCreatedAndEditedAndReadBack()
        {
            OP.DoOperation(RtOperation.SaveMagazineType.ToString(), MagazineXml);
            OP.DoOperation(RtOperation.DeleteMagazine.ToString(), "LoadRobot", "1");
            Assert.Null(DATA.Poll("MaterialTracking.MagazineTM2"));
            Assert.Null(new MagazineSerializer().Deserializer()[ModuleName.LoadRobot][1]);

            // After CreateMagazine, the EditMagazine arguments "2" and "true" must make slot 2
            // Normal, both in the polled magazine and in the deserialized one.
            OP.DoOperation(RtOperation.CreateMagazine.ToString(), "LoadRobot", "1");
            OP.DoOperation(RtOperation.EditMagazine.ToString(), "LoadRobot", "1", "2", "true");
            var magazine = (Core.Equipment.MagazineDefine.Magazine)DATA.Poll("MaterialTracking.MagazineTM2");
            Assert.Equal(Core.Equipment.MagazineDefine.SubstrateType.Normal, magazine.SubstrateTypeArray[2]);
            Assert.Equal(Core.Equipment.MagazineDefine.SubstrateType.Normal,
                new MagazineSerializer().Deserializer()[ModuleName.LoadRobot][1].SubstrateTypeArray[2]);

            // the FM magazines are shown under the FM keys of both chambers
            OP.DoOperation(RtOperation.DeleteMagazine.ToString(), "FM", "1");
            Assert.Null(DATA.Poll("MaterialTracking.MagazineFM2"));
            Assert.Null(DATA.Poll("MaterialTracking.MagazinePM1FM2"));
            Assert.Null(DATA.Poll("MaterialTracking.MagazinePM2FM2"));
            // Recreating FM index 1 brings MagazineFM2 back; the two chamber keys are not checked
            // again after this.
            OP.DoOperation(RtOperation.CreateMagazine.ToString(), "FM", "1");
            Assert.NotNull(DATA.Poll("MaterialTracking.MagazineFM2"));
        }

        /// <summary>
        /// A Processed susceptor persisted for PMA must come back as Processed.
        /// </summary>
        [Fact]
        public void SusceptorIsPersistedAndReadBack()
        {
            var serializer = new SusceptorSerializer();
            var carrier = new Core.Equipment.SusceptorDefine.Susceptor { Status = Core.Equipment.SusceptorDefine.SusceptorStatus.Processed };
            serializer.Persist(new Dictionary<ModuleName, Core.Equipment.SusceptorDefine.Susceptor> { { ModuleName.PMA, carrier } });
            Assert.Equal(Core.Equipment.SusceptorDefine.SusceptorStatus.Processed, serializer.Deserializer()[ModuleName.PMA].Status);

            // Persisting null for PMA leaves no PMA key at all in what is read back, rather than a
            // null entry.
            serializer.Persist(new Dictionary<ModuleName, Core.Equipment.SusceptorDefine.Susceptor> { { ModuleName.PMA, null } });
            Assert.False(serializer.Deserializer().ContainsKey(ModuleName.PMA));
        }

        /// <summary>
        /// The events are checked right after the two operations, without waiting, so both must
        /// have been fired by the time the operations return. Only the keys LotId and RecipeId are
        /// required, not their values.
        /// </summary>
        [Fact]
        public void CarrierLoadAndUnloadAreNotified()
        {
            var events = new List<EventItem>();
            Action<EventItem> onEvent = e => { lock (events) events.Add(e); };
            Singleton<EventManager>.Instance.FireEvent += onEvent;
            try
            {
                OP.DoOperation("CarrierLoad");
                OP.DoOperation("CarrierUnload");
                lock (events)
                {
                    Assert.Contains(events, e => e.EventEnum == "CarrierLoaded");
                    Assert.Contains(events, e => e.EventEnum == "CarrierUnloaded" && e.dvid.ContainsKey("LotId") && e.dvid.ContainsKey("RecipeId"));
                }
            }
            finally
            {
                Singleton<EventManager>.Instance.FireEvent -= onEvent;
            }
        }
    }
}
