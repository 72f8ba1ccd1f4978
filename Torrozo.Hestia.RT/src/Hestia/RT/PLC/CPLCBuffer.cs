/*
 * CPLCBuffer holds one PLC input block and one PLC output block and moves values between them and
 * plain arrays. Input and Output expose the blocks themselves. UpdateDI and UpdateAI copy input
 * channels out into caller arrays. UpdateDO and UpdateAO copy caller values into the output block.
 * Each copy stops at the shorter of the two arrays.
 */
namespace Torrozo.Hestia.RT.PLC
{
    using Torrozo.Core.RT.PLC;

    /// <summary>
    /// Description of CPLCBuffer.
    /// </summary>
    public class CPLCBuffer : IDataBuffer<PLC_INPUT_DATA, PLC_OUTPUT_DATA>
    {
        private PLC_INPUT_DATA input;
        private PLC_OUTPUT_DATA output;

        public PLC_INPUT_DATA Input
        {
            get
            {
                return this.input;
            }
            set
            {
                this.input = value;
            }
        }

        public PLC_OUTPUT_DATA Output
        {
            get
            {
                return this.output;
            }
            set
            {
                this.output = value;
            }
        }

        /// <summary>
        /// Copies the digital inputs out into values, with any nonzero byte read as true. With a
        /// 10-element values, only DI[0..9] are read and the remaining DI entries are ignored; with
        /// a 600-element values, only the first 500 slots are written.
        /// </summary>
        public void UpdateDI(bool[] values)
        {
            for (int i = 0; i < input.DI.Length && i < values.Length; i++)
            {
                values[i] = input.DI[i] != 0 ? true : false;
            }
        }

        public void UpdateAI(float[] values)
        {
            for (int i = 0; i < input.AI.Length && i < values.Length; i++)
            {
                values[i] = input.AI[i];
            }
        }

        /// <summary>
        /// Writes the caller's flags into the output block as 1 or 0. Output elements beyond the
        /// shorter length keep whatever they held before.
        /// </summary>
        public void UpdateDO(bool[] values)
        {
            for (int i = 0; i < output.DO.Length && i < values.Length; i++)
            {
                output.DO[i] = (byte)(values[i] ? 0x01 : 0x00);
            }
        }

        public void UpdateAO(float[] values)
        {
            for (int i = 0; i < output.AO.Length && i < values.Length; i++)
            {
                output.AO[i] = values[i];
            }
        }

        /// <summary>
        /// Sizes both blocks at 500 digital and 200 analog channels, so the Update methods can
        /// index them before Input or Output is ever replaced.
        /// </summary>
        public CPLCBuffer()
        {
            this.input = new PLC_INPUT_DATA();
            this.input.DI = new byte[500];
            this.input.AI = new float[200];

            this.output = new PLC_OUTPUT_DATA();
            this.output.DO = new byte[500];
            this.output.AO = new float[200];
        }
    }
}
