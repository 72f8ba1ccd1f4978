/*
 * Runs a chamber cycle purge. It first confirms that RF is off and pumping is on, then closes
 * every valve. Next it runs a loop of pump-down, settle, purge-gas vent and settle, and ends by
 * pumping down once more. Start loads the cycle count, times and target pressure from
 * ProcessConfig into fields that Monitor feeds to the base step helpers, so Start must come before
 * Monitor. Each step is keyed by its RoutineStep value cast to int. Monitor returns Idle when a
 * step throws RoutineBreakException, Faild on RoutineFaildException, and Completed once End
 * passes.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Log;


using Torrozo.Hestia.RT.Device;
using System.Runtime.Remoting.Contexts;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Common.Util;
using Torrozo.Core.Util;
using Torrozo.Core.RT.Event;

namespace Torrozo.Hestia.RT.Routine.PM
{
    public class CyclePurgeRoutine : CommonRoutine
    {
        private enum RoutineStep
        {
            CheckRfOff,
            CheckPumping,
            CloseAllValves,
            Loop,
            Pump,
            ClosePumpValve,
            PumpDelay,
            Vent,
            CloseVentValve,
            VentDelay,
            EndLoop,
            PumpDefault,
            End
        }
        /// <summary>
        /// The values below are read in Start. Each is a double in config and is cast to int, which
        /// truncates toward zero, so a cycle count of 2.9 becomes 2.
        /// </summary>
        private int _purgeCycleCount;
        private int _purgeVentTime;
        private int _purgePumpPressure;
        private int _purgePumpTimeLimit;
        private int _purgeVentStableTime;
        private int _purgePumpStableTime;

        public CyclePurgeRoutine(Torrozo.Hestia.Common.ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Resources.CyclePurgeRoutine_CyclePurgeRoutine_CyclePurge;
            this.EnablePopupDialog = true;
        }

        public bool Initialize()
        {
            this.InitCommon();
            return true;
        }

        public void Terminate()
        {
           
        }

        public RoutineResult Start(params object[] objs)
        {
            base.Reset();
            UpdateSCValue();
            _purgeCycleCount = (int)SC.GetValue<double>("ProcessConfig_PurgeCycleCount");
            _purgeVentTime = (int)SC.GetValue<double>("ProcessConfig_PurgeVentTime");
            _purgePumpPressure = (int)SC.GetValue<double>("ProcessConfig_PurgePumpPressure");
            _purgePumpTimeLimit = (int)SC.GetValue<double>("ProcessConfig_PurgePumpTimeLimit");
            _purgeVentStableTime = (int)SC.GetValue<double>("ProcessConfig_PurgeVentStableTime");
            _purgePumpStableTime = (int)SC.GetValue<double>("ProcessConfig_PurgePumpStableTime");
            return Torrozo.Core.RT.Routine.RoutineResult.Idle;
        }

        public RoutineResult Monitor()
        {
            try
            {
                CheckRfOff((int)RoutineStep.CheckRfOff, Resources.StopPumpRoutine_Monitor_CheckIfTheRfIsOn);
                CheckPumpingOn((int)RoutineStep.CheckPumping, Resources.CyclePurgeRoutine_Monitor_CheckIfThePumpValveOpen);

                CloseAllValve((int)RoutineStep.CloseAllValves, Resources.PumpDownRoutine_Monitor_CloseAllTheValves, 10, Notify, Stop);
                // Loop is given _purgeCycleCount and EndLoop closes the block, so the six steps
                // between them form one purge cycle.
                Loop((int)RoutineStep.Loop, Resources.CyclePurgeRoutine_Monitor_StartCyclePurge, _purgeCycleCount, Notify, Stop);
                // The pump step targets _purgePumpPressure, labelled mTorr in its text, with
                // _purgePumpTimeLimit as its limit. The pump valve is closed afterwards, so the
                // stable-time delay runs with the chamber isolated.
                CyclePump((int)RoutineStep.Pump, $"Pump to {_purgePumpPressure} mTorr", _purgePumpPressure, _purgePumpTimeLimit, Notify, Stop);
                CloseValve((int)RoutineStep.ClosePumpValve, $"Pump valve", DeviceModel.ValveChamberPump, 5, Notify, Stop);
                Delay((int)RoutineStep.PumpDelay, $"Pump delay {_purgePumpStableTime} seconds", _purgePumpStableTime, Notify, Stop);

                // After the vent, the purge valve is closed before the settle delay, so each cycle
                // ends with both the pump valve and the purge valve shut.
                CycleVent((int)RoutineStep.Vent, $"Purge {_purgeVentTime} senconds", _purgeVentTime, Notify, Stop);
                CloseValve((int)RoutineStep.CloseVentValve, $"Purge valve", DeviceModel.ValveChamberPurge, 5, Notify, Stop);
                Delay((int)RoutineStep.VentDelay, $"Purge delay {_purgeVentStableTime} seconds", _purgeVentStableTime, Notify, Stop);
                EndLoop((int)RoutineStep.EndLoop, Notify, Stop);

                // After the last cycle the chamber is pumped again, using the same pressure and
                // time limit as the loop.
                CyclePump((int)RoutineStep.PumpDefault, Resources.CyclePurgeRoutine_Monitor_KeepInPumpingStatus, _purgePumpPressure, _purgePumpTimeLimit, Notify, Stop);
                End((int)RoutineStep.End, Resources.CyclePurgeRoutine_Monitor_CyclePurgeFinished, Notify, Stop);
            }
            catch (RoutineBreakException)
            {
                return RoutineResult.Idle;
            }
            catch (RoutineFaildException)
            {
                return RoutineResult.Faild;
            }
            return RoutineResult.Completed;
        }
    }
}
