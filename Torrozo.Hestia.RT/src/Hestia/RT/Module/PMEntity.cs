/*
 * Drives the process chamber as a message-driven state machine. The constructor registers which
 * message is accepted in which state, which handler runs and which state follows, and each handler
 * starts, polls or aborts one of the routine objects held in fields. A handler that returns true
 * lets its registered transition happen, while false keeps the current state. TIMER transitions
 * poll a running routine's Monitor until it ends. A recipe runs Idle → RunRecipeLoading →
 * PreProcess → Process → PostProcess → Idle, and each stage posts the next message carrying the
 * data the following routine needs. The constructor also publishes state, timers and recipe
 * progress as data keys and registers host events and carrier operations.
 */
using System;
using System.Linq;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Job;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.Common;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Routine.PM;
using Torrozo.Hestia.RT.Routine;
using Torrozo.Hestia.RT.Routine.Process;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.IOCore;

namespace Torrozo.Hestia.RT.Module
{
    /// <summary>
    /// Single chamber entity: every routine is built for ModuleName.PMA, while its data keys are
    /// spread over the PMA, PMC and System modules and the entity Name.
    /// </summary>
    public class PMEntity : Entity, IEntity
    {
        /// <summary>
        /// Message codes follow declaration order from 0. The constructor maps each one to its name
        /// with MapMessage, and Check casts incoming ints back to MSG for its reason text.
        /// </summary>
        public enum MSG
        {
            Idle, SetAutoMode, SetManualMode, SetOnLineMode, SetOfflineMode, Abort,
            Vent, PumpDown, StopPumpDown, GasFlow, StopGasFlow, Cooling, StopCooling, RfPower,
            CyclePurge,LeakCheck, RunRecipe, Process,
            PreProcess, PostProcess, RecipeAbort,
            RecipeSkipStep, RecipePause, RecipeResume, RecipeUpdate,Error,Reset,
            RecoverProcessError,
        };

        public static PMEntity Instance { get { return Singleton<PMEntity>.Instance; } }

        // 模块名称
        public string Name { get; set; }

        /// <summary>
        /// fsm.State is an int here, so this returns the state's numeric code as text, not the
        /// PMState name.
        /// </summary>
        public string Status { get { return fsm.State.ToString(); } }

        public bool IsAutoMode { get; private set; }

        public bool IsOnlineMode { get; private set; }

        public bool IsProcessMode
        {
            get
            {
                // True in the four recipe states, from loading through post-processing.
                // fEnterError uses it to decide whether to raise LotFinished.
                return this.fsm.State == (int)PMState.RunRecipeLoading || this.fsm.State == (int)PMState.Process || this.fsm.State == (int)PMState.PreProcess
                      || this.fsm.State == (int)PMState.PostProcess;
            }
        }
        public bool IsError { get => this.fsm.State == (int)PMState.Error; }
        /// <summary>
        /// Every state except Init, Idle and Error counts as busy, so Venting or Process is busy
        /// and the alarm state is not.
        /// </summary>
        public bool IsBusy { get => this.fsm.State != (int)PMState.Init && this.fsm.State != (int)PMState.Idle && this.fsm.State != (int)PMState.Error; }
        public bool IsIdle { get => this.fsm.State == (int)PMState.Idle; }        

        public JobInfo CurrentRunningJob { get; set; }

        #region common info      
        /// <summary>
        /// Start times begin at DateTime.MaxValue and elapsed spans at zero. Each start time is set
        /// by the handler that starts its activity. The matching string getter refreshes the span
        /// only while that activity's state is current, so the last value stays frozen afterward.
        /// </summary>
        private DateTime _pumpStartTime = DateTime.MaxValue;
        private TimeSpan _pumpElapsedTime = TimeSpan.Zero;
        private DateTime _recipeStartTime = DateTime.MaxValue;
        private TimeSpan _recipeElapsedTime = TimeSpan.Zero;
        private DateTime _leakCheckStartTime = DateTime.MaxValue;
        private TimeSpan _leakCheckElapsedTime = TimeSpan.Zero;

        private string PumpTime
        {
            get
            {
                // Both Pumping and PreProcess count, because fStartPumpDown and fStartPreProcess
                // each reset _pumpStartTime.
                if (this.fsm.State == (int)PMState.Pumping || this.fsm.State == (int)PMState.PreProcess)
                    _pumpElapsedTime = DateTime.Now - this._pumpStartTime;
                // Hours come from TotalHours, so spans past a day keep growing instead of
                // wrapping. For example, 25 h 3 min 4 s prints "25:03:04".
                return string.Format("{0}:{1}:{2}", ((int)_pumpElapsedTime.TotalHours).ToString("00"),
                    _pumpElapsedTime.Minutes.ToString("00"), _pumpElapsedTime.Seconds.ToString("00"));
            }
        }

        /// <summary>
        /// Reports ready unconditionally; it is published as the IsCoolingOk key.
        /// </summary>
        private bool IsCoolingOkForProcess
        {
            get { return true; }
        }

        private bool IsPumpingOkForProcess
        {
            // Ready only when the main pump is running and the chamber pump valve reports Status
            // true.
            get { return DeviceModel.MainPump.IsRunning && DeviceModel.ValveChamberPump.Status; }
        }

        private bool IsGasFlowingOkForProcess
        {
            get
            {
                // Gas flow counts only in a pumped chamber; without that, the valve and MFC checks
                // are never reached.
                if (!IsPumpingOkForProcess)
                    return false;

                // At least one of the four MFC valves must exist and report Status true. Null
                // entries are skipped by the m != null test.
                if (!Array.Exists(new IoValve[] { DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4 }, m => m != null && m.Status))
                    return false;

                // At least one MFC must read feedback above 0.1. With valve 1 on but every
                // feedback at 0.05, the result is false.
                if (!Array.Exists(new IoMfc[] { DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 }, m => m != null && m.FeedBack > 0.1))
                    return false;

                return true;
            }
        }
        #endregion

