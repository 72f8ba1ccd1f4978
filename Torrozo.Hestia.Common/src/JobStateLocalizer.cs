/*
 * Turns a JobState value into display text and into background and border color names, each
 * through a switch with a fallback for values not listed. The three methods are independent static
 * lookups that keep no state, so a caller can use any of them alone and in any order.
 */
namespace Torrozo.Hestia.Common
{
    public class JobStateLocalizer
    {
        /// <summary>
        /// Manual, AutoIdle and AutoRunning come from the resource class, while PrepareAuto and
        /// both error states return fixed English literals that do not change with the resources.
        /// An unlisted value, such as PrepareAutoRun, falls to the default and shows its enum
        /// member name.
        /// </summary>
        public static string Display(JobState state)
        {
            switch (state)
            {
                case JobState.Manual:
                    return Properties.Resources.Manual;
                case JobState.PrepareAuto:
                    return "Prepare auto";
                case JobState.AutoIdle:
                    return Properties.Resources.Idle;
                case JobState.AutoRunning:                
                    return Properties.Resources.Running;
                case JobState.AutoIdleError:
                    return "Error";
                case JobState.AutoRunningError:
                    return "Error";                
                default:
                    return state.ToString();                
            }
        }
    }

    public class JobStateColor
    {
        /// <summary>
        /// Only AutoRunning gets a fill (Green), and the two error states get Red. Every other
        /// state, including the unlisted PrepareAutoRun, stays Transparent.
        /// </summary>
        public static string Background(JobState state)
        {
            switch (state)
            {
                case JobState.Manual:
                    return "Transparent";
                case JobState.PrepareAuto:
                    return "Transparent";
                case JobState.AutoIdle:
                    return "Transparent";
                case JobState.AutoRunning:
                    return "Green";
                case JobState.AutoIdleError:
                    return "Red";
                case JobState.AutoRunningError:
                    return "Red";              
                default:
                    return "Transparent";
            }
        }

        /// <summary>
        /// PrepareAutoRun is grouped with the auto states here, so it gets a Green border even
        /// though Background leaves it Transparent.
        /// </summary>
        public static string Border(JobState state)
        {
            switch (state)
            {
                case JobState.Manual:
                case JobState.PrepareAuto:
                    return "DarkGray";             
                case JobState.AutoIdle:
                case JobState.AutoRunning:
                case JobState.AutoIdleError:
                case JobState.AutoRunningError:
                case JobState.PrepareAutoRun:
                    return "Green";  
                default:
                    return "DarkGray";
            }
        }
    }
}
