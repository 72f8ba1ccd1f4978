/*
 * Drives the FM job unit through a repeating load, process and unload cycle on a state machine
 * built in the constructor. An AutoRun message moves it from Idle to Start. Each timer tick then
 * advances Start to Loading, Loading to Processing and Processing back to Start, and every step is
 * gated by the matching JobPmRoutine check. A Stop message returns it to Idle from any state. The
 * module, state name and machine live in fields inherited from JobUnitBase, which the constructor
 * fills in before it registers the transitions.
 */
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Routine;
using Torrozo.Hestia.Common;

namespace Torrozo.Hestia.RT.JobCenter
{
    class JobPm : JobUnitBase
    {
        private JobPmRoutine _routine;

        public JobPm()
        {
            _module = ModuleName.FM;
            _stateName = Hestia.Common.StateData.PMStageState;
            _routine = new JobPmRoutine();
            _fsm = new StateMachine<JobPm>("JobPmFSM", (int)JobUnitState.Idle, 200);

            // Each handler below returns true only when its routine call reports
            // RoutineResult.Success, and false for any other result.
            Transition(JobUnitState.Idle, JobUnitMsg.AutoRun, FsmAutoRun, JobUnitState.Start);
            Transition(JobUnitState.Start, FSM_MSG.TIMER_TICK, FsmMonitorLoading, JobUnitState.Loading);
            Transition(JobUnitState.Loading, FSM_MSG.TIMER_TICK, FsmMonitorProcessing, JobUnitState.Processing);
            Transition(JobUnitState.Processing, FSM_MSG.TIMER_TICK, FsmMonitorUnloading, JobUnitState.Start);
            
            // Stop is accepted in every state, and its handler does no work and always returns
            // true.
            AnyStateTransition(JobUnitMsg.Stop, FsmDoUnitStop, JobUnitState.Idle);
        }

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

        private bool FsmMonitorProcessing(object[] param)
        {
            RoutineResult rlt = _routine.MonitorProcessing();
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
