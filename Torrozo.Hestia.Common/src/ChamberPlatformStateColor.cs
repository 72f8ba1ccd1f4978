/*
 * Maps each chamber platform state to two color names, returned as plain strings: one for the fill
 * and one for the border. The two methods are independent and keep no state.
 */
namespace Torrozo.Hestia.Common
{
    public class ChamberPlatformStateColor
    {
        public static string Background(ChamberPlatformState state)
        {
            switch (state)
            {
                case ChamberPlatformState.Offline:
                    return "Transparent";
                // Waiting for a load and processing share the same fill, so the fill alone cannot
                // tell these two states apart.
                case ChamberPlatformState.OnlineWaitLoad:
                case ChamberPlatformState.OnlineProcess:
                    return "Green";
                case ChamberPlatformState.OnlineProcessError:
                    return "OrangeRed";
                // Any unlisted state value gets the same fill as Offline.
                default:
                    return "Transparent";
            }
        }

        public static string Border(ChamberPlatformState state)
        {
            switch (state)
            {
                case ChamberPlatformState.Offline:
                    return "DarkGray";
                case ChamberPlatformState.OnlineWaitLoad:
                case ChamberPlatformState.OnlineProcess:
                // All three online states share one border, including the error state, so an error
                // shows only through the fill.
                case ChamberPlatformState.OnlineProcessError:
                    return "Green";
                default:
                    return "DarkGray";
            }
        }
    }
}
