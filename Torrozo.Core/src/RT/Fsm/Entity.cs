/*
 * Base of the modules that run a state machine on their own thread. The derived class builds fsm
 * in its constructor, sets Running when it is ready and declares its own Check for IEntity.
 */
using System;
using System.Threading;

namespace Torrozo.Core.RT.Fsm
{
    public class Entity
    {
        protected IStateMachine fsm;

        public bool Running { get; protected set; }

        /// <summary>
        /// Runs Init, then starts the fsm thread.
        /// </summary>
        public bool Initialize()
        {
            if (!Init())
                return false;
            fsm.Start();
            new Thread(fsm.Loop) { Name = fsm.Name, IsBackground = true }.Start();
            return true;
        }

        public void Terminate()
        {
            fsm.Stop();
            Term();
        }

        protected virtual bool Init()
        {
            return true;
        }

        protected virtual void Term()
        {
        }

        protected void Transition<T, V>(T state, V msg, FsmFunc func, T next)
        {
            fsm.Transition(Convert.ToInt32(state), Convert.ToInt32(msg), func, Convert.ToInt32(next));
        }

        protected void AnyStateTransition<T, V>(V msg, FsmFunc func, T next)
        {
            fsm.AnyStateTransition(Convert.ToInt32(msg), func, Convert.ToInt32(next));
        }

        protected void EnterExitTransition<T, V>(T state, FsmFunc enter, V msg, FsmFunc exit = null)
        {
            fsm.EnterExitTransition(Convert.ToInt32(state), enter, Convert.ToInt32(msg), exit);
        }

        public void PostMsg<T>(T msg, params object[] args) where T : struct
        {
            fsm.PostMsg(Convert.ToInt32(msg), args);
        }
    }
}
