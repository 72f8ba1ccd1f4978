/*
 * Runs one recipe as a step state machine that the caller polls through Monitor. Start takes the
 * recipe name, content, head and step list, bumps a per-day run counter and sets the state to
 * ExecStep. Each Monitor pass moves the shared _state from ExecStep to TimeWait or ConditionWait,
 * then to StepCompleted, then on to the next step or to RecipeCompleted. Along the way it sends
 * each step's commands to DEVICE and follows loop start and end markers. PauseRecipe,
 * ResumeRecipe, SkipCurrentRecipeStep and AbortRecipe change _state from outside, and UpdateRecipe
 * reparses new XML and swaps the step list under the same lock Monitor holds. Exit then records
 * the run as finished only if the state reached RecipeCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Platform;
using Torrozo.Core.RT.RecipeCenter;
using System.Xml;
using Torrozo.Hestia.Common;
using Torrozo.Core.RT.SCCore;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Routine.Process
{
    /// <summary>
    /// Steps are indexed by CurStepNum, which every step-reading property uses directly, so it must
    /// stay within _recipeStepList while a recipe is loaded.
    /// </summary>
    public class Process : CommonRoutine
    {
        /// <summary> lock for TotalCycle object</summary>
        private object _lockerTotalCycle = new object();
        /// <summary> recipe base name (recipebasename - totalexecutionnumber)</summary>
        private Dictionary<string, int> _recipeTotalCycle = new Dictionary<string, int>();
        /// <summary> record the time of pause operation begin</summary>
        private DeviceTimer _beginPauseTimer = new DeviceTimer();
        /// <summary> check whether current step is a heat up step</summary>
        public bool IsHeatUpStep;
        /// <summary> check whether current step is a power on step</summary>
        public bool IsPowerOnStep;
        /// <summary> lock flag for recipe running object</summary>
        private object _recipeLocker = new object();
        /// <summary> record routine's state</summary>
        private RecipeEngineState _state = RecipeEngineState.ExecStep;
        /// <summary> record last state when pause operation was executed</summary>
        private RecipeEngineState _stateBeforePaused = RecipeEngineState.ExecStep;

        /// <summary>
        /// Throttles CalcEstimatedRecipeEndTime to one recomputation per 1000 ms; Start arms it,
        /// and each recomputation re-arms it.
        /// </summary>
        private DeviceTimer _estimatedTimeCalcTimer = new DeviceTimer();

        /// <summary> record recipe's start running time</summary>
        public DateTime RecipeStartTime { get; private set; }
        /// <summary> recipe change number, when recipe content updated, we increase its value</summary>
        public int RecipeChangeNo { get; private set; }
        /// <summary> recipe base name, indicate the recipe name, e.g. SA0002</summary>
        public string CurrentRecipeBaseName { get; private set; }
        /// <summary> recipe running name, indicate current recipe running instance, runningname = date + basename + changeno</summary>
        public string CurrentRecipeRunningName { get; private set; }
        /// <summary> xml content of current recipe instance </summary>
        public string CurrentRecipeContent { get; private set; }
        /// <summary> which lot is running using current recipe</summary>
        public string CurrentLotName { get; set; }

        /// <summary> instance object which describe recipe step list</summary>
        private List<RecipeStep> _recipeStepList = new List<RecipeStep>();
        /// <summary> timer object to calculate current step left time</summary>
        private DeviceTimer StepTimer = new DeviceTimer();
        /// <summary> 
        /// recipe steps list, used for reading
        /// used for updating recipe list descripted as a lot of steps
        /// </summary>
        public List<RecipeStep> CurrentRecipeStepList
        {
            get
            {
                // Hands out the live list itself, so changes made by a caller are seen by Monitor.
                return _recipeStepList;
            }
            set
            {
                // Start installs the list through here without touching CurStepNum; Start resets
                // CurStepNum to 0 a few lines later.
                _recipeStepList = value;
            }
        }
        /// <summary> instance object which describe recipe head </summary>
        public RecipeHead CurrentRecipeHead { get; set; }

        /// <summary> current step number, start from zero </summary>
        public int CurStepNum { get; private set; }
        /// <summary> current step ending condition</summary>
        public EndByCondition CurStepMode { get; private set; }

        /// <summary> total loop number of the current loop </summary>
        public int CurStepTotalLoopCount { get; private set; }

        /// <summary> current step's total time in ms </summary>
        public double CurStepTotalTime
        {
            // Converts the step's StepTime from seconds to milliseconds, e.g. StepTime 12.5 gives
            // 12500; returns 0 when there are no steps or the run has completed or failed.
            get
            {
                if (_recipeStepList == null || _recipeStepList.Count == 0 ||
                    _state == RecipeEngineState.RecipeCompleted || _state == RecipeEngineState.Error)
                    return 0;
                else
                    return _recipeStepList[CurStepNum].StepTime * 1000;
            }
        }
        /// <summary> current loop number </summary>
        public int CurrentLoopCount { get; private set; }

        /// <summary> whether the recipe is paused </summary>
        public bool IsPaused { get; private set; }
        /// <summary> current step's description </summary>
        public string CurStepComment
        {
            // Unlike the time properties, this one does not look at _state, so after completion it
            // still returns the last step's name, because Monitor clamps CurStepNum to the last
            // index.
            get
            {
                if (_recipeStepList == null || _recipeStepList.Count == 0)
                    return string.Empty;
                else
                    return _recipeStepList[CurStepNum].StepName;
            }
        }
        /// <summary> current step's left time</summary>
        public double CurStepLeftTime
        {
            // While paused, the time spent paused is added back. For example, with a total of
            // 60000, 40000 elapsed and 10000 of pause, the result is 30000. No clamp is applied,
            // so the value goes negative once the step timer runs past its total.
            get
            {
                if (IsPaused)
                    return StepTimer.GetTotalTime() - StepTimer.GetElapseTime() + _beginPauseTimer.GetElapseTime();
                else
                    return StepTimer.GetTotalTime() - StepTimer.GetElapseTime();
            }
        }
        /// <summary> current step's elapsed time </summary>
        public double CurStepElpasedTime
        {
            // Reads StepTimer directly in milliseconds; this includes any time spent paused until
            // ResumeRecipe restarts the timer.
            get
            {
                if (_recipeStepList == null || _recipeStepList.Count == 0 ||
                    _state == RecipeEngineState.RecipeCompleted || _state == RecipeEngineState.Error)
                    return 0;
                else
                    return StepTimer.GetElapseTime();
            }
        }

        /// <summary> current step running total rf time, if this step is not rf running, return zero</summary>
        public double CurStepTotalRfTime 
        { 
            // Counts as RF time only when the step has an "Rf.SetPower" command whose value
            // converts to more than 0.1; then the whole step time in ms is returned.
            get
            {
                if (_recipeStepList == null || _recipeStepList.Count == 0 ||
                    _state == RecipeEngineState.RecipeCompleted || _state == RecipeEngineState.Error)
                    return 0;
                else if (_recipeStepList[CurStepNum].RecipeCommands.ContainsKey("Rf.SetPower") && !string.IsNullOrEmpty(_recipeStepList[CurStepNum].RecipeCommands["Rf.SetPower"]) && Convert.ToDouble(_recipeStepList[CurStepNum].RecipeCommands["Rf.SetPower"]) > 0.1)
                    return CurStepTotalTime;
                else
                    return 0;
            }
        }

        /// <summary> current step running electrode temperature </summary>
        public double CurStepElectrodeTemperature { get; set; }
        
        /// <summary> the total execution number of current recipe base name. if this recipe name first running, this equals to 1 </summary>
        public int TotalCycle
        {
            // Counts runs of the current base name for the current day only, using the key built
            // by DateTimeRecipeBaseName.
            get
            {
                // With no base name loaded there is no key, so the count is 0.
                if (string.IsNullOrEmpty(DateTimeRecipeBaseName))
                    return 0;
                else
                {
                    // Takes the same lock Start uses while it increments the counter and prunes
                    // old days.
                    lock (_lockerTotalCycle)
                    {
                        if (_recipeTotalCycle.ContainsKey(DateTimeRecipeBaseName))
                            return _recipeTotalCycle[DateTimeRecipeBaseName];
                    }
                    // After midnight the key changes to the new day, so this returns 0 until Start
                    // runs the recipe again.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Key for _recipeTotalCycle: the eight-digit yyyyMMdd date followed by the base name,
        /// rebuilt from the clock on every read.
        /// </summary>
        public string DateTimeRecipeBaseName
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentRecipeBaseName))
                    return "";
                else
                    return DateTime.Now.ToString("yyyyMMdd") + CurrentRecipeBaseName;
            }
        }
        /// <summary> how long paused takes </summary>
        public double PausedTime
        {
            // Reports the running pause duration in ms only while paused; _beginPauseTimer keeps
            // counting after a resume, so this flag gate matters.
            get
            {
                return IsPaused ? _beginPauseTimer.GetElapseTime() : 0;
            }
        }

        /// <summary>
        /// Milliseconds left for the whole recipe; only the constructor and
        /// CalcEstimatedRecipeEndTime set it.
        /// </summary>
        public double EstimatedTotalLeftTime { get; private set; }

        public int RecipeTotalStepNum
        {
            // Reads the live list, so it reflects the step count after any UpdateRecipe swap.
            get
            {
                return _recipeStepList.Count;
            }
        }

        /// <summary>
        /// record routine's execute status
        /// </summary> 
        private enum RecipeEngineState
        {
            /// <summary>
            /// running exception while execute recipe step
            /// </summary>
            Error,
            /// <summary>
            /// running completed
            /// </summary>
            RecipeCompleted,
            /// <summary>
            /// send recipe command
            /// </summary>
            ExecStep,
            /// <summary>
            /// waiting step running time reach step time
            /// </summary>
            TimeWait,
            /// <summary>
            /// waiting condition reach complete
            /// </summary>
            ConditionWait,
            /// <summary>
            /// one step running finish
            /// </summary>
            StepCompleted,
            /// <summary>
            /// recipe running is paused
            /// </summary>
            Paused
        }

       
        /// <summary>
        /// Stores the module and routine names; ModuleName is used in every event and record posted
        /// below.
        /// </summary>
        public Process(ModuleName moduleName, string routineName)
        {
            ModuleName = moduleName;
            RoutineName = routineName;

            RoutineDisplay = Resources.Process_Process_Process;
            // DateTime(0) marks "not started"; Start overwrites it with the real start time.
            RecipeStartTime = new DateTime(0);

            EstimatedTotalLeftTime = 0;
        }

        /// <summary>
        /// Runs the shared setup from InitCommon, then tries a first estimate; it always returns
        /// true.
        /// </summary>
        public bool Initialize()
        {
            InitCommon();
            CalcEstimatedRecipeEndTime();
            return true;
        }
        
        /// <summary>
        /// Expects seven parameters in this order: base name, running name, change number, lot, XML
        /// content, head and step list. A wrong type throws an InvalidCastException, and fewer than
        /// seven throw an IndexOutOfRangeException.
        /// </summary>
        public RoutineResult Start(params object[] param)
        {
            RecipeStartTime = DateTime.Now;
            CurrentRecipeBaseName = (string)param[0];
            CurrentRecipeRunningName = (string)param[1];
            RecipeChangeNo = (int)param[2];
            CurrentLotName = (string)param[3];
            CurrentRecipeContent = (string)param[4];
            CurrentRecipeHead = (RecipeHead)param[5];
            CurrentRecipeStepList = (List<RecipeStep>)param[6];

            

            // Per-day counter: the first run of a base name today stores 1, and a second run the
            // same day makes it 2.
            lock (_lockerTotalCycle)
            {
                // if current day is the same of last recipe run day, then increase
                if (_recipeTotalCycle.ContainsKey(DateTimeRecipeBaseName))
                    _recipeTotalCycle[DateTimeRecipeBaseName] += 1;
                else
                {
                    _recipeTotalCycle[DateTimeRecipeBaseName] = 1;
                }
                //check whether old date recipe, not today's, should remove
                List<string> wantToDeleteDateRecipeList = new List<string>();
                // Keys are gathered first and removed afterwards, because a Dictionary cannot be
                // changed while it is being enumerated.
                foreach (var pair in _recipeTotalCycle)
                {
                    // Any key that does not start with today's date belongs to an earlier day and
                    // is dropped, so the dictionary holds only today's entries.
                    if (!pair.Key.StartsWith(DateTime.Now.ToString("yyyyMMdd")))
                        wantToDeleteDateRecipeList.Add(pair.Key);
                }
                foreach (string key in wantToDeleteDateRecipeList)
                    _recipeTotalCycle.Remove(key);
            }

            // Starts at step 0 with no loop in progress; the mode defaults to Time until ExecStep
            // reads the step's EndBy.
            CurStepNum = CurStepTotalLoopCount = CurrentLoopCount = 0;
            CurStepMode = EndByCondition.Time;

            // Arms the throttle so the first estimate is computed about one second after start.
            _estimatedTimeCalcTimer.Start(1000);

            EV.PostSoundMessage(string.Format("Run Recipe {0}", CurrentRecipeRunningName));
            EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeBegin, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName);
            // Marks the job as processing both on the in-memory job and in the process recorder.
            PMEntity.Instance.CurrentRunningJob.JobResult = Core.RT.Job.JobStatus.PROCESS;
            ProcessRecorder.Instance.UpdateProcessStatus(PMEntity.Instance.CurrentRunningJob.RecipeRunId, Core.RT.Job.JobStatus.PROCESS);
            
            // ExecStep makes the first Monitor pass send step 0's commands.
            _state = RecipeEngineState.ExecStep;
            return RoutineResult.Running;
        }

        /// <summary>
        /// Closes a run. It turns off the pressure tolerance check that CheckPressureStability may
        /// have enabled, writes the finished or aborted record and event, sets the job result and
        /// end time, and clears the running and lot names.
        /// </summary>
        public void Exit()
        {
            if (DeviceModel.PressureControl != null)
                DeviceModel.PressureControl.EnableTolerance = false;
            
            TimeSpan timeSpan = DateTime.Now - RecipeStartTime;
            // Unpadded hours:minutes:seconds, with hours taken from TotalHours, so 1 h 5 min 7 s
            // gives "1:5:7" and 26 hours shows as "26:…".
            string esclapseTime = string.Format("{0}:{1}:{2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);

            // Only RecipeCompleted counts as finished; Paused, Error, any wait state or an
            // unstarted ExecStep all take the aborted branch.
            bool recipeIsEnded = (_state == RecipeEngineState.RecipeCompleted);

            var jobInfo = PMEntity.Instance.CurrentRunningJob;

            if (recipeIsEnded)
            {
                ProcessRecorder.Instance.AddRecord(jobInfo.RecipeRunId, CarrierDataType.ProcInfo, esclapseTime, "recipe finished");

                string message = string.Format(Resources.Process_Exit_Recipe0RNStartTime1RNEndTime2RNTotalTime3,
                  CurrentRecipeRunningName, RecipeStartTime.ToString("yyyy/MM/dd HH:mm:ss"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), esclapseTime);

                //notif ui
                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeEnd, ModuleNameLocalizer.Display(ModuleName), message);
                jobInfo.JobResult = Core.RT.Job.JobStatus.COMPLETED;
            }
            else
            {
                ProcessRecorder.Instance.AddRecord(jobInfo.RecipeRunId, CarrierDataType.ProcErrorInfo, esclapseTime, "recipe aborted");

                string message = string.Format(Resources.Process_Exit_Recipe0RNStartTime1RNEndTime2RNTotalTime3,
                   CurrentRecipeRunningName, RecipeStartTime.ToString("yyyy/MM/dd HH:mm:ss"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), esclapseTime);

                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeAbort, ModuleNameLocalizer.Display(ModuleName), message);
                jobInfo.JobResult = Core.RT.Job.JobStatus.ABORTED;
            }

            // Both branches end up here, so ProcessEndTime is set for both finished and aborted
            // runs.
            jobInfo.ProcessEndTime = DateTime.Now;
            
            // CurrentRecipeBaseName is left as is, so TotalCycle and DateTimeRecipeBaseName still
            // report the last recipe after exit.
            CurrentRecipeRunningName = string.Empty;
            CurrentLotName = string.Empty;

            StopRamp();
        }

        /// <summary>
        /// Enables the pressure tolerance check while any gas is flowing
        /// </summary>
        private void CheckPressureStability()
        {
            // A missing MFC counts as not flowing; any present MFC with a setpoint above 0.001
            // turns tolerance on, and otherwise it is turned off.
            if (DeviceModel.PressureControl != null)
                DeviceModel.PressureControl.EnableTolerance = (DeviceModel.MfcGas1 != null && DeviceModel.MfcGas1.SetPoint > 0.001) || 
                                                              (DeviceModel.MfcGas2 != null && DeviceModel.MfcGas2.SetPoint > 0.001) || 
                                                              (DeviceModel.MfcGas3 != null && DeviceModel.MfcGas3.SetPoint > 0.001) || 
                                                              (DeviceModel.MfcGas4 != null && DeviceModel.MfcGas4.SetPoint > 0.001);
        }
        
         
        /// <summary>
        /// Polled repeatedly by the caller. It returns Running to be called again, Done when the
        /// last step finishes, or Abort on an electrode temperature timeout or any exception. Each
        /// pass makes at most one state transition.
        /// </summary>
        public RoutineResult Monitor()
        {
            // In ATM cycle mode it returns Done at once, without sending steps or changing _state.
            if (SC.GetValue<bool>("System_IsAtmCycleMode"))
            {
                return RoutineResult.Done;
            }
            
            string error = string.Empty;
            // Throttled internally, so most passes return from it without recomputing.
            CalcEstimatedRecipeEndTime();

            #region valve gas
            // Every pass, in any state including Paused, each MFC's valve is opened when its
            // setpoint is above zero and closed otherwise.
            if (DeviceModel.ValveMfc1 != null && DeviceModel.MfcGas1 != null)
                DeviceModel.ValveMfc1.TurnValve(DeviceModel.MfcGas1.SetPoint > 0, out error);
            if (DeviceModel.ValveMfc2 != null && DeviceModel.MfcGas2 != null)
                DeviceModel.ValveMfc2.TurnValve(DeviceModel.MfcGas2.SetPoint > 0, out error);
            if (DeviceModel.ValveMfc3 != null && DeviceModel.MfcGas3 != null)
                DeviceModel.ValveMfc3.TurnValve(DeviceModel.MfcGas3.SetPoint > 0, out error);
            if (DeviceModel.ValveMfc4 != null && DeviceModel.MfcGas4 != null)
                DeviceModel.ValveMfc4.TurnValve(DeviceModel.MfcGas4.SetPoint > 0, out error);
            #endregion

            {
                // Shares _recipeLocker with UpdateRecipe, so the step list cannot be swapped
                // halfway through a pass.
                lock (_recipeLocker)
                {
                    try
                    {
                        switch (_state)
                        {
                            case RecipeEngineState.ExecStep:
                                // Records and events number steps from 1 (CurStepNum + 1), while
                                // CurStepNum itself starts from 0.
                                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.StepStart, (CurStepNum + 1).ToString(), string.Format(Resources.Process_Monitor_RecipeRunningStartStep01, CurStepNum + 1, _recipeStepList[CurStepNum].StepName));
                                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeStepBegin, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName, CurStepNum + 1, _recipeStepList[CurStepNum].StepName);

                                // At a loop start step, a LoopCount of 0 resets the counter;
                                // otherwise each entry adds one. With LoopCount 3, the first entry
                                // gives 1, and the two jumps back give 2 and 3.
                                if (_recipeStepList[CurStepNum].IsLoopStartStep)
                                {
                                    CurStepTotalLoopCount = _recipeStepList[CurStepNum].LoopCount;
                                    if (CurStepTotalLoopCount == 0)
                                        CurrentLoopCount = 0;
                                    else
                                        CurrentLoopCount++;
                                }

                                // The timer is started for every step, including condition steps,
                                // where its timeout is the time limit in ConditionWait.
                                StepTimer.Start(_recipeStepList[CurStepNum].StepTime * 1000);
                                
                                // Each command key names a device operation. A key DEVICE cannot
                                // do is reported and skipped, and the step's other commands are
                                // still sent.
                                foreach (string seg in _recipeStepList[CurStepNum].RecipeCommands.Keys)
                                {
                                    if (!DEVICE.CanDo(seg))
                                    {
                                        EV.PostMessage(ModuleName.ToString(), EventEnum.MachineAbormal, ModuleNameLocalizer.Display(ModuleName), seg);
                                        continue;
                                    }

                                    //step time in milliseconds, zero for a jump step
                                    int step = (int)(_recipeStepList[CurStepNum].StepTime * 1000);

                                    // The int cast above truncates fractional milliseconds, and a
                                    // jump step passes 0 instead.
                                    if (_recipeStepList[CurStepNum].IsJumpStep) step = 0;

                                    DEVICE.Do(seg, step, false, _recipeStepList[CurStepNum].RecipeCommands[seg]);

                                }

                                // Public flags describing the current step; they keep their values
                                // until the next ExecStep.
                                IsPowerOnStep = _recipeStepList[CurStepNum].IsPowerOnStep;
                                IsHeatUpStep = _recipeStepList[CurStepNum].IsHeatUpStep;
                                // An empty EndBy, "None" in any case, "Time" or "MFC" all wait on
                                // the step timer; MFC only changes the reported CurStepMode.
                                if (string.IsNullOrEmpty(_recipeStepList[CurStepNum].EndBy) ||
                                    string.Compare(_recipeStepList[CurStepNum].EndBy, "None", StringComparison.OrdinalIgnoreCase) == 0 ||
                                    _recipeStepList[CurStepNum].EndBy == EndByCondition.Time.ToString() ||
                                    _recipeStepList[CurStepNum].EndBy == EndByCondition.MFC.ToString())
                                {
                                    _state = RecipeEngineState.TimeWait;
                                    CurStepMode = _recipeStepList[CurStepNum].EndBy == EndByCondition.MFC.ToString() 
                                        ? EndByCondition.MFC 
                                        : EndByCondition.Time;
                                }
                                else if (_recipeStepList[CurStepNum].EndBy == EndByCondition.ElectrodeTemperature.ToString())
                                {
                                    _state = RecipeEngineState.ConditionWait;
                                    CurStepMode = EndByCondition.ElectrodeTemperature;
                                }
                                else
                                {
                                    // Any other EndBy text falls back to waiting on the timer.
                                    _state = RecipeEngineState.TimeWait;
                                    CurStepMode = EndByCondition.Time;
                                }
                               
                                //get current heater temperature
                                if (_recipeStepList[CurStepNum].RecipeCommands.ContainsKey("ElectrodeCoolingControl.SetServiceTemperature"))
                                {
                                    CurStepElectrodeTemperature = Convert.ToDouble(_recipeStepList[CurStepNum].RecipeCommands["ElectrodeCoolingControl.SetServiceTemperature"]);
                                }
                                else
                                {
                                    CurStepElectrodeTemperature = 0;
                                }
                                break;
                            // Completes the step once the timer set in ExecStep expires; the next
                            // pass handles StepCompleted.
                            case RecipeEngineState.TimeWait:
                                CheckPressureStability();

                                if (StepTimer.IsTimeout())
                                {
                                    _state = RecipeEngineState.StepCompleted;
                                }
                                break;

                            case RecipeEngineState.ConditionWait:
                                // Keeps pressure tolerance in step with the gas setpoints on every
                                // waiting pass.
                                CheckPressureStability();

                                // EndBy is parsed ignoring case on each pass; text that is not an
                                // EndByCondition name, or an EndByValue that is not numeric,
                                // throws into the catch and aborts.
                                EndByCondition endbyConditoin = (EndByCondition)Enum.Parse(typeof(EndByCondition), _recipeStepList[CurStepNum].EndBy, true);
                                double endbyValue = Convert.ToDouble(_recipeStepList[CurStepNum].EndByValue);

                                // With the shown isStepEndby, an ElectrodeTemperature step
                                // completes on its first ConditionWait pass. The abort branch
                                // applies only when isStepEndby returns false and the step timer
                                // has expired.
                                if (isStepEndby(endbyConditoin, endbyValue))
                                {
                                    _state = RecipeEngineState.StepCompleted;
                                }
                                else if (StepTimer.IsTimeout() && endbyConditoin == EndByCondition.ElectrodeTemperature)
                                {
                                    EV.PostMessage(ModuleName.ToString(), EventEnum.DEFAULT, string.Format("Electrode Temperature could not reach setpoint {0} ℃ in {1} seconds", endbyValue, _recipeStepList[CurStepNum].StepTime));
                                    // Aborts straight away without changing _state, so Exit
                                    // records the run as aborted.
                                    return RoutineResult.Abort;
                                }
                                
                                break;

                            // Nothing runs while paused; ResumeRecipe restores the state saved in
                            // _stateBeforePaused.
                            case RecipeEngineState.Paused:
                                break;

                            case RecipeEngineState.StepCompleted:
                                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeStepEnd, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName, CurStepNum + 1);
                                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.StepEnd, (CurStepNum + 1).ToString(), string.Format("recipe running：end step {0}", CurStepNum + 1));

                                // At a loop end, the nearest loop start at or before this step
                                // supplies the total loop count.
                                if (_recipeStepList[CurStepNum].IsLoopEndStep)
                                {
                                    for (int j = CurStepNum; j >= 0; j--)
                                    {
                                        if (_recipeStepList[j].IsLoopStartStep)
                                        {
                                            CurStepTotalLoopCount = _recipeStepList[j].LoopCount;
                                            break;
                                        }
                                    }

                                    // For example, with LoopCount 3, the pass that ends with
                                    // CurrentLoopCount 3 leaves the loop and moves to the step
                                    // after the end.
                                    if (CurrentLoopCount >= CurStepTotalLoopCount)
                                    {
                                        CurStepTotalLoopCount = 0;
                                        CurrentLoopCount = 0;
                                        CurStepNum++;
                                    }
                                    else
                                    {
                                        // This second search starts one step earlier than the
                                        // first, then jumps back to the nearest loop start. If
                                        // none is found, the exception is caught below and the
                                        // recipe aborts.
                                        int tmp = CurStepNum - 1;
                                        int loopStartNum = -1;
                                        while (tmp >= 0)
                                        {
                                            if (_recipeStepList[tmp].IsLoopStartStep)
                                            {
                                                loopStartNum = tmp;
                                                break;
                                            }
                                            tmp--;
                                        }
                                        if (loopStartNum == -1)
                                            throw new Exception("Loop End control error");

                                        // The next ExecStep re-enters the loop start step, which
                                        // increments CurrentLoopCount.
                                        CurStepNum = loopStartNum;
                                    }
                                }
                                else
                                {
                                    CurStepNum++;
                                }

                                // exit while get last recipe step
                                if (CurStepNum >= _recipeStepList.Count)
                                {
                                    // Clamped to the last index so the properties that index
                                    // _recipeStepList stay in range after completion.
                                    CurStepNum = _recipeStepList.Count - 1;
                                    _state = RecipeEngineState.RecipeCompleted;
                                    return RoutineResult.Done;
                                }

                                _state = RecipeEngineState.ExecStep;
                                break;
                            // Done is returned again on every later poll.
                            case RecipeEngineState.RecipeCompleted:
                                return RoutineResult.Done;

                            case RecipeEngineState.Error:
                                return RoutineResult.Abort;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during a pass, such as a bad index, a bad number or a loop
                        // error, posts a syntax error for the 1-based step and aborts.
                        EV.PostMessage(ModuleName.ToString(), EventEnum.RecipeSyntaxError, ModuleNameLocalizer.Display(ModuleName), CurStepNum + 1, "语法错误");
                        LOG.Write(ex);
                        return RoutineResult.Abort;
                    }
                }
            }
            return RoutineResult.Running;
        }
        
        /// <summary>
        /// Pauses only while a step is waiting. A second call while paused finds _state set to
        /// Paused and returns at the first check.
        /// </summary>
        public void PauseRecipe()
        {
            if (_state != RecipeEngineState.TimeWait && _state != RecipeEngineState.ConditionWait)
                return;

            if (!IsPaused)
            {
                string error = string.Empty;
                IsPaused = true;
                // Saves the waiting state so ResumeRecipe can return to exactly the same kind of
                // wait.
                _stateBeforePaused = _state;
                _state = RecipeEngineState.Paused;
                
                // A zero-length start is used only so that the elapsed time measures how long the
                // pause lasts.
                _beginPauseTimer.Start(0);
                // The record value holds the 0-based CurStepNum, while the message text shows the
                // 1-based number.
                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.RecipePauseHapended, (CurStepNum).ToString(), string.Format(Resources.Process_PauseRecipe_工艺运行中当前第0步暂停, CurStepNum + 1));
                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipePause, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName, CurStepNum + 1);

                StopRamp();
            }
        }

        /// <summary>
        /// Does nothing unless paused. It rewrites the current step's Time in the recipe XML to
        /// include the pause, reloads the recipe through UpdateRecipe, restores the saved state,
        /// extends the step timer by the pause length and resends the step's commands with the time
        /// left.
        /// </summary>
        public void ResumeRecipe()
        {
            if (IsPaused)
            {
                string recipeString = CurrentRecipeContent;
                int stepNum = CurStepNum;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(recipeString);
                XmlNodeList xnList = doc.SelectNodes("/TableRecipeData/Step");
                // Only a step index that exists in the XML's Step nodes is rewritten; otherwise
                // the resume goes ahead without changing the recipe.
                if (stepNum >= 0 && stepNum < xnList.Count)
                {
                    XmlElement xe = xnList[stepNum] as XmlElement;
                    // _state is still Paused here, so CurStepTotalTime returns the step time. For
                    // example, a 60000 ms step paused for 15000 ms becomes 75000 ms.
                    double value = CurStepTotalTime + PausedTime;
                    if (value < 0) value = 0;

                    TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, (int)value);
                    // Zero-padded hours:minutes:seconds, so 75000 ms is written as "00:01:15".
                    string esclapseTime = string.Format("{0}:{1}:{2}", ((int)timeSpan.TotalHours).ToString("00"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
                    xe.SetAttribute("Time", esclapseTime);

                    LOG.Write(string.Format("执行Resume命令，将当前第{0}步时间修改为{1}", stepNum, esclapseTime));

                    // UpdateRecipe gives a new running name and change number. If the XML fails to
                    // parse, it returns false and keeps the old step list, and the resume
                    // continues either way.
                    UpdateRecipe(doc.OuterXml);

                }

                IsPaused = false;
                _state = _stateBeforePaused;
                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.RecipeResumeHapended, (CurStepNum).ToString(), string.Format("工艺运行中：当前第{0}步，取消暂停", CurStepNum + 1));
                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeResume, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName, CurStepNum + 1);
                // Subtracting the pause gives the time the step actually ran. For example, 55000
                // elapsed with 15000 of pause is 40000, so 20000 of a 60000 step is left; the
                // result is floored at 0.
                double elapseTime = StepTimer.GetElapseTime() - _beginPauseTimer.GetElapseTime();
                double leftTime = StepTimer.GetTotalTime() - elapseTime;
                if (leftTime < 0)
                    leftTime = 0;

                // Extends the total by the pause so the timeout falls where it would have without
                // the pause: 60000 + 15000 gives 75000. _beginPauseTimer has not been restarted,
                // so it still holds the same pause length.
                StepTimer.Restart(StepTimer.GetTotalTime() + _beginPauseTimer.GetElapseTime());

                // Uses the step list installed by UpdateRecipe. Each command is resent with the
                // time left as its duration, or 0 for a jump step, and commands DEVICE cannot do
                // are reported and skipped.
                foreach (string seg in _recipeStepList[CurStepNum].RecipeCommands.Keys)
                {
                    if (!DEVICE.CanDo(seg))
                    {
                        EV.PostMessage(ModuleName.ToString(), EventEnum.MachineAbormal, ModuleNameLocalizer.Display(ModuleName), seg);
                        continue;
                    }

                    int step = (int) leftTime;

                    if (_recipeStepList[CurStepNum].IsJumpStep) step = 0;

                    DEVICE.Do(seg, step, false, _recipeStepList[CurStepNum].RecipeCommands[seg]);
                }
            }
        }
        
        /// <summary>
        /// Leaves any pause first so _state is no longer Paused, then stops the ramp and posts the
        /// abort. _state is not set to RecipeCompleted here, so Exit records the run as aborted.
        /// </summary>
        public void AbortRecipe(bool isManuallyAborted)
        {
            ResumeRecipe();

            // Throttled, so this may return without refreshing the estimate.
            CalcEstimatedRecipeEndTime();
            
            StopRamp();

            ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.RecipeResumeHapended, (CurStepNum).ToString(), string.Format("recipe running：aborted in step {0}", CurStepNum + 1));
            EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeAbort, ModuleNameLocalizer.Display(ModuleName), Resources.Process_AbortRecipe_UserAbortedRecipe);
        }
        
        /// <summary>
        /// Refused while paused. Otherwise it shortens the current step's Time in the recipe XML to
        /// the time already run, and if a step is waiting, marks it completed so the next Monitor
        /// pass moves on.
        /// </summary>
        public void SkipCurrentRecipeStep()
        {
            if (_state == RecipeEngineState.Paused)
            {
                EV.PostMessage(ModuleName.ToString(), EventEnum.InvalidOperation, ModuleNameLocalizer.Display(ModuleName), "Pause Recipe", "Skip to next step");
                return;
            }
            try
            {
                string recipeString = CurrentRecipeContent;
                int stepNum = CurStepNum;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(recipeString);
                XmlNodeList xnList = doc.SelectNodes("/TableRecipeData/Step");
                if (stepNum >= 0 && stepNum < xnList.Count)
                {
                    XmlElement xe = xnList[stepNum] as XmlElement;
                    // Time actually run is the total minus the time left. For example, 60000 −
                    // 25000 gives 35000, written as "00:00:35".
                    double value = CurStepTotalTime - CurStepLeftTime;
                    if (value < 0) value = 0;

                    TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, (int)value);
                    string esclapseTime = string.Format("{0}:{1}:{2}", ((int)timeSpan.TotalHours).ToString("00"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
                    xe.SetAttribute("Time", esclapseTime);

                    LOG.Write(string.Format("step skipped，step {0} time changed to {1}", stepNum, esclapseTime));

                    // Saves the shortened step as a new recipe revision through UpdateRecipe,
                    // which posts its own change event.
                    UpdateRecipe(doc.OuterXml);

                }
            }
            catch (Exception ex)
            {
                // XML or format errors are only logged, and the skip below still happens.
                LOG.Write(ex);
            }
            
            // In ExecStep or StepCompleted only the XML rewrite above takes effect; the step is
            // not skipped.
            if ((_state == RecipeEngineState.ConditionWait) ||
                (_state == RecipeEngineState.TimeWait))
            {
                _state = RecipeEngineState.StepCompleted;
                EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRecipeSkipStepBegin, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName, CurStepNum + 1);
                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.RecipeSkipHappended, CurStepNum.ToString(), string.Format("Recipe Running：current step {0}，skip to next step", CurStepNum + 1));
            }
        }

        /// <summary>
        /// Parses the new XML first; on failure it posts an event, returns false and leaves
        /// everything unchanged. On success it swaps in the new steps and content, gives the run a
        /// new name and saves the revision to history.
        /// </summary>
        public bool UpdateRecipe(string newRecipeContent)
        {
            lock (_recipeLocker)
            {
                RecipeHead head = null;
                List<RecipeStep> steps = null;

                // The parsed head is not stored, so CurrentRecipeHead keeps the value set in
                // Start.
                if (!Recipe.Parse(newRecipeContent, out head, out steps))
                {
                    EV.PostMessage(ModuleName.ToString(), EventEnum.RecipeContentInvalid, ModuleNameLocalizer.Display(ModuleName), CurrentRecipeRunningName);
                    return false;
                }
                
                // Kept so the change event can report both the old and the new running name.
                var oldName = CurrentRecipeRunningName;
                //running name = time + base name + change no
                CurrentRecipeRunningName = string.Format("{0}-{1}-({2})", DateTime.Now.ToString("yyyyMMddHHmmss"), CurrentRecipeBaseName, RecipeChangeNo++);

                // CurStepNum is left unchanged, so the new list needs at least CurStepNum + 1
                // steps or the next Monitor pass throws and aborts.
                _recipeStepList = steps;
                CurrentRecipeContent = newRecipeContent;

                ProcessRecorder.Instance.UpdateProcessRecipeName(PMEntity.Instance.CurrentRunningJob.RecipeRunId,
                                                                 CurrentRecipeRunningName);

                // Posted with the 1-based step number so the event shows which step was running
                // when the recipe changed.
                EV.PostMessage(ModuleName.ToString(), EventEnum.RecipeChanged, ModuleNameLocalizer.Display(ModuleName), oldName, CurStepNum + 1, CurrentRecipeRunningName);
                ProcessRecorder.Instance.AddRecord(PMEntity.Instance.CurrentRunningJob.RecipeRunId, CarrierDataType.RecipeModified, CurStepNum.ToString(), string.Format("工艺运行中：当前第{0}步，更新程序：{1}", CurStepNum + 1, CurrentRecipeRunningName));

                //this recipe should save to db
                RecipeFileManager.Instance.SaveRecipeHistory(ModuleName.Process.ToString(), CurrentRecipeRunningName, CurrentRecipeContent, true);
            }

            // Returns true only after the swap, the recorder rename, the events and the history
            // save have all been done.
            return true;
        }

        public override string ToString()
        {
            // Fixed text describing the routine, independent of which recipe is loaded.
            return "recipe running";
        }

        /// <summary>
        /// Decides whether a ConditionWait step's end condition is met; endbyValue is not
        /// consulted.
        /// </summary>
        protected bool isStepEndby(EndByCondition condition, double endbyValue)
        {
            bool isEndBy = false;

            switch (condition)
            {
                case EndByCondition.ElectrodeTemperature:
                    // electrode heater service temperature is a recipe setpoint, not a threshold
                    isEndBy = true;
                    break;
                // Every condition other than ElectrodeTemperature gives false, so such a step
                // waits until Monitor's timeout branch or a skip.
                default:
                    break;
            }
            return isEndBy;
        }

        /// <summary>
        /// At most once per second, it rebuilds EstimatedTotalLeftTime in milliseconds. It starts
        /// from the current step's time left, adds the rest of the current loop if the step is
        /// inside one, and then adds every later step, multiplying loop blocks by their LoopCount.
        /// </summary>
        protected void CalcEstimatedRecipeEndTime()
        {
            try
            {
                // Returns at once until the throttle timer armed in Start, or by the previous
                // recomputation, has expired.
                if (!_estimatedTimeCalcTimer.IsTimeout())
                    return;

                _estimatedTimeCalcTimer.Start(1000);
                // Reset before the checks below, so a completed recipe or an out-of-range step
                // reports 0.
                EstimatedTotalLeftTime = 0;

                //check paramatlist only its valid

                if (_state == RecipeEngineState.RecipeCompleted)
                    return;

                // Guards every later index into the list; an empty list always returns here.
                if (CurStepNum < 0 || CurStepNum > _recipeStepList.Count - 1)
                    return;


                // A negative time left, from a timer already past its total, adds nothing.
                if (CurStepLeftTime > 0)
                {
                    EstimatedTotalLeftTime = CurStepLeftTime;
                }

                int nextIndex = CurStepNum;
                bool IsInLoop = false;
                int loopStartNum = 0;
                int loopEndNum = 0;

                //check current step is in loop or not
                for (int i = CurStepNum; i < _recipeStepList.Count; i++)
                {
                    // Scanning forward, reaching a loop end before another loop start means the
                    // current step is inside a loop or is its end step.
                    if (_recipeStepList[i].IsLoopEndStep)
                    {
                        loopEndNum = i;
                        IsInLoop = true;
                        break;
                    }

                    // The check skips the current step itself, so a current loop start step still
                    // counts as being inside its own loop.
                    if (i > CurStepNum && _recipeStepList[i].IsLoopStartStep)
                    {
                        IsInLoop = false;
                        break;
                    }
                }

                //the current step in loop
                if (IsInLoop)
                {
                    // Finds the loop's start by scanning back, including the current step.
                    loopStartNum = CurStepNum;
                    for (int i = CurStepNum; i >= 0; i--)
                    {
                        if (_recipeStepList[i].IsLoopStartStep)
                        {
                            loopStartNum = i;
                            break;
                        }
                    }

                    for (int i = CurStepNum + 1; i <= loopEndNum; i++)
                    {
                        // Steps after the current one still run in this iteration and in every
                        // remaining one. For example, with LoopCount 3, CurrentLoopCount 1, loop
                        // steps 2 to 4 at 10 s each and current step 3, step 4 adds 10000 × 3 =
                        // 30000.
                        EstimatedTotalLeftTime += _recipeStepList[i].StepTime * 1000 * (_recipeStepList[loopStartNum].LoopCount - CurrentLoopCount + 1);
                    }

                    for (int i = loopStartNum; i <= CurStepNum; i++)
                    {
                        // Steps up to and including the current one only repeat in later
                        // iterations. In the same example, steps 2 and 3 add 20000 × 2 = 40000,
                        // for 70000 beyond the current step's time left.
                        EstimatedTotalLeftTime += _recipeStepList[i].StepTime * 1000 * (_recipeStepList[loopStartNum].LoopCount - CurrentLoopCount);
                    }

                    // The rest of the estimate continues after the loop's end step.
                    nextIndex = loopEndNum + 1;
                }
                else
                {
                    nextIndex++;
                }

                for (int i = nextIndex; i < _recipeStepList.Count; i++)
                {
                    // A later loop block is summed from its start step to its end step and then
                    // multiplied by its count. For example, steps of 5 s and 10 s with LoopCount 4
                    // add 15000 × 4 = 60000.
                    if (_recipeStepList[i].IsLoopStartStep)
                    {
                        loopStartNum = i;
                        loopEndNum = i + 1;
                        double sumStepTime = 0;

                        // Collects step times up to and including the first loop end found;
                        // without one, it sums to the end of the list.
                        for (int j = i; j < _recipeStepList.Count; j++)
                        {
                            sumStepTime += _recipeStepList[j].StepTime * 1000;
                            if (_recipeStepList[j].IsLoopEndStep)
                            {
                                loopEndNum = j;
                                break;
                            }
                        }

                        EstimatedTotalLeftTime += sumStepTime * _recipeStepList[loopStartNum].LoopCount;
                        // Continues the outer scan after the block's end step, since the for
                        // loop's i++ moves past it.
                        i = loopEndNum;
                    }
                    else
                    {
                        // A step outside any loop counts once, in milliseconds.
                        EstimatedTotalLeftTime += _recipeStepList[i].StepTime * 1000;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged; the estimate keeps whatever had been added before the
                // failure.
                LOG.Write(ex);
            }
        }
    }
}
