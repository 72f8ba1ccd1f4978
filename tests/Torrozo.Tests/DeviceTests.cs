/*
 * Device drivers driven through DEVICE operations and observed on their IO points: dry pump,
 * RF generator, cylinder, servo motor and booster pump. Also the DEVICE rules for unknown and
 * failing operations.
 */
using System;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;
using Xunit;

namespace Torrozo.Tests
{
    /// <summary>
    /// The "Core" collection puts these tests on the shared CoreFixture and runs them one after
    /// another against the same IO points and DEVICE registry, so the alarm and feedback inputs
    /// raised here are lowered again in finally blocks.
    /// </summary>
    [Collection("Core")]
    public class DeviceTests
    {
        /// <summary>
        /// The constructor takes the fixture only so that xUnit builds it before the tests run; the
        /// body is empty because the tests reach the shared IO through static accessors.
        /// </summary>
        public DeviceTests(CoreFixture core)
        {
        }

        /// <summary>
        /// Finds an analog output by its point name in the IOGroupManager singleton, so a test can
        /// read back the value a DEVICE operation wrote.
        /// </summary>
        private static AOAccessor Ao(string name)
        {
            return Singleton<IOGroupManager>.Instance.GetIO<AOAccessor>(name);
        }

        [Fact]
        public void DryPumpSwitchesItsStartOutputUnlessInError()
        {
            // the pump type and second pump inputs are optional
            var pump = new IoPump("PM", CoreFixture.Node("id=\"Pump\" diAlarm=\"PumpAlarm\" diRunning=\"PumpRunning\" doStartStop=\"PumpStart\""));
            Assert.True(pump.Initialize());
            // An operation is named as the device id, a dot and the operation; the trailing string
            // is its parameter, and Do returns whether the operation succeeded.
            Assert.True(DEVICE.Do("Pump.SetOnOff", 0, false, "true"));
            Assert.True(IO.DO["PumpStart"].Value);
            // Raising the running input makes the polled data item Device.PM.Pump, named from the
            // module and the device id, report the pump as on.
            IO.DI["PumpRunning"].Value = true;
            Assert.True(((AITPumpData)DATA.Poll("Device.PM.Pump")).IsOn);

            // With the alarm input high the switch-off is refused, so the start output keeps the
            // value from the earlier on command.
            IO.DI["PumpAlarm"].Value = true;
            try
            {
                Assert.False(DEVICE.Do("Pump.SetOnOff", 0, false, "false"));
                Assert.True(IO.DO["PumpStart"].Value);
            }
            finally
            {
                // Lowering the alarm in finally keeps it from reaching later tests on the same
                // fixture.
                IO.DI["PumpAlarm"].Value = false;
            }

            // a water flow out of its band for the alarm time raises the logic alarm and its output
            var cooled = new IoPump("PM", CoreFixture.Node("id=\"CooledPump\" diLogicWaterFlowAlarm=\"PumpWaterAlarm\" doWaterFlowAlarm=\"PumpWaterAlarmOut\" "
                + "scEnableWaterFlow=\"PressureControlConfig_PumpEnableWaterFlow\" scWaterFlowMinValue=\"PressureControlConfig_PumpWaterFlowMinValue\" "
                + "scWaterFlowMaxValue=\"PressureControlConfig_PumpWaterFlowMaxValue\" scWaterFlowOutOfToleranceAlarmTime=\"PressureControlConfig_PumpWaterFlowOutOfToleranceAlarmTime\""));
            // One Monitor pass is expected to raise both the logic alarm and its output, using the
            // flow configuration items named in the node.
            cooled.Monitor();
            Assert.True(cooled.WaterFlowAlarm);
            Assert.True(IO.DO["PumpWaterAlarmOut"].Value);
        }

