/*
 * How the RF match unit sets its capacitors: by hand or by itself.
 */
namespace Torrozo.Core.Common.DeviceData
{
    public enum MatchMode
    {
        Manual,
        Auto,
    }
}
