/*
 * Exchanges process I/O with a controller over the FINS/TCP framing: Open connects, sends a
 * handshake and keeps the two node bytes the reply carries, and every later frame embeds them.
 * Read pulls a digital block as raw bytes and an analog block as floats, and Write pushes analog
 * floats and then digital bytes, each at the block type, start position and length set in the
 * constructor. The private block helpers build each request byte by byte, send it on the shared
 * socket and pass the reply to CheckHeadError and CheckEndCode, which throw on any failure code.
 * Read and Write catch those exceptions, log them, close the link and report failure, so the
 * caller must Open again before the next exchange.
 */
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.PLC;
using System;
using System.Net.Sockets;
using System.Text;

namespace Torrozo.Core.RT.PLC
{
    /// <summary>
    /// Implements IDataDevice. Open must succeed before Read or Write, because the request frames
    /// read Client and Server, which only Open fills in; before that, Read returns null and Write
    /// returns false through their catch blocks.
    /// </summary>
    public class FinsDataDevice : IDataDevice
    {
        /// <summary>
        /// msock is the socket of msender and is the one every frame is sent and received on;
        /// closing msender in Close or in Open's failure path ends both.
        /// </summary>
        TcpClient msender;
        Socket msock;
        /// <summary>
        /// Each holds the four node bytes that Open copies from the handshake reply (offsets 16–19
        /// and 20–23); the frame builders only use byte [3] of each.
        /// </summary>
        byte[] Client;
        byte[] Server;

        public bool IsOpened { get { return _isOpened; } }

        /// <summary>
        /// Set true only after the handshake reply is parsed, and cleared by Close; Close skips
        /// shutting the client when it is false.
        /// </summary>
        bool _isOpened = false;

        /// <summary>
        /// Both defaults are overwritten by the constructor, so the values given there are what
        /// every connection uses.
        /// </summary>
        string _ip = "192.168.10.10";
        int port = 9600;
        /// <summary>
        /// Each I/O group (DI, DO, AI, AO) has a start address, a length and a memory area type;
        /// the read helpers use the DI and AI groups and the write helpers use the AO and DO
        /// groups.
        /// </summary>
        int _diStartPosition;
        int _diLength;
        BlockType _diBlockType;
        int _doStartPosition;
        int _doLength;
        BlockType _doBlockType;
        int _aiStartPosition;
        int _aiLength;
        BlockType _aiBlockType;
        int _aoStartPosition;
        int _aoLength;
        BlockType _aoBlockType;

        /// <summary>
        /// Open sets CLK on every failed attempt and writes the failure log only when Q is set
        /// afterwards; RST is set after a successful connect.
        /// </summary>
        R_TRIG _failedTrigger = new R_TRIG();

        DeviceTimer _timerWrite = new DeviceTimer();
        DeviceTimer _timerRead = new DeviceTimer();

        /// <summary>
        /// Stores the settings without connecting. A null or empty ip makes Open, Close, Read,
        /// Write and the string overloads return at once with a success result, so the device runs
        /// without a controller.
        /// </summary>
        public FinsDataDevice(string ip,
          int diStartPosition,
          int diLength,
          BlockType diBlockType,
          int doStartPosition,
          int doLength,
          BlockType doBlockType,
          int aiStartPosition,
          int aiLength,
          BlockType aiBlockType,
          int aoStartPosition,
          int aoLength,
          BlockType aoBlockType,
          int port)
        {
            _ip = ip;
            _diStartPosition = diStartPosition;
            _diLength = diLength;
            _diBlockType = diBlockType;
            _doStartPosition = doStartPosition;
            _doLength = doLength;
            _doBlockType = doBlockType;
            _aiStartPosition = aiStartPosition;
            _aiLength = aiLength;
            _aiBlockType = aiBlockType;
            _aoStartPosition = aoStartPosition;
            _aoLength = aoLength;
            _aoBlockType = aoBlockType;
            this.port = port;
        }

        #region IDevice implementing

