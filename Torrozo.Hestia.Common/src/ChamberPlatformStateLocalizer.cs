/*
 * Turns a chamber platform state into display text taken from the project's resource strings. Any
 * value without a case falls back to its enum name.
 */
using Torrozo.Hestia.Common.Properties;

namespace Torrozo.Hestia.Common
{
    public class ChamberPlatformStateLocalizer
    {
        public static string Display(ChamberPlatformState state)
        {
            switch (state)
            {
                case ChamberPlatformState.Offline:
                    return Resources.Offline;
                case ChamberPlatformState.OnlineWaitLoad:
                    return Resources.OnlineWaitLoad;
                case ChamberPlatformState.OnlineProcess:
                    return Resources.OnlineProcess;
                case ChamberPlatformState.OnlineProcessError:
                    return Resources.ChamberPlatformStateLocalizer_Display_OnlineProcessError;
                default:
                    // This covers values outside the four handled states, including undefined
                    // casts, for which ToString gives the number.
                    return state.ToString();
            }
        }
    }
}
