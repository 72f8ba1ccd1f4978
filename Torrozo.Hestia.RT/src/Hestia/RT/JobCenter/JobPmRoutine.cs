/*
 * Supplies the four step checks that JobPm polls. Each one returns RoutineResult.Success without
 * any condition, so every guarded JobPm step passes the first time it is evaluated.
 */
using Torrozo.Core.RT.Routine;

namespace Torrozo.Hestia.RT.JobCenter
{
    internal class JobPmRoutine
    {
        internal RoutineResult MonitorStart()
        {
            return RoutineResult.Success;
        }

        internal RoutineResult MonitorLoading()
        {
            return RoutineResult.Success;
        }

        internal RoutineResult MonitorProcessing()
        {
            return RoutineResult.Success;
        }

        internal RoutineResult MonitorUnloading()
        {
            return RoutineResult.Success;
        }

    }
}
