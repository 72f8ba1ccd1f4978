/*
 * Tests of part 002 (Torrozo.Hestia.Common): magazine-type XML editing, state localizers, enum aliases.
 */
using System;
using System.IO;
using System.Linq;
using Torrozo.Hestia.Common;
using Xunit;

namespace Torrozo.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test has its own temp file, and Dispose
    /// deletes it.
    /// </summary>
    public class HestiaCommonTests : IDisposable
    {
        // Same empty list the RT writes when Config/Magazine.xml is missing (MagazineTypeFile.Init).
        private const string Template = "<?xml version=\"1.0\" encoding=\"utf-16\"?> <MagazineList></MagazineList>";

        /// <summary>
        /// The GUID in "N" form is 32 hex digits without hyphens, which keeps the file names of
        /// different tests apart.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "Magazine_" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so tests that never create the file
            // still dispose cleanly.
            File.Delete(_file);
        }

        // Creates the file like MagazineTypeFile.Init, then loads it from disk.
        private MagazineXmlHelper NewFile()
        {
            // One helper writes the template and a second reads it back from disk, so each test
            // starts from the saved form.
            var creator = new MagazineXmlHelper();
            Assert.True(creator.Init(Template));
            Assert.True(creator.SaveFile(_file));
            var xml = new MagazineXmlHelper();
            Assert.True(xml.InitFile(_file));
            return xml;
        }

        /// <summary>
        /// A fresh helper loaded from the file sees only what SaveFile wrote.
        /// </summary>
        private MagazineXmlHelper Reload()
        {
            var xml = new MagazineXmlHelper();
            Assert.True(xml.InitFile(_file));
            return xml;
        }

        [Fact]
        public void MagazineTypeAddCopyUpdateDeleteAndCurrentIdSurviveSaving()
        {
            var xml = NewFile();
            string reason;

            // Add takes id, name, description and slot; the reason message is built from the name.
            Assert.True(xml.Add("A", "Type A", " wide ", 4, out reason));
            Assert.Equal("Magazine Type A added", reason);

            // The reason for Copy names the source id.
            Assert.True(xml.Copy("A", "B", out reason));
            Assert.Equal("Magazine A copied", reason);

            // Name and description are trimmed: " Type B " and " wide " read back as "Type B" and
            // "wide".
            Assert.True(xml.Update("B", " Type B ", "narrow", 6, out reason));
            Assert.Equal("Magazine B updated", reason);
            // This overload sets one named position, given by the text of a MotorPosition member.
            Assert.True(xml.Update("B", MotorPosition.LoadStationInTotalLayer.ToString(), 12, out reason));
            Assert.Equal("Magazine B position updated", reason);
            // The two-argument overload changes only the name.
            Assert.True(xml.Update("A", "Renamed A", out reason));

            // The current id is saved into the file along with the list.
            xml.SetCurrentMagazineId("B");
            Assert.True(xml.SaveFile(_file));

            xml = Reload();
            var types = xml.GetAllMagazineType();
            Assert.Equal(new[] { "A", "B" }, types.Select(t => t.Id));
            Assert.Equal("Renamed A", types[0].Name);
            Assert.Equal("wide", types[0].Description);
            Assert.Equal("Type B", types[1].Name);
            Assert.Equal("narrow", types[1].Description);
            // Slot of a type comes from its Position LoadStationInTotalLayer, not the slot attribute.
            Assert.Equal(0, types[0].Slot);
            // 12 is the LoadStationInTotalLayer position set on B earlier, while the slot
            // attribute of B holds 6.
            Assert.Equal(12, types[1].Slot);
            // The third item of a GetList entry is the slot attribute, 6 from the full Update of
            // B.
            Assert.Equal(6, xml.GetList()[1].Item3);
            Assert.Equal("B", xml.GetCurrentMagazineId());
            Assert.Equal("Type B", xml.GetCurrentMagazineItem().Name);

            // Delete acts on the reloaded content; no save follows it.
            Assert.True(xml.Delete("B", out reason));
            Assert.Equal("Magazine B deleted", reason);
            Assert.Equal(new[] { "A" }, xml.GetAllMagazineType().Select(t => t.Id));
        }

        [Fact]
        public void CopyTakesPositionsAndPrefixesName()
        {
            var xml = NewFile();
            string reason;
            // PushBarInLeft is set to 3.5 on A so the test can check that the copy carries
            // positions.
            xml.Add("A", "Type A", "", 1, out reason);
            xml.Update("A", MotorPosition.PushBarInLeft.ToString(), 3.5, out reason);

            xml.Copy("A", "B", out reason);

            // The copy's name is "Copied " followed by the source name.
            Assert.Equal("Copied Type A", xml.GetAllMagazineType()[1].Name);
            Assert.Equal(3.5, xml.GetPosition("B", MotorPosition.PushBarInLeft.ToString()));
            Assert.Equal(3.5, xml.GetPushBarInPosition("B")[MotorPosition.PushBarInLeft.ToString()]);
        }

        [Fact]
        public void UnknownIdsFailWithReasonAndLeaveTheListAlone()
        {
            var xml = NewFile();
            string reason;
            xml.Add("A", "Type A", "", 1, out reason);
            // The content snapshot lets the last assertion show that none of the refused calls
            // changed the list.
            string before = xml.GetContent();

            Assert.False(xml.Delete("X", out reason));
            // StartsWith is used because the reason continues after this prefix.
            Assert.StartsWith("Magazine X deleting failed.", reason);
            Assert.False(xml.Update("X", "n", out reason));
            Assert.Equal("Magazine X not exist", reason);
            Assert.False(xml.Update("X", "n", "d", 1, out reason));
            Assert.False(xml.Update("X", "PushBarInLeft", 1, out reason));
            Assert.False(xml.UpdateProductInfo("X", "width", "1", out reason));
            Assert.Equal("Magazine X not exist", reason);
            // A copy from an unknown source fails with the reason shown here.
            Assert.False(xml.Copy("X", "Y", out reason));
            Assert.Equal("Source and destination magazine are same", reason);
            Assert.Equal(before, xml.GetContent());

            // Readers of an unknown id: empty/zero, and null for recipes (callers dereference).
            Assert.Empty(xml.GetLoadStationOutPosition("X"));
            Assert.Equal(0, xml.GetLoadStationInSlot("X"));
            Assert.Equal(0, xml.GetPosition("X", "PushBarInLeft"));
            Assert.Null(xml.GetRecipe("X"));
            Assert.Null(xml.GetRecipeByName("X"));
        }

        [Fact]
        public void CurrentIdIsEmptyUntilSetAndItemNullWhenItsTypeIsGone()
        {
            var xml = NewFile();
            string reason;
            // Before any id is set, the current id is an empty string and there is no current
            // item.
            Assert.Equal("", xml.GetCurrentMagazineId());
            Assert.Null(xml.GetCurrentMagazineItem());

            xml.Add("A", "Type A", "", 1, out reason);
            xml.SetCurrentMagazineId("A");
            // Deleting the current type keeps its id as current, but looking up the item then
            // finds nothing.
            xml.Delete("A", out reason);

            // MagazineTypeFile then falls back to the first type.
            Assert.Equal("A", xml.GetCurrentMagazineId());
            Assert.Null(xml.GetCurrentMagazineItem());
        }

        [Fact]
        public void BadContentIsRefused()
        {
            var xml = new MagazineXmlHelper();
            // An unclosed root makes Init return false instead of throwing, and InitFile on a file
            // not yet written also returns false.
            Assert.False(xml.Init("<MagazineList>"));
            Assert.False(xml.InitFile(_file));
        }

        [Fact]
        public void StateLocalizersGiveTheEnglishResourceTexts()
        {
            // Display maps a state to its English text, which often differs from the member name,
            // e.g. Init shows "Initializing"; IdleToVacuum shows its own name.
            Assert.Equal("Initializing", PMStateLocalizer.Display(PMState.Init));
            Assert.Equal("Idle", PMStateLocalizer.Display(PMState.Idle));
            Assert.Equal("Venting", PMStateLocalizer.Display(PMState.Vent));
            Assert.Equal("Load Recipe", PMStateLocalizer.Display(PMState.RunRecipeLoading));
            Assert.Equal("IdleToVacuum", PMStateLocalizer.Display(PMState.IdleToVacuum));

            Assert.Equal("Error", TMStateLocalizer.Display(TMState.ManualError));
            Assert.Equal("Auto Running", TMStateLocalizer.Display(TMState.AutoRunning));
            Assert.Equal("Recipe", TMStateLocalizer.Display(TMState.Recipe));

            Assert.Equal("Idle", JobStateLocalizer.Display(JobState.AutoIdle));
            Assert.Equal("Running", JobStateLocalizer.Display(JobState.AutoRunning));
            Assert.Equal("Manual", JobStateLocalizer.Display(JobState.Manual));

            Assert.Equal("Processing", ChamberPlatformStateLocalizer.Display(ChamberPlatformState.OnlineProcess));
            Assert.Equal("Process Error", ChamberPlatformStateLocalizer.Display(ChamberPlatformState.Error));

            // Module names have their own texts: Chamber shows "PM" and Platform shows "Transfer".
            Assert.Equal("PM", ModuleNameLocalizer.Display(ModuleName.Chamber));
            Assert.Equal("Transfer", ModuleNameLocalizer.Display(ModuleName.Platform));
            Assert.Equal("Stick Acked", StateLocalizer.Display(SchedulerUnitState.StickAcked));
            Assert.Equal("Loading", JobUnitStateLocalizer.Display(JobUnitState.Loading));
        }

        [Fact]
        public void AliasesReachTheValueOfTheirBaseName()
        {
            // Each tuple gives an enum type, an alias name, and the name whose value the alias
            // must share.
            var pairs = new[]
            {
                Tuple.Create(typeof(RtOperation), "PumpDown", "Pump"),
                Tuple.Create(typeof(RtOperation), "StopPumpDown", "StopPump"),
                Tuple.Create(typeof(RtOperation), "CyclePurge", "Purge"),
                Tuple.Create(typeof(RtOperation), "UpdateSC", "SetConfig"),
                Tuple.Create(typeof(RtOperation), "DEVICE_CMD", "DeviceOperation"),
                Tuple.Create(typeof(RtOperation), "Set", "DeviceOperation"),
                Tuple.Create(typeof(RtOperation), "RecipeSkipStep", "SkipCurrentStep"),
                Tuple.Create(typeof(RtOperation), "RecipeResume", "ResumeRecipe"),
                Tuple.Create(typeof(RtOperation), "RecipeAbort", "AbortRecipe"),
                Tuple.Create(typeof(RtOperation), "MCMD_RESET", "Reset"),
                Tuple.Create(typeof(RtOperation), "DeleteLeakCheckResult", "DeleteLeakCheck"),
                Tuple.Create(typeof(RtOperation), "BuzzerOff", "SwitchOffBuzzer"),
                Tuple.Create(typeof(RtOperation), "BuzzerOn", "SwitchOnBuzzerAndRed"),
                Tuple.Create(typeof(RtOperation), "Auto", "PmAuto"),
                Tuple.Create(typeof(RtOperation), "Manual", "PmManual"),
                Tuple.Create(typeof(RtOperation), "JobTmRecoveredRun", "JobTmRecovered"),
                Tuple.Create(typeof(RtOperation), "LeakCheckAbort", "Abort"),
                Tuple.Create(typeof(LeakCheckMode), "Chamber", "ChamberOnly"),
                Tuple.Create(typeof(LeakCheckStatus), "Pass", "Succeed"),
                Tuple.Create(typeof(PMState), "PMIdle", "Idle"),
                Tuple.Create(typeof(TMState), "Initializing", "Init"),
                Tuple.Create(typeof(JobState), "IDLE", "AutoIdle"),
                Tuple.Create(typeof(ChamberPlatformState), "Error", "OnlineProcessError"),
            };
            foreach (var p in pairs)
            {
                // Enum.Parse returns boxed values that Assert.Equal compares by value, so an alias
                // passes only when its underlying number equals that of its base name.
                Assert.Equal(Enum.Parse(p.Item1, p.Item3), Enum.Parse(p.Item1, p.Item2));
            }

            // RTEntity subscribes every name, so the aliases must be among them.
            var names = Enum.GetNames(typeof(RtOperation));
            // Enum.GetNames lists every member name, aliases included, even when several names
            // share one value.
            Assert.All(pairs.Where(p => p.Item1 == typeof(RtOperation)), p => Assert.Contains(p.Item2, names));
            // The same check made at compile time for one pair.
            Assert.Equal(RtOperation.Pump, RtOperation.PumpDown);
        }
    }
}
