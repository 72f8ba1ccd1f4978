/*
 * Drives the TM module as a state machine that mostly mirrors a transfer platform device. In the
 * steady states, a timer tick polls TransferPlatform and posts a DeviceTrig message, whose
 * any-state transition moves the machine to the matching state. So operator commands such as Auto,
 * Manual and Stop only call the device, and the state follows on a later poll. In AutoRunning, a
 * new scan trigger leads to AutoRunning_Scanning, then to AutoRunning_Hosting while a recipe is
 * requested from the host, and back to AutoRunning once the host request is done. Scan or host
 * failures post ScanError or HostError, which end in AutoRunError.
 */
namespace Torrozo.Hestia.RT.Module
{
    using Torrozo.Core.RT.DataCenter;
    using Torrozo.Core.RT.Event;
    using Torrozo.Core.RT.Fsm;
    using Torrozo.Core.RT.Log;
    using Torrozo.Core.Util;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Device;
    using static Torrozo.Hestia.RT.Device.DeviceModel;
    using Torrozo.Hestia.RT.Device.Custom;
    using Torrozo.Hestia.RT.MaterialTracking;
    using Torrozo.Hestia.RT.Properties;
    using System;
    using System.Threading;
    using System.ServiceModel;

    public class TMEntity : Entity, IEntity
    {
        private const string SCANNER = "Scanner";
        private PMState _PMState;
        public string Name { get; set; }

        public bool IsErrorState
        {
            get
            {
                return fsm.State == (int)TMState.AutoIdleError ||
                       fsm.State == (int)TMState.ManualError || fsm.State == (int)TMState.AutoRunError;
            }
        }

        public bool IsAutoIdleState
        {
            get { return (fsm.State == (int)TMState.AutoIdle || fsm.State == (int)TMState.AutoIdleError); }
        }

        /// <summary>
        /// Only AutoRunning and AutoRunError count, so this and IsAutoMode are false while the
        /// machine is in AutoRunning_Scanning or AutoRunning_Hosting.
        /// </summary>
        public bool IsAutoRunningState
        {
            get { return (fsm.State == (int)TMState.AutoRunning || fsm.State == (int)TMState.AutoRunError); }
        }

        public bool IsAutoMode
        {
            get { return IsAutoIdleState || IsAutoRunningState; }
        }

        public int TmStateValue
        {
            get { return fsm.State; }
        }

        public enum MSG
        {
            Init,
            Auto,
            Manual,
            Run,
            Stop,
            DeviceOperate,
            Reset,
            RecScanResult,
            GetResponseFromHost,
            SearchRecipe,
            DeviceTrigInit,
            DeviceTrigManual,
            DeviceTrigManualError,
            DeviceTrigAutoIdle,
            DeviceTrigAutoIdleError,
            DeviceTrigAutoRunning,
            DeviceTrigAutoRunError,
            ScanError,
            HostError,
        }

        int _scanTickCount = Environment.TickCount;
        /// <summary>
        /// Holds the tick of the last host request or host poll. FsmHostTimeout compares against it
        /// so that it acts at most once every 2000 ms.
        /// </summary>
        int _commTickCount = Environment.TickCount;

