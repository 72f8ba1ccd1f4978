/*
 * Folders of the program's data, under the folder the program runs from. Each ends with a
 * separator so that file names can be appended directly.
 */
using System;
using System.IO;

namespace Torrozo.Common.Util
{
    public static class PathManager
    {
        public static string GetCfgDir()
        {
            return GetDir("Config");
        }

        public static string GetRecipeDir()
        {
            return GetDir("Recipes");
        }

        public static string GetLogDir()
        {
            return GetDir("Logs");
        }

        private static string GetDir(string name)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
