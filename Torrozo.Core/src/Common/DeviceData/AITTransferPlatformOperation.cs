/*
 * Names of the transfer platform operations, used with ToString() to build the "<device>.<name>"
 * operation key.
 */
namespace Torrozo.Core.Common.DeviceData
{
    public enum AITTransferPlatformOperation
    {
        SetChamberClosed,
        SetChamberOpened,
        SetAutoMode,
        SetManualMode,
        StartTMAuto,
        StopTMAuto,
        SetWaitLoadUnload,
        SetWaitUnload,
        SetMaterialCleared,
        InitDevice,
        TMRecipeUploaded,
        LoadStationInSlotChanged,
        LoadStationOutSlotChanged,
    }
}
