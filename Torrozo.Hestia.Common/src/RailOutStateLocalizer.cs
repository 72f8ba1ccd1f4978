/*
 * Maps an integer step code of the outgoing rail to a Chinese status message. It uses the same
 * codes as RailInStateLocalizer (0, 1, 2, 10, 20, 30, 40, 50), but from 20 on the plate waits for
 * the output push rod rather than the chamber.
 */
namespace Torrozo.Hestia.Common
{
    public class RailOutStateLocalizer
    {
        /// <summary>
        /// Unlisted codes come back as their decimal text.
        /// </summary>
        public static string Display(int state)
        {
            switch (state)
            {
                case 0:
                    return "初次上电，未初始化";
                case 1:
                    return "初始化进行中";
                case 2:
                    return "初始化完成，等待进料";
                case 10:
                    return "入口处检测到料板，皮带开始转动";
                case 20:
                    return "料板已到出口处，等待出料推杆和平台准备好";
                case 30:
                    return "出料推杆和平台已准备好，平台右移并解除止挡";
                case 40:
                    return "平台已准备好，等待出料推杆推料";
                case 50:
                    return "出料推杆推料完成，平台左移并准备进料";
            }
            return state.ToString();
        }
    }
}
