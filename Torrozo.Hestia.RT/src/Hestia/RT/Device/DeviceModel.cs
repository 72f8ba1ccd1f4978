/*
 * Public static fields on one static class hold the runtime's device objects, so any code can
 * reach a valve, Mfc, sensor, cylinder, motor or host port by field name without passing
 * references around. No field is initialized here, so each holds its type's default value until
 * something assigns it. Code that runs before that setup reads defaults, not devices. Only the
 * field name tells two devices of the same type apart.
 */
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Hestia.RT.Device.Custom;

namespace Torrozo.Hestia.RT.Device
{
    public static class DeviceModel
    {
        /// <summary>
        /// The valves are numbered 1 to 4 to match MfcGas1 to MfcGas4 by suffix alone; nothing in
        /// the code links a valve to its Mfc, so the numbers must be kept aligned by hand.
        /// </summary>
        public static IoValve ValveMfc1;
        public static IoValve ValveMfc2;
        public static IoValve ValveMfc3;
        public static IoValve ValveMfc4;
        public static IoValve ValveChamberPurge;
        public static IoValve ValveDryPumpPurge;
        public static IoValve ValveChamberPump;
        public static IoValve ValveChamberVent;

        public static IoMfc MfcGas1;
        public static IoMfc MfcGas2;
        public static IoMfc MfcGas3;
        public static IoMfc MfcGas4;

        public static IoPressureMeter PressureMeterChamber;
        public static IoPump MainPump;
        public static IoRf Rf;
        public static IoPressureControl PressureControl;
        /// <summary>
        /// Two heartbeats of one type, told apart only by the Pm and Tm suffixes.
        /// </summary>
        public static IoHeartbeat HeartbeatPm;
        public static IoHeartbeat HeartbeatTm;

        /// <summary>
        /// The buzzer is typed as IoSignalLight like the three lights, while the tower as a whole
        /// is a separate IoSignalTower field further down.
        /// </summary>
        public static IoSignalLight SignalTowerRedLight;
        public static IoSignalLight SignalTowerYellowLight;
        public static IoSignalLight SignalTowerGreenLight;
        public static IoSignalLight SignalTowerBuzzer;

        public static IoSensor SensorCdaPressure;

        public static IoSensor SensorChamberDoorCloseInterlock;

        /// <summary>
        /// Rail-in sensors come in left and right pairs for each position, listed from 4 down to 1.
        /// </summary>
        public static IoSensor SensorRailInLeft4;
        public static IoSensor SensorRailInRight4;
        public static IoSensor SensorRailInLeft3;
        public static IoSensor SensorRailInRight3;
        public static IoSensor SensorRailInLeft2;
        public static IoSensor SensorRailInRight2;
        public static IoSensor SensorRailInLeft1;
        public static IoSensor SensorRailInRight1;

        public static IoSensor SensorLoadStationInMagazine4;
        public static IoSensor SensorLoadStationInMagazine3;
        public static IoSensor SensorLoadStationInMagazine2;
        public static IoSensor SensorLoadStationInMagazine1;

        /// <summary>
        /// Rail-out positions add a Stop sensor between Left and Right, so each position has three
        /// sensors instead of the rail-in pair.
        /// </summary>
        public static IoSensor SensorRailOutLeft4;
        public static IoSensor SensorRailOutStop4;
        public static IoSensor SensorRailOutRight4;
        public static IoSensor SensorRailOutLeft3;
        public static IoSensor SensorRailOutStop3;
        public static IoSensor SensorRailOutRight3;
        public static IoSensor SensorRailOutLeft2;
        public static IoSensor SensorRailOutStop2;
        public static IoSensor SensorRailOutRight2;
        public static IoSensor SensorRailOutLeft1;
        public static IoSensor SensorRailOutStop1;
        public static IoSensor SensorRailOutRight1;

        /// <summary>
        /// Out-side magazine sensors mirror the in-side ones, numbered 4 down to 1.
        /// </summary>
        public static IoSensor SensorLoadStationOutMagazine4;
        public static IoSensor SensorLoadStationOutMagazine3;
        public static IoSensor SensorLoadStationOutMagazine2;
        public static IoSensor SensorLoadStationOutMagazine1;

        public static IoEmo EmoSystem;
        public static IoReset ResetPlcSignal;
        /// <summary>
        /// Two counters share IoStatistics, one for Rf on-time and one for pump on-time.
        /// </summary>
        public static IoStatistics StatisticsRfOnTime;
        public static IoStatistics StatisticsPumpOnTime;
        public static IoSignalTower SignalTower;
        public static IoPlcDateTime PlcDateTime;
        public static IoLid ChamberLid;

        /// <summary>
        /// Cylinders cover an up-down and a left-right axis for each rail, one axis for the chamber
        /// push bar and two for the out push bar.
        /// </summary>
        public static IoCylinder RailInUpDown;
        public static IoCylinder RailInLeftRight;
        public static IoCylinder RailOutUpDown;
        public static IoCylinder RailOutLeftRight;
        public static IoCylinder PushBarChamberUpDown;
        public static IoCylinder PushBarOutUpDown;
        public static IoCylinder PushBarOutLeftRight;
        /// <summary>
        /// All four motors share the IoServoMotor001 type.
        /// </summary>
        public static IoServoMotor001 MotorPushBarIn;
        public static IoServoMotor001 MotorLoadStationIn;
        public static IoServoMotor001 MotorPushBarChamber;
        public static IoServoMotor001 MotorLoadStationOut;

        public static IoTransferPlatform TransferPlatform;

        /// <summary>
        /// PortFa is the only type here without the Io prefix.
        /// </summary>
        public static PortFa Fa;
    }
}
