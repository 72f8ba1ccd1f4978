/*
 * Represents one conveyor rail built from a device XML node, covering its barcode scanner, its
 * stop-position sensor and the host's reply for the carrier read on it. Monitor must be called
 * periodically so that changes on the stop sensor update StopSignal and are logged. For each
 * carrier, TrigScan and StopTrigScan drive the scanner, and ReadTag copies and announces the
 * barcode. RequestHost then sends the barcode to the host, SetHostInfo stores the reply, and Clear
 * wipes this per-carrier data.
 */
using Torrozo.Core.Common;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device.Custom;
using static Torrozo.Hestia.RT.Device.DeviceModel;
using System;
using System.Xml;

namespace Torrozo.Hestia.RT.Module
{
    /// <summary>
    /// 流道
    /// </summary>
    public class Rail : BaseDevice, IDevice
    {
        private readonly DIAccessor _diFeedTimeoutAlarmFront;
        private readonly DIAccessor _diReceiveTimeoutAlarmBack;
        private readonly IoBarcodeScanner _scanner;

        private readonly IoCylinder _cylinderInUpDown;
        private readonly IoCylinder _cylinderPushBarUpDown;
        private readonly IoSensor _sensorInEntrance;
        private readonly IoSensor _sensorStopBit;
        private readonly IoSensor _sensorOutLeft;
        private readonly IoSensor _sensorOutStop;

        #region EV
        private const string EventCarrierReadID = "CarrierReadID";
        #endregion

        #region Properties
        public int Number { get; }
        public bool StopSignal { set; get; }
        /// <summary>
        /// 轨道上的OCR中读取的ID
        /// </summary>
        public string MaterialTag { get; set; }
        public HostRespStatus HostStatus { set; get; }
        public int Level { set; get; }


        public bool NeedProcess { set; get; }
        #endregion

        /// <summary>
        /// Edge trigger on the stop sensor: R sets StopSignal and T clears it, and Reset clears the
        /// trigger's state.
        /// </summary>
        private readonly Core.Util.RD_TRIG _trigStopSig = new Core.Util.RD_TRIG();

        public Rail(string module, XmlElement node)
        {
            Module = node.GetAttribute("module");
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            // Number is taken from the id after its first four characters; for example, an id of
            // Rail2 gives 2. It must be between 1 and 4, because it indexes SCANNER_PORT_NAME and
            // is used zero-based for the host request.
            Number = int.Parse(Name.Substring(4));

            //扫描枪出简
            string port = SC.GetItemValue(SCANNER_PORT_NAME[Number - 1]) as string;
            _scanner = new IoBarcodeScanner((byte)Number, port, 15000, 1);
            if (_scanner != null)
            {
                _scanner.Initialize();
            }

            _diFeedTimeoutAlarmFront = ParseDiNode(@"diFeedTimeoutAlarmFront", node);
            _diReceiveTimeoutAlarmBack = ParseDiNode(@"diReceiveTimeoutAlarmBack", node);
            _sensorInEntrance = ParseDeviceNode<IoSensor>(@"sensorInEntrance", node);
            _sensorStopBit = ParseDeviceNode<IoSensor>(@"sensorInRight", node);
            _sensorOutLeft = ParseDeviceNode<IoSensor>(@"sensorOutLeft", node);
            _sensorOutStop = ParseDeviceNode<IoSensor>(@"sensorOutStop", node);
            _cylinderInUpDown = ParseDeviceNode<IoCylinder>(@"cylinderInUpDown", node);
            _cylinderPushBarUpDown = ParseDeviceNode<IoCylinder>(@"cylinderPushBar", node);
        }

        public bool Initialize()
        {
            EV.Subscribe(new EventItem("Event", EventCarrierReadID, "Event Carrier ReadID"));
            // Publishes a fresh AITRailData object under Device.<module>.<name>, with change
            // detection ignored.
            DATA.Subscribe($"Device.{Module}.{Name}", () => new AITRailData(), Core.Util.SubscriptionAttribute.FLAG.IGNORE_CHANGE);

            return true;
        }

        public void Monitor()
        {
            _trigStopSig.CLK = _sensorStopBit.Value;
            if (_trigStopSig.R)
            {
                StopSignal = true;
                EV.PostMessage(Module, EventEnum.EventLogInfo, $@"轨道 {Number} 停止位触发");
            }
            if (_trigStopSig.T)
            {
                StopSignal = false;
                EV.PostMessage(Module, EventEnum.EventLogInfo, $@"轨道 {Number} 停止位消失");
            }
        }

        public void Terminate()
        {
            Clear();
        }

        public void Reset()
        {
            _trigStopSig.RST = true;
        }

        public void TrigScan()
        {
            _scanner.PerformTriggerScan();
        }

        public void StopTrigScan()
        {
            _scanner.PerformStopTriggerScan();
        }

        /// <summary>
        /// Copies the scanner's last tag and raises CarrierReadID with it as LotId, even when it is
        /// empty. The return value tells whether a barcode was actually read.
        /// </summary>
        internal bool ReadTag()
        {
            MaterialTag = _scanner.Tag;
            EV.Notify(EventCarrierReadID, new SerializableDictionary<string, string>
            {
                { @"LotId",  MaterialTag}
            });
            return !string.IsNullOrEmpty(MaterialTag);
        }

        public void SetProductCode(float priorityCode)
        {
        }

        public void Clear()
        {
            MaterialTag = string.Empty;
            Level = 0;
            NeedProcess = false;
            // The scanner's tag is cleared too, so a later ReadTag cannot report the previous
            // carrier's barcode.
            _scanner.Tag = string.Empty;
        }

        internal void SetHostInfo(HostRespStatus respRes, string recipeName, int level, bool needProcess)
        {
            HostStatus = respRes;
            Level = level;
            NeedProcess = needProcess;
        }

        /// <summary>
        /// Sends the tag with a zero-based rail index, so rail 1 is index 0. The host status is set
        /// to Unknown, where it stays until SetHostInfo records a new one.
        /// </summary>
        public void RequestHost()
        {
            Fa.RequestRecipe(Number - 1, MaterialTag);
            HostStatus = HostRespStatus.Unknown;
            EV.PostMessage(Module, EventEnum.EventLogInfo, $"向HOST 发送轨道 {Number} 条码信息 {MaterialTag}");
        }

        /// <summary>
        /// Config keys for the scanner ports, one per rail, indexed by Number minus one.
        /// </summary>
        private readonly static string[] SCANNER_PORT_NAME = { "BarcodeConfig_PortName1", "BarcodeConfig_PortName2", "BarcodeConfig_PortName3", "BarcodeConfig_PortName4" };
    }
}
