/*
 * Converts a SchedulerUnitState into the text shown to the user, and reads every listed state from
 * the resource class so the wording follows whichever resource set is loaded. It is a single
 * static lookup with no state.
 */
namespace Torrozo.Hestia.Common
{
    public class StateLocalizer
    {
        /// <summary>
        /// Each case returns the resource entry named StateLocalizer_Display_ followed by the
        /// member name; for example, Unloading reads StateLocalizer_Display_Unloading. Adding a
        /// state to the display needs both a case here and that resource entry.
        /// </summary>
        public static string Display(SchedulerUnitState state)
        {
            switch (state)
            {
                // The general states come first: Uninit before initialization, Idle once ready,
                // and Error for a fault.
                case SchedulerUnitState.Uninit:
                    return Properties.Resources.StateLocalizer_Display_Uninit;
                case SchedulerUnitState.Idle:
                    return Properties.Resources.StateLocalizer_Display_Idle;
                case SchedulerUnitState.Error:
                    return Properties.Resources.StateLocalizer_Display_Error;
                // Unloading has five entries, from preparing through post-unloading. The order of
                // the cases has no effect on the result, only on how the code reads.
                case SchedulerUnitState.UnloadPreparing:
                    return Properties.Resources.StateLocalizer_Display_UnloadPreparing;
                case SchedulerUnitState.UnloadPrepared:
                    return Properties.Resources.StateLocalizer_Display_UnloadPrepared;
                case SchedulerUnitState.Unloading:
                    return Properties.Resources.StateLocalizer_Display_Unloading;
                case SchedulerUnitState.Unloaded:
                    return Properties.Resources.StateLocalizer_Display_Unloaded;
                case SchedulerUnitState.PostUnloading:
                    return Properties.Resources.StateLocalizer_Display_PostUnloading;
                // The loading entries match the unloading ones plus PostLoaded, so loading has one
                // more text than unloading.
                case SchedulerUnitState.LoadPreparing:
                    return Properties.Resources.StateLocalizer_Display_LoadPreparing;
                case SchedulerUnitState.LoadPrepared:
                    return Properties.Resources.StateLocalizer_Display_LoadPrepared;
                case SchedulerUnitState.Loading:
                    return Properties.Resources.StateLocalizer_Display_Loading;
                case SchedulerUnitState.Loaded:
                    return Properties.Resources.StateLocalizer_Display_Loaded;
                case SchedulerUnitState.PostLoading:
                    return Properties.Resources.StateLocalizer_Display_PostLoading;
                case SchedulerUnitState.PostLoaded:
                    return Properties.Resources.StateLocalizer_Display_PostLoaded;
                case SchedulerUnitState.Processing:
                    return Properties.Resources.StateLocalizer_Display_Processing;
                case SchedulerUnitState.Processed:
                    return Properties.Resources.StateLocalizer_Display_Processed;
                case SchedulerUnitState.Stopping:
                    return Properties.Resources.StateLocalizer_Display_Stopping;
                case SchedulerUnitState.Running:
                    return Properties.Resources.StateLocalizer_Display_Running;
                case SchedulerUnitState.Paused:
                    return Properties.Resources.StateLocalizer_Display_Paused;
                // InitAll and Initializing are separate entries, so their texts can differ.
                case SchedulerUnitState.InitAll:
                    return Properties.Resources.StateLocalizer_Display_InitAll;
                case SchedulerUnitState.Initializing:
                    return Properties.Resources.StateLocalizer_Display_Initializing;
                // Stick recovery has three entries of its own, and error recovery adds two
                // alongside the plain Error above.
                case SchedulerUnitState.StickRecovering:
                    return Properties.Resources.StateLocalizer_Display_StickRecovering;
                case SchedulerUnitState.Sticked:
                    return Properties.Resources.StateLocalizer_Display_Sticked;
                case SchedulerUnitState.StickAcked:
                    return Properties.Resources.StateLocalizer_Display_StickAcked;
                case SchedulerUnitState.ErrorRecovering:
                    return Properties.Resources.StateLocalizer_Display_ErrorRecovering;
                case SchedulerUnitState.ErrorAcked:
                    return Properties.Resources.StateLocalizer_Display_ErrorAcked;
            }

            // Reached only for values with no case, such as an undefined number cast to
            // SchedulerUnitState. In that case ToString returns the bare number.
            return state.ToString();
        }
    }
}
