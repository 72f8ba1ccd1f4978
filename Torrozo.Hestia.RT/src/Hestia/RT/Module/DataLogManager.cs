/*
 * Reads recipe run history and logged process values from the database. Run records come from the
 * RecipeRunHistory table, selected by begin time or run guid. GetHistoryData then uses one run's
 * begin and end times to query a per-day table of time-stamped values, and it flattens each row
 * into one item per requested key. Text placed into the SQL first passes through the two escape
 * helpers.
 */
using System.Collections.Generic;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Core.UI.ControlDataContext;
using Torrozo.Hestia.Common;
using System;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.DBCore;

namespace Torrozo.Hestia.RT.Module {
    internal class DataLogManager : Singleton<DataLogManager> {
        /// <summary>
        /// Returns each recipe name once, in order of its first run within [begin, end]. Both
        /// bounds are inclusive and formatted to milliseconds. A null query result gives an empty
        /// list.
        /// </summary>
        public List<string> GetHistoryRecipeList(DateTime begin, DateTime end) {
            List<string> recipeList = new List<string>();
            string sql = string.Format("SELECT * FROM \"RecipeRunHistory\" where \"ProcessBeginTime\" >= '{0}' and \"ProcessBeginTime\" <= '{1}' order by \"ProcessBeginTime\" ASC;",begin.ToString("yyyy/MM/dd HH:mm:ss.fff"),end.ToString("yyyy/MM/dd HH:mm:ss.fff"));

            var dataTable = DB.ExecuteDataset(sql);
            if (dataTable == null)
                return recipeList;

            for (int i = 0; i < dataTable.Tables[0].Rows.Count; i++) {
                var recipe = dataTable.Tables[0].Rows[i]["RecipeName"].ToString();
                // Keeps only the first occurrence, so runs A, B, A yield [A, B].
                if (!recipeList.Contains(recipe))
                    recipeList.Add(recipe);
            }
            dataTable.Clear();
            return recipeList;
        }

