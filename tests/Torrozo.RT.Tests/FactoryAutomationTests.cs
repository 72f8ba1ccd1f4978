/*
 * Factory automation end to end: a host on the FabConnect stand-in's host side (GemHost, at the
 * FA address of the configuration) against the running RT's FaHost, seeing the replies and the
 * effects in the RT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using FabConnect.SecsGemInterface.Common;
using FabConnect.SecsGemInterface.GemModel;
using Torrozo.Common.Util;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Module;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Shares the xUnit "RT" collection with ProgramDataTests, so none of these tests runs in
    /// parallel with another test in that collection against the one running RT. xUnit builds a new
    /// instance for each test and calls Dispose after it, which puts the link, the job and the PM
    /// back to manual.
    /// </summary>
    [Collection("RT")]
    public class FactoryAutomationTests : IDisposable
    {
        /// <summary>
        /// Sends one FA command through the operation center. Some effects are asserted right after
        /// the call, and others are awaited with RtFixture.WaitFor.
        /// </summary>
        private static void Fa(string command)
        {
            OP.DoOperation("FACommand", command);
        }

        /// <summary>
        /// Polls a data item under the "System." prefix, so Data("ControlStatus") reads
        /// "System.ControlStatus". The result is an object, compared as a string, int or bool
        /// depending on the item.
        /// </summary>
        private static object Data(string name)
        {
            return DATA.Poll("System." + name);
        }

        // a host that has established communication; the link comes up online remote
        private static GemHost ConnectedHost()
        {
            // Disabling first means the enable below starts from Disabled, so the new host sees a
            // fresh attempt to establish communication.
            Fa("FADisable");
            // The host is built before FAEnable so that it is already at the configured FA address
            // when the equipment starts sending.
            var host = new GemHost(SC.GetSCString("System_FaLocalIPAddress").Value);
            Fa("FAEnable");
            Assert.True(host.Connect(), "communication was not established");
            return host;
        }

        /// <summary>
        /// Builds a primary whose body is one list with an item named "I" for each argument. Byte
        /// arrays go as Binary1, and every other value goes as Ascii, ints included. Message(1, 3)
        /// gives an empty list.
        /// </summary>
        private static SECsMessage Message(int stream, int function, params object[] items)
        {
            var message = new SECsMessage(stream, function);
            message.DataItem.AddList();
            foreach (object item in items)
                message.DataItem[0].Add("I", item, item is byte[] ? SECsFormat.Binary1 : SECsFormat.Ascii);
            return message;
        }

        // RCMD and its L,n (L,2 CPNAME CPVAL) as S2F41, or as S2F49 after DATAID and OBJSPEC
        internal static SECsMessage RemoteCommand(int function, string command, params string[] parameters)
        {
            // The parameters are name, value pairs, so their count must be even, or parameters[i +
            // 1] reads past the end.
            var message = new SECsMessage(2, function);
            message.DataItem.AddList();
            SECsDataItem body = message.DataItem[0];
            // For S2F49, DATAID 1 and an empty OBJSPEC come first, which puts RCMD at index 2
            // instead of 0.
            if (function == 49)
            {
                body.Add("DATAID", 1, SECsFormat.U4);
                body.Add("OBJSPEC", "", SECsFormat.Ascii);
            }
            body.Add("RCMD", command, SECsFormat.Ascii);
            body.AddList();
            // The parameter list is the last item added, at index 1 for S2F41 and at index 3 for
            // S2F49.
            SECsDataItem list = body[body.Count - 1];
            // i steps over the pairs, and i / 2 picks the pair's sublist. For example,
            // ("RecipeId", "Sample", "LotId", "LOT41") fills sublists 0 and 1.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                list.AddList();
                list[i / 2].Add("CPNAME", parameters[i], SECsFormat.Ascii);
                list[i / 2].Add("CPVAL", parameters[i + 1], SECsFormat.Ascii);
            }
            return message;
        }

        /// <summary>
        /// Reads the first element of the reply's top list. The tests expect 0 for an accepted
        /// command and 3 for a refused one.
        /// </summary>
        internal static int Hcack(SECsMessage reply)
        {
            return Convert.ToInt32(reply.DataItem[0][0].Value);
        }

        // the first S6F11 after skip with that CEID, null if none
        private static SECsMessage EventReport(GemHost host, int ceid, int skip = 0)
        {
            // GetRange starts at skip, so reports received before the action under test can't
            // match. skip must not exceed Count. The CEID is read at the second element of the
            // report's list.
            List<SECsMessage> received = host.Received;
            return received.GetRange(skip, received.Count - skip)
                .Find(m => m.Stream == 6 && m.Function == 11 && Convert.ToInt32(m.DataItem[0][1].Value) == ceid);
        }

        /// <summary>
        /// Turns spooling off, goes offline and then disables, so the next test starts from a
        /// disabled link with no spooled messages.
        /// </summary>
        public void Dispose()
        {
            Fa("FADisableSpooling");
            Fa("FAOffline");
            Fa("FADisable");
            // the host's control-mode changes reach the system asynchronously; let them land first
            System.Threading.Thread.Sleep(1000);
            // a job the host left in auto would put the chamber back in auto mode
            OP.DoOperation("JobManual");
            Assert.True(RtFixture.WaitFor(() => (int)DATA.Poll("App.JobState") == (int)JobState.Manual), "job stayed in auto");
            // Connecting takes the PM to auto mode, so it is put back in manual mode and the test
            // waits until PMA.IsAutoMode reads false.
            Singleton<PMEntity>.Instance.PostMsg(PMEntity.MSG.SetManualMode);
            Assert.True(RtFixture.WaitFor(() => !(bool)DATA.Poll("PMA.IsAutoMode")), "PM stayed in auto mode");
        }

        [Fact]
        public void FaCommandsChangeTheLinkStatesThatDataShows()
        {
            Fa("FADisable");
            Assert.Equal("Disabled", Data("CommunicationStatus"));
            var host = new GemHost(SC.GetSCString("System_FaLocalIPAddress").Value);
            Fa("FAEnable");
            Assert.Equal("WaitCRA", Data("CommunicationStatus"));
            // The S1F13 from the equipment is already among the host's received messages when
            // FAEnable returns.
            Assert.Contains(host.Received, m => m.Stream == 1 && m.Function == 13);

            // the host's answer establishes communication; the tool goes online remote and the PM to auto mode
            Assert.True(host.Connect());
            Assert.Equal("Communicating", Data("CommunicationStatus"));
            Assert.Equal("OnlineRemote", Data("ControlStatus"));
            Assert.Equal("Remote", Data("ControlSubStatus"));
            Assert.True(RtFixture.WaitFor(() => (bool)DATA.Poll("PMA.IsAutoMode")), "PM did not go to auto mode");

            Fa("FALocal");
            Assert.Equal("OnlineLocal", Data("ControlStatus"));
            Assert.Equal("Local", Data("ControlSubStatus"));
            Fa("FARemote");
            Assert.Equal("OnlineRemote", Data("ControlStatus"));

            // offline, the host's messages are refused
            Fa("FAOffline");
            Assert.Equal("EquipmentOffline", Data("ControlStatus"));
            // While offline, the host's S1F3 is answered with a message of function 0 instead of
            // the F4 reply.
            Assert.Equal(0, host.Send(Message(1, 3)).Function);
            Fa("FAOnline");
            Assert.Equal("OnlineRemote", Data("ControlStatus"));
            Assert.Equal(4, host.Send(Message(1, 3)).Function);

            // with spooling enabled, an event while not communicating is spooled; disabling spooling purges it
            Fa("FAEnableSpooling");
            // Spooling is enabled while still communicating, and the link is then disabled so that
            // the next event has nowhere to go but the spool.
            Assert.True(RtFixture.WaitFor(() => (bool)Data("IsSpoolingEnable")), "spooling was not enabled");
            Fa("FADisable");
            Assert.Equal("Disabled", Data("CommunicationStatus"));
            OP.DoOperation("CarrierLoad");
            // SpoolingActual is a string count, so anything other than "0" means at least one
            // message was spooled.
            Assert.True(RtFixture.WaitFor(() => (string)Data("SpoolingActual") != "0"), "the event was not spooled");
            Assert.Equal(1, Data("SpoolingState"));
            Fa("FADisableSpooling");
            Assert.True(RtFixture.WaitFor(() => !(bool)Data("IsSpoolingEnable")), "spooling was not disabled");
            Assert.Equal("0", Data("SpoolingActual"));
            Assert.Equal(0, Data("SpoolingState"));
        }

        [Fact]
        public void RemoteCommandsReachTheJob()
        {
            GemHost host = ConnectedHost();
            // The job state is polled through this lambda for each wait and for the failure
            // message at the end.
            Func<object> job = () => DATA.Poll("App.JobState");
            OP.DoOperation("JobAuto");
            Assert.True(RtFixture.WaitFor(() => (int)job() == (int)JobState.Auto, 10000), "the job did not go to auto");
            // The finally block returns the job to manual even when an assertion fails, so a job
            // left in auto cannot restart the chamber's auto mode.
            try
            {
                // PP-SELECT, S2F49 without the TM recipe and S2F41 with it
                Assert.Equal(0, Hcack(host.Send(RemoteCommand(49, "PP-SELECT", "RecipeId", "Sample", "LotId", "LOT49"))));
                Assert.True(RtFixture.WaitFor(() => (string)DATA.Poll("App.JobPm") == "Sample"), "no PM recipe selected");
                Assert.Equal("", DATA.Poll("App.JobTm"));
                Assert.Equal(0, Hcack(host.Send(RemoteCommand(41, "PP-SELECT", "RecipeId", "Sample", "LotId", "LOT41", "TMRecipe", "Sample"))));
                Assert.True(RtFixture.WaitFor(() => (string)DATA.Poll("App.JobTm") == "Sample"), "no TM recipe selected");

                // refused: a recipe that is not there, a command without its parameters
                SECsMessage refused = host.Send(RemoteCommand(49, "PP-SELECT", "RecipeId", "NoSuchRecipe", "LotId", "LOT"));
                Assert.Equal(3, Hcack(refused));
                // The second element of the refused reply carries the name of the missing recipe.
                Assert.Contains("NoSuchRecipe", (string)refused.DataItem[0][1].Value);
                // A PP-SELECT without LotId is refused with the same code as a missing recipe.
                Assert.Equal(3, Hcack(host.Send(RemoteCommand(41, "PP-SELECT", "RecipeId", "Sample"))));

                // START runs the job, STOP stops it
                Assert.Equal(0, Hcack(host.Send(RemoteCommand(41, "START"))));
                // START moves the job out of Auto, and STOP is then expected to bring it back to
                // Auto.
                Assert.True(RtFixture.WaitFor(() => (int)job() != (int)JobState.Auto, 10000), "the job did not start");
                Assert.Equal(0, Hcack(host.Send(RemoteCommand(49, "STOP"))));
                Assert.True(RtFixture.WaitFor(() => (int)job() == (int)JobState.Auto, 10000), "the job did not stop: " + job());
            }
            finally
            {
                OP.DoOperation("JobManual");
                Assert.True(RtFixture.WaitFor(() => (int)job() == (int)JobState.Manual, 10000), "the job did not go back to manual");
            }
        }

        [Fact]
        public void ProcessProgramsAreTheRecipeFiles()
        {
            GemHost host = ConnectedHost();
            string name = "FaTestRecipe";
            string file = Path.Combine(PathManager.GetRecipeDir(), "System", name + ".rcp");
            string body = File.ReadAllText(Path.Combine(PathManager.GetRecipeDir(), "System", "Sample.rcp"));
            // File.Delete does nothing if the file is absent, so the inquire below always sees a
            // new name.
            File.Delete(file);

            // inquire: granted for a new name, already there for an existing one
            Assert.Equal(0, Convert.ToInt32(host.Send(Message(7, 1, name, body.Length)).DataItem[0].Value));
            Assert.Equal(3, Convert.ToInt32(host.Send(Message(7, 1, "Sample", body.Length)).DataItem[0].Value));

            // download (binary), directory, upload, formatted upload
            Assert.Equal(0, Convert.ToInt32(host.Send(Message(7, 3, name, Encoding.UTF8.GetBytes(body))).DataItem[0].Value));
            Assert.Equal(body, File.ReadAllText(file));
            // S7F19 has no body, and its reply is a list of PPIDs.
            SECsDataItem directory = host.Send(new SECsMessage(7, 19)).DataItem[0];
            var names = new List<string>();
            for (int i = 0; i < directory.Count; i++)
                names.Add((string)directory[i].Value);
            Assert.Contains(name, names);
            Assert.Contains("Sample", names);

            var request = new SECsMessage(7, 5);
            // S7F5 takes a single PPID item rather than a list. The reply holds the PPID at [0][0]
            // and the binary body at [0][1].
            request.DataItem.Add("PPID", name);
            SECsMessage data = host.Send(request);
            Assert.Equal(name, data.DataItem[0][0].Value);
            Assert.Equal(body, Encoding.UTF8.GetString((byte[])data.DataItem[0][1].Value));

            request = new SECsMessage(7, 25);
            request.DataItem.Add("PPID", name);
            SECsMessage formatted = host.Send(request);
            Assert.Equal(name, formatted.DataItem[0][0].Value);
            // In the formatted reply, the recipe text sits at [0][3][0][1][0] of the nested lists.
            Assert.Equal(body, formatted.DataItem[0][3][0][1][0].Value);
            request = new SECsMessage(7, 25);
            request.DataItem.Add("PPID", "NoSuchRecipe");
            // An unknown PPID is answered with an empty list.
            Assert.Equal(0, host.Send(request).DataItem[0].Count);

            // delete: acknowledged, the file is gone; a second time there is nothing to delete
            Assert.Equal(0, Convert.ToInt32(host.Send(Message(7, 17, name)).DataItem[0].Value));
            Assert.False(File.Exists(file));
            // A second delete of the same name gets 4 instead of 0.
            Assert.Equal(4, Convert.ToInt32(host.Send(Message(7, 17, name)).DataItem[0].Value));
        }

        [Fact]
        public void TerminalMessagesAreAcknowledgedAndRaisedAsTheHostEvent()
        {
            GemHost host = ConnectedHost();
            // The Guid makes the text unique to this run, so the event query below counts only
            // these messages.
            string text = "fa terminal " + Guid.NewGuid();
            var single = new SECsMessage(10, 3);
            single.DataItem.AddList();
            single.DataItem[0].Add("TID", 0, SECsFormat.Binary1);
            single.DataItem[0].Add("TEXT", text, SECsFormat.Ascii);
            SECsMessage ack = host.Send(single);
            Assert.Equal(4, ack.Function);
            Assert.Equal(0, Convert.ToInt32(ack.DataItem[0].Value));

            var multiple = new SECsMessage(10, 5);
            multiple.DataItem.AddList();
            multiple.DataItem[0].Add("TID", 0, SECsFormat.Binary1);
            multiple.DataItem[0].AddList();
            multiple.DataItem[0][1].Add("TEXT", text + " line 1", SECsFormat.Ascii);
            multiple.DataItem[0][1].Add("TEXT", text + " line 2", SECsFormat.Ascii);
            ack = host.Send(multiple);
            Assert.Equal(6, ack.Function);
            Assert.Equal(0, Convert.ToInt32(ack.DataItem[0].Value));

            // The LIKE prefix matches the single message and both lines of the multi-block
            // message. That is 3 events: one from S10F3 and two from S10F5.
            string query = "SELECT * FROM \"EventData\" WHERE \"Source\" = 'Host' AND \"EventEnum\" = 'TerminalMessage' AND \"Description\" LIKE '" + text + "%'";
            Assert.True(RtFixture.WaitFor(() => EV.QueryDBEvent(query).Count == 3), "the terminal messages were not raised");
            // the event goes on to the host as its collection event
            Assert.True(RtFixture.WaitFor(() => EventReport(host, 1008) != null), "no TerminalMessage report");
        }

        [Fact]
        public void StatusVariablesEventsAndAlarmsReachTheHost()
        {
            GemHost host = ConnectedHost();

            // S1F3: ControlStatus, PMC.State and the recipe list, refreshed from DATA
            var request = new SECsMessage(1, 3);
            request.DataItem.AddList();
            foreach (int svid in new[] { 5, 13, 3 })
                request.DataItem[0].Add("SVID", svid, SECsFormat.U4);
            // The request is repeated until ControlStatus reads "OnlineRemote", and only then are
            // the other values compared.
            Assert.True(RtFixture.WaitFor(() => (string)host.Send(request).DataItem[0][0].Value == "OnlineRemote"), "ControlStatus not refreshed");
            SECsDataItem values = host.Send(request).DataItem[0];
            Assert.Equal(DATA.Poll("PMC.State").ToString(), values[1].Value);
            var recipes = new List<string>();
            for (int i = 0; i < values[2].Count; i++)
                recipes.Add((string)values[2][i].Value);
            Assert.Contains("Sample", recipes);

            // an event of the RT: S6F11 CarrierLoaded with its data variables
            int seen = host.Received.Count;
            OP.DoOperation("CarrierLoad");
            Assert.True(RtFixture.WaitFor(() => EventReport(host, 1001, seen) != null), "no CarrierLoaded report");
            // The event name is read from the first value of the report's data, at [0][2][0].
            Assert.Equal("CarrierLoaded", EventReport(host, 1001, seen).DataItem[0][2][0].Value);

            // an alarm of the RT is set at the host with its text, and cleared by the reset
            string text = "fa alarm " + Guid.NewGuid();
            // A unique text lets the alarm set report be matched by its text.
            EV.PostMessage("System", EventEnum.OperationFail, text);
            // Finds the S5F1 whose first element is the given ALCD. The test takes 128 as the set
            // report and 0 as the clear report.
            Func<int, SECsMessage> alarmReport = alcd => host.Received.Find(m => m.Stream == 5 && m.Function == 1 && Convert.ToInt32(m.DataItem[0][0].Value) == alcd);
            Assert.True(RtFixture.WaitFor(() => alarmReport(128) != null), "no alarm set report");
            Assert.Equal(6, Convert.ToInt32(alarmReport(128).DataItem[0][1].Value));
            Assert.Equal(text, alarmReport(128).DataItem[0][2].Value);
            OP.DoOperation("MCMD_RESET");
            Assert.True(RtFixture.WaitFor(() => alarmReport(0) != null), "no alarm clear report");
        }

        [Fact]
        public void LogCleanerDeletesFabConnectLogsOlderThanAMonth()
        {
            string old = Path.Combine(PathManager.GetLogDir(), "FabConnect_old.log");
            string recent = Path.Combine(PathManager.GetLogDir(), "FabConnect_recent.log");
            File.WriteAllText(old, "old");
            // The old file is two months old and the recent one 20 days old, so they fall on
            // either side of the one-month limit.
            File.SetLastWriteTime(old, DateTime.Now.AddMonths(-2));
            File.WriteAllText(recent, "recent");
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-20));

            // the running cleaner's daily pass
            Type manager = typeof(RtApplication).Assembly.GetType("Torrozo.RT.FactoryAutomation.FaManager");
            object fa = typeof(Singleton<>).MakeGenericType(manager).GetProperty("Instance").GetValue(null);
            // The field is read through BaseType because _logCleaner is declared there, and
            // GetField with NonPublic | Instance does not return private fields of a base class.
            object cleaner = manager.BaseType.GetField("_logCleaner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fa);
            // OnDeleteLog is invoked directly, so the test need not wait for the daily pass.
            cleaner.GetType().GetMethod("OnDeleteLog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cleaner, null);

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            File.Delete(recent);
        }
    }
}
