/*
 * Prepares a load-lock chamber to run a recipe, in three calls made in order: LoadRecipe, then
 * Start, then Monitor until it stops returning Running. LoadRecipe parses the recipe text into a
 * head and a step list. Start checks the base pressure, the pump-down limit and the pump and RF
 * maintenance flags, then opens a job record and makes it the current running job. Monitor drives
 * the step sequence: lid, door, dry pump, valves, vacuum, RF match mode and End. Notify and Stop
 * write messages to that job's process record and post events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Torrozo.Core.Common;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Job;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.Util;

using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Hestia.RT.Routine.Process;

namespace Torrozo.Hestia.RT.Routine.Process
{
    public class PreProcess : CommonRoutine
    {
        #region Public properties

        /// <summary>
        /// Step identifiers that Monitor passes to the step methods, one per stage of the sequence.
        /// </summary>
        public enum Routine
        {
			DelayForTest,
            CheckDoor,
            CheckDryPump,
            CloseLid,
            CloseAllVavle,
            OpenPumpingValve,
            CheckVAC,
            SetRfMatchMode,
            End
        }

        public string CurrentRecipeBaseName { get; private set; }
        public string CurrentRecipeRunningName { get; private set; }
        public string CurrentRecipeContent { get; private set; }
        public string CurrentLotName { get; set; }

        public List<RecipeStep> CurrentRecipeStepList { get; set; } = null;
        public RecipeHead CurrentRecipeHead { get; set; }
        /// <summary>
        /// Read from config in Start. A value of 1 posts the DefaultRFMatch event, and Monitor
        /// labels 0 as "Manual" and any other value as "Auto".
        /// </summary>
        private int _rfMatchModeDuringProcess;


        private double BasePressure
        {
            get
            {
                if (CurrentRecipeHead != null)
                {
                    if (!string.IsNullOrEmpty(CurrentRecipeHead.BasePressure))
                    {
                        double p = Convert.ToDouble(CurrentRecipeHead.BasePressure);
                        if (p > 0 && p < 750000) return p;
                    }
                }

                return SC.GetValue<double>("System_PumpBasePressure");
            }
        }
        /// <summary>
        /// Same rule as BasePressure, but the recipe value must be strictly between 0 and 600,
        /// otherwise System_PumpTimeLimit is used.
        /// </summary>
        private double PumpDownLimit
        {
            get
            {
                if (CurrentRecipeHead != null)
                {
                    if (!string.IsNullOrEmpty(CurrentRecipeHead.PumpDownLimit))
                    {
                        double p = Convert.ToDouble(CurrentRecipeHead.PumpDownLimit);
                        if (p > 0 && p < 600) return p;
                    }
                }
                return SC.GetValue<double>("System_PumpTimeLimit");
            }
        }
        #endregion

        #region PreProcess Process
        public PreProcess(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = "Pre Process";
        }

        public bool Initialize()
        {
            this.InitCommon();
            return true;
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Expects at least three arguments, in the order base name, content and lot. The running
        /// name is a yyyyMMddHHmmss timestamp, a hyphen and the base name, so repeated runs of one
        /// recipe get distinct names.
        /// </summary>
        public RoutineResult LoadRecipe(params object[] param)
        {
            //string recipeName, string recipeContent, string lotName
            CurrentRecipeBaseName = (string)param[0];
            CurrentRecipeContent = (string)param[1];
            CurrentLotName = (string)param[2];
            CurrentRecipeRunningName = string.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), CurrentRecipeBaseName);

            List<RecipeStep> recipeSteps = null;
            RecipeHead recipeHead = null;

            if (Recipe.Parse(CurrentRecipeContent, out recipeHead, out recipeSteps))
            {
                CurrentRecipeStepList = recipeSteps;
                CurrentRecipeHead = recipeHead;

                return RoutineResult.Done;
            }

            // On a parse failure, CurrentRecipeStepList and CurrentRecipeHead keep their earlier
            // values. No job may exist yet, so Stop may only post the alarm.
            Stop(string.Format(Resources.PreProcess_LoadRecipe_LoadRecipe0Failed, CurrentRecipeRunningName));

            return RoutineResult.Failed;
        }

        public RoutineResult Start(params object[] param)
        {
            try
            {
                //check pressure & purging time parameter is allowed in recipe
                if (BasePressure <= 0 || BasePressure >= 760000)
                {
                    Stop(string.Format(Resources.PreProcess_Start_BasePressure0NotValid, BasePressure));
                    return RoutineResult.Failed;
                }
                // A limit of exactly 0.01 is rejected because the comparison is inclusive.
                if (PumpDownLimit <= 0.01 || PumpDownLimit >= 600)
                {
                    Stop(string.Format(Resources.PreProcess_Start_PumpDownLimit0NotValid, PumpDownLimit));
                    return RoutineResult.Failed;
                }
                //Pump on-time
                if (DeviceModel.StatisticsPumpOnTime != null && DeviceModel.StatisticsPumpOnTime.IsPMNeeded && SC.GetValue<bool>("System_PumpOnTimeEnableAlarm"))
                {
                    Stop(string.Format(Resources.PreProcess_Start_CanNotRunRecipeBecausePumpPMNeeded));
                    return RoutineResult.Failed;
                }
                if (DeviceModel.StatisticsRfOnTime != null && DeviceModel.StatisticsRfOnTime.IsPMNeeded && SC.GetValue<bool>("System_RfOnTimeEnableAlarm"))
                {
                    Stop(string.Format(Resources.PreProcess_Start_CanNotRunRecipeBecauseRFPMNeeded));
                    return RoutineResult.Failed;
                }

                // The job is registered as the current running job before anything else runs.
                // Notify dereferences it and Stop records against it.
                JobInfo jobInfo = Singleton<JobManager>.Instance.StartJob();
                jobInfo.RecipeBaseName = CurrentRecipeBaseName;
                jobInfo.RecipeRunningName = CurrentRecipeRunningName;

                jobInfo.JobResult = JobStatus.ProceedWithCarrier;
                jobInfo.ProcessModuleName = ModuleName.LLA.ToString();
                jobInfo.ProcessStartTime = DateTime.Now;
                jobInfo.LotId = CurrentLotName;
                Singleton<PMEntity>.Instance.CurrentRunningJob = jobInfo;

                Reset();
                UpdateSCValue();

                // Stored so that Monitor can pick the SetRfMatchMode mode and message on later
                // calls.
                _rfMatchModeDuringProcess = SC.GetValue<int>("System_RfMatchModeDuringProcess");

                if (_rfMatchModeDuringProcess == 1)
                {
                    EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultRFMatch);
                }
                Singleton<ProcessRecorder>.Instance.BeginNewProcess(jobInfo);
                Singleton<RecipeFileManager>.Instance.SaveRecipeHistory(ModuleName.LLA.ToString(), CurrentRecipeRunningName, CurrentRecipeContent, true);
            }
            catch (Exception ex)
            {
                LOG.Write(ex, string.Format("Preprocess Start has exception"));
                // Exceptions are logged and then propagated to the caller rather than turned into
                // a Failed result.
                throw ex;
            }

            return RoutineResult.Running;
        }

        /// <summary>
        /// Each call runs the sequence from the top. The catch clauses map results: a
        /// RoutineBreakException gives Running, a RoutineFaildException gives Failed, and reaching
        /// the end gives Done.
        /// </summary>
        public RoutineResult Monitor()
        {
			try
            {
                CloseLid((int)Routine.CloseLid, 120);//Ensure LL lid not open

                CheckDoor((int)Routine.CheckDoor, Resources.PumpDownRoutine_Monitor_CheckDoorStatus, Notify, Stop);

				// In ATM cycle mode the pump checks, valve steps, vacuum wait and RF match step
				// are skipped, leaving only the lid, the door and End.
				if (!SC.GetValue<bool>("System_IsAtmCycleMode"))
				{
					CheckDryPump((int)Routine.CheckDryPump, Resources.PumpDownRoutine_Monitor_CheckPumpStatus, Notify, Stop);//Check pump status

					CloseAllValve((int)Routine.CloseAllVavle, Resources.PumpDownRoutine_Monitor_CloseAllTheValves, 10, Notify, Stop);//Close all vacuum valve before pumping

					OpenPumpingValve((int)Routine.OpenPumpingValve, Resources.PumpDownRoutine_Monitor_OpenPumpingValve, 10, Notify, Stop);//Open valve ready for pumping
					// BasePressure is the target, and PumpDownLimit is truncated to an int, so
					// 90.7 becomes 90.
					CheckVAC((int)Routine.CheckVAC, Resources.PreProcess_Monitor_CheckChamberPressure, BasePressure, (int)PumpDownLimit, Notify, Stop);

					// The match mode is applied only when C1/C2 positioning is enabled. It uses
					// the value captured in Start, not a fresh config read.
					if (SC.GetValue<bool>("RfConfig_EnableC1C2Position"))
					{
						SetRfMatchMode((int)Routine.SetRfMatchMode,
							string.Format(Resources.PreProcess_Monitor_SetRFMatchMode, (_rfMatchModeDuringProcess == 0) ? "Manual" : "Auto"),
							_rfMatchModeDuringProcess);
					}
				}

                End((int)Routine.End, Resources.PreProcess_Monitor_PreprocessFinished, Notify, Stop);
			}
            catch (RoutineBreakException ex)
            {
                return RoutineResult.Running;
            }
            catch (RoutineFaildException ex)
            {
                return RoutineResult.Failed;
            }
            catch (Exception ex)
            {
                LOG.Write(ex, string.Format("Preprocess Monitor has exception"));
                throw ex;
            }

            return RoutineResult.Done;
        }

        public void Exit()
        {
        }

        private void Notify(string message)
        {
            // Requires a current running job, which Start sets before Monitor can call this.
            Singleton<ProcessRecorder>.Instance.AddRecord(Singleton<PMEntity>.Instance.CurrentRunningJob.RecipeRunId, Torrozo.Platform.CarrierDataType.None, "", "Prepare running recipe：" + message);

            EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultWarningMessage, ModuleNameLocalizer.Display(ModuleName), message);
        }
        private void Stop(string message)
        {
            // The null check lets Stop be used from LoadRecipe and from Start's validation, before
            // any job has been created.
            if (Singleton<PMEntity>.Instance.CurrentRunningJob != null)
                Singleton<ProcessRecorder>.Instance.AddRecord(Singleton<PMEntity>.Instance.CurrentRunningJob.RecipeRunId, Torrozo.Platform.CarrierDataType.Read_Error, "", "Prepare running recipe：stopped for exception，" + message);

            EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultAlarm, ModuleNameLocalizer.Display(ModuleName), message);
        }

        /// <summary>
        /// Delegates to the base abort and reports Done regardless of the outcome.
        /// </summary>
        public RoutineResult Abort()
        {
            base.Abort();
            return RoutineResult.Done;
        }
        #endregion
    }
}
