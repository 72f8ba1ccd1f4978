/*
 * Edge triggers fed once per poll through CLK. R_TRIG reports a rising edge, F_TRIG a falling
 * edge and RD_TRIG both. Q (R and T for RD_TRIG) is true only on the poll where the edge is seen;
 * M holds the last input. Setting RST clears the memory so a condition still present is seen
 * again as a new edge.
 */
namespace Torrozo.Core.Util
{
    public class R_TRIG
    {
        public bool M { get; private set; }
        public bool Q { get; private set; }

        public bool CLK
        {
            set
            {
                Q = value && !M;
                M = value;
            }
        }

        public bool RST
        {
            set
            {
                if (value)
                {
                    Q = false;
                    M = false;
                }
            }
        }
    }

    public class F_TRIG
    {
        public bool M { get; private set; }
        public bool Q { get; private set; }

        public bool CLK
        {
            set
            {
                Q = !value && M;
                M = value;
            }
        }

        public bool RST
        {
            set
            {
                if (value)
                {
                    Q = false;
                    M = false;
                }
            }
        }
    }

    public class RD_TRIG
    {
        public bool M { get; private set; }
        public bool R { get; private set; }
        public bool T { get; private set; }

        public bool CLK
        {
            set
            {
                R = value && !M;
                T = !value && M;
                M = value;
            }
        }

        public bool RST
        {
            set
            {
                if (value)
                {
                    R = false;
                    T = false;
                    M = false;
                }
            }
        }
    }
}
