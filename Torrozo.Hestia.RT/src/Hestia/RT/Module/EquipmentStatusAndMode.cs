/*
 * Declares the equipment's status values (uninitialized, idle, running, error) and its two work
 * modes, automatic and manual, each numbered from zero in declaration order. PMEntity publishes
 * its own 0/1 mode code in the same order.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Device.Custom;
using Torrozo.Hestia.RT.JobCenter;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Module
{
    /// <summary>
    /// PM 状态机
    /// </summary>
    public enum EnumEquipmentStatus
    {
        Uninit,
        Idle,
        Running,
        Error
    }

    /// <summary>
    /// PM 工作模式
    /// </summary>
    public enum EnumEquipmentMode
    {
        Auto,
        Manual
    }
}
