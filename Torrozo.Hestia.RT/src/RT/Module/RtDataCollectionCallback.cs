/*
 * Supplies the data-collection service with the RT module's settings: the database name, a table
 * prefix taken from ModuleName.RT, and the path of SqlUpdate.sql under the config directory. It
 * also posts a DefaultFailedDB event when the database fails.
 */
using Torrozo.Common.Util;
using Torrozo.Core.RT.DataCollection;
using Torrozo.Core.RT.Event;
using Torrozo.Hestia.Common;

namespace Torrozo.RT.Module
{
    class RtDataCollectionCallback : IDataCollectionCallback
    {
        public void PostDBFailedEvent()
        {
            EV.PostMessage(ModuleName.RT.ToString(), EventEnum.DefaultFailedDB, ModuleNameString.ToCstring(ModuleName.RT));
        }

        public string GetSqlUpdateFile()
        {
            return PathManager.GetCfgDir() + "SqlUpdate.sql";
        }

        public string GetDataTablePrefix()
        {
            return ModuleName.RT.ToString();
        }

        public string GetDBName()
        {
            return "hestiaplusdb";
        }
    }
}