        /// <summary>
        /// Edge flag for the platform's scan trigger. It is set when RecScanResult is posted and
        /// cleared only when an AutoRunning poll sees the trigger off, so a trigger that stays on
        /// across several ticks yields one scan.
        /// </summary>
        bool _bScanFlag = false;
        public TMEntity()
        {
            Running = false;
            Name = "TM Entity";
            // The machine starts in Manual, and the first timer tick then posts the DeviceTrig
            // message for whatever mode the platform reports.
            fsm = new StateMachine<TMEntity>(Name, (int)TMState.Manual, 100);
            // Each DeviceTrig message forces the state named in it, ScanError and HostError both
            // end in AutoRunError, and Reset keeps the current state.
            AnyStateTransition(MSG.Reset, this.FsmReset, FSM_STATE.SAME);
            AnyStateTransition(MSG.DeviceTrigInit, this.FsmDeviceTrig, TMState.Init);
            AnyStateTransition(MSG.DeviceTrigManual, this.FsmDeviceTrig, TMState.Manual);
            AnyStateTransition(MSG.DeviceTrigManualError, this.FsmDeviceTrig, TMState.ManualError);
            AnyStateTransition(MSG.DeviceTrigAutoIdle, this.FsmDeviceTrig, TMState.AutoIdle);
            AnyStateTransition(MSG.DeviceTrigAutoIdleError, this.FsmDeviceTrig, TMState.AutoIdleError);
            AnyStateTransition(MSG.DeviceTrigAutoRunning, this.FsmDeviceTrig, TMState.AutoRunning);
            AnyStateTransition(MSG.DeviceTrigAutoRunError, this.FsmDeviceTrig, TMState.AutoRunError);
            AnyStateTransition(MSG.ScanError, this.FsmScanError, TMState.AutoRunError);
            AnyStateTransition(MSG.HostError, this.FsmHostError, TMState.AutoRunError);

            #region Init
            Transition(TMState.Init, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.Init);
            // Mode commands list their own state as target, so the new state comes from the next
            // status poll, not from the command.
            Transition(TMState.Init, MSG.Manual, this.FsmSetManual, TMState.Init);
            Transition(TMState.Init, MSG.Auto, this.FsmSetAutoMode, TMState.Init);
            #endregion
            #region Manual
            Transition(TMState.Manual, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.Manual);
            Transition(TMState.Manual, MSG.DeviceOperate, this.FsmDeviceOperate, TMState.Manual);
            Transition(TMState.Manual, MSG.Auto, this.FsmSetAutoMode, TMState.Manual);
            #endregion
            #region ManualError
            Transition(TMState.ManualError, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.ManualError);
            #endregion
            #region AutoIdle
            Transition(TMState.AutoIdle, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.AutoIdle);
            Transition(TMState.AutoIdle, MSG.Run, this.FsmSetAutoRun, TMState.AutoIdle);
            Transition(TMState.AutoIdle, MSG.Manual, this.FsmSetManual, TMState.AutoIdle);
            #endregion
            #region AutoIdleError
            Transition(TMState.AutoIdleError, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.AutoIdleError);
            Transition(TMState.AutoIdleError, MSG.Manual, this.FsmSetManual, TMState.AutoIdleError);
            #endregion
            #region AutoRunning
            Transition(TMState.AutoRunning, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.AutoRunning);
            Transition(TMState.AutoRunning, MSG.Stop, this.FsmStop, TMState.AutoRunning);
            // The handler's boolean result decides whether the listed next state is taken, so
            // FsmScanTimeout and FsmHostTimeout return false on the ticks where they are still
            // waiting.
            Transition(TMState.AutoRunning, MSG.RecScanResult, this.FsmReceiveScanResult, TMState.AutoRunning_Scanning);
            Transition(TMState.AutoRunning_Scanning, FSM_MSG.TIMER, this.FsmScanTimeout, TMState.AutoRunning_Hosting);
            Transition(TMState.AutoRunning_Hosting, MSG.GetResponseFromHost, this.FsmHandleResponse, TMState.AutoRunning_Hosting);
            Transition(TMState.AutoRunning_Hosting, FSM_MSG.TIMER, this.FsmHostTimeout, TMState.AutoRunning);
            #endregion
            #region AutoRunningError
            Transition(TMState.AutoRunError, FSM_MSG.TIMER, this.FsmMonitorDeviceStatus, TMState.AutoRunError);
            #endregion

            // map device signal to state date to external access
            DATA.Subscribe(ModuleName.TM.ToString(), StateData.StateMachine.ToString(), () => fsm.State, SubscriptionAttribute.FLAG.SaveDB);

            // Registers every TMState and MSG value with its enum name.
            EnumLoop<TMState>.ForEach((item) => fsm.MapState((int)item, item.ToString()));
            EnumLoop<MSG>.ForEach((item) => fsm.MapMessage((int)item, item.ToString()));
        }

