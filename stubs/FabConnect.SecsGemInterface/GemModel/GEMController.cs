/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. The equipment side of GEM: communication, control and spooling state,
 * attributes, enabled events and alarms. It opens no socket: it listens at its HSMS address for a GemHost in
 * the same process, what it sends goes into Outbox (one line each in FabConnect_yyyyMMdd.log of the log
 * folder), and S5/S6 messages are spooled while not communicating.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FabConnect.SecsGemInterface.Common;
using FabConnect.SecsGemInterface.Common.ToolModel;

namespace FabConnect.SecsGemInterface.GemModel
{
    public class GEMController
    {
        private readonly object _sync = new object();
        private readonly Dictionary<AttributeType, Dictionary<string, object>> _attributes = new Dictionary<AttributeType, Dictionary<string, object>>();
        private readonly List<string> _enabledEvents = new List<string>();
        private readonly List<string> _enabledAlarms = new List<string>();
        private readonly List<string> _setAlarms = new List<string>();
        private readonly Queue<SECsMessage> _spool = new Queue<SECsMessage>();
        private string _logDir;
        private long _lastId;
        private long _establishId;
        private string _address;

        // the controllers listening, by HSMS address
        private static readonly ConcurrentDictionary<string, GEMController> Listening = new ConcurrentDictionary<string, GEMController>();

        // messages sent to the host, in order
        internal readonly ConcurrentQueue<SECsMessage> Outbox = new ConcurrentQueue<SECsMessage>();

        public event EventHandler<SECsEventArgs> CommunicationStateChanged;
        public event EventHandler<SECsEventArgs> ControlStateChanged;
        public event EventHandler<SECsPrimaryInEventArgs> PrimaryMessageIn;
        public event Func<SECsTransaction, bool> RemoteCommandS2F41In;
        public event Func<SECsTransaction, bool> RemoteCommandS2F49In;

        public bool ShowTrialMessageBox { get; set; }

        public bool AutoPPDataReply { get; set; }

        public CommunicationState CommunicationState { get; private set; }

        public ControlState ControlState { get; private set; }

        public ControlRemoteSwitch ControlRemoteSwitch { get; private set; }

        public SpoolingState SpoolingState { get; private set; }

        public bool IsConnected
        {
            get { return CommunicationState == CommunicationState.Communicating; }
        }

        public EquipmentModel EquipmentModel { get; private set; }

        public GemServices Services { get; } = new GemServices();

        public void Initialize(string modelFile, string logDir)
        {
            EquipmentModel = EquipmentModel.Load(modelFile);
            _logDir = logDir;
            Directory.CreateDirectory(logDir);
            ReInitialize();
        }

        // restarts from the current model (keeps changes made to it since Initialize)
        public void ReInitialize()
        {
            lock (_sync)
            {
                CommunicationState = CommunicationState.Disabled;
                ControlState = ControlState.EquipmentOffline;
                ControlRemoteSwitch = ControlRemoteSwitch.Local;
                SpoolingState = SpoolingState.Inactive;
                _spool.Clear();
                _attributes.Clear();
                foreach (AttributeType type in Enum.GetValues(typeof(AttributeType)))
                    _attributes[type] = new Dictionary<string, object>();
                Seed(AttributeType.StatusVariable, EquipmentModel.StatusVariables.SVIDCollection);
                Seed(AttributeType.DataVariable, EquipmentModel.DataVariables.DVIDCollection);
                Dictionary<string, object> sv = _attributes[AttributeType.StatusVariable];
                sv[GEMVariables.SpoolCountActual] = sv[GEMVariables.SpoolCountTotal] = "0";
                sv[GEMVariables.SpoolFullTime] = sv[GEMVariables.SpoolStartTime] = "";
                _attributes[AttributeType.EquipmentConstant][GEMVariables.SpoolEnabled] = "false";
                _attributes[AttributeType.EquipmentConstant][GEMVariables.MaxSpoolCapacity] = "1000";
                _enabledEvents.Clear();
                _enabledEvents.AddRange(EquipmentModel.Events.Keys);
                _enabledAlarms.Clear();
                _enabledAlarms.AddRange(EquipmentModel.Alarms.Keys);
                _setAlarms.Clear();
                if (_address != null)
                    Listening.TryRemove(_address, out GEMController _);
                _address = EquipmentModel.GemConnection.HSMS.localIPAddress;
                Listening[_address] = this;
                Log("Initialized " + EquipmentModel.Nameable.model + " " + EquipmentModel.Nameable.softwareRev + ", listening at HSMS " + _address + " (in process)");
            }
        }

