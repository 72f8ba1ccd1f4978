/*
 * Holds the fixed configuration of the runtime: the system and database names, the configuration
 * file names, and two controller setups, local and remote. Each setup gives an address, a file
 * name and, for each of DI, DO, AI and AO, a start position, a memory area type and a block
 * length, the same parameters FinsDataDevice's constructor takes. SetConfig has an empty body.
 */
namespace Torrozo.Hestia.RT
{
    public class RtInstance
    {
        public const string SystemName = "Hestia";

        public const string DbName = "hestiaplusdb";

        public const string DeviceModelFileName = "DeviceModelHestia.xml";
        public const string LocalIoDefineFileName = "_ioDefineHestiaPm.xml";
        public const string LocalPlcIpAddress = "192.168.10.10";
        /// <summary>
        /// Start positions of the local controller's DI, DO, AI and AO blocks.
        /// </summary>
        public const int LocalPlcIoBaseDi = 0;
        public const int LocalPlcIoBaseDo = 5;
        public const int LocalPlcIoBaseAi = 300;
        public const int LocalPlcIoBaseAo = 100;
        /// <summary>
        /// DI and DO use the WR area and AI and AO use the D area, on both controllers.
        /// </summary>
        public const Core.RT.PLC.BlockType LocalPlcDiType = Core.RT.PLC.BlockType.WR;
        public const Core.RT.PLC.BlockType LocalPlcDoType = Core.RT.PLC.BlockType.WR;
        public const Core.RT.PLC.BlockType LocalPlcAiType = Core.RT.PLC.BlockType.D;
        public const Core.RT.PLC.BlockType LocalPlcAoType = Core.RT.PLC.BlockType.D;
        /// <summary>
        /// Block lengths for the local controller; a DI length of 160 and an AI length of 150 stay
        /// within FinsDataDevice.Read's 500-byte and 200-float buffers.
        /// </summary>
        public const int LocalPlcDiBlockLength = 160;
        public const int LocalPlcDoBlockLength = 160;
        public const int LocalPlcAiBlockLength = 150;
        public const int LocalPlcAoBlockLength = 100;

        public const string RemoteIoDefineFileName = "_ioDefineHestiaPlatform.xml";
        public const string RemotePlcIpAddress = "192.168.10.20";
        public const int RemotePlcIoBaseDi = 3;
        public const int RemotePlcIoBaseDo = 20;
        public const int RemotePlcIoBaseAi = 600;
        public const int RemotePlcIoBaseAo = 100;
        public const Core.RT.PLC.BlockType RemotePlcDiType = Core.RT.PLC.BlockType.WR;
        public const Core.RT.PLC.BlockType RemotePlcDoType = Core.RT.PLC.BlockType.WR;
        public const Core.RT.PLC.BlockType RemotePlcAiType = Core.RT.PLC.BlockType.D;
        public const Core.RT.PLC.BlockType RemotePlcAoType = Core.RT.PLC.BlockType.D;
        /// <summary>
        /// Remote block lengths: DI 192 and AI 80 also stay within those read buffers.
        /// </summary>
        public const int RemotePlcDiBlockLength = 192;
        public const int RemotePlcDoBlockLength = 180;
        public const int RemotePlcAiBlockLength = 80;
        public const int RemotePlcAoBlockLength = 180;

        public const string InterlockFileName = "InterlockHestia.xml";

		public const string RecipeFormatFileName = "RecipeFormat.xml";

        /// <summary>
        /// Empty body, so calling it changes no state.
        /// </summary>
        public static void SetConfig()
        {
        }
    }
}
