/*
 * Gives display text for a job unit state. The switch has only a default case, so every value
 * shows its enum name.
 */
using Torrozo.Hestia.Common.Properties;

namespace Torrozo.Hestia.Common
{
    public class JobUnitStateLocalizer
    {
        public static string Display(JobUnitState state)
        {
            switch (state)
            {
                default:
                    return state.ToString();
            }
        }
    }
}