        private void Seed(AttributeType type, IEnumerable<VariableType> variables)
        {
            foreach (VariableType v in variables)
                _attributes[type][v.logicalName] = v.valueType == SECSFormats.List ? (object)new SECsDataItem(SECsFormat.List) : "";
        }

        // Disabled -> WaitCRA, sending S1F13; communication comes when the host answers
        public void SetEnable()
        {
            if (CommunicationState != CommunicationState.Disabled)
                return;
            SECsMessage request = new SECsMessage(1, 13);
            request.DataItem.AddList();
            request.DataItem[0].Add("MDLN", EquipmentModel.Nameable.model, SECsFormat.Ascii);
            request.DataItem[0].Add("SOFTREV", EquipmentModel.Nameable.softwareRev, SECsFormat.Ascii);
            _establishId = Interlocked.Increment(ref _lastId);
            Put(request, _establishId);
            MoveCommunication(CommunicationState.WaitCRA);
        }

        public void SetDisable()
        {
            MoveCommunication(CommunicationState.Disabled);
        }

        public void SetOnline()
        {
            MoveControl(true, null);
        }

        public void SetOffline()
        {
            MoveControl(false, null);
        }

        public void SetLocal()
        {
            MoveControl(null, ControlRemoteSwitch.Local);
        }

        public void SetRemote()
        {
            MoveControl(null, ControlRemoteSwitch.Remote);
        }

        private void MoveCommunication(CommunicationState state)
        {
            lock (_sync)
            {
                if (CommunicationState == state)
                    return;
                CommunicationState = state;
                Log("Communication state " + state);
            }
            CommunicationStateChanged?.Invoke(this, new SECsEventArgs());
        }

        // online/offline and the switch; null keeps the current one
        private void MoveControl(bool? online, ControlRemoteSwitch? remoteSwitch)
        {
            lock (_sync)
            {
                ControlRemoteSwitch sw = remoteSwitch ?? ControlRemoteSwitch;
                bool isOnline = online ?? ControlState != ControlState.EquipmentOffline;
                ControlState state = !isOnline ? ControlState.EquipmentOffline : sw == ControlRemoteSwitch.Remote ? ControlState.OnlineRemote : ControlState.OnlineLocal;
                if (state == ControlState && sw == ControlRemoteSwitch)
                    return;
                ControlState = state;
                ControlRemoteSwitch = sw;
                Log("Control state " + state + ", switch " + sw);
            }
            ControlStateChanged?.Invoke(this, new SECsEventArgs());
        }

        public string GetAttribute(string name, AttributeType type)
        {
            lock (_sync)
            {
                object value;
                return _attributes[type].TryGetValue(name, out value) ? Convert.ToString(value) : null;
            }
        }

        public void SetAttribute(string name, AttributeType type, string value)
        {
            lock (_sync)
            {
                _attributes[type][name] = value;
                // disabling spooling purges the spool
                if (type == AttributeType.EquipmentConstant && name == GEMVariables.SpoolEnabled && !Convert.ToBoolean(value))
                {
                    _spool.Clear();
                    _attributes[AttributeType.StatusVariable][GEMVariables.SpoolCountActual] = "0";
                    SpoolingState = SpoolingState.Inactive;
                }
            }
        }

        public void SetListAttribute(string name, AttributeType type, SECsDataItem value)
        {
            lock (_sync)
            {
                _attributes[type][name] = value;
            }
        }

        public ArrayList GetAllEnabledEvents()
        {
            return Copy(_enabledEvents);
        }

        public ArrayList GetAllEnabledAlarms()
        {
            return Copy(_enabledAlarms);
        }

        public ArrayList GetAllSetAlarms()
        {
            return Copy(_setAlarms);
        }

