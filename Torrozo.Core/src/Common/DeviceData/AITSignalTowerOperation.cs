/*
 * Names of the signal tower operations, used with ToString() to build the "<device>.<name>"
 * operation key.
 */
namespace Torrozo.Core.Common.DeviceData
{
    public enum AITSignalTowerOperation
    {
        CloseAllLight,
    }
}
