/*
 * Gives each PMState a display string and a pair of color names, background and border, so one
 * state always looks the same wherever it is shown. Display reads text from the resource class.
 * PMStateColor groups states into bands: initialization, idle, preparatory operations, the process
 * stages and error. The three methods share no state and can be called in any order. Values
 * outside their switches get a fallback: the member name for text, Transparent for background and
 * DarkGray for border.
 */
namespace Torrozo.Hestia.Common
{
    public class PMStateLocalizer
    {
        /// <summary>
        /// Each listed state maps to its own resource entry. A value not listed, including an
        /// integer cast to PMState with no matching member, returns state.ToString(), which is the
        /// member name or the bare number.
        /// </summary>
        public static string Display(PMState state)
        {
            switch (state)
            {
                case PMState.Init:
                    return Properties.Resources.PMStateLocalizer_Display_Init;
                // Idle reuses the StateLocalizer_Display_Idle entry that StateLocalizer also uses
                // for its Idle, so editing that entry changes both displays.
                case PMState.Idle:
                    return Properties.Resources.StateLocalizer_Display_Idle;
                case PMState.Vent:
                    return Properties.Resources.PMStateLocalizer_Display_Vent;
                case PMState.Feed:
                    return Properties.Resources.PMStateLocalizer_Display_Feed;
                case PMState.Pumping:
                    return Properties.Resources.PMStateLocalizer_Display_Pumping;
                case PMState.StopPumping:
                    return Properties.Resources.PMStateLocalizer_Display_StopPumping;
                case PMState.GasFlowing:
                    return Properties.Resources.PMStateLocalizer_Display_GasFlowing;
                case PMState.StopGasFlowing:
                    return Properties.Resources.PMStateLocalizer_Display_StopGasFlowing;
                case PMState.Cooling:
                    return Properties.Resources.PMStateLocalizer_Display_Cooling;
                case PMState.StopCooling:
                    return Properties.Resources.PMStateLocalizer_Display_StopCooling;
                case PMState.RfPowering:
                    return Properties.Resources.PMStateLocalizer_Display_RfPowering;
                case PMState.CyclePurge:
                    return Properties.Resources.PMStateLocalizer_Display_CyclePurge;
                case PMState.LinePump:
                    return Properties.Resources.PMStateLocalizer_Display_LinePump;
                case PMState.TankPump:
                    return Properties.Resources.PMStateLocalizer_Display_TankPump;
                case PMState.ContainerPump:
                    return Properties.Resources.PMStateLocalizer_Display_ContainerPump;
                case PMState.LoadProcessRecipe:
                    return Properties.Resources.PMStateLocalizer_Display_LoadProcessRecipe;
                case PMState.ProcessHighVac:
                    return Properties.Resources.PMStateLocalizer_Display_ProcessHighVac;
                case PMState.PreProcess:
                    return Properties.Resources.PMStateLocalizer_Display_PreProcess;
                case PMState.Processing:
                    return Properties.Resources.PMStateLocalizer_Display_Processing;
                case PMState.PostProcess:
                    return Properties.Resources.PMStateLocalizer_Display_PostProcess;
                case PMState.LeakCheck:
                    return Properties.Resources.PMStateLocalizer_Display_LeakCheck;
                case PMState.Error:
                    return Properties.Resources.PMStateLocalizer_Display_Error;
            }

            return state.ToString();
        }
    }

    /// <summary>
    /// Returns color names as plain strings rather than color objects, which leaves the conversion
    /// to the caller.
    /// </summary>
    public class PMStateColor
    {
        /// <summary>
        /// Sorts states into five fills: Goldenrod while initializing, Transparent when idle, Blue
        /// for the pumping, venting, gas, cooling, RF, purge, recipe and leak-check steps, Green
        /// for the three process stages and Red for Error.
        /// </summary>
        public static string Background(PMState state)
        {
            switch (state)
            {
                case PMState.Init:
                    return "Goldenrod";
                case PMState.Idle:
                    return "Transparent";
                // Listing a state in this group sets only its fill. Its border comes from Border,
                // where the same state must also be placed.
                case PMState.Vent:
                case PMState.Feed:
                case PMState.Pumping:
                case PMState.StopPumping:
                case PMState.GasFlowing:
                case PMState.StopGasFlowing:
                case PMState.Cooling:
                case PMState.StopCooling:
                case PMState.RfPowering:
                case PMState.CyclePurge:
                case PMState.LinePump:
                case PMState.TankPump:
                case PMState.ContainerPump:
                case PMState.LoadProcessRecipe:
                case PMState.ProcessHighVac:
                case PMState.LeakCheck:
                    return "Blue";
                // PreProcess, Processing and PostProcess are the only states that also get a Green
                // border, so an active process shows a green fill and a green outline.
                case PMState.PreProcess:
                case PMState.Processing:
                case PMState.PostProcess:
                    return "Green";
                // Error gets a Red fill but a DarkGray border, because Border groups it with the
                // non-process states.
                case PMState.Error:
                    return "Red";

            }

            // Reached only for values not listed above, for example an undefined number cast to
            // PMState.
            return "Transparent";
        }

        /// <summary>
        /// Draws a Green outline only during the three process stages. Every other state, listed or
        /// not, gets DarkGray.
        /// </summary>
        public static string Border(PMState state)
        {
            switch (state)
            {
                // These explicit cases give the same DarkGray as the fallback at the end.
                case PMState.Init:
                case PMState.Idle:
                case PMState.Vent:
                case PMState.Feed:
                case PMState.Pumping:
                case PMState.StopPumping:
                case PMState.GasFlowing:
                case PMState.StopGasFlowing:
                case PMState.Cooling:
                case PMState.StopCooling:
                case PMState.RfPowering:
                case PMState.CyclePurge:
                case PMState.LinePump:
                case PMState.TankPump:
                case PMState.ContainerPump:
                case PMState.LoadProcessRecipe:
                case PMState.ProcessHighVac:
                case PMState.LeakCheck:
                case PMState.Error:
                    return "DarkGray";  
                case PMState.PreProcess:
                case PMState.Processing:
                case PMState.PostProcess:
                    return "Green";
            }

            // Fallback for values that no case lists.
            return "DarkGray";
        }
    }
}
