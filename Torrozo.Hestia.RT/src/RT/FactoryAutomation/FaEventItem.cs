using System.Collections.Generic;

namespace Torrozo.RT.FactoryAutomation
{
    public class FaEventItem
    {
        /// <summary>
        /// 故障EventName， e.g. TTA80010
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// key: variableName , value : text value , e.g key "recipeName" value "RecipeA"
        /// </summary>
        public Dictionary<string, string> dvid { get; set; }

        /// <summary>
        /// key: variableName , value : text value , e.g key "recipeName" value "RecipeA"
        /// </summary>
        public Dictionary<string, object> objDvid { get; set; }

        /// <summary>
        /// TRUE表示Alarm FALSE表示Warning
        /// </summary>
        public bool IsAlarm { get; set; }

        /// <summary>
        /// 原始内容
        /// </summary>
        public string Text { get; set; }
    }
}
