/*
 * What a routine or one of its steps reports. Names that mean the same are aliases of one value.
 */
namespace Torrozo.Core.RT.Routine
{
    public enum RoutineResult
    {
        Idle,
        Running,
        Done,
        Succeed,
        Error,
        Timeout,
        Abort,

        Completed = Done,
        Success = Succeed,
        Ready = Succeed,
        Fail = Error,
        Faild = Error,
        Failed = Error,
        TimeOut = Timeout,
        Overtime = Timeout,
    }

    /// <summary>
    /// A routine the route manager queues.
    /// </summary>
    public interface IRoutine
    {
    }

    /// <summary>
    /// Thrown by a step that is still waiting: the routine stops here until the next call.
    /// </summary>
    public class RoutineBreakException : System.Exception
    {
    }

    /// <summary>
    /// Thrown by a step that failed: the routine ends with a failure.
    /// </summary>
    public class RoutineFaildException : System.Exception
    {
    }
}