        public string RecipeElapsedTime
        {
            get
            {
                // The clock runs across all four recipe states, counting from the start time set
                // in fProcessLoadRecipe. It therefore covers loading, pre-process, process and
                // post-process together.
                if (this.fsm.State == (int)PMState.RunRecipeLoading || this.fsm.State == (int)PMState.PreProcess || this.fsm.State == (int)PMState.Process || this.fsm.State == (int)PMState.PostProcess)
                    _recipeElapsedTime = DateTime.Now - this._recipeStartTime;
                return string.Format("{0}:{1}:{2}", ((int)_recipeElapsedTime.TotalHours).ToString("00"),
                    _recipeElapsedTime.Minutes.ToString("00"), _recipeElapsedTime.Seconds.ToString("00"));
            }
        }

        private string LeakCheckElapseTime
        {
            get
            {
                // Counted from _leakCheckStartTime, which fStartLeakCheck sets, and refreshed only
                // while the state is LeakCheck.
                if (this.fsm.State == (int)PMState.LeakCheck)
                    _leakCheckElapsedTime = DateTime.Now - this._leakCheckStartTime;
                return string.Format("{0}:{1}:{2}", ((int)_leakCheckElapsedTime.TotalHours).ToString("00"),
                    _leakCheckElapsedTime.Minutes.ToString("00"), _leakCheckElapsedTime.Seconds.ToString("00"));
            }
        }

        /// <summary>
        /// These three flags read the routines' properties directly, whatever the entity's current
        /// state is.
        /// </summary>
        public bool IsRfPoweringHeatUpMode { get => _rfPowerRoutine.IsHeatUpMode; }

        public bool IsProcessingHeatUpMode { get => processRoutine.IsHeatUpStep; }

        public bool IsProcessingPowerOn { get => processRoutine.IsPowerOnStep; }

        

        #region routine
        /// <summary>
        /// One instance of each routine, all bound to ModuleName.PMA. Init initializes every one,
        /// and the handlers below reuse the same instance for every run.
        /// </summary>
        private VentRountine _ventRountine = new VentRountine(ModuleName.PMA, "Vent");
        private PumpDownRoutine _pumpRoutine = new PumpDownRoutine(ModuleName.PMA, "Pump");
        private StopPumpRoutine _stopPumpRoutine = new StopPumpRoutine(ModuleName.PMA, "Stop Pump");
        private GasFlowRoutine _gasFlowRoutine = new GasFlowRoutine(ModuleName.PMA, "Gas Flow");
        private StopGasFlowRoutine _stopGasFlowRoutine = new StopGasFlowRoutine(ModuleName.PMA, "Stop Gas Flow");
        private CoolingRoutine _coolingRoutine = new CoolingRoutine(ModuleName.PMA, "Cooling");
        private StopCoolingRoutine _stopCoolingRoutine = new StopCoolingRoutine(ModuleName.PMA, "Stop Cooling");
        private RfPowerRoutine _rfPowerRoutine = new RfPowerRoutine(ModuleName.PMA, "Rf PowerOn");
        private CyclePurgeRoutine cyclePurgeRoutine = new CyclePurgeRoutine(ModuleName.PMA, "Cycle Purge");
        private Process processRoutine = new Process(ModuleName.PMA, "Process");
        private PreProcess preProcessRoutine = new PreProcess(ModuleName.PMA, "PreProcess");
        private PostProcess postProcessRoutine = new PostProcess(ModuleName.PMA, "PostProcess");
        private LeakCheckRoutine _leakCheckRoutine = new LeakCheckRoutine(ModuleName.PMA, "Leak Check");
        #endregion

        /// <summary>
        /// Host event names, registered in the constructor under the "Event" group and raised
        /// through EV.Notify.
        /// </summary>
        const string EventCarrierLoaded = "CarrierLoaded";
        const string EventCarrierUnloaded = "CarrierUnloaded";
        const string EventLotStart = "LotStart";//Event_LotStart
        const string EventLotFinished = "LotFinished";//Event_LotFinished
        const string EventEquipmentStatusChanged = "EquipmentStatusChanged";
        const string EventEquipmentModeChanged = "EquipmentModeChanged";
        /// <summary>
        /// Keeps the code from the previous EquipmentStatus read, so the getter can tell when the
        /// code changes.
        /// </summary>
        private int _preEquipmentState = 0;//0 initialize,1 idle,2 busy,3 error

