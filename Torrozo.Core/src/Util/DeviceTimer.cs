/*
 * A millisecond timer. Start(ms) begins timing towards a timeout of ms (0 makes it a plain
 * stopwatch), IsTimeout tells whether the time has passed, and Stop returns it to idle.
 */
using System.Diagnostics;

namespace Torrozo.Core.Util
{
    public class DeviceTimer
    {
        private readonly Stopwatch _watch = new Stopwatch();
        private double _totalTime;

        public void Start(double ms)
        {
            _totalTime = ms;
            _watch.Restart();
        }

        /// <summary>
        /// Sets a new timeout and keeps the time already elapsed.
        /// </summary>
        public void Restart(double ms)
        {
            _totalTime = ms;
            if (!_watch.IsRunning)
                _watch.Start();
        }

        public void Stop()
        {
            _watch.Reset();
        }

        public bool IsIdle()
        {
            return !_watch.IsRunning;
        }

        public bool IsTimeout()
        {
            return _watch.IsRunning && _watch.Elapsed.TotalMilliseconds >= _totalTime;
        }

        public double GetElapseTime()
        {
            return _watch.Elapsed.TotalMilliseconds;
        }

        public double GetTotalTime()
        {
            return _totalTime;
        }
    }
}
