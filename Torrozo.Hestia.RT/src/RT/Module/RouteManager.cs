/*
 * Runs the system-level state machine. On entering INIT it starts an InitRoutine, polls it on each
 * timer tick, and moves to IDLE when the routine succeeds or to ERROR when it fails. A RESET from
 * any state posts reset messages to the DeviceEntity and PMEntity singletons, then returns to IDLE
 * after a fixed wait. Init must run before the INIT entry handler because fStartInit uses the
 * routine Init creates; Term terminates the routine and drops it. Check only gates Auto, which it
 * accepts only in IDLE.
 */
using System.Collections.Generic;
using System.Threading;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Routine.RT;

namespace Torrozo.RT.Module
{
    /// <summary>
    /// Also exposes Status, the display text for the current state, and Check, which callers use
    /// before posting a message.
    /// </summary>
    public class RouteManager : Core.RT.Fsm.Entity, IEntity
    {
        public enum STATE
        {
            INIT,   //初始化系统
            IDLE,
            ERROR,
            Reset,
        }

        public enum MSG
        {
            Auto,
            AutoStop,
            RESET,
            ABORT,
            ERROR,
        }

        private InitRoutine initRoutine = null;
        private RD_TRIG plcSync = new RD_TRIG();

        private Queue<IRoutine> steps = null;

        public RouteManager()
        {
            Name = "系统";
            fsm = new StateMachine<RouteManager>(Name, 0, 50);
            // fStartInit is registered against INIT, and the TIMER transition's outcome depends on
            // fInit, so initialization is a start step followed by repeated polling.
            EnterExitTransition(STATE.INIT, fStartInit, FSM_MSG.ALARM);
            Transition(STATE.INIT, FSM_MSG.TIMER, fInit, STATE.IDLE);
            Transition(STATE.INIT, MSG.ERROR, fError, STATE.ERROR);

            // RESET is accepted in every state; fStartReset posts the reset messages once, and
            // each later timer tick in Reset asks fReset whether to move on to IDLE.
            AnyStateTransition(MSG.RESET, fStartReset, STATE.Reset);
            Transition(STATE.Reset, FSM_MSG.TIMER, fReset, STATE.IDLE);

            // Both this module's own MSG.ERROR and the framework's FSM_MSG.ERROR lead to ERROR
            // from any state; fError accepts them unconditionally.
            AnyStateTransition(MSG.ERROR, fError, STATE.ERROR);
            AnyStateTransition(FSM_MSG.ERROR, fError, STATE.ERROR);

            steps = new Queue<IRoutine>();

            Running = true;
        }

        public string Name { get; set; }
        public bool IsAutoMode { get; private set; }

        public string Status
        {
            get { return State2String(fsm.State); }
        }

        /// <summary>
        /// Returns true for every message except Auto when the machine is not IDLE. In that case it
        /// returns false, and reason carries the current state's display text.
        /// </summary>
        public bool Check(int msg, out string reason, object[] objs)
        {
            bool pass = true;
            reason = "";
            switch (msg)
            {
                case (int)MSG.Auto:
                {
                    if (fsm.State != (int)STATE.IDLE)
                    {
                        reason = $"{Name}正在处理{State2String(fsm.State)}，不能执行{Msg2String(msg)}";
                        return false;
                    }
                }
                    break ;
            }

            return pass;
        }

        private string Msg2String(int msg)
        {
            string s = "";
            switch (msg)
            {
                case (int)MSG.RESET:
                    s = "复位";
                    break ;
                case (int)MSG.ABORT:
                    s = "终止";
                    break;
            }

            return s;
        }

        /// <summary>
        /// INIT and Reset share the same display text, and an unlisted state yields an empty
        /// string.
        /// </summary>
        private string State2String(int state)
        {
            string s = "";
            switch (state)
            {
                case (int)STATE.INIT:
                case (int)STATE.Reset:
                    s = "初始化";
                    break;
                case (int)STATE.IDLE:
                    s = "就绪";
                    break;
                case (int)STATE.ERROR:
                    s = "错误";
                    break;
            }

            return s;
        }

        protected override bool Init()
        {
            initRoutine = new InitRoutine("System", "初始化");
            initRoutine.Initalize();
            return true;
        }

        protected override void Term()
        {
            if (initRoutine != null)
            {
                initRoutine.Terminate();
                initRoutine = null;
            }
        }

        /// <summary>
        /// Clears Running and starts the routine with the entry arguments. It returns false when
        /// Start already reports Succeed or Error, and true while the routine is still in progress.
        /// </summary>
        private bool fStartInit(params object[] objs)
        {
            Running = false;
            var rst = initRoutine.Start(objs);
            if (rst == RoutineResult.Succeed)
            {
                return false;
            }
            else if (rst == RoutineResult.Error)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called on each TIMER tick while in INIT. It returns true only on Succeed, which also
        /// sets Running again. On Error it posts MSG.ERROR so the INIT-to-ERROR transition handles
        /// the failure; that result and any in-progress result both return false, so the machine
        /// keeps waiting.
        /// </summary>
        private bool fInit(params object[] objs)
        {
            var rst = initRoutine.Monitor();
            if (rst == RoutineResult.Succeed)
            {
                Running = true;
                return true;
            }
            else if (rst == RoutineResult.Error)
            {
                PostMsg(MSG.ERROR);
                return false;
            }

            return false;
        }

        private bool fError(params object[] objs)
        {
            return true;
        }

        /// <summary>
        /// Only posts the reset requests and does not wait for them; whether Reset is finished is
        /// decided purely by fReset's elapsed-time check.
        /// </summary>
        private bool fStartReset(params object[] objs)
        {
            Singleton<DeviceEntity>.Instance.PostMsg(DeviceEntity.MSG.RESET);
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.Reset);

            return true;
        }

        /// <summary>
        /// Returns true only once fsm.ElapsedTime exceeds 500 while the state is still Reset. For
        /// example, ticks at 200 and 450 return false, and a tick at 550 returns true, allowing the
        /// move to IDLE.
        /// </summary>
        private bool fReset(params object[] objs)
        {
            if (fsm.ElapsedTime > 500)
            {
                if (fsm.State == (int)STATE.Reset)
                    return true;
                return false;
            }
            return false;
        }
    }
}
