/*
 * The PLC clock, read from its analog inputs (year as years after 2000, hour, minute, second,
 * day, month) and published as Device.<Module>.<Name>; null while the inputs hold no date.
 */
using System;
using System.Xml;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Monitor does nothing. The date is rebuilt from the six inputs each time the published value
    /// is read.
    /// </summary>
    public class IoPlcDateTime : BaseDevice, IDevice
    {
        private readonly AIAccessor _aiYear;
        private readonly AIAccessor _aiMonth;
        private readonly AIAccessor _aiDay;
        private readonly AIAccessor _aiHour;
        private readonly AIAccessor _aiMinute;
        private readonly AIAccessor _aiSecond;

        public IoPlcDateTime(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _aiYear = ParseAiNode("aiYear", node);
            _aiMonth = ParseAiNode("aiMonth", node);
            _aiDay = ParseAiNode("aiDay", node);
            _aiHour = ParseAiNode("aiHour", node);
            _aiMinute = ParseAiNode("aiMinute", node);
            _aiSecond = ParseAiNode("aiSecond", node);
        }

        private DateTime? PlcTime
        {
            get
            {
                // Casting to int truncates the analog value, so a month input of 3.9 counts as
                // month 3.
                int month = (int)_aiMonth.Value;
                int year = 2000 + (int)_aiYear.Value;
                int day = (int)_aiDay.Value;
                // Month and day are checked before the DateTime constructor, which throws on
                // values out of range. The || short-circuits, so DaysInMonth is reached only with
                // a valid month. Example: year input 23 gives 2023, month 2 and day 29 give null
                // because DaysInMonth returns 28.
                if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
                    return null;
                // Hour, minute and second are wrapped instead of checked, so a minute input of 75
                // becomes 15 rather than giving null.
                return new DateTime(year, month, day, (int)_aiHour.Value % 24, (int)_aiMinute.Value % 60, (int)_aiSecond.Value % 60);
            }
        }

        public bool Initialize()
        {
            // The getter is passed as a delegate, so each reader gets the inputs' values at the
            // time of reading.
            DATA.Subscribe(string.Format("Device.{0}.{1}", Module, Name), () => PlcTime, SubscriptionAttribute.FLAG.IgnoreSaveDB);
            return true;
        }

        public void Monitor()
        {
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
