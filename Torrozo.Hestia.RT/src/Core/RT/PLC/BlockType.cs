namespace Torrozo.Core.RT.PLC
{
    /// <summary>
    /// 信号类型
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// CIO为CIO区域开关量
        /// </summary>
        CIO = 0x30,
        /// <summary>
        /// WR为WR区域开关量
        /// </summary>
        WR = 0x31,
        /// <summary>
        /// DM为PLC模拟量
        /// </summary>
        D = 0x82,
    }

}
