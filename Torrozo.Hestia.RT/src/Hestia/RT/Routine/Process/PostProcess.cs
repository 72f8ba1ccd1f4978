/*
 * Runs the chamber's post-process sequence after a recipe. Start parses the recipe text and caches
 * purge and vent settings from system config. Monitor is then called repeatedly and walks an
 * ordered list of steps: RF off, gas stopped, valves closed, an optional cycle purge, a vent, the
 * lid opened when interlocks allow, and End. Monitor turns a RoutineBreakException from a step
 * into Running and a RoutineFaildException into Fail, and it returns Completed only once every
 * step has passed. Each step reports progress and errors through the Notify and Stop callbacks.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Core.RT.Event;
using Torrozo.RT.Module;

namespace Torrozo.Hestia.RT.Routine.Process
{
    public class PostProcess : CommonRoutine
    {
        public string RecipeName { get; private set; }
        public string RecipeContex { get; private set; }
        /// <summary>
        /// Recipe header that Recipe.Parse fills in Start. It stays null until then, and while it
        /// is null PurgeActive treats purging as on.
        /// </summary>
        private RecipeHead head;
        /// <summary>
        /// Start reads these purge and vent timings as doubles from config and truncates them to
        /// int, so 2.9 becomes 2.
        /// </summary>
        private int _purgeCycleCount;
        private int _purgeVentTime;
        private int _purgePumpPressure;
        private int _purgePumpTimeLimit;
        private int _purgeVentStableTime;
        private int _purgePumpStableTime;
        private int _ventTime;
        private int _ventDelayTime;
        /// <summary>
        /// Kept as a double, unlike the fields above, so a fractional close delay such as 0.5
        /// reaches Delay unchanged.
        /// </summary>
        private double _pumpValveCloseDelayTime;

        enum RoutineStep
        {
            DelayForTest,
            RFPowerOff,
            StopGasFlow,
            CloseAllValves,
            ClosePumpValve,
            DelayWaitValve,
            Loop,
            Pump,
            PumpDelay,
            Vent,
            VentDelay,
            EndLoop,
            ClosePurgeValve,
            VentEndToPrecision,
            OpenLid,
            VentEndCloseVentValve,
            End

        }

        /// <summary>
        /// True unless the recipe header holds a non-empty PurgeActive value. That value goes
        /// through Convert.ToBoolean, so "False" in any case disables purging. Any text other than
        /// true or false throws FormatException, which Monitor's catch clauses do not handle.
        /// </summary>
        private bool PurgeActive
        {
            get
            {
                if (head != null)
                {
                    if (!string.IsNullOrEmpty(head.PurgeActive))
                    {
                        return Convert.ToBoolean(head.PurgeActive);
                    }
                }
                return true;
            }
        }

        public PostProcess(ModuleName moduleName, string routineName)
        {
            ModuleName = moduleName;
            RoutineName = routineName;
            RoutineDisplay = Resources.PostProcess_PostProcess_PostProcess;
        }

        public bool Initialize()
        {
            InitCommon();
            return true;
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Expects objs[0] to be the recipe name and objs[1] the recipe text. A missing or
        /// non-string argument ends up in the catch and returns Fail, and so does a recipe that
        /// fails to parse.
        /// </summary>
        public RoutineResult Start(params object[] objs)
        {
            try
            {
                Reset();
                
                UpdateSCValue();
                RecipeName = (string)objs[0];
                RecipeContex = (string)objs[1];


                List<RecipeStep> steps;
                if (!Recipe.Parse(RecipeContex, out head, out steps))
                {
                    return RoutineResult.Fail;
                }

                // These settings are cached here, so changes made while the routine runs are not
                // used until the next Start.
                _purgeCycleCount = (int)SC.GetValue<double>("ProcessConfig_PurgeCycleCount");
                _purgePumpPressure = (int)SC.GetValue<double>("ProcessConfig_PurgePumpPressure");
                _purgeVentTime = (int)SC.GetValue<double>("ProcessConfig_PurgeVentTime");
                _purgePumpTimeLimit = (int)SC.GetValue<double>("ProcessConfig_PurgePumpTimeLimit");
                _purgeVentStableTime = (int)SC.GetValue<double>("ProcessConfig_PurgeVentStableTime");
                _purgePumpStableTime = (int)SC.GetValue<double>("ProcessConfig_PurgePumpStableTime");
                
                _ventTime = (int)SC.GetSC<double>("System_VentTime").Value;
                _ventDelayTime = (int)SC.GetSC<double>("System_VentDelayTime").Value;
                _pumpValveCloseDelayTime =  SC.GetSC<double>("ProcessConfig_PumpValveCloseDelayTime").Value;
                
            }
            catch (Exception e)
            {
                LOG.Write(e, "Postprocess Start has exception");
                return RoutineResult.Fail;
            }
            return RoutineResult.Running;
        }

        /// <summary>
        /// Runs the steps in order. A step that has not yet passed ends the pass with Running, a
        /// failed step gives Fail, and only a pass that gets past End returns Completed.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                // In ATM cycle mode the whole RF, gas, valve, purge and vent sequence is skipped.
                // Only the configured delay runs before the lid and End steps.
                if ( SC.GetValue<bool>("System_IsAtmCycleMode") ) {
                    Delay((int)RoutineStep.DelayForTest, Resources.PostProcess_Monitor_ATMCycleDelay, SC.GetValue<double>("System_AtmCycleChamberDelayTime"), Notify, Stop);
                } else {
                    RFPowerOff((int)RoutineStep.RFPowerOff, Resources.PostProcess_Monitor_RFPowerOff, Notify, Stop);
                    StopAllGasFlow((int)RoutineStep.StopGasFlow, Resources.PostProcess_Monitor_StopAllTheGasFlow, 10, Notify, Stop);
                    CloseAllValve((int)RoutineStep.CloseAllValves, Resources.PumpDownRoutine_Monitor_CloseAllTheValves, 10, Notify, Stop);

                    // With purging on, Loop gets _purgeCycleCount as its count and EndLoop closes
                    // the cycle. Each cycle pumps to _purgePumpPressure within
                    // _purgePumpTimeLimit, closes the pump valve, waits, purges for
                    // _purgeVentTime, closes the purge valve and waits again.
                    if (PurgeActive)
                    {
                        Loop((int)RoutineStep.Loop, Resources.CyclePurgeRoutine_Monitor_StartCyclePurge, _purgeCycleCount, Notify, Stop);
                        CyclePump((int)RoutineStep.Pump, string.Format(Resources.PostProcess_Monitor_PumpTo0MTorr, _purgePumpPressure), _purgePumpPressure, _purgePumpTimeLimit, Notify, Stop);
                        CloseValve((int)RoutineStep.ClosePumpValve, string.Format(Resources.PostProcess_Monitor_PumpValve), DeviceModel.ValveChamberPump, 5, Notify, Stop);
                        Delay((int)RoutineStep.PumpDelay, string.Format(Resources.Monitor_PumpDelay0Seconds, _purgePumpStableTime), (double)_purgePumpStableTime, Notify, Stop);
                        CycleVent((int)RoutineStep.Vent, string.Format(Resources.PostProcess_Monitor_Purge0Senconds, _purgeVentTime), (double)_purgeVentTime, Notify, Stop);
                        CloseValve((int)RoutineStep.ClosePurgeValve, string.Format(Resources.PostProcess_Monitor_PurgeValve), DeviceModel.ValveChamberPurge, 5, Notify, Stop);
                        Delay((int)RoutineStep.VentDelay, string.Format(Resources.PostProcess_Monitor_PurgeDelay0Seconds, _purgeVentStableTime), (double)_purgeVentStableTime, Notify, Stop);
                        EndLoop((int)RoutineStep.EndLoop, Notify, Stop);
                    }
                    else
                    {
                        // With purging off, only the pump valve is closed, followed by the
                        // configured delay. This reuses the ClosePumpValve step id that the purge
                        // branch also uses, but only one branch runs.
                        ClosePumpValve((int)(RoutineStep.ClosePumpValve), Resources.StopPumpRoutine_Monitor_ClosePumpValve, valveOpenCloseTimeout, Notify, Stop);
                        Delay((int)RoutineStep.DelayWaitValve, string.Format(Resources.PostProcess_Monitor_Delay0SecondsForClosePumpValve, _pumpValveCloseDelayTime), _pumpValveCloseDelayTime, Notify, Stop);
                    }

                    // Both branches end the same way: a vent for _ventTime, then the vent valve is
                    // closed.
                    VentToPrecision((int)RoutineStep.VentEndToPrecision, string.Format(Resources.VentRountine_Monitor_Vent0Seconds, _ventTime), _ventTime, Notify, Stop);
                    CloseValve((int)RoutineStep.VentEndCloseVentValve, Resources.VentRountine_Monitor_VentValve, DeviceModel.ValveChamberVent, valveOpenCloseTimeout, Notify, Stop);
                }

                // The lid is skipped only when the job is automatic, the safe door is open and the
                // interlock check is enabled. A manual job, a closed door or the check turned off
                // all lead to the lid opening.
                if ( !(!Singleton<JobEntity>.Instance.IsManual && DeviceModel.TransferPlatform.IsSafeDoorOpen) || !SC.GetValue<bool>("System_IsCheckSafeInterlockBeforeAutoRun") ) {
                    OpenLid((int)RoutineStep.OpenLid, 60);
                }
                End((int)RoutineStep.End, Resources.PostProcess_Monitor_PostProcessFinished, Notify, Stop);
            }
            catch (RoutineBreakException e)
            {
                return RoutineResult.Running;
            }
            catch (RoutineFaildException e)
            {
                return RoutineResult.Fail;
            }
            return RoutineResult.Completed;
        }

        /// <summary>
        /// Sounds the buzzer only for manual jobs when a signal tower exists. It then closes the
        /// current job's recipe run record as Processed, so it reads CurrentRunningJob.
        /// </summary>
        public void Exit()
        {
            if (DeviceModel.SignalTower != null && Singleton<JobEntity>.Instance.IsManual )
            {
                DeviceModel.SignalTower.BuzzerBlinking(SC.GetValue<double>("System_BuzzerBlinkingTime"));
            }
            Singleton<ProcessRecorder>.Instance.EndRecipeProcess(Singleton<PMEntity>.Instance.CurrentRunningJob.RecipeRunId, Torrozo.Core.Equipment.SusceptorDefine.SusceptorStatus.Processed);
        }


        /// <summary>
        /// Progress callback passed to every step. It adds an Operation record to the current
        /// recipe run and posts OperationNotify with the localized module name.
        /// </summary>
        private void Notify(string message)
        {
            Singleton<ProcessRecorder>.Instance.AddRecord(Singleton<PMEntity>.Instance.CurrentRunningJob.RecipeRunId, Platform.CarrierDataType.Operation, string.Empty, "Post process：" + message);

            EV.PostMessage(ModuleName.ToString(), EventEnum.OperationNotify, new object[]
            {
                ModuleNameLocalizer.Display(ModuleName),
                message
            });
        }

        /// <summary>
        /// Error callback passed to every step. It works like Notify but writes an Error record and
        /// posts EventNotify.
        /// </summary>
        private void Stop(string message)
        {
            Singleton<ProcessRecorder>.Instance.AddRecord(Singleton<PMEntity>.Instance.CurrentRunningJob.RecipeRunId, Platform.CarrierDataType.Error, string.Empty, "post process, exception，" + message);
            EV.PostMessage(ModuleName.ToString(), EventEnum.EventNotify, new object[]
            {
                ModuleNameLocalizer.Display(ModuleName),
                message
            });
        }
    }
}
