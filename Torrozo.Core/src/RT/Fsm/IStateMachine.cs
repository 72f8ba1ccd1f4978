/*
 * A message-driven state machine that works on int states and messages.
 */
namespace Torrozo.Core.RT.Fsm
{
    public interface IStateMachine
    {
        string Name { get; }

        int State { get; }

        /// <summary>
        /// Milliseconds since the current state was entered.
        /// </summary>
        int ElapsedTime { get; }

        void Transition(int state, int msg, FsmFunc func, int next);

        void AnyStateTransition(int msg, FsmFunc func, int next);

        /// <summary>
        /// Actions run when the state is entered and left; msg (unless FSM_MSG.NONE) is posted after a successful enter.
        /// </summary>
        void EnterExitTransition(int state, FsmFunc enter, int msg, FsmFunc exit);

        void PostMsg(int msg, params object[] args);

        bool FindTransition(int state, int msg);

        void MapState(int state, string name);

        void MapMessage(int msg, string name);

        void Start();

        void Stop();

        /// <summary>
        /// After Start: runs steps every interval until Stop (thread body). Otherwise: runs one step.
        /// </summary>
        void Loop();
    }
}
