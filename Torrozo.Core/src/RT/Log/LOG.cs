/*
 * The program's log: each line is appended, with its time and level, to the file of the day
 * (yyyyMMdd.log) in the log folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Torrozo.Common.Util;

namespace Torrozo.Core.RT.Log
{
    public static class LOG
    {
        /// <summary>
        /// This serializes appends from all threads of the process to the day file.
        /// </summary>
        private static readonly object _locker = new object();

        public static void Write(string message)
        {
            Append("INFO", message);
        }

        public static void Write(Exception ex)
        {
            // ToString() includes the exception type, message and stack trace.
            Append("ERROR", ex.ToString());
        }

        public static void Write(Exception ex, string message)
        {
            Append("ERROR", message + Environment.NewLine + ex);
        }

        public static void Error(string message)
        {
            Append("ERROR", message);
        }

        /// <summary>
        /// Takes message first, unlike Write(Exception, string), which it forwards to.
        /// </summary>
        public static void Error(string message, Exception ex)
        {
            Write(ex, message);
        }

        public static void Info(string message)
        {
            Append("INFO", message);
        }

        /// <summary>
        /// With isTraceOn the line also goes to the trace listeners.
        /// </summary>
        public static void Info(string message, bool isTraceOn)
        {
            Append("INFO", message);
            // The line goes to the trace listeners without the time and level prefix.
            if (isTraceOn)
                Trace.WriteLine(message);
        }

        public static void Warning(string message)
        {
            Append("WARN", message);
        }

        public static void Warning(string format, params object[] args)
        {
            // string.Format throws FormatException here, before anything is written, if the format
            // and args do not match.
            Append("WARN", string.Format(format, args));
        }

        private static void Append(string level, string message)
        {
            // The timestamp is taken before waiting on the lock, so under contention lines can be
            // written slightly out of time order.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, message);
            lock (_locker)
            {
                try
                {
                    // The file name is appended straight to GetLogDir() with no separator added;
                    // the day comes from DateTime.Today at the moment of writing.
                    File.AppendAllText(PathManager.GetLogDir() + DateTime.Today.ToString("yyyyMMdd") + ".log", line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // Only IOException falls back to trace output; any other exception reaches the
                    // caller.
                    Trace.WriteLine(line);
                }
            }
        }
    }
}
