/*
 * The backend views that RTEntity registers: IO points, system configuration, dry pump,
 * devices and licence. Each shows what the RT holds now and refreshes itself every second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torrozo.Core.RT.ConfigCenter;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Key;
using Torrozo.Core.Util;

namespace Torrozo.Core.Backend
{
    /// <summary>
    /// A list of rows that a timer refreshes every second.
    /// </summary>
    public abstract class BackendListView : UserControl
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Timer _timer = new Timer { Interval = 1000 };

        protected BackendListView(params string[] columns)
        {
            foreach (var column in columns)
                _list.Columns.Add(column, 240);
            Controls.Add(_list);
            _timer.Tick += (sender, e) => UpdateData();
            _timer.Start();
        }

        protected abstract List<string[]> GetRows();

        /// <summary>
        /// Shows the current rows; the items are built again only when their number changes.
        /// </summary>
        public void UpdateData()
        {
            List<string[]> rows = GetRows();
            if (rows.Count != _list.Items.Count)
            {
                _list.BeginUpdate();
                _list.Items.Clear();
                foreach (var row in rows)
                    _list.Items.Add(new ListViewItem(row));
                _list.EndUpdate();
                return;
            }

            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    if (_list.Items[i].SubItems[j].Text != rows[i][j])
                        _list.Items[i].SubItems[j].Text = rows[i][j];
                }
            }
        }

        /// <summary>
        /// A device snapshot as "Property=value" pairs; a plain value as its text.
        /// </summary>
        protected static string Format(object data)
        {
            if (data == null)
                return string.Empty;
            if (!data.GetType().IsClass || data is string)
                return data.ToString();
            return string.Join(", ", data.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(data)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The IO points of every group with their values.
    /// </summary>
    public class IoDataView : BackendListView
    {
        private readonly List<Tuple<string, IOType, string, object>> _points = new List<Tuple<string, IOType, string, object>>();

        public IoDataView()
            : base("Group", "Type", "Name", "Value")
        {
            var io = Singleton<IOGroupManager>.Instance;
            foreach (string group in io.GetGroupNames())
            {
                foreach (IOType type in Enum.GetValues(typeof(IOType)))
                {
                    foreach (var point in io.GetIONameList(group, type))
                    {
                        object accessor = io.GetIO<object>(point.Item3);
                        if (accessor != null)
                            _points.Add(Tuple.Create(group, type, point.Item3, accessor));
                    }
                }
            }
        }

        protected override List<string[]> GetRows()
        {
            return _points.Select(p => new[]
            {
                p.Item1, p.Item2.ToString(), p.Item3,
                p.Item4 is IOAccessor<bool> ? ((IOAccessor<bool>)p.Item4).Value.ToString() : ((IOAccessor<float>)p.Item4).Value.ToString()
            }).ToList();
        }
    }

    /// <summary>
    /// The configuration items with their current values.
    /// </summary>
    public class SystemConfigView : BackendListView
    {
        public SystemConfigView()
            : base("Name", "Value")
        {
        }

        protected override List<string[]> GetRows()
        {
            return CONFIG.GetKeys().Select(key => new[] { key, Format(CONFIG.Poll(key)) }).ToList();
        }
    }

    /// <summary>
    /// The state of the dry pumps, item by item from their device data.
    /// </summary>
    public class PumpView : BackendListView
    {
        public PumpView()
            : base("Pump", "Item", "Value")
        {
        }

        protected override List<string[]> GetRows()
        {
            var rows = new List<string[]>();
            foreach (var pump in DEVICE.GetDevice<IoPump>())
            {
                object data = DATA.Poll(string.Format("Device.{0}.{1}", pump.Module, pump.Name));
                if (data == null)
                    continue;
                foreach (var property in data.GetType().GetProperties())
                    rows.Add(new[] { pump.Display, property.Name, Format(property.GetValue(data)) });
            }
            return rows;
        }
    }

    /// <summary>
    /// The devices with their current data.
    /// </summary>
    public class DeviceConfigBackendView : BackendListView
    {
        public DeviceConfigBackendView()
            : base("Module", "Device", "Data")
        {
        }

        protected override List<string[]> GetRows()
        {
            return DEVICE.GetDevice<BaseDevice>().Select(d => new[]
            {
                d.Module, d.Name, Format(DATA.Poll(string.Format("Device.{0}.{1}", d.Module, d.Name)))
            }).ToList();
        }
    }

    /// <summary>
    /// Whether the licence has expired, as KeyManager says.
    /// </summary>
    public class LicenseView : UserControl
    {
        private readonly Label _state = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private readonly Timer _timer = new Timer { Interval = 1000 };

        public LicenseView()
        {
            Controls.Add(_state);
            _timer.Tick += (sender, e) => UpdateData();
            _timer.Start();
        }

        public void UpdateData()
        {
            _state.Text = Singleton<KeyManager>.Instance.IsExpired ? "License expired" : "License valid";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
