/*
 * The events the program posts, their levels and types.
 */
namespace Torrozo.Core.RT.Event
{
    /// <summary>
    /// Each member's name is stored as text: EventItem.EventEnum and the EventData rows hold
    /// ToString() of it, and EventManager compares against DefaultFailedDB.ToString(). Renaming a
    /// member therefore changes the stored names.
    /// </summary>
    public enum EventEnum
    {
        /// <summary>
        /// Members take their order as value, starting at 0. Inserting a member shifts the value of
        /// every member after it.
        /// </summary>
        DEFAULT,
        DefaultAlarm,
        DefaultWarning,
        DefaultMessage,
        DefaultNormal,
        DefaultInfo,
        DefaultDebug,
        DefaultInformationPost,
        DefaultWarningEvent,
        DefaultWarningMessage,
        DefaultEventAlarm,
        DefaultAlarmEventForUplevel,
        DefaultOPError,
        DefaultFailedDB,
        DefaultSoftwareExpired,
        DefaultRFMatch,
        DefaultRecipeBegin,
        DefaultRecipeEnd,
        DefaultRecipeAbort,
        DefaultRecipePause,
        DefaultRecipeResume,
        DefaultRecipeStepBegin,
        DefaultRecipeStepEnd,
        DefaultRecipeSkipStepBegin,
        OneTypeSystemInfo,
        EventLogInfo,
        GeneralInfo,
        EventNotify,
        OperationNotify,
        OperationFail,
        InvalidOperation,
        AutoModeCanNotDoBecauseOfPm,
        ToleranceAlarm,
        ModuleRoutineFinish,
        ModuleRoutineStop,
        RoutineStepNotify,
        MachineAbormal,
        GUIMessageBoxWarning,
        SwInterlock,
        SafePlcInterlock,
        RfOverTemp,
        RFInterlockFailed,
        RecipeSyntaxError,
        RecipeFileContentNotValid,
        RecipeContentInvalid,
        RecipeChanged,
        HostRespFailed,
        ControlModuleWarningPost,
        ChamberErrorPauseRecipe,
    }

    /// <summary>
    /// FACTORYAUTOMATION_OTHER takes the number of OperationNotify, which is 28 in the current
    /// order.
    /// </summary>
    public enum EventCodeEnum
    {
        FACTORYAUTOMATION_OTHER = EventEnum.OperationNotify,
    }

    /// <summary>
    /// The order is used in comparisons: EventManager treats Level &gt;= Alarm as an alarm, so
    /// Error counts too. A level inserted after Alarm would count as well.
    /// </summary>
    public enum EventLevel
    {
        Debug,
        Info,
        Information,
        Warning,
        Alarm,
        Error,
    }

    /// <summary>
    /// EventItem's three-argument constructor uses EventUI_Notify.
    /// </summary>
    public enum EventType
    {
        EventUI_Notify,
        Dialog_Nofity,
        Sound_Notify,
        Operation,
    }
}