        /// <summary>
        /// Builds one DataLogItem per run whose begin time lies in [from, to], oldest first. A null
        /// or empty recipeName drops the name filter. Any exception is logged, and the items
        /// collected so far are returned.
        /// </summary>
        public List<DataLogItem> GetHistoryDataLogList(DateTime from, DateTime to, string recipeName) {
            List<DataLogItem> guidList = new List<DataLogItem>();

            try {
                // The optional name filter is inserted as {2}, before ORDER BY.
                string sql = string.Format("SELECT * FROM \"RecipeRunHistory\" where \"ProcessBeginTime\" >= '{0}' and \"ProcessBeginTime\" <= '{1}' {2} order by \"ProcessBeginTime\" ASC;", from.ToString("yyyy/MM/dd HH:mm:ss.fff"), to.ToString("yyyy/MM/dd HH:mm:ss.fff"), string.IsNullOrEmpty(recipeName) ? "" : string.Format(" and \"RecipeName\" = '{0}'", EscapeLiteral(recipeName)));

                var dataTable = DB.ExecuteDataset(sql);
                if (dataTable == null)
                    return guidList;

                for (int i = 0; i < dataTable.Tables[0].Rows.Count; i++) {
                    // Each DBNull column becomes an empty string. DataLogName is read from
                    // UserDefinedId and RecipeResult from SusceptorStatus.
                    guidList.Add(new DataLogItem() {
                        RecipeRunGuid = dataTable.Tables[0].Rows[i]["RecipeRunGuid"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["RecipeRunGuid"].ToString(),
                        ProcessBeginTime = dataTable.Tables[0].Rows[i]["ProcessBeginTime"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["ProcessBeginTime"].ToString(),
                        ProcessEndTime = dataTable.Tables[0].Rows[i]["ProcessEndTime"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["ProcessEndTime"].ToString(),
                        RecipeName = dataTable.Tables[0].Rows[i]["RecipeName"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["RecipeName"].ToString(),
                        DataLogName = dataTable.Tables[0].Rows[i]["UserDefinedId"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["UserDefinedId"].ToString(),
                        RecipeResult = dataTable.Tables[0].Rows[i]["SusceptorStatus"] is DBNull ? "" : dataTable.Tables[0].Rows[i]["SusceptorStatus"].ToString()
                    });
                }
                dataTable.Clear();
            }
            catch (Exception err) {
                LOG.Write(err);
            }
            return guidList;
        }

        /// <summary>
        /// Finds the run by guid and reads the given keys between its begin and end ticks. Each
        /// non-time cell becomes one item: keys A and B over 3 rows give 6 items in row order, each
        /// pair sharing a timestamp. Errors are logged, and the items already built are returned.
        /// </summary>
        public List<HistoryDataItem> GetHistoryData(IEnumerable<string> keys, string recipeRunGuid) {
            List<HistoryDataItem> data = new List<HistoryDataItem>();
            try {
                string sql = string.Format("SELECT * FROM \"RecipeRunHistory\" where \"RecipeRunGuid\" = '{0}'",EscapeLiteral(recipeRunGuid));
                var dataTable = DB.ExecuteDataset(sql);
                if (dataTable == null)
                    return data;
                if (dataTable.Tables[0].Rows.Count == 0)
                    return data;
                var ProcessBeginTimeTemp = dataTable.Tables[0].Rows[0]["ProcessBeginTime"];
                if (ProcessBeginTimeTemp is DBNull) {
                    LOG.Write(string.Format("{0} not set start time", recipeRunGuid));
                    return data;
                }
                DateTime ProcessBeginTime = (DateTime)ProcessBeginTimeTemp;
                var ProcessEndTimeTemp = dataTable.Tables[0].Rows[0]["ProcessEndTime"];
                // A run with no end time is read up to 23:59:59.999 of its begin day.
                if (ProcessEndTimeTemp is DBNull) {
                    ProcessEndTimeTemp = new DateTime(ProcessBeginTime.Year, ProcessBeginTime.Month, ProcessBeginTime.Day, 23,59,59,999);
                }
                DateTime ProcessEndTime = (DateTime)ProcessEndTimeTemp; 
                sql = "select time AS InternalTimeStamp";
                foreach (var key in keys) {
                    sql = sql + "," + string.Format("\"{0}\"", EscapeIdentifier(key));
                }

                // The table is named by the begin date plus the RT module. The begin bound is
                // exclusive, the end bound inclusive, and at most 2000 rows are read.
                sql += string.Format(" from \"{0}\" where time > {1} and time <= {2} order by time asc LIMIT 2000;", ProcessBeginTime.ToString("yyyyMMdd") + "." + ModuleName.RT, ProcessBeginTime.Ticks, ProcessEndTime.Ticks);
                var newdataTable = DB.ExecuteDataset(sql);
                if (newdataTable == null)
                    return data;
                if (newdataTable.Tables.Count == 0)
                    return data;
                if(newdataTable.Tables[0].Rows.Count == 0)
                    return data;
                DateTime dateTime = new DateTime();
                Dictionary<int, string> columnNames = new Dictionary<int, string>();
                for (int counter = 0; counter < newdataTable.Tables[0].Columns.Count; counter++)
                    columnNames.Add(counter, newdataTable.Tables[0].Columns[counter].ColumnName);
                for (int i = 0; i < newdataTable.Tables[0].Rows.Count; i++) {
                    var row = newdataTable.Tables[0].Rows[i];
                    for (int j = 0; j < newdataTable.Tables[0].Columns.Count; j++) {
                        HistoryDataItem item = new HistoryDataItem();
                        // Index 0 holds the time column, and its ticks are kept in dateTime for
                        // the rest of the row, so it must stay first. The item created for index 0
                        // is never added.
                        if (j == 0) {
                            var time = (long)row[j];
                            dateTime = new DateTime(time);
                        }
                        else {
                            // A missing value becomes 0 and a boolean becomes 1 or 0. Anything
                            // else is parsed as a float; an unparsable value throws into the catch
                            // below.
                            if (row[j] is DBNull || row[j] == null) {
                                item.dateTime = dateTime;
                                item.dbName = columnNames[j];
                                item.value = 0;
                            }
                            else if(row[j] is bool) {
                                item.dateTime = dateTime;
                                item.dbName = columnNames[j];
                                item.value = ((bool)row[j]) ? 1 :0;
                            } else {
                                item.dateTime = dateTime;
                                item.dbName = columnNames[j];
                                item.value = float.Parse(row[j].ToString());
                            }
                            
                            data.Add(item);
                        }
                    }
                }
                newdataTable.Clear();
            }
            catch (Exception err) {
                LOG.Write(err);
            }
            return data;
        }

        /// <summary>
        /// Doubles single quotes so that a'b is sent as 'a''b' inside a SQL literal. Null stays
        /// null.
        /// </summary>
        private static string EscapeLiteral(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes so that a key stays inside the quoted column name.
        /// </summary>
        private static string EscapeIdentifier(string value) {
            return value == null ? null : value.Replace("\"", "\"\"");
        }
    }
}
