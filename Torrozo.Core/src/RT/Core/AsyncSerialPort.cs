/*
 * A serial port read on its own thread: what arrives is reported as text through
 * OnDataReceived, and errors through OnErrorHappened.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Torrozo.Core.RT.Core
{
    public class AsyncSerialPort
    {
        private readonly SerialPort _port;
        private Thread _reader;

        public event Action<string> OnDataReceived;
        public event Action<string> OnErrorHappened;

        public AsyncSerialPort(string portName)
        {
            // The 200 ms timeout makes Read wake with a TimeoutException, which it ignores, and
            // then recheck IsOpen, so the reader thread ends soon after Close.
            _port = new SerialPort(portName) { ReadTimeout = 200 };
        }

        public bool Open()
        {
            try
            {
                _port.Open();
                // The reader starts only after the port opened; as a background thread it does not
                // keep the process alive.
                _reader = new Thread(Read) { IsBackground = true, Name = _port.PortName };
                _reader.Start();
                return true;
            }
            catch (Exception ex)
            {
                // Failure is reported twice: through the event and by returning false.
                OnErrorHappened?.Invoke(ex.Message);
                return false;
            }
        }

        public void Close()
        {
            _port.Close();
        }

        public bool IsOpen()
        {
            return _port.IsOpen;
        }

        public void Write(byte[] data)
        {
            try
            {
                _port.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                OnErrorHappened?.Invoke(ex.Message);
            }
        }

        private void Read()
        {
            var buffer = new byte[1024];
            while (_port.IsOpen)
            {
                try
                {
                    // Text is handed on in whatever chunks the port delivers, so one message may
                    // arrive over several calls; ASCII decoding turns bytes above 127 into '?'.
                    int count = _port.BaseStream.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                        OnDataReceived?.Invoke(Encoding.ASCII.GetString(buffer, 0, count));
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    // An error after Close is the expected way out and is not reported; either way
                    // the thread stops.
                    if (_port.IsOpen)
                        OnErrorHappened?.Invoke(ex.Message);
                    return;
                }
            }
        }
    }
}
