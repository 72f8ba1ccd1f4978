/*
 * The exchange buffer between a PLC's input/output data and the IO arrays of one group.
 */
namespace Torrozo.Core.RT.PLC
{
    public interface IDataBuffer<TIn, TOut> where TIn : struct where TOut : struct
    {
        TIn Input { get; set; }
        TOut Output { get; set; }

        void UpdateDI(bool[] values);
        void UpdateDO(bool[] values);
        void UpdateAI(float[] values);
        void UpdateAO(float[] values);
    }
}
