/*
 * Names of the RF operations. The name is used with ToString() to build the "<device>.<name>"
 * operation key or the operation argument sent to the RT.
 */
namespace Torrozo.Core.Common.DeviceData
{
    public enum AITRfOperation
    {
        SetPowerOnOff,
        SetMode,
        SetContinuousPower,
        SetPulsingPower,
        SetPulsingFrequency,
        SetPulsingDuty,
        SetPower,
        SetMatchPositionC1,
        SetMatchPositionC2,
        SetMatchPosition,
        SetMatchMode,
        SetMatchProcessMode,
        DeviceControl,
        Power,
        C1,
        C2,
        MatchMode,
    }
}
