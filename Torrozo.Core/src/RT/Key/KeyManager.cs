/*
 * The licence state. The product's licence check (its key and key format) is not part of this
 * code and no licence is installed, so the software always counts as expired and operations
 * that need a licence are refused.
 */
namespace Torrozo.Core.RT.Key
{
    public class KeyManager
    {
        public bool IsExpired
        {
            get { return true; }
        }
    }
}
