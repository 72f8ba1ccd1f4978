/*
 * Gives job units a thin enum-typed wrapper over an IStateMachine: each helper converts enum
 * states and messages to ints before passing them to _fsm. A subclass must set _fsm, _module and
 * _stateName before calling Initialize. Initialize starts a 100 periodic job that runs one
 * state-machine loop per tick and publishes the current state under the System module. Terminate
 * stops the machine before the job.
 */
using System;
using System.Diagnostics;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.Util;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Log;
using Torrozo.Hestia.Common;

namespace Torrozo.Hestia.RT.JobCenter
{
    internal class JobUnitBase
    {
        protected IStateMachine _fsm;

        protected void Transition<T, V>(T state, V msg, FsmFunc func, T next)
        {
            // Debug.Assert runs only in debug builds. In a release build a non-enum type is still
            // passed to Convert.ToInt32 and fails only if that conversion does.
            Debug.Assert(typeof(T).IsEnum && typeof(V).IsEnum);

            int stateInt = Convert.ToInt32(state);
            int nextInt = Convert.ToInt32(next);
            int msgInt = Convert.ToInt32(msg);

            _fsm.Transition(stateInt, msgInt, func, nextInt);
        }

        protected void AnyStateTransition(int msg, FsmFunc func, int next)
        {
            _fsm.AnyStateTransition(msg, func, next);
        }

        protected void AnyStateTransition(JobUnitMsg msg, FsmFunc func, int next)
        {
            _fsm.AnyStateTransition((int) msg, func, next);
        }

        protected void AnyStateTransition<T,V>(V msg, FsmFunc func, T next)
        {
            Debug.Assert(typeof(T).IsEnum && typeof(V).IsEnum);

            int nextInt = Convert.ToInt32(next);
            int msgInt = Convert.ToInt32(msg);

            AnyStateTransition(msgInt, func, nextInt);
        }

        protected void EnterExitTransition<T,V>(T state, FsmFunc enter, V? msg, FsmFunc exit) where V : struct
        {
            Debug.Assert(typeof(T).IsEnum && (!msg.HasValue || typeof(V).IsEnum));

            int stateInt = Convert.ToInt32(state);
            // A null message maps to FSM_MSG.NONE, so an enter/exit pair can be registered without
            // a message.
            int msgInt = !msg.HasValue ? (int)FSM_MSG.NONE : Convert.ToInt32(msg);

            EnterExitTransition(stateInt, enter, msgInt, exit);
        }

        protected void EnterExitTransition(int state, FsmFunc enter, int msg, FsmFunc exit)
        {
            _fsm.EnterExitTransition(state, enter, msg, exit);
        }

        public void PostMsg<T>(T msg, params object[] args) where T : struct
        {
            Debug.Assert(typeof (T).IsEnum);

            int msgInt =  Convert.ToInt32(msg);
            PostMsg(msgInt, args);
        }

        public void PostMsg(int msg, params object[] args)
        {
            _fsm.PostMsg(msg, args);
        }

        private PeriodicJob _job;

        protected ModuleName _module;

        protected StateData _stateName;

        public bool Initialize()
        {
            _job = new PeriodicJob(100, OnTimer, string.Format("{0} Thread", _module), true, true);
            // The published value is read from _fsm each time the lambda is invoked, so it tracks
            // later transitions.
            DATA.Subscribe(ModuleName.System.ToString(), _stateName.ToString(), () => _fsm.State);
            return true;
        }

        public bool OnTimer()
        {
            try
            {
                // Exceptions from one loop are logged and true is still returned, so a failing
                // step never propagates to the periodic job.
                _fsm.Loop();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            return true;
        }

        public void Terminate()
        {
            _fsm.Stop();
            _job.Stop();
        }

        public JobUnitState UnitState
        {
            // Casts the raw int state to JobUnitState, so subclass state numbers must line up with
            // that enum.
            get { return (JobUnitState) _fsm.State; }
        }
    }
}
