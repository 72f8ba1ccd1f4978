/*
 * Coordinates a job across the transfer module, the process module and the chamber platform
 * through a state machine created in Manual. Named operations either post messages to this machine
 * or forward directly to those entities. Auto checks preconditions and switches TM and PM to auto
 * mode, and PrepareAuto's timer then waits until both report it. Run starts the TM recipe and
 * brings the platform online, and PrepareAutoRun waits for TM auto running and the platform online
 * before entering Running. In Running, job completion or Stop leads back to Auto, and leaving
 * Running records the stop time and counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Fsm;
using Torrozo.Hestia.Common;
using Torrozo.Core.Util;
using Torrozo.Core.RT.OperationCenter;
using EventType = Torrozo.Core.RT.Event.EventEnum;
using Torrozo.Core.RT.Event;
using SD = Torrozo.Core.RT.SCCore.SC;
using Torrozo.Hestia.RT.Routine.TM;
using Torrozo.Hestia.RT.Device;
using Torrozo.Core.RT.Device.Unit;

namespace Torrozo.Hestia.RT.Module
{
    public class JobEntity : Entity, IEntity
    {
        public string Name { get; set;}
        /// <summary>
        /// True only while the machine is in the Manual state.
        /// </summary>
        public bool IsManual { get { return fsm.State == (int)JobState.Manual; } }

        /// <summary>
        /// Set only by a LoadRecipe message. After separate TM and PM recipe loads, a run passes
        /// the empty lot id.
        /// </summary>
        private string _lotId = "";
        private string _tmRecipeName;
        private string _pmRecipeName;
        /// <summary>
        /// Set on entering Running and cleared on leaving it. The start time is written only while
        /// this is false.
        /// </summary>
        private bool _bStartFlag = false;
        private string _startTime;
        private string _stopTime;
        /// <summary>
        /// Refreshed from the chamber platform on each Running tick and again on leaving Running.
        /// </summary>
        private int _processedCount;

        /// <summary>
        /// Started by the recovered-run operation with the current TM recipe, polled on each
        /// Running tick and stopped when Running is left.
        /// </summary>
        private TmRecoveredRoutine _tmRecoveredRoutine = new TmRecoveredRoutine();

        /// <summary>
        /// The numbers run from Auto = 0 to LoadRecipe = 10. These are the numbers registered as
        /// transitions and mapped to names.
        /// </summary>
        public enum MSG
        {
            Auto,
            Manual,
            Run,
            Stop,
            TmLoadRecipe,
            TmRun,
            TmStop,
            PmLoadRecipe,
            PmOnline,
            PmOffline,
            LoadRecipe,
        }

        /// <summary>
        /// The host's remote commands, posted as the messages of the same meaning.
        /// </summary>
        public enum PmJobMsg
        {
            /// <summary>
            /// Each member takes the number of its MSG counterpart, so RunRecipe is 10 and is
            /// handled as LoadRecipe.
            /// </summary>
            RecipeAutoRun = MSG.Run,
            Abort = MSG.Stop,
            RunRecipe = MSG.LoadRecipe,
        }

        public JobEntity()
        {
            Running = false;
            Name = "JobEntity";
            fsm = new StateMachine<JobEntity>(Name, (int)JobState.Manual, 100);

            // Entering Running records the start time and resets the platform's process count.
            // Leaving Running records the stop time and updates the totals.
            EnterExitTransition<JobState, FSM_MSG>(JobState.Running, FsmEnterAutoRunning, FSM_MSG.NONE, FsmExitAutoRunning);

            Transition<JobState, MSG>(JobState.Manual, MSG.Auto, FsmEnterAuto, JobState.PrepareAuto);
            Transition<JobState, FSM_MSG>(JobState.PrepareAuto, FSM_MSG.TIMER, FsmMonitorPrepareAuto, JobState.Auto);
            Transition<JobState, MSG>(JobState.PrepareAuto, MSG.Manual, FsmEnterManual, JobState.Manual);
            Transition<JobState, MSG>(JobState.Auto, MSG.Manual, FsmEnterManual, JobState.Manual);
            Transition<JobState, MSG>(JobState.Auto, MSG.Run, FsmRun, JobState.PrepareAutoRun);
            Transition<JobState, MSG>(JobState.Auto, MSG.TmLoadRecipe, FsmTmLoadRecipe, JobState.Auto);
            Transition<JobState, MSG>(JobState.Auto, MSG.PmLoadRecipe, FsmPmLoadRecipe, JobState.Auto);
            // Recipe loads are registered only in Auto, and each one stays in Auto.
            Transition<JobState,MSG>(JobState.Auto, MSG.LoadRecipe, FsmLoadRecipe,JobState.Auto);

            Transition<JobState, MSG>(JobState.PrepareAutoRun, MSG.Stop, FsmStop, JobState.Auto);
            Transition<JobState, MSG>(JobState.PrepareAutoRun, MSG.Manual, FsmEnterManual, JobState.Manual);
            Transition<JobState, FSM_MSG>(JobState.PrepareAutoRun, FSM_MSG.TIMER, FsmMonitorPrepareAutoRun, JobState.Running);

            Transition<JobState, MSG>(JobState.Running, MSG.Stop, FsmStop, JobState.Auto);
            Transition<JobState, FSM_MSG>(JobState.Running, FSM_MSG.TIMER, FsmMonitorAutoRun, JobState.Running);

            // Each value is supplied by a lambda over the field, so it reflects the field at the
            // moment the lambda is invoked.
            DATA.Subscribe(ModuleName.App.ToString(), StateData.JobState.ToString(), () => fsm.State);
            DATA.Subscribe(ModuleName.App.ToString(), StateData.JobTm.ToString(), () => _tmRecipeName);
            DATA.Subscribe(ModuleName.App.ToString(), StateData.JobPm.ToString(), () => _pmRecipeName);
            DATA.Subscribe(ModuleName.App.ToString(), StateData.StartTime.ToString(), () => _startTime);
            DATA.Subscribe(ModuleName.App.ToString(), StateData.StopTime.ToString(), () => _stopTime);
            DATA.Subscribe(ModuleName.App.ToString(), StateData.JobPmProcessedCount.ToString(), () => _processedCount);

            // Maps every state and message to a name, including messages with no transition
            // registered here.
            EnumLoop<JobState>.ForEach(item => {
                fsm.MapState((int)item, item.ToString());
            });

            EnumLoop<MSG>.ForEach(item => {
                fsm.MapMessage((int)item, item.ToString());
            });


            OP.Subscribe(RtOperation.JobAuto.ToString(), InvokeJobAuto);
            OP.Subscribe(RtOperation.JobManual.ToString(), InvokeJobManual);
            OP.Subscribe(RtOperation.JobRun.ToString(), InvokeJobRun);
            OP.Subscribe(RtOperation.JobStop.ToString(), InvokeJobStop);
            OP.Subscribe(RtOperation.JobAbort.ToString(), InvokeJobAbort);
            OP.Subscribe(RtOperation.JobPmLoadRecipe.ToString(), InvokeJobPmLoadRecipe);
            OP.Subscribe(RtOperation.JobTmLoadRecipe.ToString(), InvokeJobTmLoadRecipe);
            OP.Subscribe(RtOperation.JobTmRun.ToString(), InvokeJobTmRun);
            OP.Subscribe(RtOperation.JobTmStop.ToString(), InvokeJobTmStop);
            OP.Subscribe(RtOperation.JobPmOnline.ToString(), InvokeJobPmOnline);
            OP.Subscribe(RtOperation.JobPmOffline.ToString(), InvokeJobPmOffline);
            OP.Subscribe(RtOperation.JobPmProcessDone.ToString(), InvokeJobPmProcessDone);
            OP.Subscribe(RtOperation.JobTmRecoveredRun.ToString(), InvokeJobTmRecovered);
            OP.Subscribe(nameof(RtOperation.JobTmRecoveredRun), InvokeJobTmRecovered);
        }

        /// <summary>
        /// Passes only when the current state has a transition registered for msg. Otherwise reason
        /// names this entity, the state and the message.
        /// </summary>
        public bool Check(int msg, out string reason, params object[] args)
        {
            if (!fsm.FindTransition(fsm.State, msg))
            {
                reason = string.Format(Properties.Resources._0IsIn1CanNotDo2,  Name, (JobState)fsm.State, (MSG)msg);
                return false;
            }
            reason = "";
            return true;
        }

        private bool InvokeJobTmRecovered(string arg1, object[] arg2)
        {
            _tmRecoveredRoutine.Start(_tmRecipeName);
            return true;
        }

        private bool InvokeJobPmOffline(string arg1, object[] arg2)
        {
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.Offline);
            return true;
        }

        private bool InvokeJobPmOnline(string arg1, object[] arg2)
        {
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.Online);
            return true;
        }

        private bool InvokeJobTmStop(string arg1, object[] arg2)
        {
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Stop);
            return true;
        }

        private bool InvokeJobTmLoadRecipe(string arg1, object[] arg2)
        {
            // The first argument is the recipe name, which FsmTmLoadRecipe casts to string.
            PostMsg(MSG.TmLoadRecipe, arg2[0]);
            return true;
        }

        private bool InvokeJobPmLoadRecipe(string arg1, object[] arg2)
        {
            PostMsg(MSG.PmLoadRecipe, arg2[0]);
            return true;
        }

        /// <summary>
        /// Abort is handled exactly like stop: both post Stop.
        /// </summary>
        private bool InvokeJobAbort(string arg1, object[] arg2)
        {
            PostMsg(MSG.Stop);
            return true;
        }

        private bool InvokeJobStop(string arg1, object[] arg2)
        {
            PostMsg(MSG.Stop);
            return true;
        }

        private bool InvokeJobRun(string arg1, object[] arg2)
        {
            PostMsg(MSG.Run);
            return true;
        }

        private bool InvokeJobManual(string arg1, object[] arg2)
        {
            PostMsg(MSG.Manual);
            return true;
        }

        private bool InvokeJobAuto(string arg1, object[] arg2)
        {
            PostMsg(MSG.Auto);
            return true;
        }



        /// <summary>
        /// Forwards the TM recipe last loaded into this entity, which is still null if none was
        /// loaded.
        /// </summary>
        private bool InvokeJobTmRun(string arg1, object[] arg2)
        {
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Run, _tmRecipeName);
            return true;
        }

        private bool InvokeJobPmProcessDone(string arg1, object[] arg2)
        {
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.ProcessDone);
            return true;
        }

        /// <summary>
        /// Running stays false from the constructor until this runs.
        /// </summary>
        protected override bool Init()
        {
            Running = true;
            return true;
        }

        private bool FsmEnterAutoRunning(object[] param)
        {
            if (_bStartFlag == false)
            {
                _startTime = DateTime.Now.ToString("HH:mm:ss");
                _bStartFlag = true;
                _stopTime = "";
            }
            // Resetting the platform's count here makes ProcessedCount cover only this run.
            Singleton<ChamberPlatformEntity>.Instance.ResetProcessCount();

            return true;
        }
        private bool FsmExitAutoRunning(object[] param)
        {
            _bStartFlag = false;
            _stopTime = DateTime.Now.ToString("HH:mm:ss");
            _tmRecoveredRoutine.Stop();
            _processedCount = Singleton<ChamberPlatformEntity>.Instance.ProcessedCount;
            // Totals change only when something was processed. For example, 25 processed adds 1
            // batch and 25 materials, while 0 leaves both totals unchanged.
            if (_processedCount > 0)
            {
                SD.GetSC<int>("System_TotalBatchCount").Value += 1;
                SD.GetSC<int>("System_TotalProcessedMaterialCount").Value += _processedCount;
            }
            return true;
        }

        /// <summary>
        /// Gathers every failing precondition so that one event lists them all, one per line. On
        /// any failure it returns false without posting to TM or PM. It requires PM idle, the lid
        /// open, and TM neither in error nor auto running.
        /// </summary>
        private bool FsmEnterAuto(object[] objs)
        {
            var reasons = new List<string>();
            if (Singleton<PMEntity>.Instance.IsIdle == false)
            {
                reasons.Add(Properties.Resources.ChamberShouldBeInIdleStatus);
            }
            if (DeviceModel.ChamberLid.LidStatus != LidState.Open)
            {
                reasons.Add(Properties.Resources.ChamberLidShouldBeOpen);
            }
            if (Singleton<TMEntity>.Instance.IsErrorState ||  Singleton<TMEntity>.Instance.TmStateValue == (int)TMState.AutoRunning)
            {
                reasons.Add(string.Format(Properties.Resources.JobEntity_FsmEnterAuto_TMStateIs0CanNotSetAuto,TMStateLocalizer.Display((TMState)Singleton<TMEntity>.Instance.TmStateValue)));
                
            }

            if (reasons.Count > 0)
            {
                var message = string.Join("\r\n", reasons.ToArray());
                EV.PostMessage("System", EventType.OperationFail, message);
                return false;
            }

            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Auto);
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.SetAutoMode);
            return true;
        }

        /// <summary>
        /// Refuses while PM is busy or TM is auto running. Otherwise it sets TM and PM to manual
        /// and takes the platform offline.
        /// </summary>
        private bool FsmEnterManual(object[] objs)
        {
            var reasons = new List<string>();
            if (Singleton<PMEntity>.Instance.IsBusy)
            {
                reasons.Add(Properties.Resources.JobEntity_FsmEnterManual_ChamberBusyCanNotSwitchToManual);
            }
            if (Singleton<TMEntity>.Instance.IsAutoRunningState)
            {
                reasons.Add(Properties.Resources.JobEntity_FsmEnterManual_PlatformBusyCanNotSwitchToManual);
            }
            if (reasons.Count > 0)
            {
                string message = string.Join("\r\n", reasons.ToArray());
                EV.PostMessage("System", EventType.OperationFail, message);
                return false;
            }
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Manual);
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.SetManualMode);
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.Offline);
            return true;
        }

        /// <summary>
        /// Requires both recipes and an open lid. An open safe door blocks the run only when
        /// System_IsCheckSafeInterlockBeforeAutoRun is set.
        /// </summary>
        private bool FsmRun(object[] objs)
        {
            var reasons = new List<string>();
            if (string.IsNullOrEmpty(_tmRecipeName))
            {
                reasons.Add(Properties.Resources.TMRecipeNotSelected);
            }
            if (string.IsNullOrEmpty(_pmRecipeName))
            {
                reasons.Add(Properties.Resources.PMRecipeNotSelected);
            }
            if (DeviceModel.ChamberLid.LidStatus != LidState.Open)
            {
                reasons.Add(Properties.Resources.ChamberPlatformEntity_FsmProcessDone_LidShouldBeOpen);
            }
            if (DeviceModel.TransferPlatform.IsSafeDoorOpen && SD.GetValue<bool>("System_IsCheckSafeInterlockBeforeAutoRun"))
            {
                reasons.Add(Properties.Resources.JobEntity_FsmRun_SafeDoorIsOpenCanNotAutoRun);
            }

            if (reasons.Count > 0)
            {
                EV.PostMessage(ModuleName.App.ToString(), EventType.OperationFail, string.Join("\r\n", reasons));
                return false;
            }
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Run, _tmRecipeName);
            // The PM recipe and lot id are set before the platform is told to go online.
            Singleton<ChamberPlatformEntity>.Instance.SetAutoRecipe(_pmRecipeName,_lotId);
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.Online);
            return true;
        }

        private bool FsmMonitorPrepareAuto(object[] param)
        {
            if (Singleton<TMEntity>.Instance.IsAutoMode && Singleton<PMEntity>.Instance.IsAutoMode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Polled on each PrepareAutoRun tick; returns true only when TM is auto running and the
        /// platform is online.
        /// </summary>
        private bool FsmMonitorPrepareAutoRun(object[] param)
        {
            // platform error
            if (Singleton<PMEntity>.Instance.IsError || Singleton<TMEntity>.Instance.IsErrorState)
            {
                // Manual is handled by the PrepareAutoRun-to-Manual transition, which runs
                // FsmEnterManual's checks again.
                PostMsg(MSG.Manual);
                return false;
            }
            // tm should running
            if (!Singleton<TMEntity>.Instance.IsAutoRunningState)
                return false;
            // pm should online
            if(!Singleton<ChamberPlatformEntity>.Instance.IsOnline)
                return false;
            return true;
        }

        /// <summary>
        /// Used from both PrepareAutoRun and Running. It stops all three modules, then blinks the
        /// buzzer for the configured time.
        /// </summary>
        private bool FsmStop(object[] objs)
        {
            Singleton<ChamberPlatformEntity>.Instance.PostMsg(ChamberPlatformEntity.MSG.Offline);
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Stop);
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.Abort);
            DeviceModel.SignalTower.BuzzerBlinking(SD.GetValue<double>("System_BuzzerBlinkingTime"));
            return true;
        }

        /// <summary>
        /// Always returns false. When the transfer platform reports the job done, it posts Stop,
        /// which leads back to Auto through FsmStop.
        /// </summary>
        private bool FsmMonitorAutoRun(object[] param)
        {
            if (DeviceModel.TransferPlatform.IsJobDone)
            {
                PostMsg(MSG.Stop);
            }
            _tmRecoveredRoutine.Monitor();
            _processedCount = Singleton<ChamberPlatformEntity>.Instance.ProcessedCount;
            return false;
        }

        private bool FsmTmLoadRecipe(object[] objs)
        {
            _tmRecipeName = (string)objs[0];
            return true;
        }

        private bool FsmPmLoadRecipe(object[] objs)
        {
            _pmRecipeName = (string)objs[0];
            return true;
        }
        /// <summary>
        /// Expects three arguments, in the order PM recipe, lot id, TM recipe.
        /// </summary>
        private bool FsmLoadRecipe(object[] objs)
        {
            _pmRecipeName = (string)objs[0];            
            _lotId = (string)objs[1];
            _tmRecipeName = (string)objs[2];           
            return true;
        }
    }
}
