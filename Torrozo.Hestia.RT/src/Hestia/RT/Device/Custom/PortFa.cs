/*
 * The transfer module's port to the factory host: a rail's recipe request is raised as the
 * host event RecipeRequest with the rail and the material tag, the host's answer is handed to
 * the transfer module, and transfer errors are posted as alarms of the factory-automation module.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Module;

namespace Torrozo.Hestia.RT.Device.Custom
{
    public class PortFa : BaseDevice, IDevice
    {
        private const string EventRecipeRequest = "RecipeRequest";

        public PortFa()
            : base(ModuleName.FA.ToString(), "PortFa", "PortFa", "PortFa")
        {
        }

        public bool Initialize()
        {
            EV.Subscribe(new EventItem("Event", EventRecipeRequest, "Event Recipe Request"));
            return true;
        }

        public void RequestRecipe(int railIndex, string materialTag)
        {
            EV.Notify(EventRecipeRequest, new SerializableDictionary<string, string>
            {
                { "RailId", railIndex.ToString() },
                { "LotId", materialTag },
            });
        }

        /// <summary>
        /// The host's answer to the request of a rail (the RailId of RecipeRequest), as the
        /// factory-automation link receives it.
        /// </summary>
        public void RecipeResponse(int railIndex, HostRespStatus status, string recipeName, int priority, bool valid)
        {
            Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.GetResponseFromHost, railIndex, status, recipeName, priority, valid);
        }

        public void ReportError(string message)
        {
            EV.PostMessage(Module, EventEnum.HostRespFailed, message);
        }

        public void Monitor()
        {
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
