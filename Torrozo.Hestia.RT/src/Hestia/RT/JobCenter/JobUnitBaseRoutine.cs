/*
 * Declares an empty internal class in the job center namespace.
 */
using Torrozo.Hestia.Common;

namespace Torrozo.Hestia.RT.JobCenter
{
    internal class JobUnitBaseRoutine
    {
        
    }
  
}