        #region common
        /// <summary>
        /// Progress text published as the ProcessStatus key. Each recipe-stage handler overwrites
        /// it, and it keeps its last text after the recipe ends.
        /// </summary>
        private string _processStatus = string.Empty;
        /// <summary>
        /// All work here is registration: the transition table, data keys, events and operations.
        /// No routine starts until messages arrive.
        /// </summary>
        public PMEntity()
        {

            //init define
            Running = false;
            IsAutoMode = false;
            Name = "Chamber";
            fsm = new StateMachine<PMEntity>(Name, (int)PMState.Init, 50);
            EnterExitTransition<PMState, MSG>(PMState.Init, fEnterInit, MSG.Idle, null);
            // Init leaves only on MSG.Idle. fInit always returns true, so that message always
            // moves Init to Idle.
            Transition(PMState.Init, MSG.Idle, fInit, PMState.Idle);
            EnterExitTransition<PMState, FSM_MSG>(PMState.Error, fEnterError, FSM_MSG.NONE, null);
            // WARNING is accepted in every state and keeps it, since fWarning only returns true.
            AnyStateTransition(FSM_MSG.WARNING, fWarning, FSM_STATE.SAME);
            // ALARM from any state targets Error, but fAlarm can refuse the move; see fAlarm for
            // the Init, Process and PowerOn cases.
            AnyStateTransition((int)FSM_MSG.ALARM, fAlarm, (int)PMState.Error);
            // Reset is registered for every state, yet fReset lets it through only from Error.
            AnyStateTransition(MSG.Reset, fReset, PMState.Idle);

            //message from HMI
            Transition(PMState.Idle, MSG.SetAutoMode, fSetAutoMode, PMState.Idle);
            // Mode changes are accepted only in Idle, and Idle is kept.
            Transition(PMState.Idle, MSG.SetManualMode, fSetManualMode, PMState.Idle);
            Transition(PMState.Idle, MSG.SetOnLineMode, fSetOnlineMode, PMState.Idle);
            Transition(PMState.Idle, MSG.SetOfflineMode, fSetOfflineMode, PMState.Idle);
            // Each manual action follows one pattern. In Idle, the command calls a start handler
            // that enters the action state; a TIMER transition then polls the routine back to
            // Idle, and Abort stops it back to Idle.
            Transition(PMState.Idle, MSG.Vent, fStartVent, PMState.Venting);
            Transition(PMState.Venting, FSM_MSG.TIMER, fVent, PMState.Idle);
            Transition(PMState.Venting, MSG.Abort, fAbortVent, PMState.Idle);
            // Venting and Pumping can hand over to each other directly: the running routine is
            // aborted, then the other one is started in the same handler.
            Transition(PMState.Venting, MSG.PumpDown, fVentToPumping, PMState.Pumping);
            Transition(PMState.Idle, MSG.PumpDown, fStartPumpDown, PMState.Pumping);
            Transition(PMState.Pumping, FSM_MSG.TIMER, fPumpDown, PMState.Idle);
            Transition(PMState.Pumping, MSG.Abort, fAbortPumping, PMState.Idle);
            Transition(PMState.Pumping, MSG.Vent, fPumpingToVent, PMState.Venting);
            Transition(PMState.Idle, MSG.StopPumpDown, fStartStopPump, PMState.StopPumping);
            Transition(PMState.StopPumping, FSM_MSG.TIMER, fStopPump, PMState.Idle);
            Transition(PMState.StopPumping, MSG.Abort, fAbortStopPump, PMState.Idle);
            Transition(PMState.Idle, MSG.GasFlow, fStartGasFlow, PMState.GasFlowing);
            Transition(PMState.GasFlowing, FSM_MSG.TIMER, fGasFlow, PMState.Idle);
            Transition(PMState.GasFlowing, MSG.Abort, fAbortGasFlow, PMState.Idle);
            Transition(PMState.Idle, MSG.StopGasFlow, fStartStopGasFlow, PMState.StopGasFlowing);
            Transition(PMState.StopGasFlowing, FSM_MSG.TIMER, fStopGasFlow, PMState.Idle);
            Transition(PMState.StopGasFlowing, MSG.Abort, fAbortStopGasFlow, PMState.Idle);
            Transition(PMState.Idle, MSG.Cooling, fStartCooling, PMState.Cooling);
            Transition(PMState.Cooling, FSM_MSG.TIMER, fCooling, PMState.Idle);
            Transition(PMState.Cooling, MSG.Abort, fAbortCooling, PMState.Idle);
            Transition(PMState.Idle, MSG.StopCooling, fStartStopCooling, PMState.StopCooling);
            Transition(PMState.StopCooling, FSM_MSG.TIMER, fStopCooling, PMState.Idle);
            Transition(PMState.StopCooling, MSG.Abort, fAbortStopCooling, PMState.Idle);
            Transition(PMState.Idle, MSG.RfPower, fStartRfPower, PMState.PowerOn);
            Transition(PMState.PowerOn, FSM_MSG.TIMER, fRfPower, PMState.Idle);
            Transition(PMState.PowerOn, MSG.Abort, fAbortRfPower, PMState.Idle);
            // An Error message during RF power-on aborts RF and ends in Error rather than Idle;
            // LeakCheck does the same below.
            Transition(PMState.PowerOn, MSG.Error, fAbortRfPower, PMState.Error);
            Transition(PMState.Idle, MSG.LeakCheck, fStartLeakCheck, PMState.LeakCheck);
            Transition(PMState.LeakCheck, FSM_MSG.TIMER, fLeakCheck, PMState.Idle);
            Transition(PMState.LeakCheck, MSG.Abort, fAbortLeakCheck, PMState.Idle);
            Transition(PMState.LeakCheck, MSG.Error, fAbortLeakCheck, PMState.Error);
            Transition(PMState.Idle, MSG.CyclePurge, fStartCyclePurge, PMState.CyclePurge);
            Transition(PMState.CyclePurge, FSM_MSG.TIMER, fCyclePurge, PMState.Idle);
            Transition(PMState.CyclePurge, MSG.Abort, fAbortCyclePurge, PMState.Idle);
            // In the recipe chain, each stage's handler posts the message that triggers the next
            // transition, passing that stage's outputs as arguments.
            Transition(PMState.Idle, MSG.RunRecipe, fProcessLoadRecipe, PMState.RunRecipeLoading);
            Transition(PMState.RunRecipeLoading, MSG.PreProcess, fStartPreProcess, PMState.PreProcess);
            // RunRecipeLoading has no TIMER transition. It waits for PreProcess, Abort or Error,
            // and the last two return to Idle with no handler.
            Transition(PMState.RunRecipeLoading, MSG.Abort, null, PMState.Idle);
            Transition(PMState.RunRecipeLoading, MSG.Error, null, PMState.Idle);
            // The TIMER transitions of PreProcess and Process target their own state, so only a
            // posted Process, PostProcess or Error message moves them on.
            Transition(PMState.PreProcess, FSM_MSG.TIMER, fPreProcess, PMState.PreProcess);
            Transition(PMState.PreProcess, MSG.Abort, fAbortPreProcess, PMState.Idle);
            Transition(PMState.PreProcess, MSG.RecipeAbort, fAbortPreProcess, PMState.Idle);
            Transition(PMState.PreProcess, MSG.Error, fAbortPreProcess, PMState.Error);
            Transition(PMState.PreProcess, MSG.Process, fStartProcess, PMState.Process);
            Transition(PMState.Process, FSM_MSG.TIMER, fProcess, PMState.Process);
            // An Error inside Process does not leave Process; fErrorPauseProcess turns it into a
            // recipe pause.
            Transition(PMState.Process, MSG.Error, fErrorPauseProcess, PMState.Process);
            // Apart from normal completion, RecipeAbort is the only route from Process to
            // PostProcess. Process has no plain Abort transition.
            Transition(PMState.Process, MSG.RecipeAbort, fAbortProcess, PMState.PostProcess);
            Transition(PMState.Process, MSG.RecipePause, fPauseProcess, PMState.Process);
            Transition(PMState.Process, MSG.RecipeResume, fResumeRecipe, PMState.Process);
            Transition(PMState.Process, MSG.RecipeUpdate, fUpdateRecipe, PMState.Process);
            Transition(PMState.Process, MSG.RecipeSkipStep, fSkipStep, PMState.Process);
            // Leaving Process by any route runs fExitProcess, which calls processRoutine.Exit.
            EnterExitTransition<PMState, FSM_MSG>(PMState.Process, fEnterProcess, FSM_MSG.NONE, fExitProcess);
            Transition(PMState.Process, MSG.PostProcess, fStartPostProcess, PMState.PostProcess);
            Transition(PMState.PostProcess, FSM_MSG.TIMER, fPostProcess, PMState.Idle);
            Transition(PMState.PostProcess, MSG.Abort, fAbortPostProcess, PMState.Idle);
            Transition(PMState.PostProcess, MSG.RecipeAbort, fAbortPostProcess, PMState.Idle);
            // Leaving PostProcess runs fExitPostProcess, so a completed, aborted or failed
            // post-process each raises LotFinished.
            EnterExitTransition<PMState, FSM_MSG>(PMState.PostProcess, null, FSM_MSG.NONE, fExitPostProcess);
            // RecoverProcessError starts a post-process from Idle and then uses the same
            // PostProcess monitoring and exit path.
            Transition(PMState.Idle, MSG.RecoverProcessError, fRecoverProcessError, PMState.PostProcess);

            // process functions - Binding, to get state from other thread.

            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.IsAutoMode.ToString(), () => IsAutoMode);
            // IsOnlineMode and the raw state are published under the PMC module, while the
            // neighbouring keys use PMA.
            DATA.Subscribe(ModuleName.PMC.ToString(), StateData.IsOnlineMode.ToString(), () => IsOnlineMode);
            DATA.Subscribe(ModuleName.PMC.ToString(), StateData.State.ToString(), () => fsm.State);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.IsPumpingOk.ToString(), () => IsPumpingOkForProcess);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.IsCoolingOk.ToString(), () => IsCoolingOkForProcess);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.IsGasFlowOk.ToString(), () => IsGasFlowingOkForProcess);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.PumpTime.ToString(), () => PumpTime);
            // Routine times are divided by 1000 and formatted with F0. For example, 12345 becomes
            // "12" and 12600 becomes "13".
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.RecipeRemainRFTime.ToString(), () => (this.processRoutine.CurStepTotalRfTime / 1000.0).ToString("F0"));
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.ElectrodeTemperature.ToString(), () => this.processRoutine.CurStepElectrodeTemperature.ToString("F2"));
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.RecipeRemainTime.ToString(), () => (this.processRoutine.CurStepElpasedTime / 1000.0).ToString("F0"));
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.RecipeRunTime.ToString(), () => (this.processRoutine.CurStepTotalTime / 1000.0).ToString("F0"));
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.ProcessStatus.ToString(), () => _processStatus);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.RecipeRunningTime.ToString(), () => RecipeElapsedTime);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.LeakCheckTime.ToString(), () => LeakCheckElapseTime);
            // the keys the UI reads
            DATA.Subscribe(ModuleName.System.ToString(), StateData.IsAutoMode.ToString(), () => IsAutoMode);
            // The key is built from Name as it is now ("Chamber"), so later changes to the public
            // Name setter do not move it.
            DATA.Subscribe(Name, StateData.PMStatus.ToString(), () => fsm.State);
            DATA.Subscribe(ModuleName.System.ToString(), StateData.LeakCheckElapseTime.ToString(), () => LeakCheckElapseTime);
            DATA.Subscribe($"{ModuleName.PMA}.{StateData.AlarmStatus}", EV.GetAlarmEvent);
            // The step index is published one-based: routine step 0 appears as 1.
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.CurStepIndex.ToString(), () => processRoutine.CurStepNum + 1);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.CurStepMode.ToString(), () => (int)processRoutine.CurStepMode);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.RunRecipe.ToString(), () => processRoutine.CurrentRecipeBaseName);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.TotalRepeatCountRecipe.ToString(), () => processRoutine.TotalCycle);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.CurrentRecipeRun.ToString(), () => processRoutine.CurrentRecipeRunningName);
            DATA.Subscribe(ModuleName.PMA.ToString(), StateData.LotId.ToString(), () => processRoutine.CurrentLotName);
            DATA.Subscribe("RecipeList", () => RecipeFileManager.Instance.GetRecipes("System", false).ToList());
            // 0 means auto and 1 means manual, the same order as EnumEquipmentMode.
            DATA.Subscribe("EquipmentMode", () => { return IsAutoMode ? 0 : 1; });
            DATA.Subscribe("EquipmentStatus", () =>
           {
               int equipmentState = 0;//0 initialize,1 idle,2 busy,3 error
               // Error, Init and Idle get their own codes; every other state, from Venting to
               // PostProcess, counts as busy.
               switch ((PMState)this.fsm.State)
               {
                   case PMState.Error:
                       equipmentState = 3;
                       break;
                   case PMState.Init:
                       equipmentState = 0;
                       break;
                   case PMState.Idle:
                       equipmentState = 1;
                       break;
                   default:
                       equipmentState = 2;
                       break;
               }
               // EquipmentStatusChanged is raised inside this getter, and only when the code
               // differs from the previous read. Reading 1 in Idle and then 2 after PumpDown
               // raises one event; two reads in Pumping raise none. A state change that starts and
               // ends between two reads raises nothing.
               if (this._preEquipmentState != equipmentState)
               {
                   EV.Notify(EventEquipmentStatusChanged, new SerializableDictionary<string, string>());
               }
               this._preEquipmentState = equipmentState;
               return equipmentState;
           });

            // Registers the six host event names under the "Event" group.
            EV.Subscribe(new EventItem("Event", EventCarrierLoaded, "Event Carrier Loaded"));
            EV.Subscribe(new EventItem("Event", EventCarrierUnloaded, "Event Carrier Unloaded"));
            EV.Subscribe(new EventItem("Event", EventLotStart, "EventLotStart"));
            EV.Subscribe(new EventItem("Event", EventLotFinished, "EventLotFinished"));
            EV.Subscribe(new EventItem("Event", EventEquipmentStatusChanged, "EventEquipmentStatusChanged"));
            EV.Subscribe(new EventItem("Event", EventEquipmentModeChanged, "EventEquipmentModeChanged"));

            EnumLoop<PMState>.ForEach(item =>
            {
                fsm.MapState((int)item, item.ToString());
            });
            EnumLoop<MSG>.ForEach(item =>
            {
                fsm.MapMessage((int)item, item.ToString());
            });
            // CarrierLoad only raises CarrierLoaded with empty data and always reports success.
            OP.Subscribe("CarrierLoad", (cmd, args) =>
            {
                SerializableDictionary<string, string> eventData = new SerializableDictionary<string, string>();
                EV.Notify(EventCarrierLoaded, eventData);
                return true;
            });
            OP.Subscribe("CarrierUnload", (cmd, args) =>
            {
                string eventName = EventCarrierUnloaded;
                SerializableDictionary<string, string> eventData = new SerializableDictionary<string, string>();
                // The lot and recipe are whatever preProcessRoutine holds at that moment,
                // regardless of the current state.
                eventData.Add("LotId", preProcessRoutine.CurrentLotName);
                eventData.Add("RecipeId", preProcessRoutine.CurrentRecipeBaseName);
                EV.Notify(eventName, eventData);
                return true;
            });
        }
        #endregion

        /// <summary>
        /// Returns (running name, content) from the routine that owns the current stage:
        /// preProcessRoutine in PreProcess, processRoutine in Process. Every other state, including
        /// RunRecipeLoading and PostProcess, gets two empty strings.
        /// </summary>
        public Tuple<string, string> GetRecipeInfo()
        {
            if (fsm.State == (int)PMState.PreProcess)
                return new Tuple<string, string>(preProcessRoutine.CurrentRecipeRunningName, preProcessRoutine.CurrentRecipeContent);
            else if (fsm.State == (int)PMState.Process)
                return new Tuple<string, string>(processRoutine.CurrentRecipeRunningName, processRoutine.CurrentRecipeContent);
            else
                return new Tuple<string, string>(string.Empty, string.Empty);
        }

        /// <summary>
        /// The Invoke methods only post a message and return true at once. Whether the message is
        /// accepted depends on the current state's transitions; for example, SetAutoMode is
        /// accepted only in Idle.
        /// </summary>
        public bool InvokeAuto()
        {
            PostMsg(MSG.SetAutoMode);
            return true;
        }

        public bool InvokeManual()
        {
            PostMsg(MSG.SetManualMode);
            return true;
        }

        public bool InvokeStop()
        {
            // Abort is accepted in the action states and in RunRecipeLoading, PreProcess and
            // PostProcess. Process has no Abort transition, so a running recipe needs RecipeAbort
            // instead.
            PostMsg(MSG.Abort);
            return true;
        }

        // 哪些命令可以接收
        public bool Check(int msg, out string reason, params object[] args)
        {
            // First rejects any message that has no transition from the current state, naming both
            // the state and the message in the reason.
            if (!fsm.FindTransition(fsm.State, msg))
            {
                reason = $"{Name} is in {((PMState)fsm.State)}，can not do {((MSG)msg)}";
                return false;
            }
            // Messages not listed in the switch pass once the table accepts them, and reason stays
            // empty on success.
            bool valid = true;
            reason = "";
            switch (msg)
            {
                case (int)MSG.RunRecipe:
                    if (fsm.State != (int)PMState.Idle)
                    {
                        reason = string.Format(global::Torrozo.Hestia.RT.Properties.Resources.PMEntity_Check_0IsIn1CanNotDo2, Name, (PMState)fsm.State, ((MSG)msg));
                        valid = false;
                    }
                    break;
                case (int)MSG.RecipePause:
                case (int)MSG.RecipeResume:
                case (int)MSG.RecipeSkipStep:
                case (int)MSG.RecipeUpdate:
                    if (fsm.State != (int)PMState.Process)
                    {
                        reason = string.Format(Torrozo.Hestia.RT.Properties.Resources.PMEntity_Check_0NotRunningRecipeCanNotDo1, Name, ((MSG)msg));
                        valid = false;
                    }
                    break;
                default:
                    break;
            }
            return valid;
        }

        /// <summary>
        /// Initializes every routine before setting Running, then calls the empty Default; always
        /// returns true.
        /// </summary>
        protected override bool Init()
        {
            _rfPowerRoutine.Initialize();
            _gasFlowRoutine.Initialize();
            _stopGasFlowRoutine.Initialize();
            _coolingRoutine.Initialize();
            _stopCoolingRoutine.Initialize();            
            _pumpRoutine.Initialize();
            _stopPumpRoutine.Initialize();
            cyclePurgeRoutine.Initialize();
            _ventRountine.Initialize();                        
            processRoutine.Initialize();
            preProcessRoutine.Initialize();
            postProcessRoutine.Initialize();
            _leakCheckRoutine.Initialize();

            Running = true;
            Default();
            return true;
        }

        #region FSM
        private bool fSetOnlineMode(object[] objs)
        {
            // Only sets the online flag and posts a system info message; the state stays Idle.
            IsOnlineMode = true;
            EV.PostMessage(ModuleName.System.ToString(), EventEnum.OneTypeSystemInfo, Torrozo.Hestia.RT.Properties.Resources.OnlineMode);
            return true;
        }

        private bool fSetOfflineMode(object[] objs)
        {
            IsOnlineMode = false;
            EV.PostMessage(ModuleName.System.ToString(), EventEnum.OneTypeSystemInfo, Torrozo.Hestia.RT.Properties.Resources.OfflineMode);
            return true;
        }

        private bool fSetAutoMode(object[] objs)
        {
            // Sets the mode flag, raises EquipmentModeChanged and posts a system info message;
            // fSetManualMode does the same with the flag cleared.
            IsAutoMode = true;
            EV.Notify(EventEquipmentModeChanged, new SerializableDictionary<string, string>());
            EV.PostMessage(ModuleName.System.ToString(), EventEnum.OneTypeSystemInfo, Torrozo.Hestia.RT.Properties.Resources.GlobalLableAutoMode);
            return true;
        }

        private bool fSetManualMode(object[] objs)
        {
            IsAutoMode = false;
            EV.Notify(EventEquipmentModeChanged, new SerializableDictionary<string, string>());
            EV.PostMessage(ModuleName.System.ToString(), EventEnum.OneTypeSystemInfo, Torrozo.Hestia.RT.Properties.Resources.GlobalLableManualMode);
            return true;
        }

        private bool fEnterInit(object[] objs) { return true; }
        private bool fInit(object[] objs) { return true; }

        private bool fEnterError(object[] objs)
        {
            // On entering Error, raises LotFinished with preProcessRoutine's lot and recipe, but
            // only while IsProcessMode reports a recipe state.
            if (IsProcessMode)
            {
                string eventName = EventLotFinished;
                SerializableDictionary<string, string> eventData = new SerializableDictionary<string, string>();
                eventData.Add("LotId", preProcessRoutine.CurrentLotName);
                eventData.Add("RecipeId", preProcessRoutine.CurrentRecipeBaseName);
                EV.Notify(eventName, eventData);
            }
            return true;
        }

        private bool fWarning(object[] objs)
        {
            return true;
        }

        private bool fAlarm(object[] objs)
        {
            // Returning false refuses the ALARM move to Error, so in Init the state stays Init.
            if (this.fsm.State == (int)PMState.Init)
            {
                return false;
            }
            // In Process or PowerOn, the alarm is rerouted through MSG.Error. Process then pauses
            // the recipe via fErrorPauseProcess, while PowerOn aborts RF and goes to Error.
            if (this.fsm.State == (int)PMState.Process || this.fsm.State == (int)PMState.PowerOn)
            {
                PostMsg(MSG.Error);
                return false;
            }

            // In every other state the alarm moves straight to Error.
            return true;
        }

        private bool fReset(object[] objs)
        {
            // Only Error is reset to Idle; from any other state, returning false refuses the Reset
            // message.
            if (fsm.State == (int)PMState.Error)
                return true;
            return false;
        }

        public void ToggleChamberStatus()
        {
            string strToggle = string.Empty;
        }

        public void Default()
        {

        }

        public void AlarmEvent()
        {
        }
        #endregion

        /// <summary>
        /// This function will be called when vent
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        private bool fStartVent(object[] objs)
        {
            // Start handlers share one rule. A Completed or Failed result at start returns false
            // and stays in Idle; any other result returns true and enters the action state for
            // TIMER polling.
            RoutineResult result = _ventRountine.Start();
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed)
            {
                return false;
            }
            return true;
        }

        private bool fVent(object[] objs)
        {
            // Monitor handlers return true on Completed or Failed, so the TIMER transition goes
            // back to Idle, and false while the routine is still running.
            RoutineResult result = _ventRountine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed)
            {
                return true;
            }
            return false;
        }

        private bool fAbortVent(object[] objs)
        {
            // The Abort result is not checked; the state returns to Idle either way.
            _ventRountine.Abort();
            return true;
        }

        private bool fVentToPumping(object[] objs)
        {
            // The vent abort must report Completed before pump-down starts. Otherwise MSG.Error is
            // posted and the pump routine is not started.
            if (_ventRountine.Abort() != RoutineResult.Completed)
            {
                PostMsg(MSG.Error);
                return true;
            }
            // Starts the pump clock and routine through the same handler that Idle uses.
            fStartPumpDown(null);
            return true;
        }

        private bool fStartPumpDown(object[] objs)
        {
            // Resets the pump clock before starting, so PumpTime counts from this start.
            _pumpStartTime = DateTime.Now;
            RoutineResult result = _pumpRoutine.Start();
            if (result == RoutineResult.Completed)
                return false;
            // Overtime at start is handled like Failed: the state stays Idle.
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fPumpDown(object[] objs)
        {
            RoutineResult result = _pumpRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortPumping(object[] objs)
        {
            _pumpRoutine.Abort();
            return true;
        }

        private bool fPumpingToVent(object[] objs)
        {
            // Mirror of fVentToPumping: the pump abort must complete before the vent routine
            // starts.
            if (_pumpRoutine.Abort() != RoutineResult.Completed)
            {
                PostMsg(MSG.Error);
                return true;
            }
            fStartVent(null);
            return true;
        }

        private bool fStartStopPump(object[] objs)
        {
            // Stop pump, gas flow, stop gas flow, RF power, cycle purge and leak check pass the
            // message's arguments on to Start. Vent, pump down and both cooling routines take
            // none.
            RoutineResult result = _stopPumpRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fStopPump(object[] objs)
        {
            RoutineResult result = _stopPumpRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortStopPump(object[] objs)
        {
            _stopPumpRoutine.Abort();
            return true;
        }

        private bool fStartGasFlow(object[] objs)
        {
            RoutineResult result = _gasFlowRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fGasFlow(object[] objs)
        {
            // Gas flow ends on Completed, Failed or Overtime; any other result keeps the state
            // GasFlowing.
            RoutineResult result = _gasFlowRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortGasFlow(object[] objs)
        {
            _gasFlowRoutine.Abort();
            return true;
        }

        private bool fStartStopGasFlow(object[] objs)
        {
            RoutineResult result = _stopGasFlowRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fStopGasFlow(object[] objs)
        {
            RoutineResult result = _stopGasFlowRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortStopGasFlow(object[] objs)
        {
            _stopGasFlowRoutine.Abort();
            return true;
        }

        private bool fStartCooling(object[] objs)
        {
            // Cooling and stop cooling follow the pump-down pattern, with Overtime handled like
            // Failed.
            RoutineResult result = _coolingRoutine.Start();
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fCooling(object[] objs)
        {
            RoutineResult result = _coolingRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortCooling(object[] objs)
        {
            _coolingRoutine.Abort();
            return true;
        }

        private bool fStartStopCooling(object[] objs)
        {
            RoutineResult result = _stopCoolingRoutine.Start();
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fStopCooling(object[] objs)
        {
            RoutineResult result = _stopCoolingRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return true;
            }
            return false;
        }

        private bool fAbortStopCooling(object[] objs)
        {
            _stopCoolingRoutine.Abort();
            return true;
        }

        private bool fStartRfPower(object[] objs)
        {
            RoutineResult result = _rfPowerRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fRfPower(object[] objs)
        {
            // RF power differs from the other monitors only on failure, where it also posts
            // MSG.Error.
            RoutineResult result = _rfPowerRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                // A failed or overtime RF run still returns to Idle, and additionally posts
                // MSG.Error.
                PostMsg(MSG.Error);
                return true;
            }
            return false;
        }

        private bool fAbortRfPower(object[] objs)
        {
            // RF is switched off through AbortRf before the routine's general Abort. The same pair
            // runs for Abort (to Idle) and for Error (to Error).
            _rfPowerRoutine.AbortRf();
            _rfPowerRoutine.Abort();
            return true;
        }

        private bool fStartCyclePurge(object[] objs)
        {
            RoutineResult result = cyclePurgeRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            // Cycle purge ends only on Completed or Failed; an Overtime result counts as still
            // running.
            if (result == RoutineResult.Failed)
            {
                return false;
            }
            return true;
        }

        private bool fCyclePurge(object[] objs)
        {
            RoutineResult result = cyclePurgeRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            if (result == RoutineResult.Failed)
            {
                return true;
            }
            return false;
        }

        private bool fAbortCyclePurge(object[] objs)
        {
            cyclePurgeRoutine.Abort();
            return true;
        }

        #region process
        private bool fProcessLoadRecipe(object[] objs)
        {
            // Runs in the Idle → RunRecipeLoading transition. The recipe clock starts here, so
            // RecipeElapsedTime includes loading time.
            _processStatus = global::Torrozo.Hestia.RT.Properties.Resources.PMEntity_fProcessLoadRecipe_LoadingRecipeFile;
            this._recipeStartTime = DateTime.Now;
            RoutineResult result = preProcessRoutine.LoadRecipe(objs);
            // A completed load posts PreProcess and returns true, and that message then moves
            // RunRecipeLoading into PreProcess.
            if (result == RoutineResult.Completed)
            {
                PostMsg(MSG.PreProcess);
                return true;
            }
            // A failed load returns false, so the state stays Idle with the failure text left in
            // _processStatus.
            if (result == RoutineResult.Failed)
            {
                _processStatus = global::Torrozo.Hestia.RT.Properties.Resources.PMEntity_fProcessLoadRecipe_LoadingRecipeFileFailed;
                return false;
            }
            // Any other result still enters RunRecipeLoading, which then waits for PreProcess,
            // Abort or Error.
            return true;
        }

        private bool fStartPreProcess(object[] objs)
        {
            // Resets the pump clock so PumpTime shows the pre-process pump-down.
            _pumpStartTime = DateTime.Now;
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPreProcess_PreparingRunningRecipe;
            RoutineResult result = preProcessRoutine.Start(objs);
            // A start that reports Completed at once returns false and stays in RunRecipeLoading.
            if (result == RoutineResult.Completed)
                return false;
            // On failure, the posted Error takes RunRecipeLoading back to Idle through its
            // handler-less Error transition.
            if (result == RoutineResult.Failed)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPreProcess_PreparingRunningRecipeFailed;
                PostMsg(MSG.Error);
                return false;
            }
            // LotStart is raised only once the pre-process is running, with the lot and recipe
            // from preProcessRoutine.
            string eventName = EventLotStart;
            SerializableDictionary<string, string> eventData = new SerializableDictionary<string, string>();
            eventData.Add("LotId", preProcessRoutine.CurrentLotName);
            eventData.Add("RecipeId", preProcessRoutine.CurrentRecipeBaseName);
            EV.Notify(eventName, eventData);
            return true;
        }

        private bool fPreProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fPreProcess_RunRecipePumpingDown;
            RoutineResult result = preProcessRoutine.Monitor();
            if (result == RoutineResult.Completed)
            {
                // Hands the recipe on as seven arguments in this order: base name, running name,
                // 0, lot, content, head and step list. fStartProcess passes them unchanged to
                // processRoutine.Start, so this order must match what that routine reads.
                PostMsg(MSG.Process, preProcessRoutine.CurrentRecipeBaseName, preProcessRoutine.CurrentRecipeRunningName, 0, preProcessRoutine.CurrentLotName, preProcessRoutine.CurrentRecipeContent, preProcessRoutine.CurrentRecipeHead, preProcessRoutine.CurrentRecipeStepList);
                return true;
            }
            // Failure posts Error, which PreProcess handles with fAbortPreProcess before moving to
            // Error.
            if (result == RoutineResult.Failed)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fPreProcess_RunRecipePumpingDownFailed;
                PostMsg(MSG.Error);
                return true;
            }
            // False keeps polling, since the TIMER target is PreProcess anyway.
            return false;
        }

        private bool fAbortPreProcess(object[] objs)
        {
            // Shared by Abort and RecipeAbort (to Idle) and by Error (to Error).
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortPreProcess_RunRecipePumpingDownAborted;
            preProcessRoutine.Abort();
            return true;
        }


        private bool fStartProcess(object[] objs)
        {
            _processStatus = global::Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartProcess_StartRunningRecipe;
            RoutineResult result = processRoutine.Start(objs);
            // Returns true even on failure, so the state still becomes Process; the posted Error
            // is then turned into a pause by fErrorPauseProcess.
            if (result == RoutineResult.Failed)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartProcess_RunRecipeFailed;
                PostMsg(MSG.Error);
                return true;
            }
            return true;
        }

        private bool fProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fProcess_RunningRecipe;
            RoutineResult result = processRoutine.Monitor();
            if (result == RoutineResult.Completed)
            {
                // Completion posts PostProcess with the running name and content, which
                // fStartPostProcess passes to postProcessRoutine.Start.
                PostMsg(MSG.PostProcess, processRoutine.CurrentRecipeRunningName, processRoutine.CurrentRecipeContent);
                return true;
            }
            // A routine-level Abort result is handled like Failed: both post Error, which pauses
            // the recipe instead of leaving Process.
            if (result == RoutineResult.Failed || result == RoutineResult.Abort)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartProcess_RunRecipeFailed;
                PostMsg(MSG.Error);
                return true;
            }
            return false;
        }

        private bool fErrorPauseProcess(object[] objs)
        {
            // Posts a ChamberErrorPauseRecipe message for System with the recipe's name, then
            // posts RecipePause so that fPauseProcess performs the pause.
            EV.PostMessage(ModuleName.System.ToString(), EventEnum.ChamberErrorPauseRecipe, processRoutine.CurrentRecipeRunningName);
            PostMsg(MSG.RecipePause);
            return true;
        }

        private bool fErrorAbortProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortProcess_RunningRecipeAborted;
            // Same sequence as fAbortProcess, except that AbortRecipe receives false.
            processRoutine.AbortRecipe(false);
            RoutineResult result = postProcessRoutine.Start(processRoutine.CurrentRecipeRunningName, processRoutine.CurrentRecipeContent);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed)
            {
                PostMsg(MSG.Error);
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortProcess_RunRecipeAborted;
                return false;
            }
            return true;
        }

        private bool fAbortProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortProcess_RunningRecipeAborted;
            // Aborts the recipe, then starts post-processing with the aborted recipe's name and
            // content.
            processRoutine.AbortRecipe(true);
            RoutineResult result = postProcessRoutine.Start(processRoutine.CurrentRecipeRunningName, processRoutine.CurrentRecipeContent);
            // A Completed or Failed start returns false and stays in Process. Otherwise, returning
            // true moves to PostProcess, where the TIMER transition monitors the post-process.
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed)
            {
                PostMsg(MSG.Error);
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortProcess_RunRecipeAborted;
                return false;
            }
            return true;
        }

        private bool fEnterProcess(object[] objs)
        {
            return true;
        }

        private bool fExitProcess(object[] objs)
        {
            // Runs whenever Process is left, whether through normal completion or RecipeAbort.
            processRoutine.Exit();
            return true;
        }

        private bool fExitPostProcess(object[] objs)
        {
            // The post-process routine exits before LotFinished is raised, and the event carries
            // the lot and recipe held by preProcessRoutine.
            postProcessRoutine.Exit();
            string eventName = EventLotFinished;
            SerializableDictionary<string, string> eventData = new SerializableDictionary<string, string>();
            eventData.Add("LotId", preProcessRoutine.CurrentLotName);
            eventData.Add("RecipeId", preProcessRoutine.CurrentRecipeBaseName);
            EV.Notify(eventName, eventData);
            return true;
        }

        private bool fPauseProcess(object[] objs)
        {
            _processStatus = "run recipe paused";

            processRoutine.PauseRecipe();
            // The pause, resume, skip and update handlers return false. Their target is Process,
            // so the state is unchanged either way.
            return false;
        }

        private bool fResumeRecipe(object[] objs)
        {
            //resume process, should reset alarm, it will cause rf stop.
            EV.ClearAlarmEvent();
            // Clears alarms first, then sends ResetAll to DeviceEntity, and only after that
            // resumes the routine.
            DeviceEntity.Instance.PostMsg(DeviceEntity.MSG.ResetAll);
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fResumeRecipe_RunRecipeResumed;

            processRoutine.ResumeRecipe();
            return false;
        }

        private bool fSkipStep(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fSkipStep_RunRecipeSkipped;
            processRoutine.SkipCurrentRecipeStep();
            return false;
        }

        private bool fUpdateRecipe(object[] objs)
        {
            // Expects a string in objs[0]. A null or empty argument array throws before
            // UpdateRecipe runs, and a non-string argument throws InvalidCastException.
            processRoutine.UpdateRecipe((string)objs[0]);
            return false;
        }

        private bool fRecoverProcessError(object[] objs)
        {

            // Starts post-processing from Idle with the caller's arguments and reuses the
            // post-process status text.
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPostProcess_RunRecipePostProcess;
            RoutineResult result = postProcessRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed)
            {
                PostMsg(MSG.Error);
                return false;
            }
            // Returning true moves Idle to PostProcess. A Completed or Failed start returns false
            // and stays Idle, and Failed also posts Error.
            return true;
        }
        
        private bool fStartPostProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPostProcess_RunRecipePostProcess;
            // Here objs holds the running name and content posted by fProcess.
            RoutineResult result = postProcessRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed)
            {
                PostMsg(MSG.Error);
                return false;
            }
            return true;
        }

        private bool fPostProcess(object[] objs)
        {
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPostProcess_RunRecipePostProcess;
            RoutineResult result = postProcessRoutine.Monitor();
            // Completion and failure both return true and go to Idle, which runs fExitPostProcess
            // and raises LotFinished. Failure also posts Error and leaves the post-process text as
            // the status.
            if (result == RoutineResult.Completed)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fPostProcess_RecipeCompleted;
                return true;
            }
            if (result == RoutineResult.Failed)
            {
                _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fStartPostProcess_RunRecipePostProcess;
                PostMsg(MSG.Error);
                return true;
            }
            return false;
        }

        private bool fAbortPostProcess(object[] objs)
        {
            // Shared by Abort and RecipeAbort in PostProcess; both go to Idle.
            _processStatus = Torrozo.Hestia.RT.Properties.Resources.PMEntity_fAbortPostProcess_RecipeAborted;
            postProcessRoutine.Abort();
            return true;
        }
        #endregion

        private bool fStartLeakCheck(object[] objs)
        {
            // Starts the clock read by LeakCheckElapseTime.
            this._leakCheckStartTime = DateTime.Now;
            RoutineResult result = _leakCheckRoutine.Start(objs);
            if (result == RoutineResult.Completed)
                return false;
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                return false;
            }
            return true;
        }

        private bool fLeakCheck(object[] objs)
        {
            RoutineResult result = _leakCheckRoutine.Monitor();
            if (result == RoutineResult.Completed)
                return true;
            // Failure or overtime returns to Idle while posting Error and a DefaultAlarm message
            // for System.
            if (result == RoutineResult.Failed || result == RoutineResult.Overtime)
            {
                PostMsg(MSG.Error);
                EV.PostMessage(ModuleName.System.ToString(), EventEnum.DefaultAlarm, Torrozo.Hestia.RT.Properties.Resources.PMEntity_fLeakCheck_LeakCheckStoppedDueToError);
                return true;
            }
            return false;
        }

        private bool fAbortLeakCheck(object[] objs)
        {
            // Calls the routine's AbortLeakCheck rather than the general Abort, for both the Abort
            // and the Error transitions.
            _leakCheckRoutine.AbortLeakCheck();
            return true;
        }
    }
}
