/*
 * Drives a barcode scanner on a serial port. Scan and StopScan only set command flags, and the
 * port's data callback only stores the received text and sets a flag; Monitor, which must be
 * called repeatedly, acts on these flags. On one call it sends the trigger bytes and starts the
 * timer; a later call ends the scan on a stop request, received data or timeout and sets Result.
 * All this shared state is guarded by _locker, so commands and callbacks can run alongside
 * Monitor. Initialize must open the port before Scan succeeds.
 */
using System;
using System.IO.Ports;
using Torrozo.Core.RT.Core;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.RT;

namespace Torrozo.Hestia.RT.Device.Custom
{
    public sealed class IoBarcodeScanner : BaseDevice, IDevice
    {
        public enum Status
        {
            Inactivated,
            Activated
        }

        public byte Index { get; private set; }
        public Status status { get; set; }
        /// <summary>
        /// Unknown once a scan starts, Successful when data ends it, Failed on timeout; a stopped
        /// scan leaves it Unknown.
        /// </summary>
        public ScanResult Result { get; private set; }
        /// <summary>
        /// The last text the port delivered, written by the data callback even when no scan is
        /// running.
        /// </summary>
        public string Tag { get; set; }
        private bool _isScanning;
        private readonly object _locker = new object();
        private readonly DeviceTimer _scanTimer = new DeviceTimer();
        /// <summary>
        /// Milliseconds, compared with the timer's elapsed time in Monitor.
        /// </summary>
        private readonly int _timeout;
        private int _retryTime;
        private readonly AsyncSerialPort _port;

        /// <summary>
        /// Set by Scan, StopScan and the data callback; Monitor reads and clears them.
        /// </summary>
        private bool _cmdScan;
        private bool _cmdStopScan;
        private bool _msgScanned;

        public IoBarcodeScanner(byte index, string portName, int timeout, int retryTime)
        {
            Module = ModuleName.TransferModule.ToString();
            Name = string.Format("Scanner{0}", index);
            Index = index;
            _timeout = timeout;
            _retryTime = retryTime;
            status = Status.Inactivated;
            Result = ScanResult.Unknown;
            Tag = string.Empty;

            _port = new AsyncSerialPort(portName);
            _port.OnDataReceived += _port_OnDataReceived;
            _port.OnErrorHappened += _port_OnErrorHappened;
        }

        public bool Initialize()
        {
            _port.Open();
            return true;
        }

        private bool InvokeScan(string arg1, object[] arg2)
        {
            Scan();
            return true;
        }

        private bool InvokeStopScan(string arg1, object[] arg2)
        {
            StopScan();
            return true;
        }

        /// <summary>
        /// Returns false when the port is closed or a scan is running. True only means the command
        /// is queued; the bytes go out on the next Monitor call. Two calls before that return true
        /// both times and start one scan.
        /// </summary>
        public bool Scan()
        {
            if (!_port.IsOpen())
            {
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("{0} not open, can not scan", Name));
                return false;
            }

            lock (_locker)
            {
                if (!_isScanning)
                {
                    _cmdScan = true;
                    _cmdStopScan = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Has no effect unless a scan is already running, so it cannot cancel a scan queued but
        /// not yet started by Monitor.
        /// </summary>
        public void StopScan()
        {
            if (!_port.IsOpen())
            {
                EV.PostMessage("System", EventEnum.DefaultAlarm, string.Format("{0} not open, can not stop scan", Name));
                return;
            }

            lock (_locker)
            {
                if (_isScanning)
                {
                    _cmdScan = false;
                    _cmdStopScan = true;
                }
            }
        }

        /// <summary>
        /// The scan in progress is not ended here; it still ends by stop, data or timeout in
        /// Monitor.
        /// </summary>
        void _port_OnErrorHappened(string error)
        {
            EV.PostMessage("System", EventEnum.DefaultAlarm, string.Format("{0} error, {1}", Name, error));

            lock (_locker)
            {
                if (!_isScanning)
                {
                    return;
                }
            }
        }

        void _port_OnDataReceived(string data)
        {
            lock (_locker)
            {
                Tag = data;
                LOG.Info(Name + " _port_OnDataReceived " + Tag);
                _msgScanned = true;
            }
        }

        /// <summary>
        /// Checks run in order stop, data, timeout: if a stop and data are both pending, the stop
        /// wins and Result stays Unknown, though Tag holds the text. With _timeout 3000, elapsed
        /// 3000 keeps waiting and 3001 fails, since the comparison is strict.
        /// </summary>
        public void Monitor()
        {
            lock (_locker)
            {
                if (_isScanning)
                {
                    if (_cmdStopScan)
                    {
                        _cmdStopScan = false;
                        _isScanning = false;
                        PerformStopTriggerScan();
                    }
                    else if (_msgScanned)
                    {
                        _msgScanned = false;
                        _isScanning = false;
                        ScanOk(Tag);
                    }
                    else if (_scanTimer.GetElapseTime() > _timeout)
                    {
                        _isScanning = false;
                        EV.PostMessage("System", EventEnum.DefaultAlarm, string.Format("{0} error, timeout", Name));
                        ScanFailed();
                    }
                }
                else
                {
                    if (_cmdScan)
                    {
                        _cmdScan = false;
                        _isScanning = true;
                        // Clears any data flag left by text that arrived while idle, so stale data
                        // cannot end the new scan.
                        _msgScanned = false;
                        Result = ScanResult.Unknown;
                        PerformTriggerScan();
                        // The timeout argument is 0 because only the elapsed time is used;
                        // starting after the write keeps the send time out of the count.
                        _scanTimer.Start(0);
                    }
                }
            }
        }

        public void Terminate()
        {
            _port.Close();
        }

        /// <summary>
        /// Only reopens a closed port; the scan state and Result are left as they are.
        /// </summary>
        public void Reset()
        {
            if (!_port.IsOpen())
            {
                if (_port.Open())
                {
                    EV.PostMessage(Module, EventEnum.GeneralInfo, string.Format("{0} opened, ", Name));
                }
            }
        }

        private void ScanOk(string code)
        {
            EV.PostMessage(Module, EventEnum.GeneralInfo, string.Format("{0} IoBarcode 发送 {1}", Name, code));
            Result = ScanResult.Successful;
            Tag = code;
        }

        private void ScanFailed()
        {
            Result = ScanResult.Failed;
        }

        /// <summary>
        /// Public, so a direct call sends the bytes without setting _isScanning or starting the
        /// timer.
        /// </summary>
        public void PerformTriggerScan()
        {
            _port.Write(new byte[3] { 0x16, 0x54, 0x0D });
        }
        public void PerformStopTriggerScan()
        {
            _port.Write(new byte[3] { 0x16, 0x55, 0x0D });
        }

    }
}
