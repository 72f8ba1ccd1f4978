/*
 * Supplies the three step checks that JobTm polls. Each one returns RoutineResult.Success without
 * any condition, so every guarded JobTm step passes on its first evaluation.
 */
using Torrozo.Core.RT.Routine;

namespace Torrozo.Hestia.RT.JobCenter
{
    class JobTmRoutine
    {
        internal RoutineResult MonitorUnloading()
        {
            return RoutineResult.Success;
        }

        internal RoutineResult MonitorLoading()
        {
            return RoutineResult.Success;
        }
        internal RoutineResult MonitorStart()
        {
            return RoutineResult.Success;
        }
    }
}