        [Fact]
        public void RfPowerFollowsOperationsOnlyWithItsInterlock()
        {
            // Node builds the device's XML element from these attributes; the sc attributes name
            // the configuration items that hold the power range and the match positions.
            var rf = new IoRf("PM", CoreFixture.Node("id=\"Rf\" diInterlock=\"RfIntlk\" doOnOff=\"RfOn\" aoPower=\"RfPower\" scPowerRange=\"RfConfig_PowerRange\" "
                + "aoMatchPositionC2=\"RfC2\" scMatchPositionC1=\"System_MatchPositionC1\" scMatchPositionC2=\"System_MatchPositionC2\""));
            Assert.True(rf.Initialize());
            // The interlock input must be high before the power-on command can succeed.
            IO.DI["RfIntlk"].Value = true;
            Assert.True(DEVICE.Do("Rf.SetPowerOnOff", 0, false, "true"));
            Assert.True(IO.DO["RfOn"].Value);
            // Worked case: 1200 is requested, and the output holds 1000, the upper bound of the
            // configured range.
            Assert.True(DEVICE.Do("Rf.SetPower", 0, false, "1200"));
            Assert.Equal(1000f, Ao("RfPower").Value);   // clamped to RfConfig_PowerRange
            // Likewise, 90 is requested for C2 and 80 is written.
            Assert.True(DEVICE.Do("Rf.SetMatchPositionC2", 0, false, "90"));
            Assert.Equal(80f, Ao("RfC2").Value);   // clamped to the C2 range

            // without its interlock the RF still goes off, as its alarms and the operator switch it, but not on
            IO.DI["RfIntlk"].Value = false;
            string reason;
            // Calling SetPowerOnOff directly also returns the reason, which the assertion prints
            // as its message if the call fails.
            Assert.True(rf.SetPowerOnOff(false, out reason), reason);
            Assert.False(IO.DO["RfOn"].Value);
            Assert.True(DEVICE.Do("Rf.SetPowerOnOff", 0, false, "false"));
            // Switching on is refused while the interlock is low, and the output stays off.
            Assert.False(DEVICE.Do("Rf.SetPowerOnOff", 0, false, "true"));
            Assert.False(IO.DO["RfOn"].Value);
        }

        [Fact]
        public void CylinderMovesUpAndDropsItsOutputsOnArrival()
        {
            var cyl = new IoCylinder("PM", CoreFixture.Node("module=\"PM\" id=\"Cyl\" diUp=\"CylUp\" diDown=\"CylDown\" doUp=\"CylUpOut\" doDown=\"CylDownOut\""));
            Assert.True(cyl.Initialize());
            // The cylinder starts down with its down output driven, so MoveUp has to switch one
            // output over to the other.
            IO.DI["CylDown"].Value = true;
            IO.DO["CylDownOut"].Value = true;
            // MoveUp takes no parameter; it raises the up output and drops the down output in the
            // same call.
            Assert.True(DEVICE.Do("Cyl.MoveUp", 0, false));
            Assert.True(IO.DO["CylUpOut"].Value);
            Assert.False(IO.DO["CylDownOut"].Value);

            // While the up sensor is still off, Monitor keeps the up output on.
            cyl.Monitor();
            Assert.True(IO.DO["CylUpOut"].Value);
            IO.DI["CylDown"].Value = false;
            IO.DI["CylUp"].Value = true;
            // Once the down sensor clears and the up sensor reports, Monitor drops the up output,
            // and the feedback reads Up.
            cyl.Monitor();
            Assert.False(IO.DO["CylUpOut"].Value);
            Assert.Equal(CylinderState.Up, cyl.Feedback);
        }

