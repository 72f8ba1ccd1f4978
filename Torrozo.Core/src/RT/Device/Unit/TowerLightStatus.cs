/*
 * How a lamp of the signal tower is shown.
 */
namespace Torrozo.Core.RT.Device.Unit
{
    public enum TowerLightStatus
    {
        Off,
        On,
        Blinking,
    }
}
