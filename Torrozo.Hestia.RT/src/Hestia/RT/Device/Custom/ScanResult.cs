/*
 * Three-state scan outcome; Unknown is zero, so it is the default.
 */
namespace Torrozo.Hestia.RT.Device.Custom
{
    public enum ScanResult
    {
        Unknown,
        Failed,
        Successful
    }
}
