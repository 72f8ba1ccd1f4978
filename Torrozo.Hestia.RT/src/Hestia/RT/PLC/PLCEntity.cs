/*
 * Two PLC entities share the same buffer and I/O data types; one uses the FINS group device and
 * the dummy uses a simulator device.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.PLC;
using Torrozo.Hestia.RT.Simulator;

namespace Torrozo.Hestia.RT.PLC
{
    public class PLCEntity : PLCEntityT<GroupFinsDataDevice, CPLCBuffer, PLC_INPUT_DATA, PLC_OUTPUT_DATA>
    {
        public PLCEntity()
        {
        }
    }
    public class PLCDummyEntity : PLCEntityT<SimulatorFinsDataDevice, CPLCBuffer, PLC_INPUT_DATA, PLC_OUTPUT_DATA>
    {
        public PLCDummyEntity()
        {
        }
    }
}
