/*
 * Configuration store: loading the merged configuration, the range rule of SetItemValue and
 * saving values by section and name.
 */
using System.Collections.Generic;
using Torrozo.Core.RT.ConfigCenter;
using Torrozo.Core.RT.SCCore;
using Xunit;

namespace Torrozo.Tests
{
    /// <summary>
    /// Shares CoreFixture, so values written here stay for the other Core tests.
    /// </summary>
    [Collection("Core")]
    public class ConfigStoreTests
    {
        private readonly CoreFixture _core;

        public ConfigStoreTests(CoreFixture core)
        {
            _core = core;
        }

        [Fact]
        public void LoadsDefaultsMergedWithTheCurrentFile()
        {
            Assert.Equal(10.0, SC.GetValue<double>("System_RfReflectPowerAlarmRange"));
            // The 7 from PmConfig.xml wins over the default 5.
            Assert.Equal(7.0, _core.Sc.GetItemValue("System_RfPowerAlarmTime"));
            Assert.Equal(500.0, SC.GetSC<double>("System_BoostPumpPressureSetPointMaxValue").Value);
            Assert.Equal(10.0, CONFIG.Poll("System_RfReflectPowerAlarmRange"));
            // An unknown item gives null rather than throwing.
            Assert.Null(_core.Sc.GetItemValue("System_NoSuchItem"));
        }

        [Fact]
        public void SetItemValueKeepsTheOldValueOutsideTheRange()
        {
            // The range is 0 to 100, so 50 is taken, then 150 is ignored and 50 stays.
            SC.SetItemValue("System_RfPowerAlarmRange", 50);
            Assert.Equal(50.0, SC.GetItemValue("System_RfPowerAlarmRange"));
            SC.SetItemValue("System_RfPowerAlarmRange", 150);
            Assert.Equal(50.0, SC.GetItemValue("System_RfPowerAlarmRange"));
        }

        [Fact]
        public void SaveConfigWritesTypedValuesAndRejectsBadText()
        {
            var entries = new List<ConfigEntry>
            {
                new ConfigEntry { EntryName = "RfReflectPowerAlarmTime", Value = "20" },
                new ConfigEntry { EntryName = "IsMesMode", Value = "1" },
            };
            // Text is converted to each item's type: "20" becomes 20.0, and "1" becomes true for
            // the bool item.
            Assert.True(_core.Sc.UpdateConfiguration("System", entries));
            Assert.Equal(20.0, SC.GetItemValue("System_RfReflectPowerAlarmTime"));
            Assert.Equal(true, SC.GetItemValue("System_IsMesMode"));

            string reason;
            // "abc" is not a number, so the save fails with a reason and the value stays 20.
            Assert.False(_core.Sc.SaveConfig("System", "RfReflectPowerAlarmTime", "abc", out reason));
            Assert.NotEmpty(reason);
            Assert.Equal(20.0, SC.GetItemValue("System_RfReflectPowerAlarmTime"));
        }
    }
}
