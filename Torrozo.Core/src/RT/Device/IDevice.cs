/*
 * What every device offers to the device manager.
 */
namespace Torrozo.Core.RT.Device
{
    public interface IDevice
    {
        bool Initialize();
        void Monitor();
        void Terminate();
        void Reset();
    }
}
