/*
 * Maps an integer step code to a Chinese status message. Codes 0 to 2 cover power-up and
 * initialization, and 10, 20, 21, 30 and 40 cover the steps of pushing plates out of a loaded box.
 */
namespace Torrozo.Hestia.Common
{
    public class LoadStationInStateLocalizer
    {
        /// <summary>
        /// The codes are sparse, so a code outside the listed cases, for example 15 or a negative
        /// value, skips the switch and is returned as its decimal text, "15".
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
                    return "初始化完成，请放入待生产料盒";
                case 10:
                    return "检测到料盒，开始移动到目标层数";
                case 20:
                    return "已移动到目标层数，进料推杆开始推料";
                case 21:
                    return "进料推杆推出完成，回退中";
                case 30:
                    return "推杆回退完成，进料升降平台移动到下一目标层数";
                case 40:
                    return "最底层料板已推出完成，请更换待生产料盒";
            }
            return state.ToString();
        }
    }
}
