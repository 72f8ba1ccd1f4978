/*
 * Keeps the program's numeric and on/off data in the database: once a second every recorded
 * DATA key with such a value is written as one row of the day's table "<yyyyMMdd>.<prefix>"
 * (column time holds the ticks, one column per key). Initialize first runs the schema file the
 * callback names. A database failure is reported through the callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.DBCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.DataCollection
{
    public interface IDataCollectionCallback
    {
        void PostDBFailedEvent();
        string GetSqlUpdateFile();
        string GetDataTablePrefix();
        string GetDBName();
    }

    public class DataCollectionManager : Singleton<DataCollectionManager>
    {
        private IDataCollectionCallback _callback;
        private PeriodicJob _job;
        private readonly HashSet<string> _columns = new HashSet<string>();
        private string _table;

        public void Initialize(IDataCollectionCallback callback)
        {
            _callback = callback;
            DB.Failed += _callback.PostDBFailedEvent;
            string schema = callback.GetSqlUpdateFile();
            if (File.Exists(schema))
                DB.Insert(File.ReadAllText(schema));
            _job = new PeriodicJob(1000, () => { Collect(); return true; }, "Data Collection", true, true);
        }

        public void Terminate()
        {
            _job?.Stop();
        }

        /// <summary>
        /// Writes one row of the current values.
        /// </summary>
        public void Collect()
        {
            var values = DATA.PollData(DATA.GetRecordedKeys())
                .Where(x => x.Value is bool || x.Value is int || x.Value is float || x.Value is double)
                .ToList();

            string table = string.Format("{0:yyyyMMdd}.{1}", DateTime.Now, _callback.GetDataTablePrefix());
            if (table != _table)
            {
                if (!DB.Insert(string.Format("CREATE TABLE IF NOT EXISTS \"{0}\" (time bigint PRIMARY KEY);", table)))
                    return;
                _table = table;
                _columns.Clear();
            }
            foreach (var item in values.Where(x => !_columns.Contains(x.Key)))
            {
                string type = item.Value is bool ? "boolean" : "real";
                if (!DB.Insert(string.Format("ALTER TABLE \"{0}\" ADD COLUMN IF NOT EXISTS \"{1}\" {2};", table, item.Key.Replace("\"", "\"\""), type)))
                    return;
                _columns.Add(item.Key);
            }

            var parameters = new List<NpgsqlParameter> { new NpgsqlParameter("p0", DateTime.Now.Ticks) };
            parameters.AddRange(values.Select((x, i) => new NpgsqlParameter("p" + (i + 1), x.Value is bool ? x.Value : Convert.ToSingle(x.Value))));
            string sql = string.Format("INSERT INTO \"{0}\" (time{1}) VALUES (@p0{2});", table,
                string.Concat(values.Select(x => ",\"" + x.Key.Replace("\"", "\"\"") + "\"")),
                string.Concat(values.Select((x, i) => ",@p" + (i + 1))));
            DB.Insert(sql, parameters.ToArray());
        }
    }
}
