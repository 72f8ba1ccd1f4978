/*
 * Stand-in for a PLC device on FINS/TCP: own code written from what FinsDataDevice sends, not from
 * any vendor code. It listens on 127.0.0.1:<port>, answers the node-address handshake (command 0)
 * with client node 2 and PLC node 1, and the FINS frames (command 2) memory area read (01 01) and
 * write (01 02) for the WR area by bit (area 0x31, one byte 0/1 per bit) and the D area by word
 * (area 0x82, two bytes high first per word). Other areas end with code 11 01. It holds W0-W511
 * and D0-D32767; a test reads and writes them through the members below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FinsPlc
{
    public class FinsPlcServer
    {
        private const byte ClientNode = 2;
        private const byte PlcNode = 1;
        private const byte AreaWrBit = 0x31;
        private const byte AreaDWord = 0x82;

        private readonly ushort[] _wr = new ushort[512];
        private readonly ushort[] _d = new ushort[32768];
        private readonly object _memoryLocker = new object();

        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public int Port { get; private set; }

        public FinsPlcServer(int port)
        {
            Port = port;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { Name = "FinsPlc " + Port, IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops every connection, as a PLC that goes away.
        /// </summary>
        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                    client.Close();
                _clients.Clear();
            }
        }

        public bool GetWrBit(int word, int bit)
        {
            lock (_memoryLocker)
                return ReadBit(word * 16 + bit);
        }

        public void SetWrBit(int word, int bit, bool value)
        {
            lock (_memoryLocker)
                WriteBit(word * 16 + bit, value);
        }

        /// <summary>
        /// A float in D[address] (low 16 bits) and D[address + 1] (high 16 bits), as FinsDataDevice lays it out.
        /// </summary>
        public float GetDFloat(int address)
        {
            lock (_memoryLocker)
                return BitConverter.ToSingle(BitConverter.GetBytes(_d[address] | _d[address + 1] << 16), 0);
        }

        public void SetDFloat(int address, float value)
        {
            int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
            lock (_memoryLocker)
            {
                _d[address] = (ushort)bits;
                _d[address + 1] = (ushort)(bits >> 16);
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                lock (_clients)
                    _clients.Add(client);
                new Thread(() => Serve(client)) { Name = "FinsPlc " + Port + " client", IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers the client's frames until it closes the connection or sends one this PLC cannot take.
        /// </summary>
        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] header = ReadExactly(stream, 16);
                    if (header == null)
                        break;
                    // the length counts the bytes from the command field on
                    int length = header[4] << 24 | header[5] << 16 | header[6] << 8 | header[7];
                    byte[] body = ReadExactly(stream, length - 8);
                    if (body == null)
                        break;

                    byte[] reply = header[11] == 0 ? HandShake() : Frame(body);
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception)
            {
                // connection reset, or a frame out of this PLC's memory: the connection ends
            }
            lock (_clients)
                _clients.Remove(client);
            client.Close();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        private static byte[] HandShake()
        {
            byte[] reply = TcpHeader(1, 16);
            Array.Resize(ref reply, 24);
            reply[19] = ClientNode;
            reply[23] = PlcNode;
            return reply;
        }

        /// <summary>
        /// body starts at the FINS header (frame byte 16): 10 header bytes, command (2), area, address (2), bit, count (2), data.
        /// </summary>
        private byte[] Frame(byte[] body)
        {
            byte area = body[12];
            int address = body[13] << 8 | body[14];
            int bit = body[15];
            int count = body[16] << 8 | body[17];
            bool read = body[11] == 0x01;
            byte[] data = new byte[0];
            byte[] endCode = { 0x00, 0x00 };

            lock (_memoryLocker)
            {
                if (area == AreaWrBit)
                {
                    if (read)
                        data = new byte[count];
                    for (int i = 0; i < count; i++)
                    {
                        if (read)
                            data[i] = (byte)(ReadBit(address * 16 + bit + i) ? 1 : 0);
                        else
                            WriteBit(address * 16 + bit + i, body[18 + i] != 0);
                    }
                }
                else if (area == AreaDWord)
                {
                    if (read)
                        data = new byte[count * 2];
                    for (int i = 0; i < count; i++)
                    {
                        if (read)
                        {
                            data[i * 2] = (byte)(_d[address + i] >> 8);
                            data[i * 2 + 1] = (byte)_d[address + i];
                        }
                        else
                            _d[address + i] = (ushort)(body[18 + i * 2] << 8 | body[18 + i * 2 + 1]);
                    }
                }
                else
                    endCode = new byte[] { 0x11, 0x01 }; // area classification missing
            }

            byte[] reply = TcpHeader(2, 22 + data.Length);
            Array.Resize(ref reply, 30 + data.Length);
            reply[16] = 0xC0; // response
            reply[17] = 0x00;
            reply[18] = 0x02;
            // destination and source swap
            reply[19] = body[6];
            reply[20] = body[7];
            reply[21] = body[8];
            reply[22] = body[3];
            reply[23] = body[4];
            reply[24] = body[5];
            reply[25] = body[9]; // SID
            reply[26] = body[10];
            reply[27] = body[11];
            reply[28] = endCode[0];
            reply[29] = endCode[1];
            Array.Copy(data, 0, reply, 30, data.Length);
            return reply;
        }

        // WR bit at position word * 16 + bit
        private bool ReadBit(int position)
        {
            return (_wr[position / 16] & (1 << position % 16)) != 0;
        }

        private void WriteBit(int position, bool value)
        {
            if (value)
                _wr[position / 16] |= (ushort)(1 << position % 16);
            else
                _wr[position / 16] &= (ushort)~(1 << position % 16);
        }

        private static byte[] TcpHeader(int command, int length)
        {
            byte[] header = new byte[16];
            header[0] = 0x46; // F
            header[1] = 0x49; // I
            header[2] = 0x4e; // N
            header[3] = 0x53; // S
            header[6] = (byte)(length >> 8);
            header[7] = (byte)length;
            header[11] = (byte)command;
            return header;
        }
    }
}
