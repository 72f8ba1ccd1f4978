/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. Builders of the standard messages the equipment sends.
 */
using FabConnect.SecsGemInterface.Common;

namespace FabConnect.SecsGemInterface.GemModel
{
    public class GemServices
    {
        public CustomMessageService CustomMessage { get; } = new CustomMessageService();

        public ProcessProgramService ProcessProgram { get; } = new ProcessProgramService();

        public TerminalDisplayService TerminalDisplay { get; } = new TerminalDisplayService();
    }

    public class CustomMessageService
    {
        public SECsMessage CreateMessage(int stream, int function)
        {
            return new SECsMessage(stream, function);
        }
    }

    public class ProcessProgramService
    {
        // S7F4
        public SECsMessage ProcessProgramAcknowledge(int ack)
        {
            SECsMessage message = new SECsMessage(7, 4);
            message.DataItem.Add("ACKC7", ack, SECsFormat.Binary1);
            return message;
        }

        // S7F18
        public SECsMessage DeleteProcessProgramAcknowledge(int ack)
        {
            SECsMessage message = new SECsMessage(7, 18);
            message.DataItem.Add("ACKC7", ack, SECsFormat.Binary1);
            return message;
        }

        // S7F6: L,2 PPID PPBODY
        public SECsMessage ProcessProgramData(string ppid, byte[] body)
        {
            SECsMessage message = new SECsMessage(7, 6);
            message.DataItem.AddList();
            message.DataItem[0].Add("PPID", ppid, SECsFormat.Ascii);
            message.DataItem[0].Add("PPBODY", body, SECsFormat.Binary1);
            return message;
        }
    }

    public class TerminalDisplayService
    {
        // S10F4
        public SECsMessage TerminalDisplayAcknowledge(byte ack)
        {
            SECsMessage message = new SECsMessage(10, 4);
            message.DataItem.Add("ACKC10", ack, SECsFormat.Binary1);
            return message;
        }

        // S10F1: L,2 TID TEXT (terminal 0)
        public SECsMessage TerminalRequest(string text)
        {
            SECsMessage message = new SECsMessage(10, 1);
            message.DataItem.AddList();
            message.DataItem[0].Add("TID", 0, SECsFormat.Binary1);
            message.DataItem[0].Add("TEXT", text, SECsFormat.Ascii);
            return message;
        }
    }
}
