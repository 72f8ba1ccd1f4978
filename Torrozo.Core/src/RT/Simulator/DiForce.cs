/*
 * DI values forced in simulator mode, by IO name. The simulator applies them on every cycle.
 */
using System.Collections.Concurrent;

namespace Torrozo.Core.RT.Simulator
{
    public class DiForce
    {
        public ConcurrentDictionary<string, bool> ForceValues { get; } = new ConcurrentDictionary<string, bool>();
    }
}
