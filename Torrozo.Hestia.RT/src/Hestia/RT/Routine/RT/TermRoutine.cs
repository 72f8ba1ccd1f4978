/*
 * A sequence routine whose methods do no work: Initalize and Start report success, and Monitor
 * reports Ready straight away.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;

namespace Torrozo.Hestia.RT.Routine.RT
{
    public class TermRoutine : SeqenecRoutine
    {
        private enum INIT
        {
            OpenSlow,
            SlowVenting,
            FastVenting,
            Delay
        }

        public string Module { get; set; }

        public string Name { get; set; }

        public TermRoutine(string module, string name)
        {
            Module = module;
            Name = name;
        }

        public bool Initalize()
        {
            return true;
        }

        /// <summary>
        /// Returns Done without calling Reset.
        /// </summary>
        public RoutineResult Start(params object[] objs)
        {
            return RoutineResult.Done;
        }

        /// <summary>
        /// Always returns Ready, whatever the state.
        /// </summary>
        public RoutineResult Monitor()
        {

            return RoutineResult.Ready;
        }

        public void Abort()
        {
        }
    }
}
