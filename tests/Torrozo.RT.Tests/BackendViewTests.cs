/*
 * Issue 7: the backend views of the RT window show live values the RT holds: an IO point, a
 * configuration item, the dry pump, a device's data and the licence state.
 */
using System.Linq;
using System.Windows.Forms;
using Torrozo.Core.Backend;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Key;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Xunit;

namespace Torrozo.RT.Tests
{
    /// <summary>
    /// The xUnit "RT" collection runs these tests one after another with the other classes in that
    /// collection, never in parallel, because they all read and change one running RT.
    /// </summary>
    [Collection("RT")]
    public class BackendViewTests
    {
        /// <summary>
        /// The text of the row's column after a refresh of the view; null when no row has key in column keyColumn.
        /// </summary>
        private static string Cell(string view, int keyColumn, string key, int column)
        {
            var control = UserLoginView.Views[view];
            ((BackendListView)control).UpdateData();
            // OfType looks only at the control's direct children, and Single throws unless exactly
            // one ListView is there. If several rows carry the key, the first one wins.
            var item = control.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                .FirstOrDefault(i => i.SubItems[keyColumn].Text == key);
            return item == null ? null : item.SubItems[column].Text;
        }

        [Fact]
        public void IoViewFollowsAnOutput()
        {
            string reason;
            // Column 2 holds the point name and column 3 its value, so the valve must start
            // closed.
            Assert.Equal("False", Cell("IO", 2, "DO_mfc_1_valve_o_c", 3));
            Assert.True(DeviceModel.ValveMfc1.TurnValve(true, out reason), reason);
            try
            {
                Assert.Equal("True", Cell("IO", 2, "DO_mfc_1_valve_o_c", 3));
            }
            finally
            {
                // Closing in finally leaves the valve shut for later tests even when the check
                // fails.
                DeviceModel.ValveMfc1.TurnValve(false, out reason);
            }
        }

        [Fact]
        public void ConfigViewShowsTheCurrentValue()
        {
            double old = SC.GetValue<double>("System_VentTime");
            SC.SetItemValue("System_VentTime", old + 1);
            try
            {
                // The expected text is the double's own ToString, so an old value of 5 gives "6".
                Assert.Equal((old + 1).ToString(), Cell("Config", 0, "System_VentTime", 1));
            }
            finally
            {
                SC.SetItemValue("System_VentTime", old);
            }
        }

        [Fact]
        public void PumpViewShowsThePumpState()
        {
            // The pump data changes on its own, so WaitFor polls until the cell equals the polled
            // IsOn, whatever the pump is doing.
            Assert.True(RtFixture.WaitFor(() =>
                Cell("Pump", 1, "IsOn", 2) == ((AITPumpData)DATA.Poll("Device.System.MainPump")).IsOn.ToString()));
            Assert.Equal("True", Cell("Pump", 1, "IsDryPumpEnable", 2));
        }

        [Fact]
        public void DeviceViewShowsTheChamberPressure()
        {
            Assert.True(RtFixture.WaitFor(() =>
                Cell("Device", 1, "PressureMeterChamber", 2).Contains("FeedBack=" + DeviceModel.PressureMeterChamber.Value + ",")));
        }

        [Fact]
        public void LicenseViewShowsWhatKeyManagerSays()
        {
            var view = (LicenseView)UserLoginView.Views["License"];
            view.UpdateData();
            // The expected text follows IsExpired, so the test holds whether or not the key has
            // expired.
            Assert.Equal(Singleton<KeyManager>.Instance.IsExpired ? "License expired" : "License valid",
                view.Controls.OfType<Label>().Single().Text);
        }
    }
}
