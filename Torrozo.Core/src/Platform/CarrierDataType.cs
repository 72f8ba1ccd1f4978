/*
 * The kinds of record kept about a carrier's process run.
 */
namespace Torrozo.Platform
{
    public enum CarrierDataType
    {
        None,
        Read_Error,
        ProcInfo,
        ProcErrorInfo,
        StepStart,
        StepEnd,
        RecipePauseHapended,
        RecipeResumeHapended,
        RecipeSkipHappended,
        RecipeModified,
        Operation,
        Error,
    }
}
