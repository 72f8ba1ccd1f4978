/*
 * Runs a function on its own thread every interval until Stop is called or the function
 * returns false. Exceptions are logged and the job goes on.
 */
using System;
using System.Threading;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.Util
{
    public class PeriodicJob
    {
        private readonly int _interval;
        private readonly Func<bool> _onTimer;
        private readonly Thread _thread;
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);

        public PeriodicJob(int intervalMs, Func<bool> onTimer, string name, bool startNow = false, bool isBackground = true)
        {
            _interval = intervalMs;
            _onTimer = onTimer;
            _thread = new Thread(Run) { Name = name, IsBackground = isBackground };
            if (startNow)
                Start();
        }

        public void Start()
        {
            if (!_thread.IsAlive)
                _thread.Start();
        }

        public void Stop()
        {
            _stop.Set();
        }

        private void Run()
        {
            while (!_stop.WaitOne(_interval))
            {
                try
                {
                    if (!_onTimer())
                        break;
                }
                catch (Exception ex)
                {
                    LOG.Write(ex, _thread.Name);
                }
            }
        }
    }
}
