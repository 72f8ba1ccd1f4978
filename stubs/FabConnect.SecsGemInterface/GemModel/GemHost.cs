/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. The host side of the link, for a test or a try in place of the factory
 * host: it finds the equipment listening at an HSMS address, answers its S1F13, sends it primary messages
 * and keeps what it sends back (replies, alarm and event reports, terminal messages).
 */
using System.Collections.Generic;
using System.Threading;
using FabConnect.SecsGemInterface.Common;

namespace FabConnect.SecsGemInterface.GemModel
{
    public class GemHost
    {
        private readonly GEMController _equipment;
        private readonly List<SECsMessage> _received = new List<SECsMessage>();
        private long _lastId;

        public GemHost(string address)
        {
            _equipment = GEMController.At(address);
        }

        // what the equipment sent since this host came, in order
        public List<SECsMessage> Received
        {
            get
            {
                lock (_received)
                {
                    SECsMessage message;
                    while (_equipment.Outbox.TryDequeue(out message))
                        _received.Add(message);
                    return new List<SECsMessage>(_received);
                }
            }
        }

        // answers the equipment's last S1F13 with S1F14 COMMACK 0; true when communicating
        public bool Connect()
        {
            SECsMessage request = Received.FindLast(m => m.Stream == 1 && m.Function == 13);
            if (request == null)
                return false;
            SECsMessage answer = new SECsMessage(1, 14);
            answer.DataItem.AddList();
            answer.DataItem[0].Add("COMMACK", 0, SECsFormat.Binary1);
            answer.DataItem[0].AddList();
            _equipment.Receive(answer, request.TransactionId);
            return _equipment.IsConnected;
        }

        // sends a primary message; the equipment's reply (SxF0 when it aborted), null when none came
        public SECsMessage Send(SECsMessage primary)
        {
            long id = Interlocked.Increment(ref _lastId);
            _equipment.Receive(primary, id);
            return Received.Find(m => m.TransactionId == id && m.Stream == primary.Stream && m.Function % 2 == 0);
        }
    }
}
