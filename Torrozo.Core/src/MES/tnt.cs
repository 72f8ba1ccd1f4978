/*
 * Maps a Fab value to its FabAutoComm implementation and returns null for any other value, so
 * callers must check the result for null.
 */
namespace Torrozo.Core.MES
{
    public class tnt
    {
        public static FabAutoComm SelectFab(Fab fab)
        {
            switch (fab)
            {
                case Fab.聚灿:
                    return new JC.JCFabAuto();
                default:
                    return null;
            }
        }
    }
}
