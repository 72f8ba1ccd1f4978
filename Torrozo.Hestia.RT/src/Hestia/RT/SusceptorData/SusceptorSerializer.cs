/*
 * Loads and saves one Susceptor per module as XML files named "<module>.bak" in a Susceptor folder
 * under the config directory. Deserializer maps each file name back to a ModuleName, and Persist
 * writes each dictionary entry to the file named after its key. Because both sides build the name
 * from the enum's text, a saved dictionary reloads under the same keys.
 */
using Torrozo.Core.Equipment.SusceptorDefine;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using Torrozo.Common.Util;

namespace Torrozo.Hestia.RT.SusceptorData
{
    [Serializable]
    public class SusceptorSerializer
    {
        public Dictionary<ModuleName, Susceptor> Deserializer()
        {
            Dictionary<ModuleName, Susceptor> dicModuleSus = new Dictionary<ModuleName, Susceptor>();
            // A missing folder gives an empty dictionary, never null, so callers can always
            // iterate the result.
            DirectoryInfo dir = new DirectoryInfo(PathManager.GetCfgDir() + @"\Susceptor\");
            if (!dir.Exists)
                return dicModuleSus;
            FileInfo[] files = null;
            try
            {
                files = dir.GetFiles("*.bak", SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                LOG.Error("读取托盘序列化的数据失败，", ex);
                return dicModuleSus;
            }

            foreach (var file in files)
            {
                // Drops the four characters of ".bak", so "X.bak" gives "X"; Enum.TryParse also
                // accepts numeric text, and files whose stem parses to no value are skipped.
                var moduleName = file.Name.Substring(0, file.Name.Length - 4);
                ModuleName name;
                if (!Enum.TryParse(moduleName, out name))
                    continue;

                try
                {
                    dicModuleSus[name] = ObjectSerializer.DeserializeObjectFromXmlFile<Susceptor>(file.FullName);
                }
                catch(Exception ex)
                {
                    LOG.Write(ex);
                    // An unreadable file still yields an entry, holding a new default Susceptor,
                    // so the module is not lost from the result.
                    dicModuleSus[name] = new Susceptor();
                }
            }
            return dicModuleSus;
        }

        public void Persist(Dictionary<ModuleName, Susceptor> susceptors)
        {
            foreach (var item in susceptors)
            {
                try
                {
                    var fileInfo = new FileInfo(PathManager.GetCfgDir() + @"\Susceptor\" + item.Key + ".bak");
                    if (!fileInfo.Directory.Exists)
                        fileInfo.Directory.Create();

                    // A null value removes the module's file, so the next Deserializer returns no
                    // entry for it.
                    if (null == item.Value)
                    {
                        if (fileInfo.Exists)
                            fileInfo.Delete();
                        continue;
                    }

                    ObjectSerializer.SerializeObjectToXmlFile(PathManager.GetCfgDir() + @"\Susceptor\" + item.Key + ".bak",
                                                             item.Value);
                }
                catch (Exception ex)
                {
                    // one module's failure does not keep the others from being saved
                    LOG.Write(ex, "序列化托盘信息失败");
                }
            }
        }
    }
}
