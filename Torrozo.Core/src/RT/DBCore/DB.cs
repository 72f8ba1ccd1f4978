/*
 * The program's PostgreSQL database. Initialize sets the connection; each call opens a pooled
 * connection, runs the SQL and closes it. Failures are logged and reported through the result
 * (null or false) and the Failed event.
 */
using System;
using System.Data;
using Npgsql;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.DBCore
{
    public static class DB
    {
        private static string _connectionString;

        public static event Action Failed;

        public static void Initialize(string connectionString)
        {
            _connectionString = connectionString;
        }

        public static DataSet ExecuteDataset(string sql, params NpgsqlParameter[] parameters)
        {
            try
            {
                using (var connection = new NpgsqlConnection(_connectionString))
                using (var command = new NpgsqlCommand(sql, connection))
                using (var adapter = new NpgsqlDataAdapter(command))
                {
                    command.Parameters.AddRange(parameters);
                    var data = new DataSet();
                    adapter.Fill(data);
                    return data;
                }
            }
            catch (Exception ex)
            {
                OnFailure(ex, sql);
                return null;
            }
        }

        /// <summary>
        /// Runs one query in a read-only transaction, as a client's query text must; null when it
        /// fails, holds more than one statement or would change data.
        /// </summary>
        public static DataSet ExecuteReadOnlyDataset(string sql)
        {
            try
            {
                using (var connection = new NpgsqlConnection(_connectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    using (var command = new NpgsqlCommand("SET TRANSACTION READ ONLY", connection, transaction))
                    using (var adapter = new NpgsqlDataAdapter(command))
                    {
                        command.ExecuteNonQuery();
                        command.CommandText = sql;
                        command.Prepare();
                        if (command.Statements.Count != 1)
                            throw new ArgumentException("one statement expected");
                        command.Unprepare();
                        var data = new DataSet();
                        adapter.Fill(data);
                        return data;
                    }
                }
            }
            catch (Exception ex)
            {
                OnFailure(ex, sql);
                return null;
            }
        }

        /// <summary>
        /// Runs an INSERT, UPDATE or DDL statement; false when it fails.
        /// </summary>
        public static bool Insert(string sql, params NpgsqlParameter[] parameters)
        {
            try
            {
                using (var connection = new NpgsqlConnection(_connectionString))
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddRange(parameters);
                    connection.Open();
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                OnFailure(ex, sql);
                return false;
            }
        }

        private static void OnFailure(Exception ex, string sql)
        {
            LOG.Write(ex, "DB: " + sql);
            Failed?.Invoke();
        }
    }
}