        public bool Open()
        {
            // No address configured: report success without touching the network.
            if (string.IsNullOrEmpty(_ip))
                return true;

            try
            {
                LOG.Write(string.Format("试图连接，PLC {0}:{1}", _ip, port));
                // Drops any previous connection first, so calling Open on a live device reconnects
                // rather than leaking the old client.
                Close();
                _isOpened = false;
                // The TcpClient constructor connects synchronously; an unreachable host throws
                // here and lands in the catch block.
                msender = new TcpClient(_ip, port);
                msock = msender.Client;
                // The handshake must be answered before any data frame, since the reply is the
                // only source of the node bytes the frames need.
                msock.Send(HandShake());
                // The handshake reply is read into 24 bytes: a 16-byte header followed by the
                // client node bytes at 16–19 and the server node bytes at 20–23.
                byte[] recBytes = new byte[24];
                msock.Receive(recBytes, SocketFlags.None);
                // Client node bytes; ReadBlock and the write helpers put Client[3] at request
                // offset 23.
                Client = new byte[4];
                Client[0] = recBytes[16];
                Client[1] = recBytes[17];
                Client[2] = recBytes[18];
                Client[3] = recBytes[19];
                // Server node bytes; the frame builders put Server[3] at request offset 20.
                Server = new byte[4];
                Server[0] = recBytes[20];
                Server[1] = recBytes[21];
                Server[2] = recBytes[22];
                Server[3] = recBytes[23];

                _isOpened = true;
            }
            catch (Exception e)
            {
                // Null-conditional, because the connect itself may have been what failed, leaving
                // msender null on a first attempt.
                msender?.Close();
                // Repeated failures keep CLK true; the error is logged only when Q reports set,
                // and the method returns false without rethrowing.
                _failedTrigger.CLK = true;
                if (_failedTrigger.Q)
                {
                    LOG.Write(e, string.Format("连接异常， PLC {0}:{1}", _ip, port));
                }

                return false;
            }
            // Reaching here means the try block completed, so the failure trigger is reset for the
            // next outage.
            _failedTrigger.RST = true;
            _isOpened = true;
            LOG.Write(string.Format("连接成功，PLC {0}:{1}", _ip, port));
            return true;
        }

        public void Close()
        {
            // Matches Open: with no address there is nothing to close.
            if (string.IsNullOrEmpty(_ip))
                return;

            try
            {
                // Guarded by _isOpened, so a second Close, or one after a failed Open, does
                // nothing; any exception from closing is logged and swallowed.
                if (_isOpened)
                {
                    LOG.Write(string.Format("关闭连接，PLC {0}:{1}", _ip, port));
                    _isOpened = false;
                    msender.Close();
                }
            }
            catch (Exception e)
            {
                LOG.Write(e);
            }
        }

        public object Read<T>()
        {
            // Fixed-size buffers of 500 digital bytes and 200 floats; the configured DI and AI
            // lengths must not exceed these, since the read helpers index data up to the length
            // and an overrun throws into the catch below.
            PLC_INPUT_DATA read = new PLC_INPUT_DATA()
            {
                DI = new byte[500],
                AI = new float[200]
            };

            // With no address the zero-filled buffers are returned rather than null, so callers
            // still get a structure.
            if (string.IsNullOrEmpty(_ip))
                return read;

            // handle exception
            try
            {
                // DI is read before AI; if the DI exchange throws, the AI read is skipped and the
                // whole call returns null.
                this.ReadBlock(_diBlockType, (ushort)_diStartPosition, (ushort)_diLength, ref read.DI);
                this.ReadBlock_float(_aiBlockType, (ushort)_aiStartPosition, (ushort)_aiLength, ref read.AI);
            }
            catch(Exception e)
            {
                // Any socket, parsing or end-code exception closes the link, so IsOpened becomes
                // false and the caller must call Open again.
                LOG.Error(string.Format("PLC ({0}) Read exception.", _ip), e);
                this.Close();
                return null;
            }
            return read;
        }

