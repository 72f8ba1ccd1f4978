/*
 * The start: the program's composition reaches idle with the chamber idle, serves live data
 * through the query service (a client's event query only reads), refuses operations without a
 * licence, comes back to idle after a reset, and the simulator behind the PLC dummy entity
 * answers the devices' outputs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.OperationCenter;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.Common.Interface;
using Torrozo.Hestia.RT.Device;
using Torrozo.RT.Module;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// Every test uses the RT started by the shared fixture, so state carries from one test to the
    /// next; tests that raise an alarm reset it.
    /// </summary>
    [Collection("RT")]
    public class StartTests
    {
        /// <summary>
        /// Unsecured net.tcp channel to address; callers close or abort it through
        /// ICommunicationObject.
        /// </summary>
        private static T Client<T>(string address)
        {
            // a reply the service fails to send fails the call after 20 s instead of hanging it
            var binding = new NetTcpBinding(SecurityMode.None) { SendTimeout = TimeSpan.FromSeconds(20) };
            return ChannelFactory<T>.CreateChannel(binding, new EndpointAddress(address));
        }

        [Fact]
        public void StartsInSimulatorModeWithTheChamberIdleAndServesLiveData()
        {
            // Waits for the chamber itself, since the fixture only waits for the route manager.
            Assert.True(RtFixture.WaitFor(() => (int)DATA.Poll("PMC.State") == (int)PMState.Idle), "PM did not reach Idle");

            // Reads the state over the query service at its fixed local port and expects the same
            // Idle value.
            var query = Client<IQueryDataService>("net.tcp://127.0.0.1:8761/QueryDataService");
            Assert.Equal((int)PMState.Idle, query.PollData(new[] { "PMC.State" })["PMC.State"]);
            ((ICommunicationObject)query).Close();
        }

        [Fact]
        public void ServesListsAndDeviceDataOverNetTcp()
        {
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            // Takes the address from the app configuration instead of the fixed port.
            var query = Client<IQueryDataService>(services.Services["Torrozo.Hestia.RT.WCF.QueryDataService"].Endpoints[0].Address.ToString());
            // The alarm gives PMA.AlarmStatus an entry from StartTests. It also sends the chamber
            // to Error, which the finally block resets.
            EV.PostMessage("StartTests", EventEnum.DefaultAlarm, "an alarm the UI lists");
            try
            {
                var recipes = (List<string>)DATA.Poll("RecipeList");
                Assert.NotEmpty(recipes);
                // The list served over the service must equal the in-process one.
                Assert.Equal(recipes, (List<string>)query.GetData("RecipeList"));
                Assert.Equal(DeviceModel.Rf.ScalePower, ((AITRfData)query.GetData("Device.System.Rf")).ScalePower);

                // PollData returns one entry per key, mixing lists, alarm items and device data
                // objects.
                var data = query.PollData(new[] { "PMC.State", "RecipeList", "PMA.AlarmStatus", "Device.System.Rf", "Device.System.PressureMeterChamber" });
                Assert.Equal(DATA.Poll("PMC.State"), data["PMC.State"]);
                Assert.Equal(recipes, (List<string>)data["RecipeList"]);
                Assert.Contains((List<EventItem>)data["PMA.AlarmStatus"], e => e.Source == "StartTests");
                Assert.Equal(DeviceModel.Rf.Name, ((AITRfData)data["Device.System.Rf"]).DeviceName);
                double pressure = DeviceModel.PressureMeterChamber.Value;
                // Pressure keeps changing between the two reads, so the feedback only has to lie
                // within 10 %: at 1000 the range is 900 to 1100.
                Assert.InRange(((AITPressureMeterData)data["Device.System.PressureMeterChamber"]).FeedBack, pressure * 0.9, pressure * 1.1);
            }
            finally
            {
                // Resets before the channel is dropped. Abort is used because Close on a faulted
                // channel would throw from the finally block.
                ResetAlarms();
                ((ICommunicationObject)query).Abort();
            }
        }

        // an alarm takes the chamber to Error; the reset brings it back to Idle
        private static void ResetAlarms()
        {
            // Waits for Idle after the reset so the next test starts from it.
            OP.DoOperation(RtOperation.MCMD_RESET.ToString());
            Assert.True(RtFixture.WaitFor(() => (int)DATA.Poll("PMC.State") == (int)PMState.Idle), "PM did not come back to Idle");
        }

        [Fact]
        public void EventQueriesOfAClientOnlyRead()
        {
            var query = Client<IQueryDataService>("net.tcp://127.0.0.1:8761/QueryDataService");
            EV.PostMessage("StartTests", EventEnum.DefaultInfo, "an event a client cannot delete");
            // Takes the id of the newest stored event through the in-process event store and
            // builds a query for that row alone.
            string row = "SELECT * FROM \"EventData\" WHERE \"Id\" = " + EV.QueryDBEvent("SELECT * FROM \"EventData\" ORDER BY \"Id\" DESC LIMIT 1")[0].Id;
            try
            {
                Assert.Single(query.QueryDBEvent(row));
                // A DELETE with RETURNING, and a SELECT followed by a DELETE, are sent through the
                // client's query call; the row must still be there afterwards.
                query.QueryDBEvent(row.Replace("SELECT *", "DELETE") + " RETURNING *");
                query.QueryDBEvent(row + "; " + row.Replace("SELECT *", "DELETE"));
                Assert.Single(query.QueryDBEvent(row));
            }
            finally
            {
                ResetAlarms();
                ((ICommunicationObject)query).Abort();
            }
        }

        [Fact]
        public void ResetOfTheSystemReturnsItToIdle()
        {
            // The status text before the reset is the idle one; the reset must change it and then
            // bring it back.
            var route = Singleton<RouteManager>.Instance;
            string idle = route.Status;
            route.PostMsg(RouteManager.MSG.RESET);
            Assert.True(RtFixture.WaitFor(() => route.Status != idle), "no reset");
            Assert.True(RtFixture.WaitFor(() => route.Status == idle), "the reset did not end");
        }

        [Fact]
        public void OperationsAreRefusedWithoutALicence()
        {
            // Counts the expired-licence events stored so far, so only a new one satisfies the
            // wait.
            const string expired = "SELECT * FROM \"EventData\" WHERE \"EventEnum\" = 'DefaultSoftwareExpired'";
            int before = EV.QueryDBEvent(expired).Count;
            var invoke = Client<IInvokeService>("net.tcp://127.0.0.1:8760/InvokeService");
            // Vent is requested through the invoke service at its fixed port. Without a licence it
            // must store DefaultSoftwareExpired and leave the chamber Idle.
            invoke.DoOperation(RtOperation.Vent.ToString());
            ((ICommunicationObject)invoke).Close();

            Assert.True(RtFixture.WaitFor(() => EV.QueryDBEvent(expired).Count > before),
                "no expired-licence event was stored");
            Assert.Equal((int)PMState.Idle, (int)DATA.Poll("PMC.State"));
        }

        [Fact]
        public void SimulatorAnswersValveAndMfcAndThePressureFallsWhilePumping()
        {
            string reason;
            // The start pressure is read before the pump valve opens; it must then fall by more
            // than 1000 while pumping.
            double start = DeviceModel.PressureMeterChamber.Value;
            Assert.True(DeviceModel.ValveChamberPump.TurnValve(true, out reason), reason);
            try
            {
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPump.Status), "no valve feedback");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.PressureMeterChamber.Value < start - 1000), "pressure did not fall");

                DeviceModel.MfcGas1.Ramp(100);
                // Feedback above 50 after a ramp to 100 shows the simulator answers the MFC
                // output.
                Assert.True(RtFixture.WaitFor(() => DeviceModel.MfcGas1.FeedBack > 50), "no MFC flow");
            }
            finally
            {
                // Ramps MFC1 to zero and closes the valve even if a wait failed, so the chamber is
                // left as it was found.
                DeviceModel.MfcGas1.Ramp(0);
                DeviceModel.ValveChamberPump.TurnValve(false, out reason);
            }
        }
    }
}
