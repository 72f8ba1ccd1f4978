/*
 * The PLC entity. Initialize opens the data device; then every fsm cycle exchanges each data type
 * of the device (a group such as "local" or "remote") with the IO arrays of the group of the same
 * name: the input struct is read into the buffer, IOGroupManager.Update copies its DI/AI into the
 * group's arrays and the group's DO/AO into the buffer's output, and the output is written back.
 * A type whose connection was lost is reopened on the next cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.PLC
{
    public class PLCEntityT<TDevice, TBuffer, TIn, TOut> : Entity
        where TDevice : IDataDevice, new()
        where TBuffer : IDataBuffer<TIn, TOut>, new()
        where TIn : struct
        where TOut : struct
    {
        private enum State
        {
            Running,
        }

        private readonly TDevice _device = new TDevice();
        private readonly Dictionary<string, TBuffer> _buffers = new Dictionary<string, TBuffer>();

        // GetTypes, Read<T>(type) and Write<T>(type, data) belong to the group devices only
        // (GroupFinsDataDevice, SimulatorFinsDataDevice), not to IDataDevice, so they are bound by name.
        private readonly Func<List<string>> _getTypes;
        private readonly Func<string, object> _read;
        private readonly Func<string, TOut, bool> _write;

        public PLCEntityT()
        {
            Type type = typeof(TDevice);
            _getTypes = (Func<List<string>>)Delegate.CreateDelegate(typeof(Func<List<string>>), _device,
                type.GetMethod("GetTypes", Type.EmptyTypes));
            _read = (Func<string, object>)Delegate.CreateDelegate(typeof(Func<string, object>), _device,
                GenericMethod(type, "Read", 1).MakeGenericMethod(typeof(TIn)));
            _write = (Func<string, TOut, bool>)Delegate.CreateDelegate(typeof(Func<string, TOut, bool>), _device,
                GenericMethod(type, "Write", 2).MakeGenericMethod(typeof(TOut)));

            foreach (string group in _getTypes())
                _buffers[group] = new TBuffer();

            fsm = new StateMachine<PLCEntityT<TDevice, TBuffer, TIn, TOut>>(GetType().Name, (int)State.Running, 50);
            AnyStateTransition(FSM_MSG.TIMER, OnTimer, FSM_STATE.SAME);
        }

        protected override bool Init()
        {
            if (!_device.Open())
                return false;
            Running = true;
            return true;
        }

        protected override void Term()
        {
            _device.Close();
            Running = false;
        }

        private bool OnTimer(object[] param)
        {
            foreach (var kvp in _buffers)
            {
                if (!_device.IsOpen(kvp.Key) && !_device.Open(kvp.Key))
                    continue;

                // null: the read failed and the device closed the connection
                object input = _read(kvp.Key);
                if (input == null)
                    continue;

                kvp.Value.Input = (TIn)input;
                Singleton<IOGroupManager>.Instance.Update(kvp.Key, kvp.Value);
                _write(kvp.Key, kvp.Value.Output);
            }
            return true;
        }

        private static MethodInfo GenericMethod(Type type, string name, int paramCount)
        {
            return type.GetMethods().Single(m => m.Name == name && m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount);
        }
    }
}
