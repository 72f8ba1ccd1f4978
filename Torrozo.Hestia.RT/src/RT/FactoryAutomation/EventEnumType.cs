/*
 * Messages the factory automation posts to other modules.
 */
using Torrozo.Hestia.RT.Module;

namespace Torrozo.RT.FactoryAutomation
{
    public enum EventEnumType
    {
        // the host took local control: the chamber goes to auto mode
        PMSetRemoteMode = PMEntity.MSG.SetAutoMode,
    }
}
