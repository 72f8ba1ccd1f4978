/*
 * A routine made of numbered steps that its Monitor runs in order on every call. A step that
 * has finished is passed over; the current step runs its action once and then is checked on
 * each call. Each helper returns (true, result) while its step holds the routine (Running,
 * Error or Timeout) and (false, Succeed) once the step is done, so the caller goes on to the
 * next step. Loop/EndLoop repeat the steps between them.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Routine
{
    public class SeqenecRoutine
    {
        private static readonly Tuple<bool, RoutineResult> Passed = Tuple.Create(false, RoutineResult.Succeed);

        private readonly List<int> _doneSteps = new List<int>();
        private int? _currentStep;
        private double _stepTimeout;
        private int _loopStart;
        private int _loopCount;

        /// <summary>
        /// Time since the routine was reset.
        /// </summary>
        protected DeviceTimer counter = new DeviceTimer();
        protected DeviceTimer delayTimer = new DeviceTimer();
        protected DeviceTimer timerAlarm = new DeviceTimer();
        protected bool timerStart;

        public int LoopCounter { get; private set; }

        /// <summary>
        /// The current step's time limit in seconds.
        /// </summary>
        public double Timeout
        {
            get { return _stepTimeout / 1000; }
        }

        /// <summary>
        /// Seconds since the current step began.
        /// </summary>
        public double Elapsed
        {
            get { return delayTimer.GetElapseTime() / 1000; }
        }

        /// <summary>
        /// Seconds since the alarm timer was started.
        /// </summary>
        public double ElapsedAlarm
        {
            get { return timerAlarm.GetElapseTime() / 1000; }
        }

        public void Reset()
        {
            _doneSteps.Clear();
            _currentStep = null;
            LoopCounter = 0;
            timerStart = false;
            timerAlarm.Stop();
            counter.Start(0);
        }

        public Tuple<bool, RoutineResult> Execute<T>(T id, Func<bool> action)
        {
            return Step(id, action, () => true, 0);
        }

        /// <summary>
        /// check returns true when done, false to keep waiting and null when it failed.
        /// </summary>
        public Tuple<bool, RoutineResult> ExecuteAndWait<T>(T id, Func<bool> action, Func<bool?> check, double timeoutMs)
        {
            return Step(id, action, check, timeoutMs);
        }

        public Tuple<bool, RoutineResult> Check<T>(T id, Func<bool> condition)
        {
            return Step(id, () => true, () => condition() ? true : (bool?)null, 0);
        }

        public Tuple<bool, RoutineResult> Delay<T>(T id, Func<bool> action, double timeMs)
        {
            return Step(id, action, () => delayTimer.GetElapseTime() >= timeMs, 0);
        }

        public Tuple<bool, RoutineResult> Loop<T>(T id, Func<bool> action, int count)
        {
            var result = Execute(id, action);
            if (!result.Item1 && _currentStep == Convert.ToInt32(id))
            {
                // entered the loop now
                _loopStart = _doneSteps.Count - 1;
                _loopCount = count;
                _currentStep = null;
            }
            return result;
        }

        /// <summary>
        /// Goes back to the first step after Loop until the loop has run count times.
        /// </summary>
        public Tuple<bool, RoutineResult> EndLoop<T>(T id, Func<bool> action)
        {
            var result = Execute(id, action);
            if (result.Item1 || _currentStep != Convert.ToInt32(id))
                return result;

            _currentStep = null;
            if (LoopCounter + 1 >= _loopCount)
            {
                LoopCounter = 0;
                return result;
            }
            LoopCounter++;
            _doneSteps.RemoveRange(_loopStart + 1, _doneSteps.Count - _loopStart - 1);
            return Tuple.Create(true, RoutineResult.Running);
        }

        private Tuple<bool, RoutineResult> Step<T>(T stepId, Func<bool> action, Func<bool?> check, double timeoutMs)
        {
            int id = Convert.ToInt32(stepId);
            if (_doneSteps.Contains(id))
                return Passed;

            if (_currentStep != id)
            {
                _currentStep = id;
                _stepTimeout = timeoutMs;
                delayTimer.Start(timeoutMs);
                if (!action())
                    return Tuple.Create(true, RoutineResult.Error);
            }

            bool? done = check();
            if (done == null)
                return Tuple.Create(true, RoutineResult.Error);
            if (done == false)
                return Tuple.Create(true, timeoutMs > 0 && delayTimer.IsTimeout() ? RoutineResult.Timeout : RoutineResult.Running);

            _doneSteps.Add(id);
            return Passed;
        }
    }
}
