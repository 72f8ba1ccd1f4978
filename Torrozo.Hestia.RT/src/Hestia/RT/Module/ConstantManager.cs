/*
 * Names of configuration items the modules read.
 */
namespace Torrozo.Hestia.RT.Module
{
    public static class ConstantManager
    {
        public const string SYSTEM_IsCheckSafeInterlockBeforeAutoRun = "System_IsCheckSafeInterlockBeforeAutoRun";
    }
}
