/*
 * Runs the LoadRobot job unit as a two-state cycle on a state machine set up in the constructor.
 * AutoRun leaves Idle for Start once JobTmRoutine.MonitorStart reports Success. Timer ticks then
 * alternate between Start and Processing: the loading check moves Start to Processing, and the
 * unloading check moves Processing back to Start. Stop returns the unit to Idle from any state.
 */
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Routine;
using Torrozo.Hestia.Common;

namespace Torrozo.Hestia.RT.JobCenter
{
    class JobTm : JobUnitBase
    {
        private JobTmRoutine _routine;

        public JobTm()
        {
            _module = ModuleName.LoadRobot;
            _stateName = Hestia.Common.StateData.TMStageState;
            _routine = new JobTmRoutine();
            _fsm = new StateMachine<JobTm>("JobTmFSM", (int)JobUnitState.Idle, 200);

            Transition(JobUnitState.Idle, JobUnitMsg.AutoRun, FsmAutoRun, JobUnitState.Start);
   
            // Unlike JobPm, the loading check leads straight to Processing with no Loading state,
            // so a full pass takes two ticks instead of three.
            Transition(JobUnitState.Start, FSM_MSG.TIMER_TICK, FsmMonitorLoading, JobUnitState.Processing);
            Transition(JobUnitState.Processing, FSM_MSG.TIMER_TICK, FsmMonitorUnloading, JobUnitState.Start);
          
            AnyStateTransition(JobUnitMsg.Stop, FsmDoUnitStop, JobUnitState.Idle);
        }

        /// <summary>
        /// Does no cleanup and always returns true, so Stop always lands in Idle.
        /// </summary>
        private bool FsmDoUnitStop(object[] param)
        {
            return true;
        }

        private bool FsmMonitorUnloading(object[] param)
        {
            RoutineResult rlt = _routine.MonitorUnloading();
            if (rlt == RoutineResult.Success) return true;

            return false;
        }

        private bool FsmMonitorLoading(object[] param)
        {
            RoutineResult rlt = _routine.MonitorLoading();
            if (rlt == RoutineResult.Success) return true;

            return false;
        }


        //Fsm函数
        private bool FsmAutoRun(object[] objs)
        {
            RoutineResult rlt = _routine.MonitorStart();
            if (rlt == RoutineResult.Success) return true;

            return false;
        }

    }
}
