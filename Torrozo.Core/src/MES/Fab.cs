/*
 * The fabs that tnt.SelectFab can connect to.
 */
namespace Torrozo.Core.MES
{
    public enum Fab
    {
        聚灿,
    }
}
