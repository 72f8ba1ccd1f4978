/*
 * Simulator contract: Read by type string, Write a PLC_OUTPUT_DATA buffer.
 */
using Torrozo.Hestia.RT.PLC;

namespace Torrozo.Hestia.RT.Simulator
{
    public interface ISimulatorManager
    {
        object Read(string type);
        bool Write(string type, PLC_OUTPUT_DATA buffer);
    }
}
