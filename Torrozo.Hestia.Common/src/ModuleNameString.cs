/*
 * Holds the module names as string constants, a fixed Chinese name for each ModuleName with a
 * fallback for others, and parsing from text back to the enum.
 */
namespace Torrozo.Hestia.Common
{
    public class ModuleNameString
    {
        public const string System = "System";
        public const string Chamber = "Chamber";
        public const string Platform = "Platform";

        public static string ToCstring(ModuleName value)
        {
            switch (value)
            {
                case ModuleName.System:
                    return "系统";
                case ModuleName.Chamber:
                    return "腔体";
                case ModuleName.Platform:
                    return "平台";
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// Parsing ignores case, so "chamber" gives ModuleName.Chamber, and text that names no
        /// member throws. The global:: prefix is needed because the constant System in this class
        /// hides the System namespace.
        /// </summary>
        public static ModuleName ToEnum(string value)
        {
            return (ModuleName)global::System.Enum.Parse(typeof(ModuleName), value, true);
        }
    }
}
