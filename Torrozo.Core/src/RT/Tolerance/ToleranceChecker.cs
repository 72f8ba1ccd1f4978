/*
 * Watches a value against a band. Result turns true once the value has stayed outside
 * [min, max] for the given number of seconds, and Trig is true only on the check where that
 * happens. Reset or RST starts the watch afresh.
 */
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Tolerance
{
    public class ToleranceChecker
    {
        private readonly DeviceTimer _timer = new DeviceTimer();
        private readonly R_TRIG _trig = new R_TRIG();
        private double _alarmTime;

        public bool Result { get; private set; }

        public bool Trig
        {
            get { return _trig.Q; }
        }

        public bool RST
        {
            set
            {
                if (value)
                    Reset(_alarmTime);
            }
        }

        public ToleranceChecker()
        {
        }

        public ToleranceChecker(double alarmTime)
        {
            _alarmTime = alarmTime;
        }

        public void Monitor(double value, double min, double max, double timeSeconds)
        {
            _alarmTime = timeSeconds;
            if (value >= min && value <= max)
                _timer.Stop();
            else if (_timer.IsIdle())
                _timer.Start(timeSeconds * 1000);

            Result = _timer.IsTimeout();
            _trig.CLK = Result;
        }

        public void Reset(double alarmTime)
        {
            _alarmTime = alarmTime;
            _timer.Stop();
            _trig.RST = true;
            Result = false;
        }
    }
}
