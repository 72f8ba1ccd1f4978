/*
 * A module that owns a state machine: other modules check and post messages to it.
 */
namespace Torrozo.Core.RT.Fsm
{
    public interface IEntity
    {
        /// <summary>
        /// Whether msg can be handled now; reason tells why not.
        /// </summary>
        bool Check(int msg, out string reason, params object[] args);

        void PostMsg<T>(T msg, params object[] args) where T : struct;
    }
}
