/*
 * The process jobs: each run of a recipe gets a JobInfo with its own id; the caller fills in
 * the rest.
 */
using System;

namespace Torrozo.Core.RT.Job
{
    public enum JobStatus
    {
        ProceedWithCarrier,
        PROCESS,
        COMPLETED,
        ABORTED,
    }

    public class JobInfo
    {
        public Guid RecipeRunId { get; set; }
        public string RecipeBaseName { get; set; }
        public string RecipeRunningName { get; set; }
        public JobStatus JobResult { get; set; }
        public string ProcessModuleName { get; set; }
        public DateTime ProcessStartTime { get; set; }
        public DateTime ProcessEndTime { get; set; }
        public string LotId { get; set; }
        public string Description { get; set; }
    }

    public class JobManager
    {
        public JobInfo StartJob()
        {
            return new JobInfo { RecipeRunId = Guid.NewGuid() };
        }
    }
}
