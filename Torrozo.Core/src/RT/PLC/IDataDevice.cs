/*
 * A PLC data connection that is opened and closed as a whole and can be reopened per data type
 * (group). Reading and writing differ between the single device and the group devices, so they
 * are not part of it.
 */
namespace Torrozo.Core.RT.PLC
{
    public interface IDataDevice
    {
        bool Open();

        void Close();

        bool IsOpen(string type);

        bool Open(string type);
    }
}
