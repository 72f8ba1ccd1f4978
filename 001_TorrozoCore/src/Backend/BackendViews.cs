/*
 * The backend views that RTEntity registers: IO points, system configuration, dry pump,
 * devices and licence.
 */
using System.Windows.Forms;

namespace Torrozo.Core.Backend
{
    public class IoDataView : UserControl
    {
    }

    public class SystemConfigView : UserControl
    {
    }

    public class PumpView : UserControl
    {
    }

    public class DeviceConfigBackendView : UserControl
    {
    }

    public class LicenseView : UserControl
    {
    }
}
