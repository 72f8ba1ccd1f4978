/*
 * Runs a chamber platform through an automatic load-and-process cycle using a state machine. An
 * Online message moves it from Offline to OnlineWaitLoad. In that state each timer tick opens the
 * lid, then waits for fed material, a selected recipe and a closed chamber door before moving to
 * OnlineProcess. Entering OnlineProcess hands the recipe to the PM entity, and later ticks watch
 * the PM until its process mode ends, which returns the platform to OnlineWaitLoad. A PM error or
 * a failed recipe start leads to Error, which a ProcessDone message leaves only when its checks
 * pass. SetAutoRecipe should be called before going online, because both steps read the stored
 * recipe name and lot id.
 */
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using System.Collections.Generic;
using System.Linq;

namespace Torrozo.Hestia.RT.Module
{
    public class ChamberPlatformEntity : Entity, IEntity
    {
        /// <summary>
        /// Set by SetAutoRecipe; while it is null or empty, the wait state never advances and
        /// ProcessDone is refused.
        /// </summary>
        private string _recipeName;
        private string _lotid = "";
        public enum MSG
        {
            Online,
            Offline,
            Error,
            ProcessDone,
        }

        // State Poperties
        public bool IsOnline => fsm.State != (int)ChamberPlatformState.Offline;
        /// <summary>
        /// Watches the PM's IsProcessMode. It is reset on each entry to OnlineProcess so that an
        /// edge left over from the previous run cannot end the new one at once.
        /// </summary>
        Torrozo.Core.Util.F_TRIG _trigRecipeFinished = new Core.Util.F_TRIG();

        public int ProcessedCount { set; get; }
        public string Name { set; get; }

        public ChamberPlatformEntity()
        {
            Running = false;
            Name = "ChamberPlatform";

            // setup fsm for transitions and state change action
            fsm = new StateMachine<ChamberPlatformEntity>("PmPlatformEntityFSM", (int)ChamberPlatformState.Offline, 100);

            // Entering OnlineWaitLoad asks the transfer platform to feed, and leaving it withdraws
            // the request, so feeding is requested only while the platform waits for load.
            EnterExitTransition(ChamberPlatformState.Offline, FsmEnterOffline, FSM_MSG.NONE, null);
            EnterExitTransition(ChamberPlatformState.OnlineWaitLoad, FsmEnterOnlineWaitLoad, FSM_MSG.NONE, FsmExitOnlineWaitLoad);
            EnterExitTransition(ChamberPlatformState.OnlineProcess, FsmEnterOnlineProcess, FSM_MSG.NONE, FsmExitOnlineProcess);

            AnyStateTransition(MSG.Offline, FsmEnterOffline, ChamberPlatformState.Offline);
            Transition(ChamberPlatformState.Offline, MSG.Online, FsmOnline, ChamberPlatformState.OnlineWaitLoad);

            // These two TIMER transitions form the cycle: a monitor that returns false keeps the
            // current state, and one that returns true moves to the target.
            Transition(ChamberPlatformState.OnlineWaitLoad, FSM_MSG.TIMER, FsmMonitorOnlineWaitLoad, ChamberPlatformState.OnlineProcess);
            Transition(ChamberPlatformState.OnlineProcess, FSM_MSG.TIMER, FsmMonitorOnlineProcess, ChamberPlatformState.OnlineWaitLoad);
            Transition(ChamberPlatformState.OnlineProcess, MSG.Error, null, ChamberPlatformState.Error);


            // Error is left only through ProcessDone, and its handler blocks the move until all of
            // its preconditions hold.
            Transition(ChamberPlatformState.Error, MSG.ProcessDone, FsmProcessDone, ChamberPlatformState.OnlineWaitLoad);

            DATA.Subscribe(ModuleName.ChamberPlatform.ToString(), StateData.State.ToString(), () => fsm.State, SubscriptionAttribute.FLAG.NONE);

            // bind all states with meaning string
            EnumLoop<ChamberPlatformState>.ForEach((item) => { fsm.MapState((int)item, item.ToString()); });

            // bind all msg with meaning string
            EnumLoop<MSG>.ForEach((item) => { fsm.MapMessage((int)item, item.ToString()); });
        }
        /// <summary>
        /// Collects every unmet precondition instead of stopping at the first, then posts them as
        /// one alarm with one reason per line. For example, a PM in manual mode with the lid closed
        /// gives two lines, and the platform stays in Error.
        /// </summary>
        bool FsmProcessDone(object[] param)
        {
            List<string> reasons = new List<string>();
            //platform in auto
            if (!Singleton<PMEntity>.Instance.IsAutoMode)
            {
                reasons.Add(Properties.Resources.ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeInAutoMode);
            }
            //lid should be open
            if (DeviceModel.ChamberLid.LidStatus != Core.RT.Device.Unit.LidState.Open)
            {
                reasons.Add(Properties.Resources.ChamberPlatformEntity_FsmProcessDone_LidShouldBeOpen);
            }
            //PM in idle
            if (!Singleton<PMEntity>.Instance.IsIdle)
            {
                reasons.Add(Properties.Resources.ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeIdle);
            }
            if (string.IsNullOrEmpty(_recipeName))
            {
                reasons.Add(Properties.Resources.PMRecipeNotSelected);
            }

            if (reasons.Count > 0)
            {
                EV.PostMessage(ModuleName.System.ToString(),
                    EventEnum.DefaultEventAlarm + 5,
                    string.Join("\r\n", reasons));
                return false;
            }
            else
                return true;
        }
        public void SetAutoRecipe(string recipeName, string lotid)
        {
            _recipeName = recipeName;
            _lotid = lotid;
        }
        /// <summary>
        /// Tests whether msg would be accepted in the current state without posting it. msg is cast
        /// to MSG for the reason text, so it should be one of this entity's messages.
        /// </summary>
        public bool Check(int msg, out string reason, params object[] args)
        {
            if (fsm.FindTransition(fsm.State, msg) == false)
            {
                reason = string.Format(Properties.Resources._0IsIn1CanNotDo2, Name, ((ChamberPlatformState)fsm.State).ToString(), ((MSG)msg).ToString());
                return false;
            }
            reason = "";
            return true;
        }
        public void ResetProcessCount()
        {
            ProcessedCount = 0;
        }
        protected override bool Init()
        {
            Running = true;
            return true;
        }
        /// <summary>
        /// Clears alarms, then loads and validates the recipe before posting RunRecipe to the PM. A
        /// read failure or invalid content posts an alarm and returns false without contacting the
        /// PM.
        /// </summary>
        bool RunRecipe(string recipeName)
        {
            EV.ClearAlarmEvent();
            string recipe = RecipeFileManager.Instance.LoadRecipe(ModuleName.System.ToString(), recipeName, true);

            if (string.IsNullOrEmpty(recipe))
            {
                EV.PostMessage(ModuleName.System.ToString(), EventEnum.DefaultAlarmEventForUplevel, ModuleName.System.ToString(), string.Format(Properties.Resources.RTEntity_Invoke_ErrorDuringReadRecipeFile0, recipeName));
                return false;
            }
            List<string> msgs;
            if (!RecipeFileManager.Instance.CheckRecipe(ModuleName.System.ToString(), recipe, out msgs))
            {
                EV.PostMessage(ModuleName.System.ToString(), EventEnum.DefaultAlarmEventForUplevel, ModuleName.System.ToString(), string.Format(Properties.Resources.RTEntity_Invoke_RecipeFileContentNotValid0, recipeName));
                string errStr = "";
                // Checker messages are joined with no separator into the dialog's detail text.
                foreach (var item in msgs)
                    errStr += item;
                EV.PostPopDialogMessage(EventLevel.Alarm, string.Format(Properties.Resources.RTEntity_Invoke_RecipeFileNotValid0, recipeName), errStr);

                return false;
            }
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.RunRecipe, recipeName, recipe, _lotid);
            return true;
        }
        
