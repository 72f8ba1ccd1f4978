/*
 * Lists the job-unit messages (auto run, stop and abort), numbered from zero.
 */
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.Hestia.RT.JobCenter
{
    public enum JobUnitMsg
    {
        AutoRun = 0,
        Stop,
        Abort,
    }
}
