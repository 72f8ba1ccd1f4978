/*
 * The memory of one simulated PLC, addressed by IO name: the inputs (DI/AI) the simulator sets and
 * the outputs (DO/AO) the RT last wrote. Each name sits in the slot IOGroupManager maps it to, so
 * Input and Write line up with the group's IO arrays; names of other groups are ignored. It builds
 * the Hestia PLC structs, so like FinsDataDevice it lives in this project.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.IOCore;
using Torrozo.Hestia.RT.PLC;

namespace Torrozo.Core.RT.Simulator
{
    public class SimulatorBuffer
    {
        private readonly byte[] _di = new byte[IOGroupManager.DioBlockLength];
        private readonly byte[] _do = new byte[IOGroupManager.DioBlockLength];
        private readonly float[] _ai = new float[IOGroupManager.AioBlockLength];
        private readonly float[] _ao = new float[IOGroupManager.AioBlockLength];

        // name -> (definition index, slot, name)
        private readonly Dictionary<string, Tuple<int, int, string>> _diMap = new Dictionary<string, Tuple<int, int, string>>();
        private readonly Dictionary<string, Tuple<int, int, string>> _doMap = new Dictionary<string, Tuple<int, int, string>>();
        private readonly Dictionary<string, Tuple<int, int, string>> _aiMap = new Dictionary<string, Tuple<int, int, string>>();
        private readonly Dictionary<string, Tuple<int, int, string>> _aoMap = new Dictionary<string, Tuple<int, int, string>>();

        /// <summary>
        /// The lists come from IOGroupManager.GetIONameList; points without a valid slot are left out.
        /// </summary>
        public void Initialize(List<Tuple<int, int, string>> ai, List<Tuple<int, int, string>> ao, List<Tuple<int, int, string>> di, List<Tuple<int, int, string>> dout)
        {
            Map(_aiMap, ai, _ai.Length);
            Map(_aoMap, ao, _ao.Length);
            Map(_diMap, di, _di.Length);
            Map(_doMap, dout, _do.Length);
        }

        /// <summary>
        /// A copy of the simulated inputs as PLC_INPUT_DATA.
        /// </summary>
        public object Input
        {
            get
            {
                return new PLC_INPUT_DATA()
                {
                    DI = (byte[])_di.Clone(),
                    AI = (float[])_ai.Clone(),
                };
            }
        }

        /// <summary>
        /// Takes over the outputs the RT wrote.
        /// </summary>
        public bool Write(PLC_OUTPUT_DATA output)
        {
            Array.Copy(output.DO, _do, Math.Min(output.DO.Length, _do.Length));
            Array.Copy(output.AO, _ao, Math.Min(output.AO.Length, _ao.Length));
            return true;
        }

        public void SetDI(string name, byte value)
        {
            if (_diMap.TryGetValue(name, out var io))
                _di[io.Item2] = value;
        }

        public void SetDI(string name, bool value)
        {
            SetDI(name, value ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Copies the value of a DO to a DI (feedback of an output).
        /// </summary>
        public void SetDI(string diName, string doName)
        {
            SetDI(diName, GetDO(doName));
        }

        public void SetAI(string name, float value)
        {
            if (_aiMap.TryGetValue(name, out var io))
                _ai[io.Item2] = value;
        }

        public byte GetDI(string name)
        {
            return _diMap.TryGetValue(name, out var io) ? _di[io.Item2] : (byte)0;
        }

        public byte GetDO(string name)
        {
            return _doMap.TryGetValue(name, out var io) ? _do[io.Item2] : (byte)0;
        }

        public float GetAI(string name)
        {
            return _aiMap.TryGetValue(name, out var io) ? _ai[io.Item2] : 0.0f;
        }

        public float GetAO(string name)
        {
            return _aoMap.TryGetValue(name, out var io) ? _ao[io.Item2] : 0.0f;
        }

        /// <summary>
        /// The AI point of this name, or null when this PLC does not have it.
        /// </summary>
        public Tuple<int, int, string> FindAI(string name)
        {
            return _aiMap.TryGetValue(name, out var io) ? io : null;
        }

        private static void Map(Dictionary<string, Tuple<int, int, string>> map, List<Tuple<int, int, string>> list, int length)
        {
            // a later point with the same name replaces the earlier one, as in IOGroupManager
            foreach (var io in list)
            {
                if (io.Item2 >= 0 && io.Item2 < length)
                    map[io.Item3] = io;
            }
        }
    }
}