        private ArrayList Copy(List<string> names)
        {
            lock (_sync)
            {
                return new ArrayList(names);
            }
        }

        public void SetAlarm(string name)
        {
            ChangeAlarm(name, true);
        }

        public void ClearAlarm(string name)
        {
            ChangeAlarm(name, false);
        }

        // S5F1 (ALCD 128 set, 0 cleared) when the alarm changes and is enabled
        private void ChangeAlarm(string name, bool set)
        {
            Alarm alarm = EquipmentModel.Alarms[name];
            lock (_sync)
            {
                if (set == _setAlarms.Contains(name))
                    return;
                if (set)
                    _setAlarms.Add(name);
                else
                    _setAlarms.Remove(name);
                if (!_enabledAlarms.Contains(name))
                    return;
                SECsMessage report = new SECsMessage(5, 1);
                report.DataItem.AddList();
                report.DataItem[0].Add("ALCD", set ? 128 : 0, SECsFormat.Binary1);
                report.DataItem[0].Add("ALID", alarm.id, SECsFormat.U4);
                report.DataItem[0].Add("ALTX", alarm.description, SECsFormat.Ascii);
                Send(report);
            }
        }

        // S6F11: L,3 DATAID CEID L,n (every data variable with its current value), when the event is enabled
        public void SendCollectionEvent(string eventName)
        {
            int ceid = EquipmentModel.Events[eventName];
            lock (_sync)
            {
                if (!_enabledEvents.Contains(eventName))
                    return;
                SECsMessage report = new SECsMessage(6, 11);
                report.DataItem.AddList();
                report.DataItem[0].Add("DATAID", Interlocked.Increment(ref _lastId), SECsFormat.U4);
                report.DataItem[0].Add("CEID", ceid, SECsFormat.U4);
                report.DataItem[0].AddList();
                // Each data variable goes straight into the list as one value, with no report ids;
                // under SEMI E5 an S6F11 instead carries a list of reports, each L,2 RPTID and its
                // value list, so this stub's events have a different shape.
                foreach (VariableType dv in EquipmentModel.DataVariables.DVIDCollection)
                    report.DataItem[0][2].Add(dv.logicalName, Convert.ToString(_attributes[AttributeType.DataVariable][dv.logicalName]), SECsFormat.Ascii);
                Send(report);
            }
        }

        // a primary message: sent when communicating, else S5/S6 are spooled (if enabled) and others dropped
        public void Send(SECsMessage message)
        {
            long id = Interlocked.Increment(ref _lastId);
            lock (_sync)
            {
                if (CommunicationState == CommunicationState.Communicating)
                    Put(message, id);
                else if ((message.Stream == 5 || message.Stream == 6) && Convert.ToBoolean(_attributes[AttributeType.EquipmentConstant][GEMVariables.SpoolEnabled]))
                    Spool(message, id);
                else
                    Log("Not communicating, dropped " + message);
            }
        }

        public void SendReply(SECsMessage message, long transactionId)
        {
            lock (_sync)
            {
                Put(message, transactionId);
            }
        }

        internal static GEMController At(string address)
        {
            GEMController controller;
            if (!Listening.TryGetValue(address, out controller))
                throw new InvalidOperationException("No equipment listens at " + address);
            return controller;
        }

