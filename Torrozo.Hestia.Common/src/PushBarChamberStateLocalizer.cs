/*
 * Maps an integer step code of a push-bar cycle to a Chinese status message. Codes 0 to 2 cover
 * power-up and initialization, 10 and 20 start pushing a plate in or out, and 30 and 40 retract
 * after each push.
 */
namespace Torrozo.Hestia.Common
{
    public class PushBarChamberStateLocalizer
    {
        /// <summary>
        /// Unlisted codes, such as 50, return their decimal text.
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
                    return "初始化完成，等待推入或推出料板";
                case 10:
                    return "推入料板条件到达，开始执行料板推入";
                case 20:
                    return "推出料板条件到达，开始执行料板推出";
                case 30:
                    return "料板推入完成，开始回退";
                case 40:
                    return "料板推出完成，开始回退";
            }
            return state.ToString();
        }
    }
}
