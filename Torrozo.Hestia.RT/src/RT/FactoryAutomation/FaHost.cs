/*
 * Connects the equipment runtime to a SECS/GEM factory host through a single GEMController.
 * Initialize wires the controller's callbacks, loads the tool model, applies the configured local
 * HSMS address, fills the sets of library-owned variable names, and starts the log cleaner and a
 * periodic monitor job. Host requests flow in through two paths: remote commands (S2F41/S2F49) go
 * to RemoteCommand and then to the IHostCallback, and Stream 7 and Stream 10 primaries go to
 * handlers that read or write recipes through RecipeFileManager or raise terminal-message events.
 * Equipment events and alarms flow out the other way: NotifyEvent and NotifyAlarm only enqueue
 * items, and MonitorFaTask later drains them on the monitor job after refreshing status variables.
 * Initialize must run before any host traffic or monitor tick, because both use _equipment and the
 * built-in name sets.
 */
using Torrozo.Common.Util;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Device.Custom;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;
using FabConnect.SecsGemInterface.Common;
using FabConnect.SecsGemInterface.Common.ToolModel;
using FabConnect.SecsGemInterface.GemModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Torrozo.RT.FactoryAutomation
{
    /// <summary>
    /// Implements IFaHost on one GEMController; the public status properties read the controller's
    /// current state on every call rather than caching it.
    /// </summary>
    public class FaHost : IFaHost
    {
        /// <summary>
        /// Set only by Initialize; RemoteCommand and SynchronizeSVIDValue dereference it, so a
        /// message or monitor tick arriving before Initialize would fail on null.
        /// </summary>
        public IHostCallback _equipment;
        private readonly GEMController _gem = new GEMController();
        /// <summary>
        /// Assigned in Initialize with MonitorFaTask as its body.
        /// </summary>
        private PeriodicJob _faMonitorThread;
        /// <summary>
        /// Replaced and filled with equipment-constant names in Initialize.
        /// </summary>
        private HashSet<string> _systemBuildInEc = new HashSet<string>(); // build-in constant
        /// <summary>
        /// SynchronizeSVIDValue skips status variables named here, so their values stay under the
        /// GEM library's control instead of being overwritten from the equipment callback.
        /// </summary>
        private HashSet<string> _systemBuildInVariables = new HashSet<string>(); // build-in variable, exclude from the list that get from TSE

        /// <summary>
        /// Hand-off between the Notify* methods, which enqueue on the caller's thread, and
        /// MonitorFaTask, which dequeues on the periodic job; capacity is 300 items.
        /// </summary>
        private FixSizeQueue<FaEventItem> _lstEvent = new FixSizeQueue<FaEventItem>(300);

        private FALogFileCleaner _logCleaner = new FALogFileCleaner();

        /// <summary>
        /// The same name is used in the EV.Subscribe call in Initialize and in both OnReceived*
        /// notifications, so changing it in one place only would break terminal-message display.
        /// </summary>
        private const string EventTerminalMessage = "TerminalMessage";

        public string FaCommunicationState
        {
            get { return _gem.CommunicationState.ToString(); }
        }

        public string FaControlState
        {
            get { return _gem.ControlState.ToString(); }
        }

        public string FaControlSubState
        {
            get { return _gem.ControlRemoteSwitch.ToString(); }
        }

        /// <summary>
        /// True only in the Communicating state; every other state, including WaitCRA, reports not
        /// connected.
        /// </summary>
        public bool IsConnected
        {
            get { return _gem.CommunicationState == CommunicationState.Communicating; }
        }

        public int SpoolingState
        {
            // Exposes the library enum's underlying integer, so callers see numeric codes rather
            // than names.
            get { return (int)_gem.SpoolingState; }
        }

        public string SpoolingActual
        {
            // Returned as the raw attribute string from the status variable, with no parsing.
            get { return _gem.GetAttribute(GEMVariables.SpoolCountActual, AttributeType.StatusVariable); }
        }

        public string SpoolingTotal
        {
            get { return _gem.GetAttribute(GEMVariables.SpoolCountTotal, AttributeType.StatusVariable); }
        }

        public string SpoolingFullTime
        {
            get { return _gem.GetAttribute(GEMVariables.SpoolFullTime, AttributeType.StatusVariable); }
        }

        public string SpoolingStartTime
        {
            get { return _gem.GetAttribute(GEMVariables.SpoolStartTime, AttributeType.StatusVariable); }
        }
        public bool IsSpoolingEnable
        {
            // Convert.ToBoolean(string) accepts only "True"/"False" ignoring case and returns
            // false for null; any other text throws FormatException to the caller.
            get { return Convert.ToBoolean(_gem.GetAttribute(GEMVariables.SpoolEnabled, AttributeType.EquipmentConstant)); }
        }

        public void Initialize(IHostCallback equipment, string modelFile)
        {
            _equipment = equipment;
            // Handlers are attached before the model is loaded so the controller already has every
            // callback when it starts.
            _gem.CommunicationStateChanged += OnCommunicationStateChanged;
            _gem.RemoteCommandS2F41In += _gem_RemoteCommandS2F41In;
            _gem.RemoteCommandS2F49In += _gem_RemoteCommandS2F49In;
            _gem.PrimaryMessageIn += _gem_PrimaryMessageIn;
            _gem.ControlStateChanged += _gem_ControlStateChanged;
            _gem.ShowTrialMessageBox = false;
            // The Stream 7 handlers in this class build and send their own replies.
            _gem.AutoPPDataReply = false;
            // The model file is loaded with the log directory; the HSMS address is then patched in
            // the loaded model and ReInitialize applies it.
            _gem.Initialize(modelFile, PathManager.GetLogDir());
            // The local IP address is read from system configuration once, here; later
            // configuration changes do not reach the controller without another Initialize.
            _gem.EquipmentModel.GemConnection.HSMS.localIPAddress = SC.GetSCString("System_FaLocalIPAddress").Value;
            _gem.ReInitialize();

            // const
            _systemBuildInEc = new HashSet<string>();
            _systemBuildInEc.Add("EstablishCommunicationsTimeout");
            _systemBuildInEc.Add("MaxSpoolTransmit");
            _systemBuildInEc.Add("OverWriteSpool");
            _systemBuildInEc.Add("MaxSpoolCapacity");
            _systemBuildInEc.Add("SpoolEnabled");
            _systemBuildInEc.Add("TimeFormat");

            // These status variable names are excluded from the equipment-driven refresh in
            // SynchronizeSVIDValue.
            _systemBuildInVariables.Add("AlarmsEnabled");
            _systemBuildInVariables.Add("AlarmsSet");
            _systemBuildInVariables.Add("Clock");
            _systemBuildInVariables.Add("ControlState");
            _systemBuildInVariables.Add("EventsEnabled");
            _systemBuildInVariables.Add("PPExecName");
            _systemBuildInVariables.Add("PreviousProcessState");
            _systemBuildInVariables.Add("ProcessState");
            _systemBuildInVariables.Add("SpoolCountActual");
            _systemBuildInVariables.Add("SpoolCountTotal");
            _systemBuildInVariables.Add("SpoolFullTime");
            _systemBuildInVariables.Add("SpoolStartTime");
            _systemBuildInVariables.Add("SpoolState");
            _systemBuildInVariables.Add("SpoolSubstate");

            // Stopped again only in Terminate.
            _logCleaner.Run();

            // Creates the monitor job with a period argument of 200 and MonitorFaTask as its body.
            _faMonitorThread = new PeriodicJob(200, MonitorFaTask, "Monitor FA Thread", true, true);

            // Registers the TerminalMessage event under source "Host" with format "{0}", so each
            // EV.Notify in the OnReceived* hooks shows the message text as its single argument.
            EV.Subscribe(new EventItem("Host", EventTerminalMessage, "{0}", EventLevel.Debug, EventType.Operation));
        }

        /// <summary>
        /// Last control state acted on; starting at EquipmentOffline means the first real change
        /// away from offline is detected.
        /// </summary>
        private ControlState _state = ControlState.EquipmentOffline;

        /// <summary>
        /// Acts only when the controller's state differs from the cached one; only a change into
        /// OnlineRemote logs and posts PMSetRemoteMode. For example, OnlineLocal to OnlineRemote
        /// posts once, while a repeated OnlineRemote notification posts nothing.
        /// </summary>
        private void _gem_ControlStateChanged(object sender, SECsEventArgs e)
        {
            if (_state != _gem.ControlState)
            {
                _state = _gem.ControlState;
                if (_state == ControlState.OnlineRemote)
                {
                    EV.PostInfoLog("FA", Resources.HostControlModeChangeTo_stateNotifySystemChangeToAutoMode, (int)EventLevel.Debug);
                    Singleton<PMEntity>.Instance.PostMsg((int)EventEnumType.PMSetRemoteMode);
                }
            }
        }

        /// <summary>
        /// Maps command strings to controller calls; an unrecognised string does nothing and raises
        /// no error. The two spooling commands return before the attribute is changed because their
        /// setters run on a task.
        /// </summary>
        public void Invoke(string method, object[] args)
        {
            switch (method)
            {
                case "FAEnable":
                    _gem.SetEnable();
                    break;
                case "FADisable":
                    _gem.SetDisable();
                    break;
                case "FAOnline":
                    _gem.SetOnline();
                    break;
                case "FAOffline":
                    _gem.SetOffline();
                    break;
                case "FALocal":
                    _gem.SetLocal();
                    break;
                case "FARemote":
                    _gem.SetRemote();
                    break;
                case "FAEnableSpooling":
                    SetEnableSpooling();
                    break;
                case "FADisableSpooling":
                    SetDisableSpooling();
                    break;
            }
        }

        /// <summary>
        /// Handles S2F41 (body L,2: RCMD, parameter list) and replies S2F42 with HCACK 0 on
        /// acceptance or HCACK 3 plus the reason as CPVALUE on rejection. Malformed bodies, wrong
        /// parameter names and exceptions from the equipment callback all end in the catch, which
        /// replies HCACK 3 with the exception message.
        /// </summary>
        private bool _gem_RemoteCommandS2F41In(SECsTransaction trans)
        {
            try
            {
                string reason;
                // Item 0 of the body list is the command name and item 1 the parameter list that
                // RemoteCommand indexes.
                bool ret = RemoteCommand(trans.Primary.DataItem[0][0].ToString(), trans.Primary.DataItem[0][1], out reason);

                SECsMessage stream_2Sand = _gem.Services.CustomMessage.CreateMessage(2, 42);

                // S2F42 是兩個ITEM （ACK, LISTS ）
                // 獨立成lists由使用者自行加入並列印
                stream_2Sand.DataItem.AddList();

                // HCACK = 0
                if (ret)
                {
                    // S2F41 command accept
                    stream_2Sand.DataItem[0].Add("HCACK", 0, SECsFormat.Binary1);
                }
                else
                {
                    stream_2Sand.DataItem[0].Add("HCACK", 3, SECsFormat.Binary1);
                    stream_2Sand.DataItem[0].Add("CPVALUE", reason, SECsFormat.Ascii);
                }
                // The reply carries the primary's transaction id so the host can pair it with its
                // request.
                _gem.SendReply(stream_2Sand, trans.Id);
            }
            catch (Exception ex)
            {
                LOG.Write(string.Format("Handle_S2F41 Exception: {0}", ex.Message));
                SECsMessage stream2Sand = _gem.Services.CustomMessage.CreateMessage(2, 42);

                // The failure reply here nests CPVALUE two lists deep, unlike the rejection reply
                // in the try block, which adds CPVALUE directly after HCACK.
                stream2Sand.DataItem.AddList();
                stream2Sand.DataItem[0].Add("HCACK", 3, SECsFormat.Binary1);
                stream2Sand.DataItem[0].AddList();
                stream2Sand.DataItem[0][1].AddList();
                stream2Sand.DataItem[0][1].Add("CPVALUE", ex.Message, SECsFormat.Ascii);
                _gem.SendReply(stream2Sand, trans.Id);
            }
            // Returns true on every path; the outcome reaches the host only through HCACK.
            return true;
        }

        /// <summary>
        /// Handles S2F49 the same way as S2F41, but reads the command name from body item 2 and the
        /// parameters from item 3; items 0 and 1 are not read here. The reply is S2F50.
        /// </summary>
        private bool _gem_RemoteCommandS2F49In(SECsTransaction trans)
        {
            try
            {
                bool ret = true;
                string reason = string.Empty;
                SECsMessage stream_2Sand = _gem.Services.CustomMessage.CreateMessage(2, 50);

                ret = RemoteCommand(trans.Primary.DataItem[0][2].ToString(), trans.Primary.DataItem[0][3], out reason);

                stream_2Sand.DataItem.AddList();
                // HCACK = 0
                if (ret)
                {
                    stream_2Sand.DataItem[0].Add("HCACK", 0, SECsFormat.Binary1);
                }
                else
                {
                    stream_2Sand.DataItem[0].Add("HCACK", 3, SECsFormat.Binary1);
                    stream_2Sand.DataItem[0].Add("CPVALUE", reason, SECsFormat.Ascii);
                }
                _gem.SendReply(stream_2Sand, trans.Id);
            }
            catch (Exception ex)
            {
                SECsMessage stream2Sand = _gem.Services.CustomMessage.CreateMessage(2, 50);

                stream2Sand.DataItem.AddList();
                stream2Sand.DataItem[0].Add("HCACK", 3, SECsFormat.Binary1);
                stream2Sand.DataItem[0].AddList();
                stream2Sand.DataItem[0][1].AddList();
                stream2Sand.DataItem[0][1].Add("CPVALUE", ex.Message, SECsFormat.Ascii);
                _gem.SendReply(stream2Sand, trans.Id);
            }
            return true;
        }

        // RCMD with its L,n (L,2 CPNAME CPVAL), of S2F41 or S2F49
        private bool RemoteCommand(string key, SECsDataItem parameters, out string reason)
        {
            // ret stays true for commands that do not set it, such as GOREMOTE. The key is
            // upper-cased, so "start" and "START" match the same case.
            bool ret = true;
            reason = string.Empty;
            switch (key.ToUpper())
            {
                // The first parameter must be named RecipeId and the second LotId, in that order,
                // or an exception is thrown and the caller replies HCACK 3. An optional third
                // parameter named TMRecipe supplies the TM recipe; otherwise it is empty. Example:
                // [(RecipeId,R1),(LotId,L7)] calls RunRecipe("L7", "", "R1").
                case "PP-SELECT":

                    if (parameters[0][0].ToString() != "RecipeId" ||
                        parameters[1][0].ToString() != "LotId")
                        throw new Exception("PP-SELECT Command Format Not Correct");

                    string recipeId = parameters[0][1].ToString();
                    string lotId = parameters[1][1].ToString();
                    string tmRecipe = "";
                    if (parameters.Count > 2 && parameters[2][0].ToString() == "TMRecipe")
                    {
                        tmRecipe = parameters[2][1].ToString();
                    }
                    ret = _equipment.RunRecipe(lotId, tmRecipe, recipeId, out reason);
                    break;
                // Accepted with HCACK 0 and no action here.
                case "GOREMOTE":
                    break;
                case "START":
                    ret = _equipment.Start(out reason);
                    break;
                case "STOP":
                    ret = _equipment.Abort(out reason);
                    break;
                // Parameters are flattened into a dictionary, so a repeated name keeps its last
                // value. RailId, RecipeId, Priority and Valid are required: a missing one throws
                // KeyNotFoundException and bad text throws FormatException, both giving HCACK 3.
                // An empty RecipeId means Failed; for example RailId "2", RecipeId "", Priority
                // "1", Valid "true" gives RecipeResponse(2, Failed, "", 1, true).
                case "RECIPE-RESPONSE":
                    // the host's answer to the RecipeRequest event of a rail
                    var values = new Dictionary<string, string>();
                    for (int i = 0; i < parameters.Count; i++)
                        values[parameters[i][0].ToString()] = parameters[i][1].ToString();
                    DeviceModel.Fa.RecipeResponse(Convert.ToInt32(values["RailId"]), string.IsNullOrEmpty(values["RecipeId"]) ? HostRespStatus.Failed : HostRespStatus.Successful,
                        values["RecipeId"], Convert.ToInt32(values["Priority"]), Convert.ToBoolean(values["Valid"]));
                    break;
                // Unknown commands are rejected with HCACK 3 and "Unknown command <key>" as the
                // reason.
                default:
                    ret = false;
                    reason = string.Format("Unknown command {0}", key);
                    break;
            }
            return ret;
        }

        private void _gem_PrimaryMessageIn(object sender, SECsPrimaryInEventArgs e)
        {
            //message name
            string msg = "S" + e.Inputs.Stream.ToString() + "F" + e.Inputs.Function.ToString();

            // The key is built as "S<stream>F<function>", for example "S7F3". Primaries not listed
            // here get no reply from this method.
            switch (msg)
            {
                case "S7F1":
                    Handle_S7F1(e);
                    break;
                case "S7F5":
                    Handle_S7F5(e);
                    break;
                case "S7F3":
                    Handle_S7F3(e);
                    break;
                case "S7F17":
                    Handle_S7F17(e);
                    break;
                case "S7F19":
                    Handle_S7F19(e);
                    break;
                case "S7F25":
                    Handle_S7F25(e);
                    break;
                case "S10F3":
                    Handle_S10F3(e);
                    break;
                case "S10F5":
                    Handle_S10F5(e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles S7F17: an empty list means delete every recipe, and otherwise each item is one
        /// recipe name. The acknowledge is 0 when no reason was set and 4 when one was; any
        /// exception also acknowledges 4.
        /// </summary>
        private void Handle_S7F17(SECsPrimaryInEventArgs e)  // delete recipe
        {
            try
            {
                string reason = string.Empty;
                SECsMessage stream_7Sand;
                if (e.Inputs.DataItem[0].Count == 0) // empty body, delete all recipes
                {
                    LOG.Write("Handle_S7F17, delete all recipes");
                    DeleteAllRecipes(out reason);
                }
                else
                {
                    List<string> lstRecipeFiles = new List<string>();
                    for (int i = 0; i < e.Inputs.DataItem[0].Count; i++)
                    {
                        string sRecipeFile = e.Inputs.DataItem[0][i].ToString();
                        lstRecipeFiles.Add(sRecipeFile);
                        LOG.Write("Handle_S7F17, delete recipe:" + sRecipeFile);
                    }
                    // Deletion stops at the first failure, so names earlier in the list stay
                    // deleted even though the host receives 4.
                    DeleteRecipe(lstRecipeFiles, out reason);
                }
                // ACK
                stream_7Sand = _gem.Services.ProcessProgram.DeleteProcessProgramAcknowledge(string.IsNullOrEmpty(reason) ? 0 : 4);
                _gem.SendReply(stream_7Sand, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F17 Exception: " + ex.Message);
                SECsMessage ack = _gem.Services.ProcessProgram.DeleteProcessProgramAcknowledge(4);
                _gem.SendReply(ack, e.TransactionID);
            }
        }

        /// <summary>
        /// Iterates a copied list so deletions do not change the collection being enumerated. It
        /// stops at the first name that cannot be deleted and leaves the earlier ones deleted.
        /// These names come from the recipe manager itself, so they are not passed through
        /// IsRelativeRecipeName.
        /// </summary>
        protected void DeleteAllRecipes(out string reason)
        {
            reason = string.Empty;
            List<String> allRecipeList = new List<String>(Singleton<RecipeFileManager>.Instance.GetRecipes(ModuleName.System.ToString(), false));
            foreach (string recipeName in allRecipeList)
            {
                if (!Singleton<RecipeFileManager>.Instance.DeleteRecipe(ModuleName.System.ToString(), recipeName))
                {
                    reason = "Can not delete " + recipeName + ", delete all failed.";
                    EV.PostWarningLog("System", "Can not delete " + recipeName + ", delete all failed.");
                    return;
                }
            }
            EV.PostInfoLog("System", "All recipe deleted");
        }

        /// <summary>
        /// A name that fails IsRelativeRecipeName counts as a failed delete without calling the
        /// recipe manager, and processing stops there. Each successful delete is also posted, as a
        /// warning-level log.
        /// </summary>
        protected void DeleteRecipe(List<string> recipeFiles, out string reason)
        {
            reason = string.Empty;
            foreach (string recipeFile in recipeFiles)
            {
                if (!IsRelativeRecipeName(recipeFile) || !Singleton<RecipeFileManager>.Instance.DeleteRecipe(ModuleName.System.ToString(), recipeFile))
                {
                    reason = "Can not delete " + recipeFile + ".";
                    EV.PostWarningLog("System", "Can not delete " + recipeFile + ".");
                    break;
                }
                else
                {
                    EV.PostWarningLog("System", "Delete recipe " + recipeFile + ".");
                }
            }
        }

        /// <summary>
        /// Handles S7F3 (L,2: PPID, PPBODY). A Binary1 body is decoded as UTF-8 and any other
        /// format is taken as text. The acknowledge is 0 when saved, 5 when the name is rejected or
        /// the save fails, and 1 on any exception, such as a body of unexpected shape.
        /// </summary>
        private void Handle_S7F3(SECsPrimaryInEventArgs e)
        {
            try
            {
                LOG.Write("Handle_S7F4, Request down load recipe");

                //L<2
                //  A PPID - process program
                //  B or U1, U2, U4 PPBODY - process program
                string pathName = e.Inputs.DataItem[0][0].Value.ToString();
                string reason = string.Empty;
                SECsFormat format = e.Inputs.DataItem[0][1].Format;

                bool ret = false;

                //PT3 TM upload recipe in byte format
                if (format == SECsFormat.Binary1)
                {
                    // The cast assumes a Binary1 item's Value is a byte array; anything else
                    // throws InvalidCastException and the host receives acknowledge 1.
                    ret = DownLoadRecipeInByte(pathName, (byte[])e.Inputs.DataItem[0][1].Value, out reason);
                }
                else
                {
                    ret = DownLoadRecipe(pathName, e.Inputs.DataItem[0][1].ToString(), out reason);
                }

                if (ret)
                {
                    SECsMessage ack = _gem.Services.ProcessProgram.ProcessProgramAcknowledge(0);
                    _gem.SendReply(ack, e.TransactionID);
                }
                else
                {
                    SECsMessage ack = _gem.Services.ProcessProgram.ProcessProgramAcknowledge(5);
                    _gem.SendReply(ack, e.TransactionID);
                }
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F4 exception:" + ex.Message);
                SECsMessage ack = _gem.Services.ProcessProgram.ProcessProgramAcknowledge(1);
                _gem.SendReply(ack, e.TransactionID);
            }
        }

        /// <summary>
        /// A name rejected by IsRelativeRecipeName and a failed save produce the same false result
        /// and the same reason text, so the host cannot tell them apart.
        /// </summary>
        protected bool DownLoadRecipe(string name, string content, out string reason)
        {
            bool ret = false;
            reason = string.Empty;
            if (IsRelativeRecipeName(name))
                ret = Singleton<RecipeFileManager>.Instance.SaveAsRecipe(ModuleName.System.ToString(), name, content);
            if (!ret)
            {
                reason = string.Format("save recipe content failed,recipeName:{0}", name);
                LOG.Write(reason);
            }

            return ret;
        }

        /// <summary>
        /// Same rules as DownLoadRecipe; invalid UTF-8 byte sequences are replaced with U+FFFD
        /// during decoding rather than rejected.
        /// </summary>
        protected bool DownLoadRecipeInByte(string name, byte[] content, out string reason)
        {
            bool ret = false;
            reason = string.Empty;
            if (IsRelativeRecipeName(name))
                ret = Singleton<RecipeFileManager>.Instance.SaveAsRecipe(ModuleName.System.ToString(), name, Encoding.UTF8.GetString(content));
            if (!ret)
            {
                reason = string.Format("save recipe content failed,recipeName:{0}", name);
                LOG.Write(reason);
            }
            return ret;
        }

        /// <summary>
        /// Accepts only non-empty, non-rooted names with no segment exactly equal to "..",
        /// splitting on both slash kinds. "PMA\Process\r1" passes; "C:\r1", "\r1" and "PMA\..\..\x"
        /// fail; "a..b" passes because only a whole segment of ".." is refused.
        /// </summary>
        private static bool IsRelativeRecipeName(string name)
        {
            if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name))
                return false;
            foreach (string part in name.Split('\\', '/'))
            {
                if (part == "..")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Handles S7F1 and answers S7F2 with PPGNT 0 when the name is not among the System recipes
        /// and 3 when it already is. The match is exact and case-sensitive. An exception replies
        /// with S7F0.
        /// </summary>
        private void Handle_S7F1(SECsPrimaryInEventArgs e)  // inquire if EC can download
        {
            try
            {
                LOG.Write("Handle_S7F1, Process Program Load Inquire");

                string sPathName = e.Inputs.DataItem[0][0].Value.ToString();

                List<string> sequenceNameList = new List<string>(Singleton<RecipeFileManager>.Instance.GetRecipes(ModuleName.System.ToString(), false));
                int res = 3;
                if (!sequenceNameList.Contains(sPathName))
                    res = 0;

                SECsMessage stream_7sand = _gem.Services.CustomMessage.CreateMessage(7, 2);
                stream_7sand.DataItem.Add("PPGNT", res, SECsFormat.Binary1);

                _gem.SendReply(stream_7sand, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F1 exception:" + ex.Message);
                // Function 0 is the SECS-II abort-transaction reply.
                SECsMessage stream_7Sand = _gem.Services.CustomMessage.CreateMessage(7, 0);
                _gem.SendReply(stream_7Sand, e.TransactionID);
            }
        }

        /// <summary>
        /// Handles S7F5, where the body itself is the recipe name. A valid name with non-empty
        /// content is returned through ProcessProgramData as UTF-8 bytes.
        /// </summary>
        private void Handle_S7F5(SECsPrimaryInEventArgs e)// used to request the recipe body from the recipe name
        {
            try
            {
                LOG.Write("Handle_S7F5,Used to request the transfer of a process program");
                string pathName = e.Inputs.DataItem[0].ToString();

                string reason = string.Empty;

                string recipeBody = IsRelativeRecipeName(pathName) ? Singleton<RecipeFileManager>.Instance.LoadRecipe(ModuleName.System.ToString(), pathName, false) : null;
                if (!string.IsNullOrEmpty(recipeBody))
                {
                    byte[] ppBody = Encoding.UTF8.GetBytes(recipeBody);
                    SECsMessage sendMSG = _gem.Services.ProcessProgram.ProcessProgramData(pathName, ppBody);
                    _gem.SendReply(sendMSG, e.TransactionID);
                }
                else
                {
                    // A rejected name, missing recipe or empty file gets a custom S7F6 list with
                    // RVIACK 1 and the reason string as CPVALUE.
                    SECsMessage sendMSG = _gem.Services.CustomMessage.CreateMessage(7, 6);
                    sendMSG.DataItem.AddList();
                    sendMSG.DataItem[0].Add("RVIACK", 1, SECsFormat.Binary1);
                    sendMSG.DataItem[0].Add("CPVALUE", reason, SECsFormat.Ascii);
                    _gem.SendReply(sendMSG, e.TransactionID);
                }
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F6 exception:" + ex.Message);
                // On an exception the reply is an S7F6 with an empty list.
                SECsMessage sendMSG = _gem.Services.CustomMessage.CreateMessage(7, 6);
                sendMSG.DataItem.AddList();
                _gem.SendReply(sendMSG, e.TransactionID);
            }
        }

        /// <summary>
        /// Handles S7F19 and answers S7F20 with one PPID item per System recipe name in a single
        /// list; with no recipes the list is empty. An exception replies S7F0.
        /// </summary>
        private void Handle_S7F19(SECsPrimaryInEventArgs e)  // about the recipe directory
        {
            try
            {
                string sReason = string.Empty;
                LOG.Write("Handle_S7F19, Request the transmission of the current equipment process program directory");
                List<string> sequenceNameList = new List<string>(Singleton<RecipeFileManager>.Instance.GetRecipes(ModuleName.System.ToString(), false));

                SECsMessage sendMSG = _gem.Services.CustomMessage.CreateMessage(7, 20);
                sendMSG.DataItem.AddList();

                for (int i = 0; i < sequenceNameList.Count; i++)
                {
                    sendMSG.DataItem[0].Add("PPID", sequenceNameList[i], SECsFormat.Ascii);
                }
                _gem.SendReply(sendMSG, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F19 exception:" + ex.Message);
                SECsMessage stream_7Sand = _gem.Services.CustomMessage.CreateMessage(7, 0);
                _gem.SendReply(stream_7Sand, e.TransactionID);
            }
        }

        /// <summary>
        /// Handles S7F25 and replies S7F26. When the recipe is found, the reply holds PPID, MDLN
        /// and SOFTREV, then a list with one CCODE-1 entry whose PPARM list carries the recipe
        /// text. When it is not found, the reply is an empty list and a warning is posted.
        /// </summary>
        private void Handle_S7F25(SECsPrimaryInEventArgs e)  // used to request a PPBODY from the other
        {
            try
            {
                //L,2
                //   1 . required PPID(PPID_DATA - ASCII 40 max characters in PPID)
                //   2 . optional USPROC(ASCII 6 max characters in "USPROC")
                //   3 . required LP(List of PPARM)
                string pathName = e.Inputs.DataItem[0].Value.ToString();
                LOG.Write("Handle_S7F25, request a particular process program from the other");
                SECsMessage stream_7Sand = _gem.Services.CustomMessage.CreateMessage(7, 26);

                stream_7Sand.DataItem.AddList();

                List<string> argument;
                string reason;
                // GetRecipe never throws and returns at most one string, so PPARM1 holds the
                // entire recipe body.
                argument = GetRecipe(pathName, out reason);
                if (argument.Count > 0)
                {
                    stream_7Sand.DataItem[0].Add("PPID", pathName, SECsFormat.Ascii);
                    stream_7Sand.DataItem[0].Add("MDLN", _gem.EquipmentModel.Nameable.model, SECsFormat.Ascii);
                    stream_7Sand.DataItem[0].Add("SOFTREV", _gem.EquipmentModel.Nameable.softwareRev, SECsFormat.Ascii);
                    stream_7Sand.DataItem[0].AddList();
                    // Index 3 is the list added just above, after PPID, MDLN and SOFTREV at 0 to
                    // 2, and [3][0][1] is the parameter list after CCODE. Reordering the Add calls
                    // breaks these indexes.
                    stream_7Sand.DataItem[0][3].AddList();
                    stream_7Sand.DataItem[0][3][0].Add("CCODE", 1, SECsFormat.U1);
                    stream_7Sand.DataItem[0][3][0].AddList();
                    for (int i = 0; i < argument.Count; i++)
                    {
                        stream_7Sand.DataItem[0][3][0][1].Add(string.Format("PPARM{0}", i + 1), argument[i], SECsFormat.Ascii);
                    }
                }
                else
                {
                    EV.PostWarningLog("FA", string.Format("Request {0} failed, {1}", pathName, reason));
                }

                _gem.SendReply(stream_7Sand, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S7F25 exception:" + ex.Message);
                SECsMessage stream_7Sand = _gem.Services.CustomMessage.CreateMessage(7, 0);
                _gem.SendReply(stream_7Sand, e.TransactionID);
            }
        }

        /// <summary>
        /// Tries the sequence file first and falls back to a System recipe. On any failure it
        /// returns an empty list with the exception message in reason instead of throwing.
        /// </summary>
        public List<string> GetRecipe(string pathName, out string reason)
        {
            List<string> items = new List<string>();
            reason = string.Empty;
            try
            {
                // The name is checked before the PMA/PMB rewrite; the rewrite only inserts the
                // fixed segment "Process", so the result stays relative.
                if (!IsRelativeRecipeName(pathName))
                    throw new ArgumentException(string.Format("Invalid recipe name: {0}", pathName));

                string sequenceString = string.Empty;
                if (Singleton<RecipeFileManager>.Instance.CheckSequenceFileExist(pathName))
                    sequenceString = Singleton<RecipeFileManager>.Instance.GetSequence(pathName);

                if (string.IsNullOrEmpty(sequenceString))
                {
                    // A bare module prefix is mapped to its Process folder: "PMA\r1" becomes
                    // "PMA\Process\r1", while "PMA\Clean\r1" is left unchanged. String.Replace
                    // rewrites every occurrence of the text, not only the leading one.
                    if (pathName.StartsWith("PMA") && !pathName.StartsWith(@"PMA\Process") && !pathName.StartsWith(@"PMA\Clean"))
                        pathName = pathName.Replace("PMA", @"PMA\Process");
                    if (pathName.StartsWith("PMB") && !pathName.StartsWith(@"PMB\Process") && !pathName.StartsWith(@"PMB\Clean"))
                        pathName = pathName.Replace("PMB", @"PMB\Process");

                    sequenceString = Singleton<RecipeFileManager>.Instance.LoadRecipe(ModuleName.System.ToString(), pathName, false);
                }
                if (string.IsNullOrEmpty(sequenceString))
                    throw new FileNotFoundException(string.Format("No recipe {0}", pathName));

                items.Add(sequenceString);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = ex.Message;
            }
            return items;
        }

        /// <summary>
        /// Flattens each Step under /Torrozo/TableSequenceData into
        /// "STEP&lt;n&gt;/&lt;attr&gt;:&lt;value&gt;" lines, with n starting at 1. For example, a
        /// first step Name="A" Time="5" gives "STEP1/Name:A" and "STEP1/Time:5". On an exception it
        /// returns the lines collected so far, and the message in reason.
        /// </summary>
        public List<string> GetFormattedSequence(string sequenceName, out string reason)
        {
            List<string> items = new List<string>();
            try
            {
                string sequenceString = Singleton<RecipeFileManager>.Instance.GetSequence(sequenceName);
                // parse to xml file
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(sequenceString);

                var stepes = doc.SelectNodes("/Torrozo/TableSequenceData/Step");

                for (int i = 0; i < stepes.Count; i++)
                {
                    var stepNode = stepes[i] as System.Xml.XmlElement;
                    Dictionary<string, string> d = new Dictionary<string, string>();

                    // attributes ->
                    foreach (System.Xml.XmlAttribute node in stepNode.Attributes)
                    {
                        items.Add(string.Format("STEP{0}/{1}:{2}", i + 1, node.Name, node.Value));
                    }
                }

                reason = string.Empty;

            }
            catch (Exception e)
            {
                LOG.Write(e);
                reason = e.Message;
            }
            return items;
        }

        /// <summary>
        /// Flattens each Step under /TableRecipeData over three levels: the step's attributes, each
        /// child element's attributes, and each grandchild element's attributes, giving paths such
        /// as "STEP2/Gas/Ar:Flow" style keys
        /// "STEP2/&lt;child&gt;/&lt;grandchild&gt;/&lt;attr&gt;:&lt;value&gt;". It loads through
        /// the recipe manager with an empty module name.
        /// </summary>
        public List<string> GetFormattedRecipe(string recipeName, out string reason)
        {
            List<string> items = new List<string>();
            try
            {
                string recipeString = Singleton<RecipeFileManager>.Instance.LoadRecipe("", recipeName);
                // parse to xml file
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(recipeString);

                var stepes = doc.SelectNodes("/TableRecipeData/Step");

                for (int i = 0; i < stepes.Count; i++)
                {
                    var stepNode = stepes[i] as System.Xml.XmlElement;
                    Dictionary<string, string> d = new Dictionary<string, string>();

                    // attributes ->
                    foreach (System.Xml.XmlAttribute node in stepNode.Attributes)
                    {
                        items.Add(string.Format("STEP{0}/{1}:{2}", i + 1, node.Name, node.Value));
                    }
                    // nodes ->
                    foreach (System.Xml.XmlElement node1 in stepNode.ChildNodes)
                    {
                        foreach (System.Xml.XmlAttribute node in node1.Attributes)
                        {
                            items.Add(string.Format("STEP{0}/{1}/{2}:{3}", i + 1, node1.Name, node.Name, node.Value));
                        }

                        foreach (System.Xml.XmlElement node2 in node1.ChildNodes)
                        {
                            foreach (System.Xml.XmlAttribute node3 in node2.Attributes)
                            {
                                items.Add(string.Format("STEP{0}/{1}/{2}/{3}:{4}", i + 1, node1.Name, node2.Name, node3.Name, node3.Value));
                            }
                        }
                    }
                }

                reason = string.Empty;

            }
            catch (Exception e)
            {
                LOG.Write(e);
                reason = e.Message;
            }
            return items;
        }

        /// <summary>
        /// Handles S10F3 by reading the TEXT item under "Ln" by name and raising it as a
        /// terminal-message event. Function is forced to 4 so the reply is S10F4 whatever the
        /// helper built; the acknowledge code is 0 on success and 1 on exception.
        /// </summary>
        private void Handle_S10F3(SECsPrimaryInEventArgs e)
        {
            try
            {
                LOG.Write("Process host single terminal message");
                string terminalMessage = e.Inputs.DataItem["Ln"]["TEXT"].ToString();
                OnReceivedSingleTerminalMessage(terminalMessage);

                SECsMessage ack = _gem.Services.TerminalDisplay.TerminalDisplayAcknowledge((byte)0);
                ack.Function = 4;
                _gem.SendReply(ack, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S10F3 Exception: " + ex.Message);
                SECsMessage ack = _gem.Services.TerminalDisplay.TerminalDisplayAcknowledge((byte)1);
                ack.Function = 4;
                _gem.SendReply(ack, e.TransactionID);
            }
        }

        /// <summary>
        /// Handles S10F5; the text lines are read from body item [0][1]. A line whose value is not
        /// a string fails the cast and is acknowledged with 1. Function is forced to 6 so the reply
        /// is S10F6.
        /// </summary>
        private void Handle_S10F5(SECsPrimaryInEventArgs e)
        {
            try
            {
                LOG.Write("Process host multiple terminal message");
                List<string> terminalMessages = new List<string>();
                string reason = string.Empty;

                for (int i = 0; i < e.Inputs.DataItem[0][1].Count; i++)
                {
                    terminalMessages.Add((string)e.Inputs.DataItem[0][1][i].Value);
                }

                OnReceivedMultipleTerminalMessage(terminalMessages);

                SECsMessage ack = _gem.Services.TerminalDisplay.TerminalDisplayAcknowledge((byte)0);
                ack.Function = 6;
                _gem.SendReply(ack, e.TransactionID);
            }
            catch (Exception ex)
            {
                LOG.Write("Handle_S10F5 Exception: " + ex.Message);
                SECsMessage ack = _gem.Services.TerminalDisplay.TerminalDisplayAcknowledge((byte)1);
                ack.Function = 6;
                _gem.SendReply(ack, e.TransactionID);
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how host text is shown; the base raises the
        /// TerminalMessage event registered in Initialize.
        /// </summary>
        protected virtual void OnReceivedSingleTerminalMessage(string terminalMessage)
        {
            EV.Notify("Host", EventTerminalMessage, terminalMessage);
        }

        /// <summary>
        /// Raises one event per line, in the host's order.
        /// </summary>
        protected virtual void OnReceivedMultipleTerminalMessage(List<string> terminalMessage)
        {
            foreach (string message in terminalMessage)
            {
                EV.Notify("Host", EventTerminalMessage, message);
            }
        }

        /// <summary>
        /// Stops the log cleaner only; the controller and the monitor job are not touched here.
        /// </summary>
        public void Terminate()
        {
            _logCleaner.Stop();
        }

        public void Enable()
        {
            _gem.SetEnable();
        }

        public void Disable()
        {
            _gem.SetDisable();
        }

        public void NotifyEvent(string eventName, Dictionary<string, string> dvid, Dictionary<string, object> objDvid)
        {
            // Only enqueues the item. The dictionaries are stored by reference and read later by
            // MonitorFaTask, so changes the caller makes after this call can affect what is sent.
            _lstEvent.Enqueue(new FaEventItem { dvid = dvid, objDvid = objDvid, EventName = eventName, IsAlarm = false });
        }

        public void NotifyAlarm(string alarmName, Dictionary<string, string> dvid, Dictionary<string, object> objDvid, string text)
        {
            // Alarm items carry the text that SetAlarm writes into the alarm description.
            _lstEvent.Enqueue(new FaEventItem { dvid = dvid, objDvid = objDvid, EventName = alarmName, IsAlarm = true, Text = text });
        }

        public void NotifyEvent(string eventName, Dictionary<string, string> dvid)
        {
            _lstEvent.Enqueue(new FaEventItem { dvid = dvid, EventName = eventName, IsAlarm = false });
        }

        public void NotifyAlarm(string alarmName, Dictionary<string, string> dvid, string text)
        {
            _lstEvent.Enqueue(new FaEventItem { dvid = dvid, EventName = alarmName, IsAlarm = true, Text = text });
        }

        public void SetLocalControl()
        {
            // Runs on a task, so this returns before the control state changes, and exceptions in
            // the task are not observed here.
            Task.Factory.StartNew(() => _gem.SetLocal());
        }

        public void SetRemoteControl()
        {
            Task.Factory.StartNew(() => _gem.SetRemote());
        }

        public void SetEnableSpooling()
        {
            // Sets the SpoolEnabled equipment constant on a task; IsSpoolingEnable may still read
            // the old value right after the call.
            Task.Factory.StartNew(() => _gem.SetAttribute(GEMVariables.SpoolEnabled, AttributeType.EquipmentConstant, "true"));
        }

        public void SetDisableSpooling()
        {
            Task.Factory.StartNew(() => _gem.SetAttribute(GEMVariables.SpoolEnabled, AttributeType.EquipmentConstant, "false"));
        }

        /// <summary>
        /// Each tick first refreshes status variables, then drains every queued item. For each item
        /// it writes the string values, then the object values, then "EventName" as data variables,
        /// and finally sends the event or sets the alarm. An exception ends draining for this tick;
        /// the item being processed has already been dequeued, while later items wait for the next
        /// tick.
        /// </summary>
        public bool MonitorFaTask()
        {
            // Reused as the ref target of TryDequeue for every item drained in this tick.
            FaEventItem item = new FaEventItem();

            try
            {
                SynchronizeSVIDValue();

                while (_lstEvent.TryDequeue(ref item))
                {
                    if (item.dvid != null)
                    {
                        foreach (KeyValuePair<string, string> kv in item.dvid)
                        {
                            SetDVIDValue(kv.Key, kv.Value);
                        }
                    }
                    if (item.objDvid != null)
                    {
                        foreach (KeyValuePair<string, object> kv in item.objDvid)
                        {
                            SetDVIDValue(kv.Key, kv.Value);
                        }
                    }

                    // Written after the payload, so a payload entry named EventName is overwritten
                    // by the item's own name.
                    SetDVIDValue("EventName", item.EventName);

                    if (item.IsAlarm)
                    {
                        // SetAlarm runs on a task, so alarm failures do not reach this catch.
                        SetAlarm(item.EventName, item.Text);
                    }
                    else
                    {
                        SendEvent(item.EventName);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return true;
        }

        /// <summary>
        /// Only the transition into Communicating is handled; the tool is set online first and then
        /// remote. The remote change then reaches _gem_ControlStateChanged, which notifies the
        /// process module.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, SECsEventArgs e)
        {
            // when communication between host and tool is connected, switch tool to online and remote
            if (_gem.CommunicationState == CommunicationState.Communicating)
            {
                _gem.SetOnline();
                _gem.SetRemote();
            }
        }

        /// <summary>
        /// Returns after a warning when there is no connection or the state is Disabled,
        /// Disconnecting or WaitCRA. Otherwise the terminal request is built and sent on a task, so
        /// the caller does not wait for the send.
        /// </summary>
        public void SendTerminalMessageToHost(string message)
        {
            if (!_gem.IsConnected || _gem.CommunicationState == CommunicationState.Disabled || _gem.CommunicationState == CommunicationState.Disconnecting || _gem.CommunicationState == CommunicationState.WaitCRA)
            {
                EV.PostWarningLog("FA", "Host not connected, send terminal message failed.", (int)EventLevel.Debug);
                return;
            }

            LOG.Write("Send terminal message to host:" + message);

            Task.Factory.StartNew(() =>
            {
                SECsMessage terminalMessage = _gem.Services.TerminalDisplay.TerminalRequest(message);
                _gem.Send(terminalMessage);
            });
        }

        /// <summary>
        /// For every status variable in the model except the built-in ones, it pulls the value from
        /// the equipment callback. An exception from any variable ends the pass for the rest until
        /// the next monitor tick.
        /// </summary>
        public void SynchronizeSVIDValue()
        {
            try
            {
                foreach (SVID sv in _gem.EquipmentModel.StatusVariables.SVIDCollection)
                {
                    if (sv != null && !_systemBuildInVariables.Contains(sv.logicalName))
                    {
                        // List-type variables are rebuilt from the returned strings, with each
                        // string used as both item name and value; a null or empty result clears
                        // the list.
                        if (sv.valueType == SECSFormats.List)
                        {
                            List<string> svValueList = _equipment.GetListSvidValue(sv.logicalName);
                            if (svValueList != null && svValueList.Count > 0)
                            {
                                //update list
                                SECsDataItem item = new SECsDataItem(SECsFormat.List);
                                foreach (string s in svValueList)
                                {
                                    item.Add(s, s);
                                }

                                _gem.SetListAttribute(sv.logicalName, AttributeType.StatusVariable, item);
                            }
                            else
                            {
                                SECsDataItem item = new SECsDataItem(SECsFormat.List);
                                item.Clear();

                                _gem.SetListAttribute(sv.logicalName, AttributeType.StatusVariable, item);
                            }
                        }
                        else
                        {
                            // A null or empty scalar value leaves the previous value in place.
                            // Boolean variables are normalised, so "0" becomes "False" and "yes"
                            // becomes "True".
                            var svValue = _equipment.GetSvidValue(sv.logicalName);
                            if (!string.IsNullOrEmpty(svValue))
                            {
                                if (sv.valueType == SECSFormats.Boolean)
                                    svValue = ConvertToBoolean(svValue).ToString();
                                _gem.SetAttribute(sv.logicalName, AttributeType.StatusVariable, svValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Torrozo.Core.RT.Log.LOG.Write("Synchronize FA Model Data exception:" + e.Message);
            }
        }
        /// <summary>
        /// Returns false without writing when the value is null, the model is not loaded, or no
        /// data variable has this logical name. A Boolean-typed variable is normalised through
        /// ConvertToBoolean before the write.
        /// </summary>
        private bool SetDVIDValue(string localName, string value)
        {
            if (value == null)
                return false;

            if (_gem.EquipmentModel == null || !_gem.EquipmentModel.DataVariables.DVIDCollection.IsExistLogicalName(localName))
                return false;

            foreach (VariableType vType in _gem.EquipmentModel.DataVariables.DVIDCollection)
            {
                if (vType.logicalName == localName)
                {
                    if (vType.valueType == SECSFormats.Boolean)
                    {
                        value = ConvertToBoolean(value).ToString();
                    }
                    break;
                }
            }

            _gem.SetAttribute(localName, AttributeType.DataVariable, value);
            return true;
        }

        /// <summary>
        /// Only "0" and "false" in any case map to false; every other text, including "", "no" and
        /// "off", maps to true. Callers filter out null first, because null would throw at ToLower.
        /// </summary>
        private bool ConvertToBoolean(string value)
        {
            if (value == "0" || value.ToLower() == "false")
                return false;
            return true;
        }

        /// <summary>
        /// Sends the collection event only when its name is in the controller's enabled-event list;
        /// disabled or unknown names are dropped without notice, and errors are logged.
        /// </summary>
        private void SendEvent(string eventName)
        {
            try
            {
                if (_gem.EquipmentModel != null)
                {
                    var ccs = _gem.GetAllEnabledEvents();
                    if (ccs.Contains(eventName))
                    {
                        _gem.SendCollectionEvent(eventName);
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Write("SendEvent Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs on a task. Only alarms in the enabled-alarm list are set, and their model
        /// description is overwritten with the given text first, so the host sees this text for the
        /// alarm.
        /// </summary>
        public void SetAlarm(string alarmTag, string text)
        {
            Task.Factory.StartNew(() =>
            {
                ArrayList alarms = _gem.GetAllEnabledAlarms();
                if (alarms.Contains(alarmTag))
                {
                    _gem.EquipmentModel.Alarms[alarmTag].description = text;
                    _gem.SetAlarm(alarmTag);
                }
            });
        }

        /// <summary>
        /// Object values are written as Convert.ToString text; for a Boolean data variable, true
        /// becomes "True" and 0 becomes "False" through ConvertToBoolean.
        /// </summary>
        private bool SetDVIDValue(string localName, object value)
        {
            if (value == null)
                return false;

            if (_gem.EquipmentModel == null || !_gem.EquipmentModel.DataVariables.DVIDCollection.IsExistLogicalName(localName))
                return false;

            foreach (VariableType vType in _gem.EquipmentModel.DataVariables.DVIDCollection)
            {
                if (vType.logicalName == localName)
                {
                    if (vType.valueType == SECSFormats.Boolean)
                    {
                        value = ConvertToBoolean(Convert.ToString(value)).ToString();
                    }
                    break;
                }
            }

            _gem.SetAttribute(localName, AttributeType.DataVariable, Convert.ToString(value));
            return true;
        }

        /// <summary>
        /// 如果傳送的值为空，則把該Alarm進行清除
        /// </summary>
        /// <param name="alarmTag"></param>
        public void ClearAlarm(string alarmTag)
        {
            try
            {
                // A named tag is cleared only when it is currently set. A null or empty tag
                // instead clears every alarm currently set; for example, with A and B set,
                // ClearAlarm("") clears both. Errors are logged and not rethrown.
                ArrayList alarms = _gem.GetAllSetAlarms();
                if (alarms != null && alarms.Count > 0 && alarms.Contains(alarmTag))
                    _gem.ClearAlarm(alarmTag);

                if (string.IsNullOrEmpty(alarmTag))
                {
                    foreach (object o in alarms)
                    {
                        _gem.ClearAlarm(o.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Write("Clear Alarm Error : " + ex.Message);
            }
        }
    }
}
