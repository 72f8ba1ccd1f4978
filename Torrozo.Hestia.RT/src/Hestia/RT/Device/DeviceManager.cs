/*
 * Fills the static device references in DeviceModel by name, then creates and registers the custom
 * devices. It keeps explicit references to the signal tower and the FA port.
 */
using System.Reflection;
using Torrozo.Core.RT.Device;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device.Custom;

namespace Torrozo.Hestia.RT.Device
{
    public class DeviceManager : DeviceManagerBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override bool Initialize()
        {
            // 根据名字对对DeviceModel定义的设备赋值
            FieldInfo[] infos = typeof(DeviceModel).GetFields();
            // Every public field of DeviceModel is set on a null target, so the fields must be
            // static; each gets the device registered under the field's name. This loop runs
            // before the custom devices are added, so the later SignalTower and Fa assignments are
            // the values that remain.
            foreach (var info in infos)
            {
                info.SetValue(null, GetDevice(info.Name));
            }

            // 先初始化一些自用的设备
            var module = ModuleName.System.ToString();

            // SignalTower
            DeviceModel.SignalTower = (IoSignalTower)AddCustomDevice(new IoSignalTower(module,  "SignalTower", "SignalTower", "SignalTower"), "SignalTower", typeof(IoSignalTower));
          
            // 监控模块状态，PM TM FA
            AddCustomDevice(new IoMonitorModule(ModuleName.TransferModule.ToString(), "TransferModule", "TransferModule", "TransferModule"), "TransferModule", typeof(IoMonitorModule));
            // 运行时间
            AddCustomDevice(new IoPerformanceWriter(), "IoPerformanceWriter", typeof(IoPerformanceWriter));
        
            DeviceModel.Fa = (PortFa)AddCustomDevice(new PortFa(), "PortFa", typeof(PortFa));
           
            return true;
        }
   


    }
}