        bool FsmDeviceOperate(params object[] param)
        {
            return true;
        }

        bool FsmSetManual(params object[] param)
        {
            TransferPlatform.SetManual();
            return true;
        }

        /// <summary>
        /// AutoIdle is tested before AutoRunning and Manual, and a platform in none of these modes
        /// is reported as Init. HasError picks the error variant of each state.
        /// </summary>
        bool FsmMonitorDeviceStatus(params object[] param)
        {
            if (TransferPlatform.IsAutoIdle)
                PostMsg((TransferPlatform.HasError) ? MSG.DeviceTrigAutoIdleError : MSG.DeviceTrigAutoIdle);
            else if (TransferPlatform.IsAutoRunning)
            {
                PostMsg((TransferPlatform.HasError) ? MSG.DeviceTrigAutoRunError : MSG.DeviceTrigAutoRunning);
                if (TransferPlatform.IsScanningTriggered)
                {
                    if (!_bScanFlag)
                    {
                        PostMsg(MSG.RecScanResult);
                        _bScanFlag = true;
                    }
                }
                else
                {
                    _bScanFlag = false;
                }
            }
            else if (TransferPlatform.IsManual)
                PostMsg((TransferPlatform.HasError) ? MSG.DeviceTrigManualError : MSG.DeviceTrigManual);
            else
                PostMsg(MSG.DeviceTrigInit);
            return false;
        }

        /// <summary>
        /// Reports whether msg has a transition from the current state. When it does not, reason
        /// names the entity, the displayed state and the message, for example a Run sent while in
        /// Manual.
        /// </summary>
        public bool Check(int msg, out string reason, params object[] args)
        {
            // check can process this message at this state
            if (!fsm.FindTransition(fsm.State, msg))
            {
                reason = string.Format(Resources._0IsIn1CanNotDo2, Name, TMStateLocalizer.Display((TMState)fsm.State), (MSG)msg);
                return false;
            }
            reason = "";
            return true;
        }

        protected override bool Init()
        {
            Running = true;
            return true;
        }

        bool FsmSetAutoMode(params object[] objs)
        {
            TransferPlatform.SetAuto();
            return true;
        }

        bool FsmDeviceTrig(params object[] param)
        {
            return true;
        }

        bool FsmStop(params object[] objs)
        {
            TransferPlatform.Stop();
            return true;
        }

        bool FsmSetAutoRun(params object[] param)
        {
            // The Run message must carry the recipe name as its first argument. The recipe is
            // updated from the magazine type configuration and that name, and 200 ms pass before
            // Run is called.
            TransferPlatform.UpdateRecipeByName(MagazineManager.Instance.GetMagazineTypeConfigContent(), (string)param[0]);
            Thread.Sleep(200);
            TransferPlatform.Run();
            return true;
        }

        bool FsmReset(params object[] param)
        {
            TransferPlatform.Reset();
            // The platform is reset, and the state follows on the next poll.
            return false;
        }

