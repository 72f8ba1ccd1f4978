/*
 * Records recipe runs in the database by building SQL text with string.Format and passing it to
 * DB.Insert, which also carries the UPDATE statements. BeginNewProcess inserts a RecipeRunHistory
 * row keyed by the run Guid. The status, name and end-time updates match that key, so they change
 * no row unless the insert came first. AddRecord appends per-run items to SusceptorData.
 */
using System;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Device;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Properties;
using Torrozo.Platform;
using Torrozo.Core.Util;

namespace Torrozo.Hestia.RT.Routine.Process
{
    public class ProcessRecorder : Singleton<ProcessRecorder>
    {
        public ProcessRecorder()
        {

        }

        /// <summary>
        /// Doubles each single quote, so it's becomes it''s inside the quoted SQL literal. A null
        /// value stays null, and string.Format prints it as empty.
        /// </summary>
        private static string Escape(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        public void BeginNewProcess(Torrozo.Core.RT.Job.JobInfo job)
        {
            // Columns differ from the job fields: RecipeRunningName goes to UserDefinedId,
            // JobResult to SusceptorStatus and LotId to SusceptorId. Times use the yyyy/MM/dd
            // HH:mm:ss.fff format.
            string sql = string.Format("INSERT INTO \"RecipeRunHistory\"(\"RecipeRunGuid\", \"UserDefinedId\", \"ProcessIn\", \"ProcessBeginTime\", \"Description\", \"RecipeName\", \"SusceptorStatus\" , \"SusceptorId\" )" +
                                                                "VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}');",
                                                                job.RecipeRunId, Escape(job.RecipeRunningName), Escape(job.ProcessModuleName), job.ProcessStartTime.ToString("yyyy/MM/dd HH:mm:ss.fff"), Escape(job.Description), Escape(job.RecipeBaseName), job.JobResult, Escape(job.LotId));
            Torrozo.Core.RT.DBCore.DB.Insert(sql);
        }

        public void UpdateProcessStatus(Guid recipeRunGuid, Torrozo.Core.RT.Job.JobStatus newStatus)
        {
            string sql = string.Format("UPDATE \"RecipeRunHistory\" SET \"SusceptorStatus\"='{0}' WHERE \"RecipeRunGuid\"='{1}';", newStatus, recipeRunGuid);
            Torrozo.Core.RT.DBCore.DB.Insert(sql);
        }

        public void UpdateProcessRecipeName(Guid recipeRunGuid, string newRecipeName)
        {
            // Writes UserDefinedId, the same column that BeginNewProcess fills from
            // RecipeRunningName.
            string sql = string.Format("UPDATE \"RecipeRunHistory\" SET \"UserDefinedId\"='{0}' WHERE \"RecipeRunGuid\"='{1}';", Escape(newRecipeName), recipeRunGuid);
            Torrozo.Core.RT.DBCore.DB.Insert(sql);
        }

        public void EndRecipeProcess(Guid recipeRunGuid, Torrozo.Core.Equipment.SusceptorDefine.SusceptorStatus status)
        {
            // The end time is the local clock at this call, in the same format as the begin time.
            string sql = string.Format("UPDATE \"RecipeRunHistory\" SET \"ProcessEndTime\"='{0}', \"SusceptorStatus\"='{1}' WHERE \"RecipeRunGuid\"='{2}';", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), status, recipeRunGuid);
            Torrozo.Core.RT.DBCore.DB.Insert(sql);
        }

        public void AddRecord(Guid recipeRunGuid, Torrozo.Platform.CarrierDataType itemType, string itemData, string description)
        {
            string date_time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
            // The run Guid is stored in the SusceptorId column, and the itemType enum prints as
            // its name.
            string sql = string.Format("INSERT INTO \"SusceptorData\"(\"Time\", \"SusceptorId\", \"ItemType\", \"ItemData\", \"ItemRemark\") VALUES ('{0}','{1}','{2}','{3}','{4}');",
                date_time, recipeRunGuid, itemType, Escape(itemData), Escape(description));
            Torrozo.Core.RT.DBCore.DB.Insert(sql);
        }
    }
}
