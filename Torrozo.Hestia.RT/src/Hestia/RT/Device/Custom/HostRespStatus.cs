/*
 * Three-state result enum, with Unknown first as the default value.
 */
namespace Torrozo.Hestia.RT.Device.Custom
{
    public enum HostRespStatus
    {
        Unknown,
        Failed,
        Successful
    }
}
