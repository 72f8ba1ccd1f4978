/*
 * Common contract of the device snapshot classes: a snapshot can take its values from another
 * snapshot.
 */
namespace Torrozo.Core.Common.DeviceData
{
    public interface IDeviceData
    {
        void Update(IDeviceData data);
    }
}
