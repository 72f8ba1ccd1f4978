/*
 * Serves read-only queries to remote clients over WCF by passing each call straight to DATA,
 * CONFIG, EV or a singleton manager and returning their result unchanged. A single instance
 * handles all clients with concurrent calls allowed, and no locking is done here, so thread safety
 * depends on those backends.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.ConfigCenter;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.Common.Interface;
using Torrozo.Hestia.RT.MaterialTracking;
using Torrozo.Hestia.RT.Module;
using System.ServiceModel;

namespace Torrozo.Hestia.RT.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class QueryDataService : IQueryDataService
    {
        /// <summary>
        /// Batch form of GetData: one call returns a value for each requested key.
        /// </summary>
        public Dictionary<string, object> PollData(IEnumerable<string> keys)
        {
            return DATA.PollData(keys);
        }

        public string GetConfigFileContent(string fileName)
        {
            return CONFIG.GetFileContent(fileName);
        }

        public Dictionary<string, object> PollConfig(IEnumerable<string> keys)
        {
            return CONFIG.PollConfig(keys);
        }

        public object GetData(string key)
        {
            return DATA.Poll(key);
        }

        public object GetConfig(string key)
        {
            return CONFIG.Poll(key);
        }

        /// <summary>
        /// The SQL text is passed through unchanged to EV.QueryDBEvent.
        /// </summary>
        public List<EventItem> QueryDBEvent(string sql)
        {
            return EV.QueryDBEvent(sql);
        }

        public Dictionary<string, object> PollHardwareConfig(IEnumerable<string> keys)
        {
            return null;
        }

        /// <summary>
        /// The from and to bounds go to DataLogManager as given; the result is a list of recipe
        /// names.
        /// </summary>
        public List<string> GetHistoryRecipeList(DateTime from, DateTime to)
        {
            return Singleton<DataLogManager>.Instance.GetHistoryRecipeList(from, to);
        }

        public List<DataLogItem> GetHistoryDataLogList(DateTime from, DateTime to, string recipeName)
        {
            return Singleton<DataLogManager>.Instance.GetHistoryDataLogList(from, to, recipeName);
        }

        /// <summary>
        /// The recipeRunGuid selects one recipe run, and keys choose which logged values to return
        /// for it.
        /// </summary>
        public List<HistoryDataItem> GetHistoryData(IEnumerable<string> keys, string recipeRunGuid)
        {
            return Singleton<DataLogManager>.Instance.GetHistoryData(keys, recipeRunGuid);
        }

        public List<LeakCheckResultItem> GetHistoryLeakCheck()
        {
            return Singleton<LeakCheckResultManager>.Instance.GetHistoryLeakCheck();
        }

        /// <summary>
        /// Returns the magazine type configuration as raw text content for the client to interpret.
        /// </summary>
        public string GetMagazineConfig()
        {
            return Singleton<MagazineManager>.Instance.GetMagazineTypeConfigContent();
        }
    }
}