        [Fact]
        public void ServoTurnsOnThroughItsStateMachineAndMovesToASlot()
        {
            var servo = new IoServoMotor001("PM", CoreFixture.Node("module=\"PM\" id=\"Servo\" diServoOnFeedback=\"ServoOnFb\" diAlarm=\"ServoAlarm\" "
                + "diWithOrigin=\"ServoWithOrigin\" doServoOn=\"ServoOn\" doToSlot=\"ServoToSlot\" aoToSlotNumber=\"ServoSlot\" "
                + "scServoOnTimeout=\"TransferConfig_MotorPushBarInServoOnTimeout\" scAcceleration=\"TransferConfig_MotorPushBarInAcceleration\" "
                + "scDeceleration=\"TransferConfig_MotorPushBarInDeceleration\" scStartFrequency=\"TransferConfig_MotorPushBarInStartFrequency\" "
                + "scDefaultServoSpeed=\"TransferConfig_MotorPushBarInDefaultServoSpeed\" scDefaultManualSpeed=\"TransferConfig_MotorPushBarInDefaultManualSpeed\""));
            // Terminate in finally stops the servo driver even when an assertion fails, and the
            // feedback input is reset for later tests.
            Assert.True(servo.Initialize());
            try
            {
                Assert.Equal((int)ServoState.ServoOff, servo.State);
                // The servo state machine moves asynchronously, so the output and the state are
                // polled with WaitFor instead of being checked at once.
                Assert.True(DEVICE.Do("Servo.SetServoOn", 0, false));
                Assert.True(IoInterlockTests.WaitFor(() => IO.DO["ServoOn"].Value));
                IO.DI["ServoOnFb"].Value = true;
                // The drive feedback moves the state from ServoOff to NotHomed.
                Assert.True(IoInterlockTests.WaitFor(() => servo.State == (int)ServoState.NotHomed));

                // MoveTo writes slot 3 to the slot analog output and raises the to-slot output
                // while the state is still NotHomed.
                Assert.True(DEVICE.Do("Servo.MoveTo", 0, false, "3"));
                Assert.Equal(3f, Ao("ServoSlot").Value);
                Assert.True(IO.DO["ServoToSlot"].Value);
            }
            finally
            {
                servo.Terminate();
                IO.DI["ServoOnFb"].Value = false;
            }
        }

        [Fact]
        public void BoosterSetsEnableAndPressureUpToItsMaximum()
        {
            var boost = new IoBoostPump("PM", CoreFixture.Node("id=\"Boost\" diBoosterInvAlarm=\"BoostAlarm\" aoBoosterEnable=\"BoostEnable\" "
                + "aoBoosterSetPoint=\"BoostSetPoint\" scPressureSetPointMaxValue=\"System_BoostPumpPressureSetPointMaxValue\""));
            Assert.True(boost.Initialize());
            // Enable takes 0 or 1, and 2 is refused.
            Assert.True(DEVICE.Do("Boost.SetEnable", 0, false, "1"));
            Assert.Equal(1f, Ao("BoostEnable").Value);
            Assert.False(DEVICE.Do("Boost.SetEnable", 0, false, "2"));
            // 400 is accepted and 600 is refused, so the configured maximum lies between them; the
            // refused request leaves the set point at 400.
            Assert.True(DEVICE.Do("Boost.SetPressure", 0, false, "400"));
            Assert.False(DEVICE.Do("Boost.SetPressure", 0, false, "600"));
            Assert.Equal(400f, Ao("BoostSetPoint").Value);

            // With the inverter alarm high, changing the enable is refused, and the output keeps
            // 1.
            IO.DI["BoostAlarm"].Value = true;
            try
            {
                Assert.False(DEVICE.Do("Boost.SetEnable", 0, false, "0"));
                Assert.Equal(1f, Ao("BoostEnable").Value);
            }
            finally
            {
                IO.DI["BoostAlarm"].Value = false;
            }
        }

        [Fact]
        public void DoFailsForUnknownFailingAndThrowingOperations()
        {
            // CanDo tells whether an operation name is registered; Do on an unregistered name
            // returns false instead of throwing.
            Assert.False(DEVICE.CanDo("Nobody.Nothing"));
            Assert.False(DEVICE.Do("Nobody.Nothing", 0, false));
            // A handler reports failure by returning false with a reason, and Do passes that on as
            // false.
            DEVICE.Register("Test.Refuse", (out string reason, int time, object[] param) => { reason = "no"; return false; });
            DEVICE.Register("Test.Throw", (out string reason, int time, object[] param) => { throw new InvalidOperationException(); });
            Assert.False(DEVICE.Do("Test.Refuse", 0, true));
            // An exception thrown by a handler ends up as a false result from Do, not as an
            // exception in the test.
            Assert.False(DEVICE.Do("Test.Throw", 0, false));
        }
    }
}
