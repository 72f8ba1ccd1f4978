/*
 * The start: the program's composition reaches idle with the chamber idle, serves live data
 * through the query service, refuses operations without a licence, and the simulator behind
 * the PLC dummy entity answers the devices' outputs.
 */
using System.ServiceModel;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.Common.Interface;
using Torrozo.Hestia.RT.Device;
using Xunit;

namespace Torrozo.RT.Tests
{
    [Collection("RT")]
    public class StartTests
    {
        private static T Client<T>(string address)
        {
            return ChannelFactory<T>.CreateChannel(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
        }

        [Fact]
        public void StartsInSimulatorModeWithTheChamberIdleAndServesLiveData()
        {
            Assert.True(RtFixture.WaitFor(() => (int)DATA.Poll("PMC.State") == (int)PMState.Idle), "PM did not reach Idle");

            var query = Client<IQueryDataService>("net.tcp://127.0.0.1:8761/QueryDataService");
            Assert.Equal((int)PMState.Idle, query.PollData(new[] { "PMC.State" })["PMC.State"]);
            ((ICommunicationObject)query).Close();
        }

        [Fact]
        public void OperationsAreRefusedWithoutALicence()
        {
            const string expired = "SELECT * FROM \"EventData\" WHERE \"EventEnum\" = 'DefaultSoftwareExpired'";
            int before = EV.QueryDBEvent(expired).Count;
            var invoke = Client<IInvokeService>("net.tcp://127.0.0.1:8760/InvokeService");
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
            double start = DeviceModel.PressureMeterChamber.Value;
            Assert.True(DeviceModel.ValveChamberPump.TurnValve(true, out reason), reason);
            try
            {
                Assert.True(RtFixture.WaitFor(() => DeviceModel.ValveChamberPump.Status), "no valve feedback");
                Assert.True(RtFixture.WaitFor(() => DeviceModel.PressureMeterChamber.Value < start - 1000), "pressure did not fall");

                DeviceModel.MfcGas1.Ramp(100);
                Assert.True(RtFixture.WaitFor(() => DeviceModel.MfcGas1.FeedBack > 50), "no MFC flow");
            }
            finally
            {
                DeviceModel.MfcGas1.Ramp(0);
                DeviceModel.ValveChamberPump.TurnValve(false, out reason);
            }
        }
    }
}
