/*
 * The transfer module's port to the factory host: a rail's recipe request is raised as the
 * host event RecipeRequest with the rail and the material tag, and transfer errors are posted
 * as alarms of the factory-automation module.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;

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
