/*
 * Wraps one SerialPort for a device link. The constructor fixes the line settings. Open and Close
 * return a bool and leave a message in ErrorString. WriteBytes and ReadByte move raw bytes once
 * Open has succeeded. Read timeouts come back as false, while other I/O failures are recorded in
 * ErrorString and rethrown.
 */
using System;
using System.IO.Ports;

namespace Torrozo.Core.RT.Communication
{
    public class RS232
    {
        protected SerialPort m_Port = new SerialPort();

        /// <summary>
        /// Holds the message from the last Open, Close or failed I/O call; a read timeout leaves it
        /// unchanged.
        /// </summary>
        public string ErrorString { get; set; }

        public string PortName => m_Port.PortName;

        public RS232(string name, int baudRate, int dataBits, Parity parity = Parity.None, StopBits stopBits = StopBits.One)
        {
            m_Port.PortName = name;
            m_Port.BaudRate = baudRate;
            m_Port.DataBits = dataBits;
            m_Port.Parity = parity;
            m_Port.StopBits = stopBits;
            // RTS and DTR stay low and there is no handshake, so the device gets no flow-control
            // signals.
            m_Port.RtsEnable = false;
            m_Port.DtrEnable = false;
            // Both timeouts are in milliseconds, so a silent device makes ReadByte wait up to two
            // seconds.
            m_Port.ReadTimeout = 2000;
            m_Port.WriteTimeout = 1000;
            m_Port.NewLine = "\r\n";
            m_Port.Handshake = Handshake.None;
        }

        ~RS232()
        {
            Close();
        }
        public bool Open()
        {
            // A second Open returns false and leaves the open port as it is.
            if (m_Port.IsOpen)
            {
                ErrorString = m_Port.PortName + " already opened";
                return false;
            }
            try
            {
                m_Port.Open();
                // Drops bytes left in the driver buffers so the first read sees only new data.
                m_Port.DiscardInBuffer();
                m_Port.DiscardOutBuffer();
            }
            catch (Exception ex)
            {
                ErrorString = m_Port.PortName + " 端口无法打开，请检查配置文件端口号的设置。" + ex.Message;
                return false;
            }
            ErrorString = m_Port.PortName + "opened successfully";
            return true;
        }

        public bool IsOpen()
        {
            return m_Port.IsOpen;
        }

        public bool Close()
        {
            if (m_Port.IsOpen)
            {
                try
                {
                    m_Port.Close();
                }
                catch (Exception ex)
                {
                    ErrorString = m_Port.PortName + " 端口无法关闭。" + ex.Message;
                    return false;
                }
            }
            // Also reports success when the port was never open.
            ErrorString = m_Port.PortName + "Closed Successfully";
            return true;
        }
        public void WriteBytes(byte[] bytes)
        {
            try
            {
                m_Port.Write(bytes, 0, bytes.Length);
            }
            catch (Exception exception)
            {
                // The failure is recorded and then rethrown, so callers must catch it.
                ErrorString = m_Port.PortName + " write error :" + exception.Message;
                throw exception;
            }
        }

        public void ClearPortBuffer()
        {
            m_Port.DiscardInBuffer();
            m_Port.DiscardOutBuffer();
        }

        public bool ReadByte(ref byte value)
        {
            bool received = true;
            // After a timeout the result is false and value stays 0, so a zero byte counts only
            // when the result is true.
            value = 0;
            try
            {
                value = (byte)m_Port.ReadByte();
            }
            catch (TimeoutException)
            {
                received = false;
            }
            catch (Exception exception)
            {
                ErrorString = m_Port.PortName + " read error :" + exception.Message;
                throw exception;
            }
            return received;
        }
    }
}
