/*
 * A group of alarm inputs of one device. Monitor posts each input's event once when the input
 * reaches its trigger value; Reset rearms them all.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Common
{
    public class GroupDiTrigger
    {
        public string Module { get; set; }
        public string ModuleDisplay { get; set; }

        /// <summary>
        /// Input, message, event, trigger value and the edge trigger of each alarm input.
        /// </summary>
        public List<Tuple<DIAccessor, string, EventEnum, bool, R_TRIG>> Members { get; } = new List<Tuple<DIAccessor, string, EventEnum, bool, R_TRIG>>();

        /// <summary>
        /// An input that is not configured (null) is left out.
        /// </summary>
        public void Add(DIAccessor di, string message, EventEnum eventType, bool triggerValue)
        {
            if (di != null)
                Members.Add(Tuple.Create(di, message, eventType, triggerValue, new R_TRIG()));
        }

        public void Monitor()
        {
            foreach (var item in Members)
            {
                item.Item5.CLK = item.Item1.Value == item.Item4;
                if (item.Item5.Q)
                    EV.PostMessage(Module, item.Item3, item.Item2);
            }
        }

        public void Reset()
        {
            foreach (var item in Members)
                item.Item5.RST = true;
        }
    }
}