        bool FsmExitOnlineWaitLoad(object[] param)
        {
            DeviceModel.TransferPlatform.AskFeed(false);
            return true;
        }
        bool FsmEnterOnlineWaitLoad(object[] param)
        {
            DeviceModel.TransferPlatform.AskFeed(true);
            return true;
        }
        bool FsmEnterOffline(object[] param)
        {
            return true;
        }
        /// <summary>
        /// While the lid is not open, each tick retries opening it and stays in this state. The
        /// retry happens only if the transfer platform does not report the safe door open, or if
        /// the safe-interlock check is off in system config.
        /// </summary>
        bool FsmMonitorOnlineWaitLoad(object[] param)
        {
            string reason;

            if (DeviceModel.ChamberLid.LidStatus != Core.RT.Device.Unit.LidState.Open)
            {
                if (!DeviceModel.TransferPlatform.IsSafeDoorOpen || !SC.GetValue<bool>(ConstantManager.SYSTEM_IsCheckSafeInterlockBeforeAutoRun))
                    DeviceModel.ChamberLid.SetLid(true, out reason);
                return false;
            }

            // Advances only when all of these hold: material is fed, a recipe is set, the same
            // safe-door rule passes, and the chamber door close interlock reads true.
            if (DeviceModel.TransferPlatform.IsFeeded && !string.IsNullOrEmpty(_recipeName)
                && (!DeviceModel.TransferPlatform.IsSafeDoorOpen || !SC.GetValue<bool>(ConstantManager.SYSTEM_IsCheckSafeInterlockBeforeAutoRun))
                && DeviceModel.SensorChamberDoorCloseInterlock.Value)
            {
                return true;
            }

            return false;
        }
        bool FsmOnline(object[] param)
        {
            return true;
        }
        bool FsmExitOnlineProcess(object[] param)
        {
            return true;
        }
        /// <summary>
        /// A failed start posts Error instead of returning false, and the count rises only when the
        /// recipe was handed to the PM.
        /// </summary>
        bool FsmEnterOnlineProcess(object[] param)
        {
            if (!RunRecipe(_recipeName))
            {
                PostMsg(MSG.Error);
            }
            else
                ProcessedCount++;
            _trigRecipeFinished.RST = true;
            return true;
        }
        /// <summary>
        /// A PM error is checked first on every tick. Otherwise IsProcessMode is fed to the
        /// trigger, and the return to OnlineWaitLoad happens when process mode ends.
        /// </summary>
        bool FsmMonitorOnlineProcess(object[] param)
        {
            if (Singleton<PMEntity>.Instance.IsError)
            {
                PostMsg(MSG.Error);
                return false;
            }
            _trigRecipeFinished.CLK = Singleton<PMEntity>.Instance.IsProcessMode;
            if (_trigRecipeFinished.Q)
                return true;
            return false;
        }
    }
}
