/*
 * States, messages and modes of the IO device units.
 */
namespace Torrozo.Core.RT.Device.Unit
{
    public enum CylinderState
    {
        Unknown,
        Up,
        Down,
        Left,
        Right,
        Error,
    }

    public enum RfMode
    {
        ContinuousWaveMode = 1,
        PulsingMode = 2,
    }

    /// <summary>
    /// The match unit's process preset; presets are given by their numbers.
    /// </summary>
    public enum RfMatchModeProcess
    {
    }

    public enum ServoState
    {
        ServoOff,
        NotHomed,
        Homing,
        Homed,
        Moving,
        Reseting,
        Error,
    }

    public enum ServoMsg
    {
        ServoOn,
        ServoOff,
        TrigServoOn,
        TrigServoOff,
        Home,
        TrigHomed,
        TrigNotHomed,
        MoveTo,
        MoveOffset,
        Stop,
        TrigAtPosition,
        Reset,
        TrigRecovered,
        Error,
        TrigError,
    }
}
