/*
 * The PLC data device of simulator mode. In place of the two FINS PLCs of GroupFinsDataDevice it
 * exchanges the "local" and "remote" data with SimHestia, which it starts when first opened.
 */
using System.Collections.Generic;
using Torrozo.Core.RT.PLC;
using Torrozo.Hestia.RT.PLC;

namespace Torrozo.Hestia.RT.Simulator
{
    public class SimulatorFinsDataDevice : IDataDevice
    {
        private readonly List<string> _types = new List<string>() { "local", "remote" };
        private ISimulatorManager _simulator;
        private bool _opened;

        public SimulatorFinsDataDevice()
        {
        }

        public bool Open()
        {
            if (_simulator == null)
                _simulator = new SimHestia();
            _opened = true;
            return true;
        }

        public void Close()
        {
            _opened = false;
        }

        public bool IsOpen(string type)
        {
            return _opened;
        }

        public bool Open(string type)
        {
            return Open();
        }

        public List<string> GetTypes()
        {
            return _types;
        }

        public object Read<T>(string type)
        {
            return _simulator.Read(type);
        }

        public bool Write<T>(string type, T buffer)
        {
            return _simulator.Write(type, (PLC_OUTPUT_DATA)(object)buffer);
        }
    }
}
