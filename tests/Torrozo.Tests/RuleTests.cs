/*
 * The rules the drivers rest on: edge triggers, the device timer, the tolerance checker, the live
 * data table and the event manager's alarm and subscribed events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Tolerance;
using Torrozo.Core.Util;
using Xunit;

namespace Torrozo.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TriggersReportEachEdgeOnceAndRstRearms()
        {
            var r = new R_TRIG();
            var f = new F_TRIG();
            // RD_TRIG reports both directions at once, R for rising and T for falling, matching
            // R_TRIG and F_TRIG sample by sample.
            var rd = new RD_TRIG();
            // The triggers start low, so a true first sample counts as a rising edge; holding true
            // at index 1 gives nothing, and the fall shows only at index 2.
            bool[] clk = { true, true, false, false, true };
            bool[] rising = { true, false, false, false, true };
            bool[] falling = { false, false, true, false, false };
            for (int i = 0; i < clk.Length; i++)
            {
                r.CLK = clk[i];
                f.CLK = clk[i];
                rd.CLK = clk[i];
                Assert.Equal(rising[i], r.Q);
                Assert.Equal(falling[i], f.Q);
                Assert.Equal(rising[i], rd.R);
                Assert.Equal(falling[i], rd.T);
            }
            // RST drops Q and also forgets the last clock, so setting CLK true again, unchanged
            // from before, counts as a new rising edge.
            r.RST = true;
            Assert.False(r.Q);
            r.CLK = true;
            Assert.True(r.Q);
        }

        [Fact]
        public void DeviceTimerTimesOutOnlyAfterItsTimeAndStopMakesItIdle()
        {
            var timer = new DeviceTimer();
            Assert.True(timer.IsIdle());
            Assert.False(timer.IsTimeout());
            timer.Start(100);
            Assert.False(timer.IsTimeout());
            // Sleeping 150 ms goes past the 100 given to Start with some margin, so scheduling
            // jitter does not make the check flaky.
            Thread.Sleep(150);
            Assert.True(timer.IsTimeout());
            // Stop returns the timer to idle and clears an expired timeout.
            timer.Stop();
            Assert.True(timer.IsIdle());
            Assert.False(timer.IsTimeout());
        }

        [Fact]
        public void ToleranceCheckerTriggersOnlyAfterTheValueStaysOutForTheTime()
        {
            var checker = new ToleranceChecker();
            // The value 12 is outside the 0 to 10 band; one out sample only starts the watch, so
            // Result stays false.
            checker.Monitor(12, 0, 10, 0.4);
            Assert.False(checker.Result);
            Thread.Sleep(250);
            checker.Monitor(5, 0, 10, 0.4);     // back inside restarts the watch
            checker.Monitor(12, 0, 10, 0.4);
            Thread.Sleep(250);
            // Only about 250 ms have passed since the in-band sample restarted the watch, short of
            // the 0.4 given, so Result is still false.
            checker.Monitor(12, 0, 10, 0.4);
            Assert.False(checker.Result);
            Thread.Sleep(200);
            // Now about 450 ms out, past 0.4, so Result turns true and Trig marks that first true
            // sample.
            checker.Monitor(12, 0, 10, 0.4);
            Assert.True(checker.Result);
            Assert.True(checker.Trig);
            // Trig is an edge: a further out sample keeps Result true but leaves Trig false.
            checker.Monitor(12, 0, 10, 0.4);
            Assert.True(checker.Result);
            Assert.False(checker.Trig);
            // RST clears Result at once, with no further Monitor call.
            checker.RST = true;
            Assert.False(checker.Result);
        }

        [Fact]
        public void DataPollsLiveGettersAndGivesNullForUnknownOrFailingKeys()
        {
            int value = 1;
            // The three-argument Subscribe registers under module and name joined by a dot, which
            // is why it is polled as RuleTests.Live.
            DATA.Subscribe("RuleTests", "Live", () => value);
            DATA.Subscribe("RuleTests.Broken", () => { throw new InvalidOperationException(); });
            // Changing value after subscribing shows that Poll calls the getter each time instead
            // of keeping the value from subscription.
            value = 2;
            Assert.Equal(2, DATA.Poll("RuleTests.Live"));
            // A getter that throws and a key never subscribed both come back as null, not as an
            // exception.
            Assert.Null(DATA.Poll("RuleTests.Broken"));
            Assert.Null(DATA.Poll("RuleTests.Unknown"));
            // PollData returns an entry for every key asked, with unknown ones mapped to null.
            var polled = DATA.PollData(new[] { "RuleTests.Live", "RuleTests.Unknown" });
            Assert.Equal(2, polled["RuleTests.Live"]);
            Assert.Null(polled["RuleTests.Unknown"]);
        }

        [Fact]
        public void AlarmEventsReachOnAlarmEventAndSubscribedEventsAreFired()
        {
            // The manager is a process-wide singleton, so the handlers keep only events whose
            // source is RuleTests and are removed in the finally block.
            var manager = Singleton<EventManager>.Instance;
            var alarms = new List<EventItem>();
            var fired = new List<EventItem>();
            Action<EventItem> onAlarm = e => { if (e.Source == "RuleTests") lock (alarms) alarms.Add(e); };
            Action<EventItem> onFire = e => { if (e.Source == "RuleTests") lock (fired) fired.Add(e); };
            manager.OnAlarmEvent += onAlarm;
            manager.FireEvent += onFire;
            try
            {
                // The warning must not reach OnAlarmEvent; only the alarm does, with its two
                // arguments joined by a comma and a space.
                EV.PostMessage("RuleTests", EventEnum.DefaultWarning, "just a warning");
                EV.PostMessage("RuleTests", EventEnum.DefaultAlarm, "pump", "overload");
                Assert.Single(alarms);
                Assert.Equal(EventLevel.Alarm, alarms[0].Level);
                Assert.Equal("pump, overload", alarms[0].Description);
                Assert.Contains(EV.GetAlarmEvent(), e => e.Source == "RuleTests");

                // Notifying a name nobody has subscribed fires nothing, which the single fired
                // event below confirms.
                EV.Notify("RuleTests.NotSubscribed", new SerializableDictionary<string, string>());
                EV.Subscribe(new EventItem("RuleTests", "RuleTests.Done", "Lot {0} done"));
                // The subscribed template's {0} takes the second argument, giving Lot L1 done, and
                // the dictionary comes back as the event's dvid.
                manager.Notify("RuleTests.Done", "L1", new Dictionary<string, string> { { "Lot", "L1" } });
                Assert.Single(fired);
                Assert.Equal("Lot L1 done", fired[0].Description);
                Assert.Equal("L1", fired[0].dvid["Lot"]);
            }
            finally
            {
                manager.OnAlarmEvent -= onAlarm;
                manager.FireEvent -= onFire;
            }
        }
    }
}
