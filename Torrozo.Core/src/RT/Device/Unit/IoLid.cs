/*
 * The chamber lid, moved by an open and a close output (set through the interlocks) and seen
 * by an open and a closed position input. LidStatus is Open only while the lid is fully open;
 * Status is the end position reached last, so it changes only when the lid gets there.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;

namespace Torrozo.Core.RT.Device.Unit
{
    public enum LidState
    {
        Open,
        Closed,
    }

    public class LidBuddyFanuc
    {
        public enum EDeviceOpenCloseStatus
        {
            Open,
            Close,
        }
    }

    public class IoLid : BaseDevice, IDevice
    {
        private readonly DIAccessor _diOpen;
        private readonly DIAccessor _diClose;
        private readonly DOAccessor _doOpen;
        private readonly DOAccessor _doClose;

        public IoLid(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diOpen = ParseDiNode("diOpen", node);
            _diClose = ParseDiNode("diClose", node);
            _doOpen = ParseDoNode("doOpen", node);
            _doClose = ParseDoNode("doClose", node);
        }

        public LidState LidStatus
        {
            get { return IsOpen ? LidState.Open : LidState.Closed; }
        }

        public LidBuddyFanuc.EDeviceOpenCloseStatus Status { get; private set; }

        private bool IsOpen
        {
            get { return _diOpen.Value && !_diClose.Value; }
        }

        private bool IsClosed
        {
            get { return _diClose.Value && !_diOpen.Value; }
        }

        /// <summary>
        /// False with the reason when an interlock refuses an output.
        /// </summary>
        public bool SetLid(bool open, out string reason)
        {
            if (open)
                return _doClose.SetValue(false, out reason) && _doOpen.SetValue(true, out reason);
            return _doOpen.SetValue(false, out reason) && _doClose.SetValue(true, out reason);
        }

        public bool Initialize()
        {
            Status = IsClosed ? LidBuddyFanuc.EDeviceOpenCloseStatus.Close : LidBuddyFanuc.EDeviceOpenCloseStatus.Open;
            return true;
        }

        public void Monitor()
        {
            if (IsOpen)
                Status = LidBuddyFanuc.EDeviceOpenCloseStatus.Open;
            else if (IsClosed)
                Status = LidBuddyFanuc.EDeviceOpenCloseStatus.Close;
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
