/*
 * Two contracts link the equipment to a factory host. IFaHost is what the equipment drives: set up
 * with a callback and a model file, enabled, switched between local and remote control, sent
 * events and alarms, and queried for state. IHostCallback is what the host side calls to read
 * status values and issue remote commands.
 */
using System.Collections.Generic;

namespace Torrozo.RT.FactoryAutomation
{
    #region Public Interfaces

    public interface IHostCallback
    {
        string GetSvidValue(string svName);
        List<string> GetListSvidValue(string svName);

        // Remote Control Callback functions
        bool Start(out string reason);
        bool Pause(out string reason);
        bool Resume(out string reason);
        bool Abort(out string reason);
        bool RunRecipe(string lotId, string tmRecipe, string recipeName, out string reason);
    }

    public interface IFaHost
    {
        // FabConnect Initialization functions
        void Initialize(IHostCallback equipment, string modelFile);
        void Terminate();

        // FabConnect Control functions
        void Enable();
        void Disable();
        void SetLocalControl();
        void SetRemoteControl();

        // FabConnect Event notification functions
        void NotifyEvent(string eventName, Dictionary<string, string> dvid);
        void NotifyAlarm(string alarmName, Dictionary<string, string> dvid, string text);

        // FabConnect Status functions
        string FaCommunicationState { get; }
        string FaControlState { get; }
        string FaControlSubState { get; }

        bool IsConnected { get; }

        /// <summary>
        /// SpoolingState is the only int here; the other spooling counts and times are strings.
        /// </summary>
        int SpoolingState { get; }
        string SpoolingActual { get; }
        string SpoolingTotal { get; }
        string SpoolingFullTime { get; }
        string SpoolingStartTime { get; }
        bool IsSpoolingEnable { get; }
    }

    #endregion Public Interfaces
}
