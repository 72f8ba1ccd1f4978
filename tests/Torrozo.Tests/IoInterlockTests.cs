/*
 * IO mapping and interlocks: points found by name in the slots their addresses give, an
 * interlock rule refusing a DO with its reason and the monitor forcing it, and the errors of the
 * rule file and of the define files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.PLC;
using Torrozo.Core.Util;
using Xunit;

namespace Torrozo.Tests
{
    /// <summary>
    /// Shares the Core fixture, and runs one after another, with the device tests that use the same
    /// IO points.
    /// </summary>
    [Collection("Core")]
    public class IoInterlockTests
    {
        /// <summary>
        /// Buffer keeps the DI and AI arrays pushed to it and ignores DO and AO updates.
        /// </summary>
        private class Buffer : IDataBuffer<int, int>
        {
            public bool[] Di;
            public float[] Ai;
            public int Input { get; set; }
            public int Output { get; set; }
            public void UpdateDI(bool[] values) { Di = values; }
            public void UpdateDO(bool[] values) { }
            public void UpdateAI(float[] values) { Ai = values; }
            public void UpdateAO(float[] values) { }
        }

        public IoInterlockTests(CoreFixture core)
        {
        }

        [Fact]
        public void PointsAreFoundByNameInTheSlotOfTheirAddress()
        {
            var io = Singleton<IOGroupManager>.Instance;
            // Bit addresses count 16 bits per word: word 101 from base 100 is word 1, so bit 5
            // lands at index 16 + 5 = 21.
            var di = IO.DI["Pump2Warning"];
            Assert.Equal(21, di.Index);            // CIO 101.05 from base 100
            Assert.Equal(5, di.IoTableIndex);
            var ai = io.GetIO<AIAccessor>("RawAI");
            Assert.Equal(5, ai.Index);             // D110 from base 100
            Assert.Equal(8, io.GetIO<AOAccessor>("ServoSlot").Index);
            Assert.Equal(0, IO.DI["LogicDI"].Index);
            // IlkDI is a DI, so a DO lookup by that name gives null, as does any unknown name.
            Assert.Null(IO.DO["IlkDI"]);
            Assert.Null(IO.DI["NoSuchPoint"]);
            // Each entry of the name list holds the table index, the index and the point name.
            Assert.Contains(Tuple.Create(5, 21, "Pump2Warning"), io.GetIONameList("plc", IOType.DI));

            ai.Value = 1.5f;
            var buf = new Buffer();
            // Update copies the group's current values into the buffer by index: the AI written as
            // 1.5 shows at index 5, and the untouched DI at 21 is false.
            io.Update("plc", buf);
            Assert.Equal(1.5f, buf.Ai[5]);
            Assert.False(buf.Di[21]);
        }

        [Fact]
        public void InterlockRefusesTheDoWithAReasonAndMonitorForcesIt()
        {
            var ilkDi = IO.DI["IlkDI"];
            var ilkDo = IO.DO["IlkDO"];
            var alarms = new List<EventItem>();
            // The handler may run on another thread, so the list is locked both here and in the
            // wait; only SwInterlock alarms are kept.
            Action<EventItem> onAlarm = e => { if (e.EventEnum == "SwInterlock") lock (alarms) alarms.Add(e); };
            Singleton<EventManager>.Instance.OnAlarmEvent += onAlarm;
            try
            {
                string reason;
                Assert.True(ilkDo.SetValue(true, out reason));
                Assert.True(ilkDo.Value);

                // With the interlock DI high, the rule refuses to turn the DO on, and the reason
                // names the input as DI-0.
                ilkDi.RawData = true;
                Assert.False(ilkDo.SetValue(true, out reason));
                Assert.Contains("DI-0", reason);
                // The interlock monitor also turns off the DO that was already on, asynchronously,
                // hence the WaitFor.
                Assert.True(WaitFor(() => !ilkDo.Value), "monitor did not force IlkDO off");
                Assert.True(WaitFor(() => { lock (alarms) return alarms.Count > 0; }));
                // Turning the DO off is still allowed while the interlock is active.
                Assert.True(ilkDo.SetValue(false, out reason));
            }
            finally
            {
                ilkDi.RawData = false;
                // Unsubscribing stops the handler from collecting events in later tests.
                Singleton<EventManager>.Instance.OnAlarmEvent -= onAlarm;
            }
        }

        [Fact]
        public void RuleFileErrorsReturnFalseWithAReason()
        {
            // Rules refer to these points as DI0, DI1, DO0 and DO1, numbered by the first tuple
            // item.
            var di = new List<Tuple<int, int, string>> { Tuple.Create(0, 16, "a"), Tuple.Create(1, 17, "b") };
            var dos = new List<Tuple<int, int, string>> { Tuple.Create(0, 16, "x"), Tuple.Create(1, 17, "y") };
            string reason;
            // The accepted text shows the syntax: # comments, blank lines, & and ! in a condition,
            // a comma list, and a rule on !DO0.
            Assert.True(new InterlockManager().Init(Temp("# comment\n\nDO0: DI0&!DI1, DO1\n!DO0: DI1\n"), di, dos, out reason));
            // A DO given as a target in two rules is rejected.
            Assert.False(new InterlockManager().Init(Temp("DO0: DI0\nDO0: DI1\n"), di, dos, out reason));
            Assert.Contains("more than one place", reason);
            // DI9 is not in the DI list, so the rule fails with that name in the reason.
            Assert.False(new InterlockManager().Init(Temp("DO1: DI9\n"), di, dos, out reason));
            Assert.Contains("DI-9 not exist", reason);
            Assert.False(new InterlockManager().Init(Temp("DO1: XX1\n"), di, dos, out reason));
            Assert.False(new InterlockManager().Init(Temp("DO1: DIx\n"), di, dos, out reason));

            // A missing define file makes Initialize throw an exception whose message says the
            // file does not exist.
            var ex = Assert.ThrowsAny<Exception>(() => new IOGroupManager().Initialize(new Dictionary<string, string> { { "g", "/no/such/io.xml" } },
                "", new Dictionary<string, int[]> { { "g", new int[4] } }, new List<string>()));
            Assert.Contains("not exist", ex.Message);
        }

        private static string Temp(string text)
        {
            // Every call writes the same file name, so each Init reads the file before the next
            // call overwrites it.
            string path = Path.Combine(Path.GetTempPath(), "torrozo_test_interlock.cfg");
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Polls every 20 ms until the condition holds or about ms milliseconds pass, then checks
        /// once more so that a condition turning true at the limit still counts; other test classes
        /// use it too.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms = 3000)
        {
            for (int t = 0; t < ms && !condition(); t += 20)
                Thread.Sleep(20);
            return condition();
        }
    }
}
