/*
 * Mirrors chamber conditions onto logic inputs and transfer-platform outputs, and raises an alarm
 * from the chamber door interlock sensor. The constructor looks up three named digital inputs
 * once. Each Monitor call then writes three values into them: the gas-flow flag, the process
 * module error state and a pressure comparison. It also copies the lid state to two outputs and
 * feeds the interlock sensor into an edge trigger, which Reset clears.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Device.Custom
{
    public class IoMonitorModule : BaseDevice, IDevice
    {
        private DIAccessor _diLogicProcessGasFlowing;
        private DIAccessor _diLogicSystemError;
        private DIAccessor _diLogicAtm;
        /// <summary>
        /// 检查工艺气体流向标志位
        /// </summary>
        public bool IsFlowingProcessGas
        {
            get
            {
              // Each line is one gas channel, because && binds tighter than ||. The result is true
              // when any channel has a non-null valve and MFC, a valve status of true and feedback
              // above 0.01. A missing device only rules out its own channel.
              return  (DeviceModel.ValveMfc1 != null && DeviceModel.ValveMfc1.Status && DeviceModel.MfcGas1 != null && DeviceModel.MfcGas1.FeedBack > 0.01
                       || DeviceModel.ValveMfc2 != null && DeviceModel.ValveMfc2.Status && DeviceModel.MfcGas2 != null && DeviceModel.MfcGas2.FeedBack > 0.01
                       || DeviceModel.ValveMfc3 != null && DeviceModel.ValveMfc3.Status && DeviceModel.MfcGas3 != null && DeviceModel.MfcGas3.FeedBack > 0.01
                       || DeviceModel.ValveMfc4 != null && DeviceModel.ValveMfc4.Status && DeviceModel.MfcGas4 != null && DeviceModel.MfcGas4.FeedBack > 0.01);

            }
        }

        public IoMonitorModule(string module, string name, string display, string deviceID) : base(module, name, display, deviceID)
        {
            _diLogicProcessGasFlowing = IO.DI["LogicProcessGasFlowing"];
            _diLogicSystemError = IO.DI["LogicSystemError"];
            _diLogicAtm = IO.DI["LogicAtm"];
        }
        
        public bool Initialize()
        {
            return true;
        }

        public void Terminate()
        {
        }

        private F_TRIG _trigChamberDoorCloseInterlock = new F_TRIG();

        public void Monitor()
        {
            _diLogicProcessGasFlowing.Value = IsFlowingProcessGas;
            _diLogicSystemError.Value = PMEntity.Instance.IsError;
            // True only when chamber pressure is strictly above the configured atmosphere
            // pressure, so equal pressure gives false.
            _diLogicAtm.Value = DeviceModel.PressureMeterChamber.Value > SC.GetValue<double>("PressureControlConfig_AtmPressure");

            // 腔体A/B的门是否开启显示在Sensor 
            // Update IO DO in Transfer Platform
            DeviceModel.TransferPlatform.DO_chamber_opened.Value = DeviceModel.ChamberLid.LidStatus == LidState.Open;
            // If the lid reports any state other than Open or Closed, both outputs are written
            // false.
            DeviceModel.TransferPlatform.DO_chamber_closed.Value = DeviceModel.ChamberLid.LidStatus == LidState.Closed;
            //干涉
            _trigChamberDoorCloseInterlock.CLK = DeviceModel.SensorChamberDoorCloseInterlock.Value;
            // The alarm is posted only on calls where the trigger's Q output is set after this
            // cycle's sensor value has been fed into CLK.
            if (_trigChamberDoorCloseInterlock.Q)
            {
                EV.PostMessage(Module, EventEnum.DefaultAlarm, Resources.IoMonitorModule_Monitor_ChamberDoorCloseInterlockNotSatisfied);
            }
        }

        public void Reset()
        {
            _trigChamberDoorCloseInterlock.RST = true;
        }

    }
}
