/*
 * Periodically writes a table of every running process to the log, with PID, base priority, handle
 * and thread counts, and private and working-set memory. Monitor calls MakeALog inside a catch
 * that logs any exception. MakeALog gates on a timer, so a snapshot is taken on the first call and
 * afterwards once the timer shows 600000 elapsed. It hands the enumeration to an asynchronous
 * delegate so the monitor cycle does not wait on it.
 */
using System;
using System.Diagnostics;
using System.Text;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.Hestia.RT.Device.Custom
{
    /// <summary>
    /// 监视Process，记录各进程内存
    /// </summary>
    public class IoPerformanceWriter : BaseDevice, IDevice
    {
        private DeviceTimer _timer = new DeviceTimer();

        public IoPerformanceWriter() : base("System", "IoPerformanceWriter", "IoPerformanceWriter", "IoPerformanceWriter")
        {
        }


        public bool Initialize()
        {
            return true;
        }

        public void Terminate()
        {
        }

        public void Monitor()
        {
            try
            {
                MakeALog();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }


        public void MakeALog()
        {
            //判断计时器是否闲置 时间段有10分鐘间隙
            if (_timer.GetElapseTime() < 600000 && !_timer.IsIdle()) return;
            
            // The timer restarts before the work is queued, so the next snapshot is measured from
            // this call even if the background work fails.
            _timer.Start(0);

            //开线程来记录进程信息
            Action addLog = () =>
            {
                try
                {
                    Process[] procs = Process.GetProcesses();//全部Process
                    StringBuilder log = new StringBuilder();

                    log.Append("【系统进程查看】\r\n");
                    log.Append(string.Format("{0,30}", "ProcessName"));
                    log.Append(string.Format("{0,10}", "PID"));
                    log.Append(string.Format("{0,10}", "Priority"));
                    log.Append(string.Format("{0,10}", "Handle"));
                    log.Append(string.Format("{0,10}", "Thread"));
                    log.Append(string.Format("{0,15}", "PriMemory(MB)"));
                    log.Append(string.Format("{0,15}", " WorkingSet(MB)\r\n"));

                    for (int i = 0; i < procs.Length; i++)
                    {
                        var proc = procs[i];
                        log.Append(string.Format("{0,30}", proc.ProcessName));
                        // PIDs are zero-padded to at least four digits and then right-aligned in a
                        // 10-wide column; for example, 42 becomes 0042.
                        log.Append(string.Format("{0,10}", Convert.ToString(proc.Id.ToString("0000"))));
                        log.Append(string.Format("{0,10}", proc.BasePriority));
                        log.Append(string.Format("{0,10}", proc.HandleCount));
                        log.Append(string.Format("{0,10}", proc.Threads.Count));
                        // Bytes are divided by 1,000,000, not 1,048,576, and shown to one decimal
                        // place, so 52,428,800 bytes prints as 52.4.
                        log.Append(string.Format("{0,15}", (proc.PrivateMemorySize64 / 1000000.0).ToString("F1")));
                        log.Append(string.Format("{0,15}", (proc.WorkingSet64 / 1000000.0).ToString("F1")));
                        log.Append("\r\n");
                    }

                    LOG.Write(log.ToString());
                }
                catch (Exception)
                {
                }
            };

            // The delegate's own catch swallows its errors, so a failed snapshot writes nothing
            // and is not reported through Monitor.
            addLog.BeginInvoke(null, null);
        }

        public void Reset()
        {
        }
    }
}
