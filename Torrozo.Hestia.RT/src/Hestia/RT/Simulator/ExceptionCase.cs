/*
 * Fault switches of simulator mode. SimHestia turns each one into its DI on every cycle.
 */
namespace Torrozo.Hestia.RT.Simulator
{
    public static class ExceptionCase
    {
        public static bool ExPumpOverloadAlarmed;
        public static bool ExTransferEmoPushed;

        // push bar sticking sensors
        public static bool SensorStickIn;
        public static bool SensorStickChamber;
        public static bool SensorStickOut;

        // rail in: entrance (left) and stop (right) sensors
        public static bool SensorRailInLeft1;
        public static bool SensorRailInLeft2;
        public static bool SensorRailInLeft3;
        public static bool SensorRailInLeft4;
        public static bool SensorRailInRight1;
        public static bool SensorRailInRight2;
        public static bool SensorRailInRight3;
        public static bool SensorRailInRight4;

        // rail out: entrance (left), stop and exit (right) sensors
        public static bool SensorRailOutLeft1;
        public static bool SensorRailOutLeft2;
        public static bool SensorRailOutLeft3;
        public static bool SensorRailOutLeft4;
        public static bool SensorRailOutStop1;
        public static bool SensorRailOutStop2;
        public static bool SensorRailOutStop3;
        public static bool SensorRailOutStop4;
        public static bool SensorRailOutRight1;
        public static bool SensorRailOutRight2;
        public static bool SensorRailOutRight3;
        public static bool SensorRailOutRight4;

        // magazine sensors of the load stations
        public static bool SensorLoadStationInMagazine1;
        public static bool SensorLoadStationInMagazine2;
        public static bool SensorLoadStationInMagazine3;
        public static bool SensorLoadStationInMagazine4;
        public static bool SensorLoadStationOutMagazine1;
        public static bool SensorLoadStationOutMagazine2;
        public static bool SensorLoadStationOutMagazine3;
        public static bool SensorLoadStationOutMagazine4;
    }
}
