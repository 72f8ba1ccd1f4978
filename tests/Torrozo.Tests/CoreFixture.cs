/*
 * One shared start of the configuration store and the IO groups for the tests that need them:
 * SCManager loads a small SCDefaultConfig.xml (merged with a PmConfig.xml holding one user value),
 * and the IOGroupManager singleton loads one IO define file and one interlock rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Torrozo.Common.Util;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Xunit;

namespace Torrozo.Tests
{
    /// <summary>
    /// Writes its files into the configuration directory before starting each store, so the tests
    /// read only what is written here.
    /// </summary>
    public class CoreFixture : IDisposable
    {
        // Definition index = position. DIs sit at "CIO 101.<i>" (base 100 -> slot 16 + i), DOs at
        // "CIO 201.<i>" (base 200), AIs at "D<110 + 2i>" (base 100 -> slot 5 + i), AOs at "D<310 + 2i>".
        public static readonly string[] Di = { "IlkDI", "PumpAlarm", "PumpRunning", "PumpType", "Pump2Remote", "Pump2Warning",
            "RfIntlk", "CylUp", "CylDown", "ServoOnFb", "ServoAlarm", "ServoWithOrigin", "BoostAlarm" };
        /// <summary>
        /// A point's position in its array is its Index in the IO file and sets its address.
        /// </summary>
        public static readonly string[] Do = { "IlkDO", "PumpStart", "RfOn", "CylUpOut", "CylDownOut", "ServoOn", "ServoToSlot", "PumpWaterAlarmOut" };
        public static readonly string[] Ai = { "RawAI" };
        public static readonly string[] Ao = { "RfPower", "BoostEnable", "BoostSetPoint", "ServoSlot", "RfC2" };

        public SCManager Sc { get; }

        public CoreFixture()
        {
            string dir = PathManager.GetCfgDir();
            // Removes PmConfig.xml and every file whose name starts with it, so no value saved by
            // an earlier run is merged in.
            foreach (var f in Directory.GetFiles(dir, "PmConfig.xml*"))
                File.Delete(f);
            // Each item is written with its value as both Value and Default, plus its range
            // limits; the range test in ConfigStoreTests relies on RfPowerAlarmRange's 0 to 100.
            File.WriteAllText(dir + "SCDefaultConfig.xml", ScXml(
                Section("System", Item("RfPowerAlarmRange", 10, 0, 100), Item("RfPowerAlarmTime", 5, 0, 100),
                    Item("RfReflectPowerAlarmRange", 10, 0, 100), Item("RfReflectPowerAlarmTime", 5, 0, 100),
                    Item("IsMesMode", "false", "false", "true"), Item("BoostPumpPressureSetPointMaxValue", 500, 0, 760000),
                    Item("MatchPositionC1", 50, 0, 100), Item("MatchPositionC2", 50, 0, 80)),
                Section("PressureControlConfig", Item("PumpEnableWaterFlow", "true", "false", "true"), Item("PumpWaterFlowMinValue", 10, 0, 100),
                    Item("PumpWaterFlowMaxValue", 100, 0, 1000), Item("PumpWaterFlowOutOfToleranceAlarmTime", 0, 0, 100)),
                Section("RfConfig", Item("PowerRange", 1000, 0, 5000)),
                Section("TransferConfig", Item("MotorPushBarInServoOnTimeout", 10, 0, 100), Item("MotorPushBarInAcceleration", 1, 0, 100),
                    Item("MotorPushBarInDeceleration", 1, 0, 100), Item("MotorPushBarInStartFrequency", 1, 0, 100),
                    Item("MotorPushBarInDefaultServoSpeed", 1, 0, 100), Item("MotorPushBarInDefaultManualSpeed", 1, 0, 100))));
            // The user's value of the current file wins over the default when the two are merged.
            File.WriteAllText(dir + "PmConfig.xml", ScXml(Section("System", Item("RfPowerAlarmTime", 7, 0, 100))));
            // Initialize runs only after both files exist, so it loads the defaults merged with
            // the one user value.
            Sc = new SCManager();
            Sc.Initialize();

            string io = dir + "test_io.xml";
            // Only DI points carry Expected="true". Bit numbers are padded to two digits, so DI 3
            // sits at "CIO 101.03" and AO 1 at "D312".
            File.WriteAllText(io, "<IO_DEFINE><Dig_In>" + Points("DI", Di, i => "CIO 101." + i.ToString("00"), " Expected=\"true\"")
                + "</Dig_In><Dig_Out>" + Points("DO", Do, i => "CIO 201." + i.ToString("00"), "")
                + "</Dig_Out><Ana_In>" + Points("AI", Ai, i => "D" + (110 + 2 * i), "")
                + "</Ana_In><Ana_Out>" + Points("AO", Ao, i => "D" + (310 + 2 * i), "") + "</Ana_Out></IO_DEFINE>");
            string interlock = dir + "test_interlock.cfg";
            // The rule names points by type and index: DO0 is IlkDO and DI0 is IlkDI.
            File.WriteAllText(interlock, "# IlkDO is forced off while IlkDI is on\nDO0: DI0\n");
            // The base array gives DI, DO, AI and AO in that order, matching the address comment
            // above.
            Singleton<IOGroupManager>.Instance.Initialize(new Dictionary<string, string> { { "plc", io } }, interlock,
                new Dictionary<string, int[]> { { "plc", new[] { 100, 200, 100, 300 } } }, new List<string> { "LogicDI", "PumpWaterAlarm" });
        }

        /// <summary>
        /// The IO groups end before the configuration store.
        /// </summary>
        public void Dispose()
        {
            Singleton<IOGroupManager>.Instance.Terminate();
            Sc.Terminate();
        }

        /// <summary>
        /// A device node whose attributes name its IO points and configuration items.
        /// </summary>
        public static XmlElement Node(string attributes)
        {
            // Wraps the attributes in a Device element: Node("Name=\"Rf\"") yields <Device
            // Name="Rf" />.
            var doc = new XmlDocument();
            doc.LoadXml("<Device " + attributes + " />");
            return doc.DocumentElement;
        }

        public static string ScXml(params string[] sections)
        {
            return "<SCData>" + string.Concat(sections) + "</SCData>";
        }

        public static string Section(string name, params string[] items)
        {
            // Section("RfConfig", ...) gives <RfConfig Description="RfConfig">...</RfConfig>.
            return string.Format("<{0} Description=\"{0}\">{1}</{0}>", name, string.Concat(items));
        }

        public static string Item(string name, object value, object low, object up)
        {
            // Item("RfPowerAlarmTime", 7, 0, 100) gives an RfPowerAlarmTime element with Value and
            // Default 7, RangeLowLimit 0 and RangeUpLimit 100.
            return string.Format("<{0}><Description>{0}</Description><Unit /><Value>{1}</Value><Default>{1}</Default>"
                + "<RangeLowLimit>{2}</RangeLowLimit><RangeUpLimit>{3}</RangeUpLimit></{0}>", name, value, low, up);
        }

        private static string Points(string type, string[] names, Func<int, string> addr, string extra)
        {
            // Index is the position in names, so Points("DO", Do, ...) writes IlkDO as Index 0 and
            // PumpStart as Index 1.
            return string.Concat(names.Select((n, i) => string.Format("<{0}_ITEM Index=\"{1}\" Name=\"{2}\" Addr=\"{3}\"{4} />", type, i, n, addr(i), extra)));
        }
    }

    /// <summary>
    /// xUnit creates one CoreFixture for all classes marked [Collection("Core")] and disposes it
    /// after the last of them.
    /// </summary>
    [CollectionDefinition("Core")]
    public class CoreCollection : ICollectionFixture<CoreFixture>
    {
    }
}
