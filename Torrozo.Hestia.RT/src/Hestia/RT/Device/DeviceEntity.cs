/*
 * Binds the generic device entity base to this DeviceManager type.
 */
using Torrozo.Core.RT.Device;

namespace Torrozo.Hestia.RT.Device
{
    public class DeviceEntity : DeviceEntityT<DeviceManager>
    {
        
    }
}
