/*
 * Acts as the runtime's command entry point. Initialize starts the RouteManager, subscribes Invoke
 * to every RtOperation name except those starting with "Job", forwards events and alarms to
 * FaManager, and registers the backend views. Invoke parses a command name, refuses chamber
 * operations while PMEntity is in auto mode, and then either posts a message to PMEntity,
 * DeviceEntity or TMEntity, calls a device operation, or acts directly on config, recipes,
 * magazines or the signal tower. Posting through the checked PostMsg asks the target entity's
 * Check first and reports the refusal reason as an event.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.Backend;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using static Torrozo.Hestia.RT.Device.DeviceModel;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.MaterialTracking;
using Torrozo.RT.FactoryAutomation;
using Torrozo.RT.Module;
using Properties = Torrozo.Hestia.RT.Properties;

namespace Torrozo.RT
{
    public partial class RTEntity : Singleton<RTEntity>
    {
        /// <summary>
        /// Holds the RouteManager singleton so that Terminate can shut it down; it stays null until
        /// Initialize runs.
        /// </summary>
        private RouteManager rm = null;
        // the names the UI's "Set" gives the Rf operations
        private static readonly Dictionary<string, string> RfSetNames = new Dictionary<string, string> { { "DeviceControl", "SetPowerOnOff" }, { "Power", "SetPower" }, { "C1", "SetMatchPositionC1" }, { "C2", "SetMatchPositionC2" }, { "MatchMode", "SetMatchMode" } };

        public RTEntity()
        {
        }

        /// <summary>
        /// RouteManager is initialized before operations are subscribed, so its state machine
        /// exists before Invoke can receive any command.
        /// </summary>
        public bool Initialize()
        {
            rm = Singleton<RouteManager>.Instance;
            rm.Initialize();

            RegisterMethod();

            // Alarm events go through Instance_OnAlarmEvent, which also feeds PMEntity; plain
            // events are only relayed to FaManager.
            Singleton<EventManager>.Instance.OnAlarmEvent += Instance_OnAlarmEvent;

            Singleton<EventManager>.Instance.FireEvent += InstanceOnOnEvent;

            //注册需要显示的视图
            UserLoginView.AddCustomView("IO", new IoDataView());
            UserLoginView.AddCustomView("Config", new SystemConfigView());
            UserLoginView.AddCustomView("Pump", new PumpView());
            UserLoginView.AddCustomView("Device", new DeviceConfigBackendView());
            UserLoginView.AddCustomView("License", new LicenseView());

            if (SC.GetValue<bool>("System_IsSimulatorMode"))
            {
            }
            return true;
        }

        private void InstanceOnOnEvent(EventItem item)
        {
            Singleton<FaManager>.Instance.NotifyEvent(item.EventEnum, item.dvid);
        }

        /// <summary>
        /// Every alarm is reported to FaManager. The event level is mapped to an FSM message: Alarm
        /// becomes ALARM, Error becomes ERROR, and any other level becomes WARNING.
        /// </summary>
        private void Instance_OnAlarmEvent(EventItem item)
        {
            Singleton<FaManager>.Instance.NotifyAlarm(item.EventEnum, item.dvid, item.Description);
            FSM_MSG msg = FSM_MSG.WARNING;
            if (item.Level == EventLevel.Alarm)
                msg = FSM_MSG.ALARM;
            else if (item.Level == EventLevel.Error)
                msg = FSM_MSG.ERROR;

            // Events whose source is the FA module are not sent on to PMEntity. The unchecked
            // PostMsg overload is used here, so PMEntity's Check is skipped and the message
            // carries the event Id and Description.
            if (item.Source != ModuleName.FA.ToString())
            {
                PostMsg<PMEntity, FSM_MSG>(msg, new object[] {item.Id, item.Description});
            }
        }

        /// <summary>
        /// Operation names starting with "Job" are left unsubscribed, so OP never routes them to
        /// Invoke; all other RtOperation names share the same handler.
        /// </summary>
        private void RegisterMethod()
        {
            foreach (string item in Enum.GetNames(typeof(RtOperation)))
            {
                if (item.Substring(0, 3) == "Job")
                {
                    continue;
                }
                OP.Subscribe(item, Invoke);
            }
        }

        /// <summary>
        /// Safe to call before Initialize, because the null-conditional operator skips the call
        /// when rm has not been set.
        /// </summary>
        public void Terminate()
        {
            rm?.Terminate();
        }

        //业务模块使用的通讯系统
        public bool Invoke(string cmd, params object[] args)
        {
            // Builds a printable argument list for the debug event. For example, args {5, null}
            // become "(5, NULL, ", and removing the trailing two characters gives "(5, NULL)"; no
            // arguments give "()".
            bool result = true;
            string parms = "";
            if (args.Length == 0)
                parms = "()";
            else
            {
                parms += "(";
                foreach (var item in args)
                {
                    if (item == null)
                    {
                        parms += "NULL, ";
                    }
                    else
                    {
                        parms += item.ToString();
                        parms += ", ";
                    }
                }

                if (parms.Length > 2)
                    parms = parms.Remove(parms.Length - 2, 2);
                parms += ")";
            }
            // MCMD_RESET is the only command not logged as a debug message.
            if (cmd != RtOperation.MCMD_RESET.ToString())
                EV.PostMessage(ModuleName.RT.ToString(),EventEnum.DefaultDebug , string.Format(Properties.Resources.RTEntity_Invoke_Operation01, cmd, parms));

            // The parse ignores case, so "pumpdown" matches PumpDown. An unknown name is reported
            // and returns false before any action is taken.
            if (!System.Enum.TryParse(cmd, true, out RtOperation op))//判断是否有此命令
            {
                EV.PostMessage(ModuleName.RT.ToString(), EventEnum.DefaultDebug, string.Format(Properties.Resources.RTEntity_Invoke_UndefinedOperation0, cmd));
                return false;
            }
            try
            {
                #region SPECIAL OPERATION FOR OFFLINE CHECK
                // In auto mode, the chamber operations listed below are rejected with an
                // AutoModeCanNotDoBecauseOfPm event; every other command, including DEVICE_CMD,
                // still goes through.
                var isAutoMode = Singleton<PMEntity>.Instance.IsAutoMode;
                string reason = string.Empty;
                if (isAutoMode)
                {
                    var operations = new List<RtOperation>
                    {
                        RtOperation.GasFlow, RtOperation.StopGasFlow, RtOperation.Cooling, RtOperation.StopCooling, RtOperation.LeakCheck, RtOperation.PumpDown, RtOperation.CyclePurge, RtOperation.RfPower, RtOperation.StopPumpDown, RtOperation.Vent
                    };
                    if (operations.Contains(op))
                    {
                        reason = string.Format(Properties.Resources.RTEntity_Invoke_ChamberInAutoModeCanNotDo0, op.ToString());
                        EV.PostMessage(ModuleName.RT.ToString(), EventEnum.AutoModeCanNotDoBecauseOfPm, reason);
                        return false;
                    }
                }
                #endregion

                switch (op)
                {
                    // Expects args[0] as the device config name, args[1] as the operation name,
                    // and any further entries as operation parameters.
                    case RtOperation.DEVICE_CMD:
                        string config = (string) args[0];
                        string method = (string) args[1];
                        // An operation name that appears as a key in RfSetNames is replaced by its
                        // mapped name before the check and the call. For example, method "Power"
                        // becomes "SetPower".
                        if (RfSetNames.ContainsKey(method)) method = RfSetNames[method];
                        if (!CheckDeviceOperation(config, method, out reason))
                        {
                            EV.PostMessage(ModuleName.RT.ToString(), EventEnum.AutoModeCanNotDoBecauseOfPm, reason);
                            return false;
                        }
                        // Extra arguments are passed on as strings. For example, args {"Rf1",
                        // "Power", 300} produce DeviceCmd("Rf1", "SetPower", "300"). A null extra
                        // argument throws inside the try block and makes Invoke return false.
                        object[] objs = new object[args.Length - 2];
                        for (int i = 2; i < args.Length; i++)
                            objs[i - 2] = args[i].ToString();
                        DeviceCmd(config, method, objs);
                        break;
                    case RtOperation.PumpDown:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.PumpDown, out reason);
                        break;
                    case RtOperation.StopPumpDown:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.StopPumpDown, out reason);
                        break;
                    case RtOperation.GasFlow:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.GasFlow, out reason, args);
                        break;
                    case RtOperation.StopGasFlow:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.StopGasFlow, out reason);
                        break;
                    case RtOperation.Cooling:
                        result= PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.Cooling, out reason, args);
                        break;
                    case RtOperation.StopCooling:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.StopCooling, out reason);
                        break;
                    case RtOperation.RfPower:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RfPower, out reason, args);
                        break;
                    case RtOperation.CyclePurge:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.CyclePurge, out reason);
                        break;
                    case RtOperation.Vent:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.Vent, out reason);
                        break;
                    case RtOperation.Abort:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.Abort, out reason);
                        break;
                    // Writes the config item first. When the item is System_Language, the UI
                    // culture is then switched: the value 2 selects zh-CN and any other value
                    // selects en-US.
                    case RtOperation.UpdateSC:
                        SC.SetItemValue((string) args[0], args[1]);
                        if ((string)args[0] == "System_Language")
                        {
                            if ((int)SC.GetItemValue("System_Language") == 2)
                            {
                                RtApplication.UpdateCultureResource("zh-CN");
                            }
                            else
                            {
                                RtApplication.UpdateCultureResource("en-US");
                            }
                        }
                        break;
                    case RtOperation.RunRecipe:                       
                        // Alarms are cleared before the recipe is loaded, so they are gone even
                        // when loading or validation fails below.
                        EV.ClearAlarmEvent();
                        string product = (string) args[0];
                        string recipeName = (string) args[1];
                        string filePath = Singleton<RecipeFileManager>.Instance.LoadRecipe(ModuleName.RT.ToString(), recipeName, true);
                        if (string.IsNullOrEmpty(filePath))
                        {
                            EV.PostMessage(ModuleName.RT.ToString(), EventEnum.DefaultOPError, ModuleName.RT.ToString(), string.Format(Properties.Resources.RTEntity_Invoke_ErrorDuringReadRecipeFile0, recipeName));
                            return false;
                        }

                        List<string> valids;
                        // On an invalid recipe, the validation messages are concatenated without a
                        // separator into the error dialog body, and nothing is posted to PMEntity.
                        if (!Singleton<RecipeFileManager>.Instance.CheckRecipe(ModuleName.RT.ToString(), filePath, out valids))
                        {
                            EV.PostMessage(ModuleName.RT.ToString(), EventEnum.DefaultOPError, ModuleName.RT.ToString(), string.Format(Properties.Resources.RTEntity_Invoke_RecipeFileContentNotValid0, recipeName));
                            string msg = "";
                            foreach (var s in valids)
                                msg += s;
                            EV.PostPopDialogMessage(EventLevel.Error, string.Format(Properties.Resources.RTEntity_Invoke_RecipeFileNotValid0, recipeName), msg);
                            return false;
                        }
                        // Arguments are posted in the order recipe name, loaded file path, then
                        // product.
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RunRecipe, out reason, recipeName, filePath, product);
                        break;

                    case RtOperation.RecipeSkipStep:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RecipeSkipStep, out reason);
                        break;
                    case RtOperation.RecipeAbort:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RecipeAbort, out reason);
                        break;
                    case RtOperation.RecipeResume:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RecipeResume, out reason);
                        break;
                    case RtOperation.LeakCheck:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.LeakCheck, out reason, args);
                        break;
                    case RtOperation.DeleteLeakCheckResult:
                        Singleton<LeakCheckResultManager>.Instance.Delete(args[0].ToString());
                        break;
                    case RtOperation.BuzzerOff:
                        SignalTower.SwitchOffBuzzer();
                        break;
                    case RtOperation.BuzzerOn:
                        SignalTower.SwitchOnBuzzerAndRed();
                        break;
                    case RtOperation.MCMD_RESET:
                        EV.ClearAlarmEvent();
                        Singleton<FaManager>.Instance.ClearAlarm("");
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.Reset, out reason);
                        // The &= operator still evaluates its right side, so all three entities
                        // get their reset request even if an earlier one is refused; result is
                        // true only if every Check passed, and reason ends up holding the last
                        // entity's text.
                        result &= PostMsg<DeviceEntity, DeviceEntity.MSG>(DeviceEntity.MSG.RESET, out reason);
                        result &= PostMsg<TMEntity, TMEntity.MSG>(TMEntity.MSG.Reset, out reason);
                        break;
                    case RtOperation.SaveMagazineType:
                        Singleton<MagazineManager>.Instance.SaveType((string)args[0]);
                        break;
                    case RtOperation.Auto:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.SetAutoMode, out reason);
                        break;
                    case RtOperation.Manual:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.SetManualMode, out reason);
                        break;
                    case RtOperation.PmOnline:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.SetOnLineMode, out reason);
                        break;
                    case RtOperation.PmOffline:
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.SetOfflineMode, out reason);
                        break;
                    case RtOperation.CreateMagazine:
                        // args[0] must be a ModuleName member name and args[1] an integer text. A
                        // parse failure throws, the exception is logged below, and Invoke returns
                        // false.
                        Singleton<MagazineManager>.Instance.CreateMagazine((ModuleName)Enum.Parse(typeof(ModuleName), (string)args[0]), int.Parse(args[1].ToString()));
                        break;
                    case RtOperation.DeleteMagazine:
                        Singleton<MagazineManager>.Instance.DeleteMagazine((ModuleName)Enum.Parse(typeof(ModuleName), (string)args[0]), int.Parse(args[1].ToString()));
                        break;
                    case RtOperation.EditMagazine:
                        // Takes the module name, two integers and a boolean, all parsed from their
                        // string forms in that argument order.
                        Singleton<MagazineManager>.Instance.MoveMagazineLine((ModuleName)Enum.Parse(typeof(ModuleName), (string)args[0]), int.Parse(args[1].ToString()), int.Parse(args[2].ToString()), bool.Parse(args[3].ToString()));
                        break;
                    case RtOperation.RecoverProcessError:
                        string recoverRecipe = (string)args[0];
                        result = PostMsg<PMEntity, PMEntity.MSG>(PMEntity.MSG.RecoverProcessError, out reason, recoverRecipe, Singleton<RecipeFileManager>.Instance.LoadRecipe(ModuleName.RT.ToString(), recoverRecipe, true));
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by a command is logged under the command name and turned
                // into a false result instead of propagating to the caller.
                LOG.Error(string.Format(Properties.Resources.RTEntity_Invoke_Invoke0Exception, cmd), e);
                result = false;
            }

            // Commands without an explicit result, such as DEVICE_CMD or BuzzerOff, leave result
            // true, so they return true once they have run.
            if (!result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts without calling the entity's Check, so the message is queued whatever state the
        /// target entity is in.
        /// </summary>
        private void PostMsg<TEntity, TMsg>(TMsg msg, params object[] objs) where TEntity : class, IEntity, new() where TMsg : struct
        {
            Singleton<TEntity>.Instance.PostMsg(msg, objs);
        }

        /// <summary>
        /// Converts the enum message to its integer value for the target's Check. If the check
        /// refuses, it posts the reason as an event and returns false without posting the message.
        /// </summary>
        private bool PostMsg<TEntity, TMsg>(TMsg msg, out string reason, params object[] objs)
            where TEntity : class, IEntity, new() where TMsg : struct
        {
            if (!Singleton<TEntity>.Instance.Check(Convert.ToInt32(msg), out reason, objs))
            {
                EV.PostMessage(ModuleName.RT.ToString(), EventEnum.AutoModeCanNotDoBecauseOfPm, reason);
                return false;
            }
            
            Singleton<TEntity>.Instance.PostMsg(msg, objs);
            return true;
        }

        private void DeviceCmd(string name, string cmd, params object[] args)
        {
            // Joins the config and operation names with a dot to form the device operation name,
            // for example "Rf1.SetPower", and passes the remaining arguments through unchanged.
            DEVICE.Do($"{name}.{cmd}", 0, true, args);
        }
    }
}
