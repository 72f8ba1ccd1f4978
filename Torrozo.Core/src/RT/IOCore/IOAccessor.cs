/*
 * Named views of one slot in a group's IO arrays. A DI has a value and its raw input (both
 * arrays are the same where no filtering is done); a DO is set directly or through SetValue,
 * which asks the interlocks first; AI and AO hold floats.
 */
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.IOCore
{
    public enum IOType
    {
        AI,
        AO,
        DI,
        DO,
    }

    public abstract class IOAccessor<T>
    {
        protected readonly T[] _values;

        public string Name { get; private set; }
        public int Index { get; private set; }
        public int IoTableIndex { get; set; }

        protected IOAccessor(string name, int index, T[] values)
        {
            Name = name;
            Index = index;
            _values = values;
        }

        public T Value
        {
            get { return _values[Index]; }
            set { _values[Index] = value; }
        }
    }

    public class DIAccessor : IOAccessor<bool>
    {
        private readonly bool[] _raws;

        public DIAccessor(string name, int index, bool[] values, bool[] raws)
            : base(name, index, values)
        {
            _raws = raws;
        }

        public bool RawData
        {
            get { return _raws[Index]; }
            set { _raws[Index] = value; }
        }
    }

    public class DOAccessor : IOAccessor<bool>
    {
        public DOAccessor(string name, int index, bool[] values)
            : base(name, index, values)
        {
        }

        /// <summary>
        /// Sets the output only when the interlocks allow it; otherwise reason tells why.
        /// </summary>
        public bool SetValue(bool value, out string reason)
        {
            if (!Singleton<IOGroupManager>.Instance.CanSetDo(Name, value, out reason))
                return false;
            Value = value;
            return true;
        }
    }

    public class AIAccessor : IOAccessor<float>
    {
        public AIAccessor(string name, int index, float[] values)
            : base(name, index, values)
        {
        }
    }

    public class AOAccessor : IOAccessor<float>
    {
        public AOAccessor(string name, int index, float[] values)
            : base(name, index, values)
        {
        }
    }

    /// <summary>
    /// The points of all groups by name.
    /// </summary>
    public static class IO
    {
        public static Index<DIAccessor> DI { get; } = new Index<DIAccessor>();
        public static Index<DOAccessor> DO { get; } = new Index<DOAccessor>();
    }
}
