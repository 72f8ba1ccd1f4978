/*
 * The entity of the device layer: it loads and initializes the device manager, runs the Monitor
 * of every device on each timer step and resets the devices on RESET or ResetAll.
 */
using Torrozo.Core.RT.Fsm;

namespace Torrozo.Core.RT.Device
{
    public class DeviceEntityT<T> : Entity, IEntity where T : DeviceManagerBase, new()
    {
        public enum MSG
        {
            RESET,
            ResetAll,
        }

        private enum STATE
        {
            Idle,
        }

        private readonly T _manager = new T();

        /// <summary>
        /// The entity created last (there is one per program).
        /// </summary>
        public static DeviceEntityT<T> Instance { get; private set; }

        public DeviceEntityT()
        {
            fsm = new StateMachine<DeviceEntityT<T>>("Device", (int)STATE.Idle, 50);
            Transition(STATE.Idle, FSM_MSG.TIMER, fMonitor, STATE.Idle);
            Transition(STATE.Idle, MSG.RESET, fReset, STATE.Idle);
            Transition(STATE.Idle, MSG.ResetAll, fReset, STATE.Idle);
            Instance = this;
        }

        public bool Check(int msg, out string reason, params object[] args)
        {
            if (fsm.FindTransition(fsm.State, msg))
            {
                reason = string.Empty;
                return true;
            }
            reason = string.Format("Device layer cannot handle message {0}", msg);
            return false;
        }

        protected override bool Init()
        {
            if (!_manager.Load() || !_manager.Initialize())
                return false;
            Running = true;
            return true;
        }

        protected override void Term()
        {
            _manager.Terminate();
        }

        private bool fMonitor(object[] param)
        {
            _manager.Monitor();
            return true;
        }

        private bool fReset(object[] param)
        {
            _manager.Reset();
            return true;
        }
    }
}
