/*
 * Shared pieces of the state machines: the action delegate, the built-in messages and the
 * "stay in the current state" marker.
 */
namespace Torrozo.Core.RT.Fsm
{
    /// <summary>
    /// Transition, enter or exit action; it gets the args of the message. For a transition,
    /// true moves to the next state and false stays.
    /// </summary>
    public delegate bool FsmFunc(object[] param);

    /// <summary>
    /// Built-in messages. Their values sit far above the small module message enums.
    /// </summary>
    public enum FSM_MSG
    {
        TIMER = 268435439,      // handled on every loop step: the periodic monitor of a state
        TIMER_TICK,             // handled on every loop step right after TIMER
        NONE = 268435441,       // "no message" (EnterExitTransition without a follow-up message)
        WARNING,
        ALARM,
        ERROR,
        INIT_SUCCEED,
    }

    public enum FSM_STATE
    {
        SAME = 268435455,       // next state of a transition that keeps the current state
    }
}
