/*
 * The state machine. Messages are queued by PostMsg from any thread; each loop step handles the
 * queued messages in order and then the periodic TIMER and TIMER_TICK messages. A transition
 * registered for the current state wins over an any-state transition for the same message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.Fsm
{
    /// <summary>
    /// T is the owning class; it only tags the machine.
    /// </summary>
    public class StateMachine<T> : IStateMachine
    {
        /// <summary>
        /// A shared empty array for TIMER, TIMER_TICK and the first enter, so those actions get no
        /// arguments rather than null.
        /// </summary>
        private static readonly object[] NoArgs = new object[0];
        /// <summary>
        /// This is keyed by (state, message); registering the same pair again replaces the earlier
        /// entry. The dictionaries here are read by the loop thread without a lock, so register
        /// everything before Loop runs.
        /// </summary>
        private readonly Dictionary<(int, int), (FsmFunc func, int next)> _transitions = new Dictionary<(int, int), (FsmFunc, int)>();
        private readonly Dictionary<int, (FsmFunc func, int next)> _anyState = new Dictionary<int, (FsmFunc, int)>();
        private readonly Dictionary<int, (FsmFunc enter, int msg, FsmFunc exit)> _enterExit = new Dictionary<int, (FsmFunc, int, FsmFunc)>();
        private readonly Dictionary<int, string> _stateNames = new Dictionary<int, string>();
        private readonly Dictionary<int, string> _msgNames = new Dictionary<int, string>();
        /// <summary>
        /// This is concurrent because PostMsg can be called from any thread, while only the loop
        /// thread dequeues.
        /// </summary>
        private readonly ConcurrentQueue<(int msg, object[] args)> _queue = new ConcurrentQueue<(int, object[])>();
        /// <summary>
        /// Stop sets this to wake the interval wait at once.
        /// </summary>
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private readonly int _interval;
        private volatile bool _running;
        private volatile int _state;
        /// <summary>
        /// ElapsedTime uses int subtraction of TickCount, which stays correct across the TickCount
        /// wrap while a state lasts less than about 24.9 days.
        /// </summary>
        private int _enterTick;
        /// <summary>
        /// The initial state's enter action runs on the first Step, not in the constructor.
        /// </summary>
        private bool _entered;

        public StateMachine(string name, int initialState, int intervalMs)
        {
            Name = name;
            _state = initialState;
            _interval = intervalMs;
            _enterTick = Environment.TickCount;
        }

        public string Name { get; }

        public int State => _state;

        public int ElapsedTime => Environment.TickCount - _enterTick;

        public void Transition(int state, int msg, FsmFunc func, int next)
        {
            _transitions[(state, msg)] = (func, next);
        }

        public void AnyStateTransition(int msg, FsmFunc func, int next)
        {
            _anyState[msg] = (func, next);
        }

        public void EnterExitTransition(int state, FsmFunc enter, int msg, FsmFunc exit)
        {
            _enterExit[state] = (enter, msg, exit);
        }

        /// <summary>
        /// Args are kept as given; a call with no args queues an empty array.
        /// </summary>
        public void PostMsg(int msg, params object[] args)
        {
            _queue.Enqueue((msg, args));
        }

        /// <summary>
        /// True only means a transition is registered; its action may still refuse it.
        /// </summary>
        public bool FindTransition(int state, int msg)
        {
            return _transitions.ContainsKey((state, msg)) || _anyState.ContainsKey(msg);
        }

        public void MapState(int state, string name)
        {
            _stateNames[state] = name;
        }

        public void MapMessage(int msg, string name)
        {
            _msgNames[msg] = name;
        }

        public void Start()
        {
            _stopEvent.Reset();
            _running = true;
        }

        public void Stop()
        {
            _running = false;
            _stopEvent.Set();
        }

        public void Loop()
        {
            // Without Start, Loop runs a single Step, and exceptions reach the caller.
            if (!_running)
            {
                Step();
                return;
            }
            while (_running)
            {
                try
                {
                    Step();
                }
                catch (Exception ex)
                {
                    // A throwing action is logged and the loop keeps running.
                    LOG.Write(ex);
                }
                // The interval is counted from the end of a step, so the period is the step time
                // plus the interval.
                _stopEvent.WaitOne(_interval);
            }
        }

        private void Step()
        {
            if (!_entered)
            {
                // the first step enters the initial state
                _entered = true;
                Enter(NoArgs);
            }
            // Messages posted while handling, such as an enter's follow-up message, join this same
            // queue and are handled in this step.
            while (_queue.TryDequeue(out var item))
                Handle(item.msg, item.args);
            // TIMER and TIMER_TICK are handled every step, even when nothing was queued.
            Handle((int)FSM_MSG.TIMER, NoArgs);
            Handle((int)FSM_MSG.TIMER_TICK, NoArgs);
        }

        private void Handle(int msg, object[] args)
        {
            // A transition for the current state is looked up first; only if there is none is the
            // any-state one used. An unmatched message is dropped silently.
            if (!_transitions.TryGetValue((_state, msg), out var tr) && !_anyState.TryGetValue(msg, out tr))
                return;
            // A null action always allows the transition.
            if (tr.func != null && !tr.func(args))
                return;
            // SAME, or a next state equal to the current one, runs no exit or enter action, and
            // ElapsedTime keeps counting.
            if (tr.next == (int)FSM_STATE.SAME || tr.next == _state)
                return;

            // The exit action gets the triggering message's args; its result is ignored.
            if (_enterExit.TryGetValue(_state, out var old) && old.exit != null)
                old.exit(args);
            LOG.Write(string.Format("{0}: {1} -> {2} ({3})", Name, StateName(_state), StateName(tr.next), MsgName(msg)));
            _state = tr.next;
            Enter(args);
        }

        private void Enter(object[] args)
        {
            _enterTick = Environment.TickCount;
            // The follow-up message is posted, with no args, only if the enter action is null or
            // returns true and the message is not NONE. For example, an enter returning false
            // leaves the machine in the new state without it.
            if (_enterExit.TryGetValue(_state, out var ee) && (ee.enter == null || ee.enter(args)) && ee.msg != (int)FSM_MSG.NONE)
                PostMsg(ee.msg);
        }

        private string StateName(int state)
        {
            return _stateNames.TryGetValue(state, out var s) ? s : state.ToString();
        }

        private string MsgName(int msg)
        {
            // The lookup order is: a mapped name, then the FSM_MSG name, then the number. So
            // unmapped 268435439 prints as TIMER.
            return _msgNames.TryGetValue(msg, out var s) ? s : Enum.IsDefined(typeof(FSM_MSG), msg) ? ((FSM_MSG)msg).ToString() : msg.ToString();
        }
    }
}