        // a message from the host: S1F14 answering our S1F13 establishes communication; otherwise, while not
        // communicating or offline the host gets SxF0, S1F3 is answered from the status variables, remote
        // commands go to their handler (HCACK 1 when none takes them) and other primaries to PrimaryMessageIn
        internal void Receive(SECsMessage message, long id)
        {
            Log("<- [" + id + "] " + message);
            if (message.Stream == 1 && message.Function == 14)
            {
                if (id == _establishId && CommunicationState == CommunicationState.WaitCRA && Convert.ToInt32(message.DataItem[0][0].Value) == 0)
                    MoveCommunication(CommunicationState.Communicating);
                return;
            }
            // An S1F13 from the host also lands here: it gets S1F0 while not communicating, or
            // goes to PrimaryMessageIn when communicating and online, whereas SEMI E30 has the
            // equipment answer a host S1F13 with S1F14.
            if (CommunicationState != CommunicationState.Communicating || ControlState == ControlState.EquipmentOffline)
            {
                SendReply(new SECsMessage(message.Stream, 0), id);
                return;
            }
            if (message.Stream == 1 && message.Function == 3)
            {
                SendReply(StatusVariableData(message), id);
            }
            else if (message.Stream == 2 && (message.Function == 41 || message.Function == 49))
            {
                Func<SECsTransaction, bool> handler = message.Function == 41 ? RemoteCommandS2F41In : RemoteCommandS2F49In;
                if (handler == null || !handler(new SECsTransaction(id, message)))
                {
                    SECsMessage reply = new SECsMessage(2, message.Function + 1);
                    reply.DataItem.AddList();
                    reply.DataItem[0].Add("HCACK", 1, SECsFormat.Binary1);
                    reply.DataItem[0].AddList();
                    SendReply(reply, id);
                }
            }
            else
            {
                PrimaryMessageIn?.Invoke(this, new SECsPrimaryInEventArgs(message, id));
            }
        }

        // S1F4: L,n SV for the SVIDs asked (all when none), a list for a list variable, empty when unknown
        private SECsMessage StatusVariableData(SECsMessage request)
        {
            List<SVID> asked = EquipmentModel.StatusVariables.SVIDCollection;
            if (request.DataItem.Count > 0 && request.DataItem[0].Count > 0)
            {
                asked = new List<SVID>();
                for (int i = 0; i < request.DataItem[0].Count; i++)
                    asked.Add(EquipmentModel.StatusVariables.SVIDCollection.Find(v => v.id == Convert.ToInt32(request.DataItem[0][i].Value)));
            }
            SECsMessage data = new SECsMessage(1, 4);
            data.DataItem.AddList();
            SECsDataItem values = data.DataItem[0];
            lock (_sync)
            {
                foreach (SVID sv in asked)
                {
                    object value = sv == null ? "" : _attributes[AttributeType.StatusVariable][sv.logicalName];
                    SECsDataItem list = value as SECsDataItem;
                    if (list == null)
                    {
                        values.Add("SV", Convert.ToString(value), SECsFormat.Ascii);
                        continue;
                    }
                    values.AddList();
                    for (int i = 0; i < list.Count; i++)
                        values[values.Count - 1].Add(list[i].Name, list[i].Value, list[i].Format);
                }
            }
            return data;
        }

        /// <summary>
        /// Nothing in this stub ever takes a message back out of the spool: it is emptied only by
        /// ReInitialize or by setting SpoolEnabled false, whereas SEMI E30 spooling lets the host
        /// unload it with S6F23 once communication returns.
        /// </summary>
        private void Spool(SECsMessage message, long id)
        {
            Dictionary<string, object> sv = _attributes[AttributeType.StatusVariable];
            string now = DateTime.Now.ToString("yyyyMMddHHmmss");
            sv[GEMVariables.SpoolCountTotal] = (int.Parse((string)sv[GEMVariables.SpoolCountTotal]) + 1).ToString();
            if (_spool.Count >= int.Parse((string)_attributes[AttributeType.EquipmentConstant][GEMVariables.MaxSpoolCapacity]))
            {
                if (SpoolingState != SpoolingState.Full)
                    sv[GEMVariables.SpoolFullTime] = now;
                SpoolingState = SpoolingState.Full;
                Log("Spool full, dropped " + message);
                return;
            }
            if (_spool.Count == 0)
                sv[GEMVariables.SpoolStartTime] = now;
            SpoolingState = SpoolingState.Active;
            message.TransactionId = id;
            _spool.Enqueue(message);
            sv[GEMVariables.SpoolCountActual] = _spool.Count.ToString();
            Log("Spooled " + message);
        }

        private void Put(SECsMessage message, long id)
        {
            message.TransactionId = id;
            Outbox.Enqueue(message);
            Log("-> [" + id + "] " + message);
        }

        private void Log(string text)
        {
            lock (_sync)
            {
                File.AppendAllText(Path.Combine(_logDir, "FabConnect_" + DateTime.Today.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff ") + text + Environment.NewLine);
            }
        }
    }
}
