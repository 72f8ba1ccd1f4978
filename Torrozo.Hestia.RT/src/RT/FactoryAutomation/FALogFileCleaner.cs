/*
 * Deletes FabConnect log files older than one month from the log directory, on a job repeated
 * daily. Stop uses the job that Run creates, so Run must come first.
 */
using System;
using System.IO;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.RT.FactoryAutomation
{
    class FALogFileCleaner
    {
        private PeriodicJob _threadDeleteLogs;

        public void Run()
        {
            // 1 * 24 * 60 * 60 * 1000 = 86,400,000 ms, which is one day.
            _threadDeleteLogs = new PeriodicJob(1 * 24 * 60 * 60 * 1000, //timer inteval 1day
                OnDeleteLog, "DeleteFALog Thread", true, true);
        }
        private bool OnDeleteLog()
        {
            try
            {
                string path = Torrozo.Common.Util.PathManager.GetLogDir();
                DirectoryInfo root = new DirectoryInfo(path);
                FileInfo[] files = null;
                files = root.GetFiles();
                foreach (FileInfo file in files)
                {
                    if (file.Name.Contains("FabConnect") && file.Extension == ".log")
                    {
                        // Round-tripping through the short date string drops the time of day,
                        // leaving midnight of the write date.
                        DateTime lastWriteDate = DateTime.Parse(file.LastWriteTime.ToShortDateString());

                        DateTime monthAgo = System.DateTime.Now.AddMonths(-1);

                        // Example: run on 15 March, a file written 14 February is deleted and one
                        // written 16 February is kept.
                        if (lastWriteDate < monthAgo)
                        {
                            File.Delete(file.FullName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LOG.Write(e);
            }

            // The method returns true even after an exception, and one exception ends the whole
            // pass.
            return true;
        }

        public void Stop()
        {
            _threadDeleteLogs.Stop();
        }
    }
}
