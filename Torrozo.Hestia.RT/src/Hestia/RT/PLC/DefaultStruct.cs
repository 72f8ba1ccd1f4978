using System.Runtime.InteropServices;

namespace Torrozo.Hestia.RT.PLC
{
    /// <summary>
    /// 输入信号数组结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PLC_INPUT_DATA
    {
        /// <summary>
        /// 开关量数据数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
        public byte[] DI;
        /// <summary>
        /// 模拟量数据数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public float[] AI;
    }

    /// <summary>
    /// 输出信号结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PLC_OUTPUT_DATA
    {
        /// <summary>
        /// 开关量数据数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
        public byte[] DO;

        /// <summary>
        /// 模拟量数据数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public float[] AO;
    }
}
