/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. The GEM states, the attribute kinds and the built-in variable names.
 */
namespace FabConnect.SecsGemInterface.Common
{
    public enum CommunicationState
    {
        Disabled,
        WaitCRA,
        Communicating,
        Disconnecting,
    }

    public enum ControlState
    {
        EquipmentOffline,
        OnlineLocal,
        OnlineRemote,
    }

    // the operator's local/remote switch; decides which online state SetOnline enters
    public enum ControlRemoteSwitch
    {
        Local,
        Remote,
    }

    public enum SpoolingState
    {
        Inactive,
        Active,
        Full,
    }

    public enum AttributeType
    {
        StatusVariable,
        EquipmentConstant,
        DataVariable,
    }

    // names of the built-in status variables and equipment constants
    public static class GEMVariables
    {
        public const string SpoolCountActual = "SpoolCountActual";
        public const string SpoolCountTotal = "SpoolCountTotal";
        public const string SpoolFullTime = "SpoolFullTime";
        public const string SpoolStartTime = "SpoolStartTime";
        public const string SpoolEnabled = "SpoolEnabled";
        public const string MaxSpoolCapacity = "MaxSpoolCapacity";
    }
}
