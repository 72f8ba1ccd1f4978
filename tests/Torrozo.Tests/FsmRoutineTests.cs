/*
 * The state machine accepting and refusing messages, and a sequence routine running its steps
 * through a wait, a loop, a timeout and a failure.
 */
using System;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Routine;
using Xunit;

namespace Torrozo.Tests
{
    public class FsmRoutineTests
    {
        private enum S { Idle, Busy, Error }
        private enum M { Start, Done, Fail }

        /// <summary>
        /// The constructor builds a state machine that starts in Idle with a 10 ms timer and
        /// registers its transitions.
        /// </summary>
        private class Machine : Entity
        {
            public int Ticks;

            public Machine()
            {
                fsm = new StateMachine<Machine>("test", (int)S.Idle, 10);
                // Start moves Idle to Busy only when its single parameter is "go"; a guard that
                // returns false leaves the state unchanged.
                Transition(S.Idle, M.Start, p => p.Length == 1 && (string)p[0] == "go", S.Busy);
                // While the machine is Busy, each timer message runs this guard, which counts a
                // tick; the third tick allows the move back to Idle, so Ticks ends at 3.
                Transition(S.Busy, FSM_MSG.TIMER, p => ++Ticks >= 3, S.Idle);
                // A null guard lets Fail move any state to Error.
                AnyStateTransition(M.Fail, null, S.Error);
            }

            public int State { get { return fsm.State; } }

            /// <summary>
            /// Asks whether a transition for msg exists from the current state, without posting it.
            /// </summary>
            public bool Accepts(M msg) { return fsm.FindTransition(fsm.State, (int)msg); }
        }

        [Fact]
        public void MachineMovesOnAcceptedMessagesAndMonitorsOnTheTimer()
        {
            var m = new Machine();
            Assert.True(m.Initialize());
            try
            {
                Assert.False(m.Accepts(M.Done));
                m.PostMsg(M.Start, "no");
                // Waiting the full 300 ms shows that the wrong parameter never starts Busy.
                Assert.False(IoInterlockTests.WaitFor(() => m.State == (int)S.Busy, 300));
                m.PostMsg(M.Start, "go");
                // Busy lasts three ticks of 10 ms; its monitor counts them
                Assert.True(IoInterlockTests.WaitFor(() => m.State == (int)S.Busy || m.Ticks > 0));
                Assert.True(IoInterlockTests.WaitFor(() => m.State == (int)S.Idle), "the timer monitor did not end Busy");
                Assert.Equal(3, m.Ticks);
                m.PostMsg(M.Fail);
                Assert.True(IoInterlockTests.WaitFor(() => m.State == (int)S.Error));
            }
            finally
            {
                m.Terminate();
            }
        }

        private class Steps : SeqenecRoutine
        {
            public bool Ready;
            public int Body;

            /// <summary>
            /// Each call runs the step calls from the top; Run turns a step's result into a break
            /// or a failure exception, which the catches map to Running or Failed.
            /// </summary>
            public RoutineResult Monitor(double waitMs, bool failCheck)
            {
                try
                {
                    // Loop 1 with count 2 and EndLoop 3 wrap body step 2, so Body reaches 2 as the
                    // test asserts.
                    Run(Loop(1, () => true, 2));
                    Run(Execute(2, () => { Body++; return true; }));
                    Run(EndLoop(3, () => true));
                    // The wait condition gives null when failCheck is set and otherwise gives
                    // Ready, with waitMs as the wait limit.
                    Run(ExecuteAndWait(4, () => true, () => failCheck ? (bool?)null : Ready, waitMs));
                    return RoutineResult.Done;
                }
                catch (RoutineBreakException)
                {
                    return RoutineResult.Running;
                }
                catch (RoutineFaildException)
                {
                    return RoutineResult.Failed;
                }
            }

            /// <summary>
            /// When Item1 is false the step lets the pass go on; otherwise Running becomes a break,
            /// and any other result becomes a failure.
            /// </summary>
            private static void Run(Tuple<bool, RoutineResult> step)
            {
                if (!step.Item1)
                    return;
                if (step.Item2 == RoutineResult.Running)
                    throw new RoutineBreakException();
                throw new RoutineFaildException();
            }
        }

        [Fact]
        public void RoutineLoopsWaitsAndEndsWithDoneTimeoutOrFailure()
        {
            var r = new Steps();
            r.Reset();
            Assert.Equal(RoutineResult.Running, r.Monitor(1000, false));
            Assert.Equal(RoutineResult.Running, r.Monitor(1000, false));
            Assert.Equal(2, r.Body);
            r.Ready = true;
            Assert.Equal(RoutineResult.Completed, r.Monitor(1000, false));

            r.Reset();
            r.Ready = false;
            // With a 50 ms limit, the first call starts the wait and the second still runs, so the
            // 100 ms sleep takes the wait past its limit.
            r.Monitor(50, false);
            Assert.Equal(RoutineResult.Running, r.Monitor(50, false));
            System.Threading.Thread.Sleep(100);
            Assert.Equal(RoutineResult.Failed, r.Monitor(50, false));

            r.Reset();
            r.Monitor(1000, true);
            Assert.Equal(RoutineResult.Faild, r.Monitor(1000, true));
        }
    }
}
