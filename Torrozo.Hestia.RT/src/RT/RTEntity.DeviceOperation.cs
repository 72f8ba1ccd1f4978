/*
 * The device-command check of RTEntity: while the chamber platform runs in auto mode, manual
 * device commands are refused.
 */
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Module;
using Properties = Torrozo.Hestia.RT.Properties;

namespace Torrozo.RT
{
    public partial class RTEntity
    {
        private bool CheckDeviceOperation(string config, string method, out string reason)
        {
            if (Singleton<PMEntity>.Instance.IsAutoMode)
            {
                reason = string.Format(Properties.Resources.RTEntity_EnableDeviceOperation_PlatformInAutoModeCanNotExecute01, config, method);
                return false;
            }
            reason = string.Empty;
            return true;
        }
    }
}
