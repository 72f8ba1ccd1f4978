/*
 * Loads the I/O definition for each controller group, binds every named digital and analog point
 * to a slot in that group's in-memory arrays, and publishes the points by name through GetIO.
 * Initialize has to run first. It deserializes each definition file, allocates the group's four
 * arrays and calls IOMapping, which uses GetIndex to turn each controller address into an array
 * slot. It then registers the logic DIs, hands the finished name map to the interlock manager and
 * only then starts the periodic job that runs interlock checks. Update exposes a group's arrays to
 * a data buffer, and Terminate stops the job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrozo.Core.RT.PLC;
using Torrozo.Core.Common;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.IOCore
{
    public class IOGroupManager
    {
        /// <summary>
        /// Each group gets 500 slots for DI and DO and 200 for AI and AO. Both sizes are also
        /// published as DioBlockLength and AioBlockLength, and 200 is the first argument given to
        /// the monitor job.
        /// </summary>
        const int _iBufferLength = 500;
        const int _iAlarmLength  = 200;
        
        //key=dio/aio
        private Dictionary<string, IO_DEFINE> _ioDefine = new Dictionary<string, IO_DEFINE>();
        
        //key:iodefine name
        private object _iomapLocker = new object();
        /// <summary>
        /// A single name space covers all groups and the logic DIs, so a later point with the same
        /// name replaces the earlier one. IOMapping and GetIO access it under _iomapLocker.
        /// </summary>
        private Dictionary<string, object> _ioMap = new Dictionary<string, object>();
        
        //key=dio/aio
        private Dictionary<string, bool[]> _di = new Dictionary<string, bool[]>();
        /// <summary>
        /// These dictionaries use the same group keys as _ioDefine. _di also holds an extra "logic"
        /// array that has no definition file.
        /// </summary>
        private Dictionary<string, bool[]> _do = new Dictionary<string, bool[]>();
        private Dictionary<string, float[]> _ai = new Dictionary<string, float[]>();
        private Dictionary<string, float[]> _ao = new Dictionary<string, float[]>();

        private InterlockManager _interlock = new InterlockManager();
        private PeriodicJob _monitorThread;

        public IOGroupManager()
        {
           
        }

        /// <summary>
        /// Each array holds base addresses in the order [0] DI, [1] DO, [2] AI, [3] AO. It is kept
        /// so GetIONameList can recompute indexes later.
        /// </summary>
        private Dictionary<string, int[]> _dicPlcIoBaseAddress = new Dictionary<string, int[]>();
        /// <summary>
        /// Any failure while parsing the definitions is logged and rethrown as one exception.
        /// Groups processed before the failure stay populated.
        /// </summary>
        public void Initialize(Dictionary<string, string> ioDefineXmlFile, string interlockConfigFile, Dictionary<string, int[]> plcIoBaseAddress, List<string> logicDi)
        {
            _dicPlcIoBaseAddress = plcIoBaseAddress;
            
            //parse the io define file
            try
            {
                foreach (var define in ioDefineXmlFile)
                {
                    if (!File.Exists(define.Value))
                        throw new Exception(string.Format("IO item define file not exist, {0}", define.Value));

                    _ioDefine[define.Key] = CustomXmlSerializer.Deserialize<IO_DEFINE>(new FileInfo(define.Value));

                    _di[define.Key] = new bool[_iBufferLength];
                    _do[define.Key] = new bool[_iBufferLength];
                    _ai[define.Key] = new float[_iAlarmLength];
                    _ao[define.Key] = new float[_iAlarmLength];

                    // The group's arrays must already exist because the accessors bind to them. A
                    // group key missing from plcIoBaseAddress throws here and is caught below.
                    IOMapping(define.Key, plcIoBaseAddress[define.Key]);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                throw new Exception(string.Format("IO define file found error, \r\n {0}", ex.Message));
            }
            
            // Logic DIs get consecutive slots from 0 in their own 500-slot array, in list order.
            // They are added outside _iomapLocker and can overwrite a mapped point with the same
            // name.
            _di["logic"] = new bool[_iBufferLength];
            int index = 0;
            foreach (var di in logicDi)
            {
                DIAccessor dacc = new DIAccessor(di, index, _di["logic"], _di["logic"]);
                _ioMap[di] = dacc;
                dacc.IoTableIndex = index;
                index++;
            }

            //parse the interlock define file
            string reason = string.Empty;
            // This runs after all mapping so the interlock configuration can resolve every
            // registered name.
            if (!_interlock.Initialize(interlockConfigFile, _ioMap, out reason))
            {
                throw new Exception(string.Format("interlock define file found error: \r\n {0}", reason));
            }
            
            // The job is created last, so interlock checks begin only once both the definitions
            // and the interlocks have loaded.
            _monitorThread = new PeriodicJob(_iAlarmLength, OnTimer, "IO Monitor Thread", true, true);
        }

        public const int DioBlockLength = _iBufferLength;
        public const int AioBlockLength = _iAlarmLength;

        /// <summary>
        /// Exceptions from the interlock check are logged, and true is returned every time
        /// regardless.
        /// </summary>
        private bool OnTimer() 
        {
            try
            {
                _interlock.Monitor();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            
            return true;
        }

        /// <summary>
        /// Hands the four arrays of one group to the buffer. An unknown group throws
        /// KeyNotFoundException from the dictionary lookup.
        /// </summary>
        public void Update<T, V>(string group, IDataBuffer<T, V> buf) where T : struct where V : struct
        {
            buf.UpdateDI(_di[group]);
            buf.UpdateDO(_do[group]);
            buf.UpdateAI(_ai[group]);
            buf.UpdateAO(_ao[group]);
        }

        /// <summary>
        /// Returns null when the name is unknown or the stored accessor is not a T. An error is
        /// logged only for names that are not blank.
        /// </summary>
        public T GetIO<T>(string name) where T : class
        
        {
            T ioDevice = null;
            lock (_iomapLocker)
            {
                if (_ioMap.ContainsKey(name))
                    ioDevice = _ioMap[name] as T;
            }

            
            if (ioDevice == null)
            {
                if (!string.IsNullOrWhiteSpace(name))
                    LOG.Error(string.Format("IO not match, can not find {0}", name));
            }
            return ioDevice;
        }

        /// <summary>
        /// Each point type uses its own base-address slot, and entries with an empty Name are
        /// skipped. An index outside the buffer, or a failed DI Expected check, is logged and the point
        /// is not registered.
        /// </summary>
        private void IOMapping(string group, int[] plcIoBaseAddress)
        {
            lock (_iomapLocker)
            {
                foreach (var di in _ioDefine[group].Dig_In)
                {
                    if (string.IsNullOrEmpty(di.Name))
                    {
                        continue;
                    }
                    int idx = GetIndex(di.Addr, plcIoBaseAddress[0]);

                    if (idx >= _di[group].Length)
                    {
                        LOG.Write(string.Format("DI {0} mapping index larger than buffer, addr is {1}", di.Index, di.Addr));
                    }

                    // A DI is registered only when its Expected flag is set. GetIONameList applies
                    // the same filter.
                    if (idx >= 0 && di.Expected && idx < _di[group].Length)
                    {
                        DIAccessor dacc = new DIAccessor(di.Name, idx, _di[group], _di[group]);
                        
                        _ioMap[di.Name] = dacc;
                        dacc.IoTableIndex = di.Index;
                    }
                    else
                        LOG.Write(string.Format("DI{0} mapping error, addr is {1}", di.Index, di.Addr));
                    
                }

                foreach (var dout in _ioDefine[group].Dig_Out)
                {
                    if (string.IsNullOrEmpty(dout.Name))
                    {
                        continue;
                    }
                    int idx = GetIndex(dout.Addr, plcIoBaseAddress[1]);

                    if (idx >= _do[group].Length)
                    {
                        LOG.Write(string.Format("DO {0} mapping index larger than buffer, addr is {1}", dout.Index, dout.Addr));
                    }

                    if (idx >= 0 && idx < _do[group].Length)
                    {
                        DOAccessor dacc = new DOAccessor(dout.Name, idx, _do[group]);
                        
                        _ioMap[dout.Name] = dacc;
                        dacc.IoTableIndex = dout.Index;
                    }
                    else
                        LOG.Write(string.Format("DO{0} mapping error, addr is {1}", dout.Index, dout.Addr));
                }

                foreach (var ain in _ioDefine[group].Ana_In)
                {
                    if (string.IsNullOrEmpty(ain.Name))
                    {
                        continue;
                    }
                    int idx = GetIndex(ain.Addr, plcIoBaseAddress[2]);
                    
                    if (idx >= _ai[group].Length)
                    {
                        LOG.Write(string.Format("AI {0} mapping index larger than buffer, addr is {1}", ain.Index, ain.Addr));
                    }

                    if (idx >= 0 && idx < _ai[group].Length)
                    {
                        AIAccessor acc = new AIAccessor(ain.Name, idx, _ai[group]);
                        _ioMap[ain.Name] = acc;
                        acc.IoTableIndex = ain.Index;
                    }
                    else
                        LOG.Write(string.Format("AI{0} mapping error, addr is {1}", ain.Index, ain.Addr));
                }

                foreach (var aout in _ioDefine[group].Ana_Out)
                {
                    if (string.IsNullOrEmpty(aout.Name))
                    {
                        continue;
                    }
                    int idx = GetIndex(aout.Addr, plcIoBaseAddress[3]);
                    
                    if (idx >= _ao[group].Length)
                    {
                        LOG.Write(string.Format("AO {0} mapping index larger than buffer, addr is {1}", aout.Index, aout.Addr));
                    }

                    if (idx >= 0 && idx < _ao[group].Length)
                    {
                        AOAccessor acc = new AOAccessor(aout.Name, idx, _ao[group]);
                        _ioMap[aout.Name] = acc;
                        acc.IoTableIndex = aout.Index;
                    }
                    else
                        LOG.Write(string.Format("AO{0} mapping error, addr is {1}", aout.Index, aout.Addr));
                }
            }
        }

        /// <summary>
        /// Converts a controller address into an array slot relative to the base address first.
        /// Word addresses such as "D104" with first=100 give (104-100)/2=2. Bit addresses such as
        /// "CIO 12.05" with first=10 give (12-10)*16+5=37. An empty address or one with more than
        /// one dot returns -1. A non-numeric part makes Convert throw.
        /// </summary>
        private int GetIndex(string addr, int first)
        {
            if (string.IsNullOrEmpty(addr))
            {
                LOG.Write("GetIndex addr is empty");
                return -1;
            }
            string[] parts = addr.Trim().ToUpper().Split('.');
            int partCount = parts.Length;
            if (partCount == 1)
            {
                string wordText = parts[0].TrimStart('D');
                UInt16 word = Convert.ToUInt16(wordText);
                // Two address units map to one slot, and integer division drops an odd remainder.
                return word < first ? -1 : (word - first) / 2;
            }
            else if (partCount == 2)
            {
                // The leading letters and spaces of the word part are stripped, and the part after
                // the dot is the bit within a 16-bit word.
                char[] prefix = { 'W', 'C', 'I', 'O', ' ' };
                string wordText = parts[0].TrimStart(prefix);
                UInt16 word = Convert.ToUInt16(wordText);
                UInt16 bit = Convert.ToUInt16(parts[1]);
                return (word - first) * 16 + bit;
            }
            else
            {
                LOG.Info("IOManager GetIndex error", false);
                return -1;
            }
        }

        /// <summary>
        /// Forwards to the interlock manager, which decides whether the requested output state is
        /// allowed.
        /// </summary>
        public bool CanSetDo(string doName, bool onOff, out string reason)
        {
            return _interlock.CanSetDo(doName, onOff, out reason);
        }
        
        
        /// <summary>
        /// Returns (definition Index, computed slot, Name) for each named point of the requested
        /// type. An unknown group gives an empty list. Slots come from GetIndex again, so -1
        /// appears for addresses that cannot be parsed.
        /// </summary>
        public List<Tuple<int, int, string>> GetIONameList(string group, IOType ioType)
        {
            List<Tuple<int, int, string>> lst = new List<Tuple<int, int, string>>();
            
            if (!_dicPlcIoBaseAddress.ContainsKey(group) || !_ioDefine.ContainsKey(group))
                return lst;

            var ioBaseAddress = _dicPlcIoBaseAddress[group];

            switch (ioType)
            {
                case IOType.AI:
                    foreach (var ain in _ioDefine[group].Ana_In)
                    {
                        if (string.IsNullOrEmpty(ain.Name))
                        {
                            continue;
                        }
                        lst.Add(Tuple.Create(ain.Index, GetIndex(ain.Addr, ioBaseAddress[2]), ain.Name));
                    }
                    break;
                case IOType.AO:
                    foreach (var aout in _ioDefine[group].Ana_Out)
                    {
                        if (string.IsNullOrEmpty(aout.Name))
                        {
                            continue;
                        }
                        lst.Add(Tuple.Create(aout.Index, GetIndex(aout.Addr, ioBaseAddress[3]), aout.Name));
                    }

                    break;
                case IOType.DI:
                    foreach (var di in _ioDefine[group].Dig_In)
                    {
                        if (string.IsNullOrEmpty(di.Name))
                        {
                            continue;
                        }
                        if (!di.Expected)
                        {
                            continue;
                        }
                        lst.Add(Tuple.Create(di.Index, GetIndex(di.Addr, ioBaseAddress[0]), di.Name));
                    }
                    break;
                case IOType.DO:
                    foreach (var dout in _ioDefine[group].Dig_Out)
                    {
                        if (string.IsNullOrEmpty(dout.Name))
                        {
                            continue;
                        }
                        lst.Add(Tuple.Create(dout.Index, GetIndex(dout.Addr, ioBaseAddress[1]), dout.Name));
                    }
                    break;
            }
            return lst;
        }

        /// <summary>
        /// The groups that have a definition file, in the order Initialize got them.
        /// </summary>
        public List<string> GetGroupNames()
        {
            return new List<string>(_ioDefine.Keys);
        }

        /// <summary>
        /// If Initialize never created the job, the resulting exception is logged instead of
        /// thrown.
        /// </summary>
        public void Terminate()
        {
            try
            {
                _monitorThread.Stop();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
    }
}