        public bool Write<T>(T buffer)
        {
            // No address configured: the outputs are accepted and discarded.
            if (string.IsNullOrEmpty(_ip))
                return true;

            // handle exception
            try
            {
                _timerWrite.Start(0);
                // The buffer is boxed and cast, so any T other than PLC_OUTPUT_DATA throws
                // InvalidCastException, which the catch turns into a closed link and a false
                // result.
                PLC_OUTPUT_DATA data = (PLC_OUTPUT_DATA)(object)buffer;
                // Analog outputs are written before digital outputs; a failure in the AO exchange
                // means the DO block is not sent.
                this.WriteBlock_hex(_aoBlockType, (ushort)_aoStartPosition, (ushort)_aoLength, data.AO);
                this.WriteBlock_Byte(_doBlockType, (ushort)_doStartPosition, (ushort)_doLength, data.DO);
            }
            catch(Exception e)
            {
                // Same recovery as Read: log, close, report failure.
                LOG.Error(string.Format("PLC ({0})Write exception.", _ip), e);
                this.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads len items from the given area as a single memory-area-read request and copies len
        /// bytes of the reply into data. Callers pass a byte array, so the bytes are copied as they
        /// come, one per item, with no reordering.
        /// </summary>
        private void ReadBlock<T>(BlockType type, ushort addr, ushort len , ref T[] data)
        {
            byte[] sendBytes = new byte[34];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 
            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = 0x00;
            // Length field, big-endian over bytes 4–7: 0x1a = 26, the number of bytes after offset
            // 7 in this 34-byte frame (34 − 8).
            sendBytes[7] = 0x1a;

            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            // Command 2 in bytes 8–11 marks a data frame; bytes 12–15 are the error code field,
            // zero in a request.
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            // Destination node byte taken from the handshake reply; offset 23 carries the source
            // node byte from the same reply.
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            // Command code 0x01 0x01 requests a memory area read; the write helpers use 0x01 0x02
            // here.
            sendBytes[26] = 0x01;
            sendBytes[27] = 0x01;

            sendBytes[28] = (byte)type; //D RAM AREA
            // Start word address, big-endian over two bytes, followed by a bit number of zero; for
            // example addr 300 gives 0x01, 0x2C, 0x00.
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // Item count, big-endian; a length of 160 gives 0x00, 0xA0.
            sendBytes[32] = (byte)(((len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((len) & 0xff); //LEN

            msock.Send(sendBytes, SocketFlags.None);

            // The reply carries a 16-byte header, 10 header bytes, the 2-byte command code and the
            // 2-byte end code at 28–29, so data begins at offset 30.
            byte[] recBytes = new byte[30 + len];
            msock.Receive(recBytes);

            bool result = true;
            // A command value of 3 marks an error-notification frame; its error code at offset 15
            // goes to CheckHeadError, which throws for anything but 0.
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);
            if(result)
            {
                // The reply data is copied out before the end code is checked, but data is only
                // filled after CheckEndCode passes; any other end code throws, so data is never
                // partly updated.
                T[] arr = new T[len];
                Array.Copy(recBytes, 30, arr, 0, len);
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {
                    for (int i = 0; i < len; i++)
                    {
                        data[i] = arr[i];
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same read request as ReadBlock_float, two words per item, and validates the
        /// reply's header and end codes, which throw on failure.
        /// </summary>
        private void ReadBlock_32Hex(BlockType type, ushort addr, ushort len, ref float[] blockData)
        {
            byte[] sendBytes = new byte[34];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 
            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = 0x00;
            sendBytes[7] = 0x1a;

            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            sendBytes[26] = 0x01;
            sendBytes[27] = 0x01;

            sendBytes[28] = (byte)type; //D RAM AREA
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // Each item counts as two 16-bit words in the request; len 80 asks for 160 words.
            int real_len = (int)len * 2;
            sendBytes[32] = (byte)(((real_len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((real_len) & 0xff); //LEN

            msock.Send(sendBytes, SocketFlags.None);

            byte[] recBytes = new byte[31 + len * 4];
            msock.Receive(recBytes);

            bool result = true;
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);

            if (result)
            {
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {
                    byte[] mtemp = new byte[4];
                    for (int i = 0; i < len; i++)
                    {
                        mtemp[0] = recBytes[30 + i * 4 + 1];
                        mtemp[1] = recBytes[30 + i * 4 + 0];
                        mtemp[2] = recBytes[30 + i * 4 + 3];
                        mtemp[3] = recBytes[30 + i * 4 + 2];
                    }
                }
            }
        }
                
        /// <summary>
        /// Reads len 32-bit floats, each stored in two consecutive 16-bit words, from the given
        /// area into data.
        /// </summary>
        private void ReadBlock_float(BlockType type, ushort addr, ushort len, ref float[] data)
        {
            byte[] sendBytes = new byte[34];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 
            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = 0x00;
            sendBytes[7] = 0x1a;

            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            sendBytes[26] = 0x01;
            sendBytes[27] = 0x01;

            sendBytes[28] = (byte)type; //D RAM AREA
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // The request counts words, so the float count is doubled: len 150 asks for 300 words
            // (0x01, 0x2C).
            int real_len = (int)len * 2;
            sendBytes[32] = (byte)(((real_len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((real_len) & 0xff); //LEN

            msock.Send(sendBytes, SocketFlags.None);

            // Reply buffer sized for 30 bytes before the data plus 4 bytes per float; len 150
            // gives 631 bytes, with floats at offsets 30 to 629.
            byte[] recBytes = new byte[31 + len * 4];
            msock.Receive(recBytes);

            bool result = true;
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);

            if (result)
            {
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {
                    byte[] mtemp = new byte[4];
                    for (int i = 0; i < len; i++)
                    {
                        // Each word arrives high byte first, low word first; swapping the bytes
                        // inside each word yields the little-endian layout BitConverter expects on
                        // a little-endian host. Bytes A B C D become B A D C.
                        mtemp[0] = recBytes[30 + i * 4 + 1];
                        mtemp[1] = recBytes[30 + i * 4 + 0];
                        mtemp[2] = recBytes[30 + i * 4 + 3];
                        mtemp[3] = recBytes[30 + i * 4 + 2];

                        // mtemp is reused across iterations, which is fine because ToSingle reads
                        // it into a new value before the next overwrite.
                        data[i] = BitConverter.ToSingle(mtemp, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Writes len bytes from data to the given area with one memory-area-write frame and checks
        /// the reply; any error code throws to the caller.
        /// </summary>
        private void WriteBlock_Byte(BlockType type, ushort addr, ushort len, byte[] data)
        {
            byte[] sendBytes = new byte[34 + len];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 

            // The length field grows with the payload: 26 fixed bytes plus len, so a 160-byte
            // block gives 186 (0x00, 0xBA), matching the 34 + len frame minus its first 8 bytes.
            int HeadLen = 26 + len;

            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = (byte)(((HeadLen) >> 8) & 0xff);
            sendBytes[7] = (byte)((HeadLen) & 0xff);
  
            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            sendBytes[26] = 0x01;
            // 0x01 0x02 is the memory area write command.
            sendBytes[27] = 0x02;

            sendBytes[28] = (byte)type; //D RAM AREA
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // Item count written as-is, one byte of data per item.
            sendBytes[32] = (byte)(((len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((len) & 0xff); //LEN

            // Payload follows the 34-byte header; data must hold at least len bytes or this loop
            // throws before anything is sent.
            for (int i = 0; i < len; i++)
            {
                sendBytes[34 + i] = data[i];
            }
            msock.Send(sendBytes, SocketFlags.None);

            // A write reply carries no data; only the command value and end code are inspected,
            // both of which throw on failure.
            byte[] recBytes = new byte[len + 34];
            msock.Receive(recBytes);

            bool result = true;
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);
            if (result)
            {
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {
                }
            }
         
        }

        /// <summary>
        /// Writes len floats, each as two 16-bit words, to the given area and checks the reply.
        /// </summary>
        private void WriteBlock_float(BlockType type, ushort addr, ushort len, float[] data)
        {
            byte[] sendBytes = new byte[34 + len * 4];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 

            // Four payload bytes per float: len 100 gives 400 data bytes and a length field of
            // 426.
            int HeadLen = 26 + len * 4;

            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = (byte)(((HeadLen) >> 8) & 0xff);
            sendBytes[7] = (byte)((HeadLen) & 0xff);

            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            sendBytes[26] = 0x01;
            sendBytes[27] = 0x02;

            sendBytes[28] = (byte)type; //D RAM AREA
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // Word count for the request: two words per float, so len 100 writes 200 words (0x00,
            // 0xC8).
            int real_len = (int)len * 2;

            sendBytes[32] = (byte)(((real_len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((real_len) & 0xff); //LEN

            try
            {
                for (int i = 0; i < len; i++)
                {
                    // GetBytes follows host byte order; on a little-endian host bytes A B C D are
                    // sent as B A D C, which is the exact inverse of the reordering in
                    // ReadBlock_float.
                    byte[] mNum = BitConverter.GetBytes(data[i]);
                    sendBytes[34 + i * 4] = mNum[1];
                    sendBytes[34 + i * 4 + 1] = mNum[0];
                    sendBytes[34 + i * 4 + 2] = mNum[3];
                    sendBytes[34 + i * 4 + 3] = mNum[2];
                }
            }
            catch (Exception e)
            {
                // An exception while packing, such as data shorter than len, is logged and the
                // frame is still sent with the remaining payload bytes left zero.
                LOG.Write(e);
            }
            msock.Send(sendBytes, SocketFlags.None);



            byte[] recBytes = new byte[31 + len * 4];
            msock.Receive(recBytes);
            bool result = true;
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);
            if (result)
            {
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {

                }
            }
        }

        /// <summary>
        /// Write uses this for the analog outputs: the same float-to-two-words frame as
        /// WriteBlock_float, followed by the same reply checks.
        /// </summary>
        private void WriteBlock_hex(BlockType type, ushort addr, ushort len, float[] data)
        {
            byte[] sendBytes = new byte[34 + len * 4];
            sendBytes[0] = 0x46;//F
            sendBytes[1] = 0x49;//I
            sendBytes[2] = 0x4e;//N
            sendBytes[3] = 0x53;//S 

            int HeadLen = 26 + len * 4;

            sendBytes[4] = 0x00;
            sendBytes[5] = 0x00;
            sendBytes[6] = (byte)(((HeadLen) >> 8) & 0xff);
            sendBytes[7] = (byte)((HeadLen) & 0xff);

            sendBytes[8] = 0x00;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0x00;
            sendBytes[11] = 0x02;
            sendBytes[12] = 0x00;
            sendBytes[13] = 0x00;
            sendBytes[14] = 0x00;
            sendBytes[15] = 0x00;

            sendBytes[16] = 0x80; //PC->PLC
            sendBytes[17] = 0x00; //GATE COUNT
            sendBytes[18] = 0x02;
            sendBytes[19] = 0x00; //0
            sendBytes[20] = Server[3]; //Server 28
            sendBytes[21] = 0x00;
            sendBytes[22] = 0x00;
            sendBytes[23] = Client[3]; //Client 10

            sendBytes[24] = 0x00;
            sendBytes[25] = Convert.ToByte(21);

            sendBytes[26] = 0x01;
            sendBytes[27] = 0x02;

            sendBytes[28] = (byte)type; //D RAM AREA
            sendBytes[29] = (byte)(((addr) >> 8) & 0xff); //ADDR
            sendBytes[30] = (byte)((addr) & 0xff); //ADDR
            sendBytes[31] = 0x00;

            // Request length in words: len 100 floats become 200 words.
            int real_len = (int)len * 2;

            sendBytes[32] = (byte)(((real_len) >> 8) & 0xff); //LEN
            sendBytes[33] = (byte)((real_len) & 0xff); //LEN

            try
            {
                for (int i = 0; i < len; i++)
                {
                    // Same word-wise byte swap as the float writer, so a value read back through
                    // ReadBlock_float decodes to the float written.
                    byte[] mNum = BitConverter.GetBytes(data[i]);
                    sendBytes[34 + i * 4] = mNum[1];
                    sendBytes[34 + i * 4 + 1] = mNum[0];
                    sendBytes[34 + i * 4 + 2] = mNum[3];
                    sendBytes[34 + i * 4 + 3] = mNum[2];
                }
            }
            catch (Exception e)
            {
                LOG.Write(e);
            }
            msock.Send(sendBytes, SocketFlags.None);



            byte[] recBytes = new byte[31 + len * 4];
            msock.Receive(recBytes);
            bool result = true;
            if (recBytes[11] == 3) result = CheckHeadError(recBytes[15]);
            if (result)
            {
                if (CheckEndCode(recBytes[28], recBytes[29]))
                {

                }
            }
        }

        /// <summary>
        /// Builds the 20-byte handshake frame Open sends first: the FINS magic, a length of 12 (20
        /// − 8), command 0 and a zero error code, with bytes 16–19 left zero; the reply supplies
        /// the node bytes Open keeps.
        /// </summary>
        private byte[] HandShake()
        {
            byte[] temp = new byte[20];
            temp[0] = 0x46; //F
            temp[1] = 0x49;//I
            temp[2] = 0x4e;//N
            temp[3] = 0x53;//S 
            temp[4] = 0x00;
            temp[5] = 0x00;
            temp[6] = 0x00;
            temp[7] = 0x0c;

            temp[8] = 0x00;
            temp[9] = 0x00;
            temp[10] = 0x00;
            temp[11] = 0x00;

            temp[12] = 0x00;
            temp[13] = 0x00;
            temp[14] = 0x00;
            temp[15] = 0x00;

            temp[16] = 0x00;
            temp[17] = 0x00;
            temp[18] = 0x00;
            temp[19] = 0x00;

            return temp;
        }

        /// <summary>
        /// Maps the error code of an error-notification frame: 0 returns true, and every other
        /// value throws through RaiseException, so the false returns are never reached.
        /// </summary>
        private bool CheckHeadError(byte Code)
        {
            switch(Code)
            {
                case (byte)0x00:return true;
                case (byte)0x01: RaiseException(@"the head is not 'FINS'"); return false;
                case (byte)0x02: RaiseException(@"the data length is too long"); return false;
                case (byte)0x03: RaiseException(@"the command is not supported"); return false;
                default:
                    RaiseException("unknown exception");
                    return false;                    
            }
        }

        /// <summary>
        /// Every protocol failure reaches the caller as a plain Exception carrying only this
        /// message text.
        /// </summary>
        private void RaiseException(string message)
        {
            throw new Exception(message);
        }

        /// <summary>
        /// Validates the reply's main and sub end codes: only 0x00/0x00 returns true. Each listed
        /// pair throws with its own message, and an unlisted pair breaks out of the inner switch to
        /// the final "unknown exception", so 0x00/0x40 or 0x11/0x05 both throw that one.
        /// </summary>
        private bool CheckEndCode(byte Main, byte Sub)
        {
            switch(Main)
            {
                case (byte)0x00://service was executed
                    switch(Sub)
                    {
                        case (byte)0x00://normal complete
                            return true;
                        case (byte)0x01://service canceled
                            RaiseException(@"service canceled");
                            return false;
                    }
                  // A main code of 0x00 with a sub code other than 0x00 or 0x01 falls through to
                  // the unknown-exception throw at the end.
                  break;
                case (byte)0x01://local node error
                    switch(Sub)
                    {
                        case (byte)0x01://local node not in network
                            RaiseException(@"local node not in network");
                            return false;
                        case (byte)0x02://token timeout
                            RaiseException(@"token timeout");
                            return false;
                        case (byte)0x03://retries failed
                            RaiseException(@"retries failed");
                            return false;
                        case (byte)0x04://too many send frames
                            RaiseException(@"too many send frames");
                            return false;
                        case (byte)0x05://node address range error
                            RaiseException(@"node address range error");
                            return false;
                        case (byte)0x06://node address duplication
                            RaiseException(@"node address duplication");
                            return false;
                    }
                  break;
                case (byte)0x02://destination node error
                    switch (Sub)
                    {
                        case (byte)0x01://destination node not in network
                            RaiseException(@"destination node not in network");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"unit missing");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"third node missing");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"destination node busy");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"response timeout");
                            return false;
                    }
                  break;
                case (byte)0x03://controller error
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"communications controller error");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"CPU unit error");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"controller error");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"unit number error");
                            return false;
                    }
                  break;
                case (byte)0x04://service unsuprot error
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"undefined command");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"not supported by model/version");
                            return false;
                    }
                  break;
                case (byte)0x05://routing table error
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"destination address setting error");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"no routing tables");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"routing table error");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"too many relays");
                            return false;
                    }
                  break;
                case (byte)0x10://command format error
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"command too long");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"command too short");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"elements/data don't match");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"command format error");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"header error");
                            return false;
                    }
                  break;
                case (byte)0x11://parameter error
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"area classification missing");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"access size error");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"address range error");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"address range exceeded");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"program missing");
                            return false;
                        case (byte)0x09:
                            RaiseException(@"relational error");
                            return false;
                        case (byte)0x0A:
                            RaiseException(@"duplicate data access");
                            return false;
                        case (byte)0x0B:
                            RaiseException(@"response too long");
                            return false;
                        case (byte)0x0C:
                            RaiseException(@"parameter error");
                            return false;
                    }
                  break;
                case (byte)0x20://read not possible
                    switch (Sub)
                    {
                        case (byte)0x02:
                            RaiseException(@"protected");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"table missing");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"data missing");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"program missing");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"file missing");
                            return false;
                        case (byte)0x07:
                            RaiseException(@"data mismatch");
                            return false;
                    }
                  break;
                case (byte)0x21://write not possible
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"read-only");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"protected , cannot write data link table");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"cannot register");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"program missing");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"file missing");
                            return false;
                        case (byte)0x07:
                            RaiseException(@"file name already exists");
                            return false;
                        case (byte)0x08:
                            RaiseException(@"cannot change");
                            return false;
                    }
                  break;
                case (byte)0x22://not execcutable
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"not possible during execution");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"not possible while running");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"wrong PLC mode");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"wrong PLC mode");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"wrong PLC mode");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"wrong PLC mode");
                            return false;
                        case (byte)0x07:
                            RaiseException(@"specified node not polling node");
                            return false;
                        case (byte)0x08:
                            RaiseException(@"step cannot be executed");
                            return false;
                    }
                  break;
                case (byte)0x23://no such device
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"file device missing");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"memory missing");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"clock missing");
                            return false;
                    }
                  break;
                case (byte)0x24://can not use
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"table missing");
                            return false;
                    }
                  break;
                case (byte)0x25://memory error
                    switch (Sub)
                    {
                        case (byte)0x02:
                            RaiseException(@"memory error");
                            return false;
                        case (byte)0x03:
                            RaiseException(@"I/O setting error");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"too many I/O points");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"CPU bus error");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"I/O duplication");
                            return false;
                        case (byte)0x07:
                            RaiseException(@"CPU bus error");
                            return false;
                        case (byte)0x09:
                            RaiseException(@"SYSMAC BUS/2 error");
                            return false;
                        case (byte)0x0A:
                            RaiseException(@"CPU bus unit error");
                            return false;
                        case (byte)0x0D:
                            RaiseException(@"SYSMAC BUS No. duplication");
                            return false;
                        case (byte)0x0F:
                            RaiseException(@"memory error");
                            return false;
                        case (byte)0x10:
                            RaiseException(@"SYSMAC BUS terminator missing");
                            return false;
                    }
                  break;                
                case (byte)0x26://protect
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"no protection");
                            return false;
                        case (byte)0x02:
                            RaiseException(@"incorrect password");
                            return false;
                        case (byte)0x04:
                            RaiseException(@"protected");
                            return false;
                        case (byte)0x05:
                            RaiseException(@"service already executing");
                            return false;
                        case (byte)0x06:
                            RaiseException(@"service stopped");
                            return false;
                        case (byte)0x07:
                            RaiseException(@"no execution right");
                            return false;
                        case (byte)0x08:
                            RaiseException(@"settings required before execution");
                            return false;
                        case (byte)0x09:
                            RaiseException(@"necessary items not set");
                            return false;
                        case (byte)0x0A:
                            RaiseException(@"number already defined");
                            return false;
                        case (byte)0x0B:
                            RaiseException(@"error will not clear");
                            return false;
                    }
                  break;
                case (byte)0x30:
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"no access right");
                            return false;
                    }
                  break;
                case (byte)0x40:
                    switch (Sub)
                    {
                        case (byte)0x01:
                            RaiseException(@"service aborted");
                            return false;
                    }
                  break;

            }            
            // Reached for any main code not listed above and for any listed main code whose sub
            // code has no case.
            RaiseException(@"unknown exception");
            return false;
        }
        #endregion


        /// <summary>
        /// The type argument is ignored; with no address the device always reports open, otherwise
        /// the connection state from Open and Close.
        /// </summary>
        public bool IsOpen(string type)
        {
            if (string.IsNullOrEmpty(_ip))
                return true;

            return this.IsOpened;
        }

        /// <summary>
        /// Ignores type and delegates to Open(); the empty-address check repeats the one inside
        /// Open.
        /// </summary>
        public bool Open(string type)
        {
            if (string.IsNullOrEmpty(_ip))
                return true;

            return this.Open();
        }

        /// <summary>
        /// Ignores type and delegates to Close().
        /// </summary>
        public void Close(string type)
        {
            if (string.IsNullOrEmpty(_ip))
                return;

            this.Close();
        }
    }
}
