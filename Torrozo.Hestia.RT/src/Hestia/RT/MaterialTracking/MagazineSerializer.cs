/*
 * Saves and restores the magazine inventory as one XML file per module, named after the module
 * with a .bak extension, in a Magazine folder under the config directory. Deserializer rebuilds
 * the module-to-array map from whatever files are there. Persist writes the map back and deletes
 * the file of any module whose array is null. Read and write failures are logged instead of
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrozo.Common.Util;
using Torrozo.Core.Equipment.MagazineDefine;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;

namespace Torrozo.Hestia.RT.MaterialTracking
{
    [Serializable]
    public class MagazineSerializer
    {
        public Dictionary<ModuleName, Magazine[]> Deserializer()
        {
            Dictionary<ModuleName, Magazine[]> susceptors = new Dictionary<ModuleName, Magazine[]>();
            DirectoryInfo directory = new DirectoryInfo(PathManager.GetCfgDir() + "\\Magazine\\");
            // A missing folder returns an empty map, which MagazineManager answers by resetting
            // the inventory.
            if (!directory.Exists) return susceptors;

            FileInfo[] files;
            try
            {
                files = directory.GetFiles("*.bak", SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                LOG.Error("读取序列化的数据失败，", ex);
                return susceptors;
            }

            foreach (FileInfo info in files)
            {
                // Drops the four-character .bak extension, so FM.bak yields FM. Names that do not
                // parse as a ModuleName are skipped.
                string keyValue = info.Name.Substring(0, info.Name.Length - 4);

                ModuleName key;
                if (!Enum.TryParse(keyValue, out key))
                {
                    continue;
                }

                try
                {
                    Magazine[] value = ObjectSerializer.DeserializeObjectFromXmlFile<Magazine[]>(info.FullName);
                    susceptors[key] = value;
                }
                catch (Exception ex)
                {
                    LOG.Write(ex);
                    // An unreadable file still yields an entry, an array of four empty lines, so
                    // that module starts empty instead of missing. The map is then not empty, so
                    // no reset follows.
                    susceptors[key] = new Magazine[4];
                }
            }

            return susceptors;
        }

        public void Persist(Dictionary<ModuleName, Magazine[]> susceptors)
        {
            try
            {
                // The try surrounds the whole loop, so one failing module stops the modules after
                // it from being written.
                foreach (var susceptorDict in susceptors)
                {
                    FileInfo fi = new FileInfo(PathManager.GetCfgDir() + "\\Magazine\\" + susceptorDict.Key.ToString() + ".bak");
                    if (!fi.Directory.Exists) fi.Directory.Create();
                    // A null array deletes the module's file, so a later load has no entry for
                    // that module.
                    if (susceptorDict.Value == null)
                    {
                        if (fi.Exists) fi.Delete();
                    }
                    else
                        ObjectSerializer.SerializeObjectToXmlFile(PathManager.GetCfgDir() + "\\Magazine\\" + susceptorDict.Key.ToString() + ".bak", susceptorDict.Value);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex, "序列化托盘信息失败");
            }
        }
    }
}
