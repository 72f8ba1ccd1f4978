/*
 * Supplies display text, a background color name and a border color name for each TMState. The
 * text comes from the resource class, partly from entries shared with other state types, and the
 * colors are fixed names chosen by a switch. Unlisted values fall back to the member name,
 * Transparent and DarkGray.
 */
namespace Torrozo.Hestia.Common
{
    public class TMStateLocalizer
    {
        /// <summary>
        /// Manual reads the same Manual resource that JobStateLocalizer uses, so both show
        /// identical text. AutoIdle and the other auto entries use plain resource names without a
        /// class prefix.
        /// </summary>
        public static string Display(TMState state)
        {
            switch (state)
            {
                case TMState.Init:
                    return Properties.Resources.TMStateLocalizer_Display_Init;
                case TMState.Manual:
                    return Properties.Resources.Manual;
                case TMState.ManualError:
                    return Properties.Resources.TMStateLocalizer_Display_ManualError;
                case TMState.AutoIdle:
                    return Properties.Resources.AutoIdle;
                case TMState.AutoIdleError:
                    return Properties.Resources.AutoIdleError;
                case TMState.AutoRunning:
                    return Properties.Resources.AutoRunning;
                case TMState.AutoRunError:
                    return Properties.Resources.AutoRunError;
                default:
                    return state.ToString();
            }
        }
    }

    public class TMStateColor
    {
        /// <summary>
        /// Error states here are OrangeRed, not the Red used by JobStateColor and PMStateColor.
        /// Init is Goldenrod, and only AutoRunning is Green.
        /// </summary>
        public static string Background(TMState state)
        {
            switch (state)
            {
                case TMState.Init:
                    return "Goldenrod";
                case TMState.Manual:
                    return "Transparent";
                case TMState.ManualError:
                    return "OrangeRed";
                case TMState.AutoIdle:
                    return "Transparent";
                case TMState.AutoRunning:
                    return "Green";
                case TMState.AutoIdleError:
                    return "OrangeRed";
                case TMState.AutoRunError:
                    return "OrangeRed";
                default:
                    return "Transparent";
            }
        }

        /// <summary>
        /// The border splits on mode: Init and the two manual states are DarkGray, and all four
        /// auto states are Green, whether they are idle, running or in error.
        /// </summary>
        public static string Border(TMState state)
        {
            switch (state)
            {
                case TMState.Init:
                case TMState.Manual:
                case TMState.ManualError:
                    return "DarkGray";
                case TMState.AutoIdle:
                case TMState.AutoIdleError:
                case TMState.AutoRunning:
                case TMState.AutoRunError:
                    return "Green";
                default:
                    return "DarkGray";
            }
        }
    }
}