        bool FsmReceiveScanResult(params object[] param)
        {
            EV.PostMessage(TMEntity.SCANNER, EventEnum.DefaultNormal, "进入扫码");
            return true;
        }
        bool FsmScanTimeout(params object[] param)
        {
            // Waits until at least 2000 ms have passed in this state before reading the scan
            // result. A negative result becomes the ScanError argument.
            if (fsm.ElapsedTime < 2000)
                return false;
            int scanResult = TransferPlatform.GetScanResult();
            if (scanResult < 0)
            {
                PostMsg(MSG.ScanError, scanResult);
                return false;
            }
            EV.PostMessage(TMEntity.SCANNER, EventEnum.DefaultNormal, "扫码过程已完成");
            TransferPlatform.RequestRecipeFromHost();// send recipe request to Host.
            // The host poll is measured from this request, so the first check comes about 2000 ms
            // later.
            _commTickCount = Environment.TickCount;
            return true;
        }
        bool FsmHandleResponse(params object[] param)
        {
            // Argument layout is [0] rail id and [1] HostRespStatus; for Successful it adds [2]
            // recipe name, [3] priority and [4] a valid flag. Any other status is ignored. The
            // machine stays in AutoRunning_Hosting either way, and FsmHostTimeout decides when to
            // leave.
            int iRailID = (int)param[0];
            HostRespStatus statusCode = (HostRespStatus)param[1];
            switch (statusCode)
            {
                case HostRespStatus.Failed:
                    TransferPlatform.SetHostInfo(iRailID, statusCode, string.Empty, 0, false);
                    EV.PostMessage(TMEntity.SCANNER, EventEnum.HostRespFailed, "Failed to get information form HOST");
                    break; ;
                case HostRespStatus.Successful:
                    string recipeName = param[2] as string;
                    int priority = (int)param[3];
                    bool valid = (bool)param[4];
                    // A successful reply also sets the chamber platform's auto recipe to the name
                    // the host returned.
                    Singleton<ChamberPlatformEntity>.Instance.SetAutoRecipe(recipeName, "");
                    TransferPlatform.SetHostInfo(iRailID, statusCode, recipeName, priority, valid);
                    EV.PostMessage(TMEntity.SCANNER, EventEnum.DefaultNormal, string.Format("Succeed to get Rail {0}, priority {1}", iRailID, priority));
                    break;
            }
            return true;
        }
        bool FsmHostTimeout(params object[] param)
        {
            // Traced: with the request made on entering this state, the host is polled at about 2
            // s, 4 s and so on. Once the request is done, the PLC is told success, rail scanner
            // data is cleared, and true returns the machine to AutoRunning. After 40000 ms in this
            // state without completion, HostError with code -2 is posted, which FsmHostError shows
            // as a timeout.
            if (Environment.TickCount - _commTickCount < 2000)
                return false;
            _commTickCount = Environment.TickCount;
            if (fsm.ElapsedTime < 40000)
            {
                bool bDone = TransferPlatform.IsHostRequestDone();
                if (bDone)
                {
                    EV.PostMessage(ModuleName.TM.ToString(), EventEnum.DefaultNormal, "与HOST 通信完成");
                    TransferPlatform.NotifyPLC(true);
                    TransferPlatform.ClearRailScanner();//先完成查询再清空轨道
                    EV.PostMessage(ModuleName.TM.ToString(), EventEnum.DefaultNormal, "清除所有轨道信息");
                    return true;
                }
            }
            else
                PostMsg(MSG.HostError, -2);
            return false;
        }

        bool FsmScanError(params object[] param)
        {
            int resCode = Convert.ToInt32(param[0]);
            // Codes come from GetScanResult: -1, -2 and -3 pick specific messages, and any other
            // value picks the general scan failure text.
            string strErrorMsg = resCode == -1 ? "无轨道数据" : resCode == -2 ? "无停止位信号" : resCode == -3 ? "轨道有料盒但是无条码信息" : "扫码失败";
            EV.PostMessage(SCANNER, EventEnum.GUIMessageBoxWarning, strErrorMsg);
            Fa.ReportError(strErrorMsg);
            _scanTickCount = 0;
            // The PLC is told the scan failed.
            TransferPlatform.NotifyPLC(false);
            return true;
        }
        bool FsmHostError(params object[] param)
        {
            int resCode = Convert.ToInt32(param[0]);
            // -1 is a communication error, -2 is the timeout posted by FsmHostTimeout, and
            // anything else is a general host error.
            string strErrorMsg = resCode == -1 ? "Host 通信错误" : resCode == -2 ? "Host 通信超时" : "Host错误";
            EV.PostMessage(ModuleName.TM.ToString(), EventEnum.GUIMessageBoxWarning, strErrorMsg);
            Fa.ReportError(strErrorMsg);
            _commTickCount = 0;
            TransferPlatform.NotifyPLC(false);
            return true;
        }
    }
}
