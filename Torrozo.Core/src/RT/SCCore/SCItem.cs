/*
 * One configuration item. The fields are public because the SC manager reads them by
 * reflection and the configuration file is written with XmlSerializer.
 */
using System;

namespace Torrozo.Core.RT.SCCore
{
    [Serializable]
    public class SCItem
    {
        public string Description;
        public string Unit;
    }

    [Serializable]
    public class SCItem<T> : SCItem
    {
        public T Value;
        public T Default;
        public T RangeLowLimit;
        public T RangeUpLimit;
    }

    [Serializable]
    public class SCString : SCItem
    {
        public string Value;
        public string Default;
    }
}
