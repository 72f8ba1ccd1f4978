/*
 * Gives the display name of a ModuleName from the resource class, with Chamber and Platform read
 * from entries named PM and Transfer. Any other value shows its enum member name.
 */
namespace Torrozo.Hestia.Common
{
    public class ModuleNameLocalizer
    {
        public static string Display(ModuleName name)
        {
            switch (name)
            {
                case ModuleName.System:
                    return Properties.Resources.ModuleNameLocalizer_Display_System;
                case ModuleName.Chamber:
                    return Properties.Resources.ModuleNameLocalizer_Display_PM;
                case ModuleName.Platform:
                    return Properties.Resources.ModuleNameLocalizer_Display_Transfer;
                default:
                    return name.ToString();
            }
        }
    }
}
