/*
 * Evaluates text-defined interlock rules against the live DI and DO values and forces a digital
 * output to its safe state when any rule condition holds. Interlock.Init parses each rule line
 * into a target node and an OR list of AND groups, then checks that every referenced index exists
 * in the supplied DI/DO maps. Each Monitor pass first runs the SafePlcInterlockChecker instances,
 * which make an output follow its feedback input after a lasting mismatch, and then applies every
 * rule. CanSetDo evaluates the same conditions to answer whether a requested output state is
 * allowed and builds a readable reason. HoldDIMonitor derives a destination DI from how long a
 * source DI has stayed unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.IOCore
{
    /// <summary>
    /// Identity is the triple (Index, DI/DO, reversed), so "DO5" and "!DO5" are separate dictionary
    /// keys.
    /// </summary>
    public class IntlkNode
    {
        public int Index;
        public bool IoTypeIsDI;
        public bool IsReversed;

        /// <summary>
        /// Hashes the same three fields that Equals compares, which keeps the type usable as a
        /// dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0}_{1}_{2}",Index,IoTypeIsDI,IsReversed).GetHashCode();
        }
        public override bool Equals(object obj)
        {
            IntlkNode other = obj as IntlkNode;
            if (other != null && other.Index == this.Index && other.IoTypeIsDI == this.IoTypeIsDI && other.IsReversed == this.IsReversed)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Stores a named point's logical and physical min/max. Nothing shown converts between the two
    /// ranges.
    /// </summary>
    public struct IOScale
    {
        public string IOName;
        public double LogicMin;
        public double LogicMax;
        public double PhysicalMin;
        public double PhysicalMax;
        public IOScale(string name, double lMin, double lMax, double pMin, double pMax)
        {
            IOName = name;
            LogicMin = lMin;
            LogicMax = lMax;
            PhysicalMin = pMin;
            PhysicalMax = pMax;
        }
    }

    /// <summary>
    /// Compares an output with its feedback input. Only a mismatch that lasts until the timer
    /// expires produces one forced correction.
    /// </summary>
    public class SafePlcInterlockChecker
    {
        private DOAccessor _do=null;
        private DIAccessor _di=null;
        private DeviceTimer _timer = new DeviceTimer();
        R_TRIG _trigInterlock = new R_TRIG();

        private string Module = "IO";

        public SafePlcInterlockChecker(DOAccessor doo, DIAccessor di)
        {
            _do = doo;
            _di = di;
            // The timer starts at construction, so a mismatch present at startup also has to last
            // a full period.
            _timer.Start(1000);
        }

        public void Monitor()
        {
            if (_do == null || _di == null)
            {
                LOG.Warning("SafePlcInterlockChecker do or di is null");
                return;
            }
            bool doo = _do.Value;
            bool di = _di.Value;
            
            // Every poll where the values agree restarts the timer, so the timeout measures time
            // since they last agreed.
            if (doo == di)
                _timer.Start(1000);
            
            // The rising-edge trigger makes Q true only on the poll where the condition first
            // turns true, so the event is posted once per mismatch episode.
            _trigInterlock.CLK = (doo != di) && _timer.IsTimeout();
            if (_trigInterlock.Q)
            {
                string message = string.Format("DO-{0}({1})被强制{2}，原因是该数字量输出值不满足安全PLC的检查条件", _do.Index, _di.Name, doo ? "OFF" : "ON");
                EV.PostMessage(Module, EventEnum.SafePlcInterlock, Module, message);
                
                // The output is set to the feedback value. Once they agree, the timer restarts
                // again.
                _do.Value = di;
            }
        }
    }

    /// <summary>
    /// The destination DI's RawData reflects whether the source DI has stayed unchanged for the
    /// given period. The accessors are resolved once, at construction.
    /// </summary>
    public class HoldDIMonitor
    {
        private DIAccessor diSource = null;
        private DIAccessor diDest = null;
        private bool last;
        private int period;
        private bool initValue;
        private DeviceTimer timer = new DeviceTimer();

        public HoldDIMonitor(string source, string dest, int period, bool value)
        {
            diSource = IO.DI[source];
            diDest = IO.DI[dest];
            this.period = period;
            this.initValue = value;

        }

        /// <summary>
        /// With value=true the destination turns on only after the source has been stable for the
        /// full period. With false it stays on for one period after each change. last starts false,
        /// so a source that reads true on the first call counts as a change.
        /// </summary>
        public void Generate()
        {
            if (last != diSource.Value)
            {
                timer.Start(period);
            }
            last = diSource.Value;
            diDest.RawData = initValue? timer.IsTimeout() : !timer.IsTimeout();
        }
    }

    /// <summary>
    /// The rule table maps a target DO node to an OR list of AND groups. A rule fires when every
    /// node of at least one group is true.
    /// </summary>
    public class InterlockManager
    {
        private string _errMessage;
        private List<Tuple<int, int, string>> _diMap, _doMap;
        /// <summary>
        /// A target without '!' is forced to OFF while its rule fires, and a target with '!' is
        /// forced to ON. The forced value is always the key's IsReversed.
        /// </summary>
        private Dictionary<IntlkNode, List<List<IntlkNode>>> _interlocks = new Dictionary<IntlkNode, List<List<IntlkNode>>>();

        private bool _isErr = false;

        private object _locker = new object();
        private List<SafePlcInterlockChecker> _safeDoList = new List<SafePlcInterlockChecker>();
        
        public InterlockManager()
        {
        }

        /// <summary>
        /// Replaces every checker, under the same lock that Monitor uses to iterate them.
        /// </summary>
        public void InitSafeDO(List<Tuple<DOAccessor, DIAccessor>> safedos)
        {
            lock (_locker)
            {
                _safeDoList.Clear();

                for (int i = 0; i < safedos.Count; i++)
                {
                    _safeDoList.Add(new SafePlcInterlockChecker(safedos[i].Item1, safedos[i].Item2));
                }
            }
        }

        /// <summary>
        /// Looks up by definition Index (Item1) and returns null when there is no match.
        /// </summary>
        public Tuple<int, int, string> FindDI(int iodefineIndex)
        {
            return _diMap.Find(item => item.Item1 == iodefineIndex);
        }

        public Tuple<int, int, string> FindDO(int iodefineIndex)
        {
            return _doMap.Find(item => item.Item1 == iodefineIndex);
        }

        /// <summary>
        /// Builds the DI and DO maps (definition index, slot, name) from the IO manager's name map
        /// and loads the rules against them.
        /// </summary>
        public bool Initialize(string interlockConfigFile, Dictionary<string, object> ioMap, out string reason)
        {
            var diMap = ioMap.Values.OfType<DIAccessor>().Select(x => Tuple.Create(x.IoTableIndex, x.Index, x.Name)).ToList();
            var doMap = ioMap.Values.OfType<DOAccessor>().Select(x => Tuple.Create(x.IoTableIndex, x.Index, x.Name)).ToList();
            return Init(interlockConfigFile, diMap, doMap, out reason);
        }

        /// <summary>
        /// Parses lines of the form "DO5: DI1&amp;!DI2, DO3". The first token is the target, and
        /// each later token is one AND group, giving [[DI1, !DI2], [DO3]]. Blank lines and lines
        /// starting with '#' are skipped. Returns false with a reason on a duplicate target, an
        /// unknown index or any exception.
        /// </summary>
        public bool Init(string cfgFile, List<Tuple<int, int, string>> diMap, List<Tuple<int, int, string>> doMap, out string reason)
        {
            _interlocks.Clear();
            _errMessage = "";
            _isErr = false;
            //init the interlock
            _diMap = diMap;
            _doMap = doMap;

            try
            {
                using (StreamReader sr = new StreamReader(cfgFile))
                {
                    //until meet the keywork do/di
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        line = line.TrimStart(' ', '\t');

                        if (string.IsNullOrEmpty(line) || line[0] == '#')
                        {
                            line = sr.ReadLine();
                            continue;
                        }
                        // Space is a separator, so '&' must be written without surrounding spaces
                        // to keep terms in one AND group.
                        string[] toks = line.Split(new char[] { ':', ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        IntlkNode target;
                        ParseIO(toks[0], out target);

                        // The check runs only in debug builds. In release builds a DI target is
                        // still added.
                        Debug.Assert(!target.IoTypeIsDI);

                        List<List<IntlkNode>> expr = new List<List<IntlkNode>>();
                        for (int i = 1; i < toks.Length; i++)
                        {
                            List<IntlkNode> lst = new List<IntlkNode>();
                            string[] ands = toks[i].Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var ioname in ands)
                            {
                                IntlkNode node;
                                ParseIO(ioname, out node);
                                lst.Add(node);
                            }
                            expr.Add(lst);
                        }
                        // Duplicates are detected by node identity, so "DO5" and "!DO5" can both
                        // be defined.
                        if (_interlocks.Keys.Contains(target))
                        {
                            _errMessage = string.Format("{0} is defined in more than one place.", toks[0]);
                            _isErr = true;
                            reason = _errMessage;
                            return false;
                        }
                        _interlocks.Add(target, expr);
                        line = sr.ReadLine();
                    }
                }

            #region check whether the io exists or not
                // Every node, both target and condition, must have a matching definition Index in
                // diMap or doMap.
                foreach (var kvp in _interlocks)
                {
                    var selfIo = kvp.Key;

                    if ((selfIo.IoTypeIsDI && FindDI(selfIo.Index) == null)
                     || (selfIo.IoTypeIsDI == false && FindDO(selfIo.Index) == null))
                    {
                        _errMessage = string.Format("{0}-{1} not exist.", selfIo.IoTypeIsDI ? "DI" : "DO", selfIo.Index);
                        _isErr = true;
                        reason = _errMessage;
                        return false;
                    }

                    foreach (var andsio in kvp.Value)
                    {
                        foreach (var io in andsio)
                        {
                            if ((io.IoTypeIsDI && FindDI(io.Index) == null)
                             || (io.IoTypeIsDI == false && FindDO(io.Index) == null))
                            {
                                _errMessage = string.Format("{0}-{1} not exist", io.IoTypeIsDI ? "DI" : "DO", io.Index);
                                _isErr = true;
                                reason = _errMessage;
                                return false;
                            }
                        }
                    }
                }
            #endregion
            }
            catch (Exception ex)
            {
                _errMessage = ex.Message;
                _isErr = true;
                reason = _errMessage;
                LOG.Write(ex, string.Format("erro reading interlock config file {0}", cfgFile));
                return false;
            }

            reason = _errMessage;
            LOG.Write(string.Format("get {0} interlock items", _interlocks.Count));
            return true;
        }

        /// <summary>
        /// Safe-PLC checks run first, under the lock. The rules then run outside it, each in its
        /// own try block so one failing rule does not stop the others.
        /// </summary>
        public void Monitor()
        {
            lock (_locker)
            {
                foreach (var checker in _safeDoList)
                {
                    checker.Monitor();
                }
            }
            foreach (var rule in _interlocks)
            {
                try
                {
                    #region forced
                    List<List<IntlkNode>> banned = new List<List<IntlkNode>>();
                    var valid = false;
                    foreach (var andio in rule.Value)
                    {
                        var and = true;
                        //all is true
                        foreach (var ioname in andio)
                        {
                            // DI terms read RawData, DO terms read Value, and '!' negates the
                            // term.
                            if (ioname.IoTypeIsDI && ioname.IsReversed)
                            {
                                and &= !IO.DI[FindDI(ioname.Index).Item3].RawData;
                            }
                            else if (ioname.IoTypeIsDI && !ioname.IsReversed)
                            {
                                and &= IO.DI[FindDI(ioname.Index).Item3].RawData;
                            }
                            else if (ioname.IoTypeIsDI == false && ioname.IsReversed)
                            {
                                and &= !IO.DO[FindDO(ioname.Index).Item3].Value;
                            }
                            else
                            {
                                and &= IO.DO[FindDO(ioname.Index).Item3].Value;
                            }
                        }

                        if (and)
                        {
                            List<IntlkNode> lst = new List<IntlkNode>(andio);
                            banned.Add(lst);
                            valid = true;
                        }
                    }

                    if (valid)
                    {
                        // The output is forced only when its current value differs from the safe
                        // value, so a rule that holds steadily posts an event only on the poll
                        // that finds the output changed.
                        if (IO.DO[FindDO(rule.Key.Index).Item3].Value != rule.Key.IsReversed)
                        {
                            var err = string.Format("DO-{0}({1}) can not match {2} interlock condition，force to {3}。", rule.Key.Index,
                                                FindDO(rule.Key.Index).Item3, banned.Count, rule.Key.IsReversed ? "ON" : "OFF");
                            for (int k = 0; k < banned.Count; k++)
                            {
                                err += string.Format("{0}{1}. ", k == 0 ? "" : "\n", k + 1);
                                for (int m = 0; m < banned[k].Count; m++)
                                {
                                    var ioNode = banned[k][m];
                                    err += string.Format("{0}{1}-{2}({3})[{4}]", m == 0 ? "" : " & ",
                                          ioNode.IoTypeIsDI ? "DI" : "DO", ioNode.Index,
                                          ioNode.IoTypeIsDI ? FindDI(ioNode.Index).Item3 : FindDO(ioNode.Index).Item3,
                                          (ioNode.IoTypeIsDI ? IO.DI[FindDI(ioNode.Index).Item3].Value : IO.DO[FindDO(ioNode.Index).Item3].Value) ? "ON" : "OFF");
                                }
                            }

                            string reason;
                            // The reason returned by SetValue is not used here, and the event is
                            // posted whatever the outcome.
                            IO.DO[FindDO(rule.Key.Index).Item3].SetValue(rule.Key.IsReversed, out reason);
                            EV.PostMessage("IO", EventEnum.SwInterlock, "IO", err);
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    LOG.Write(ex);
                }
            }
        }

        /// <summary>
        /// Resolves the name to its definition Index by linear search. An unknown name throws
        /// ApplicationException instead of returning false.
        /// </summary>
        public bool CanSetDo(string doName, bool onOff,out string reason)
        {
            foreach (var d in _doMap)
            {
                if (d.Item3 == doName)
                    return CanSetDo(d.Item1, onOff,out reason);
            }
            throw new ApplicationException("Can not find DO：" + doName);
        }

        /// <summary>
        /// Returns false when any AND group of a rule targeting this DO is currently true. The
        /// reason holds numbered lines such as "1. DI-1(...)[ON]".
        /// </summary>
        public bool CanSetDo(int doIndex, bool onOff,out string reason)
        {
            reason = string.Empty;
            bool blocked = false;
            List<List<IntlkNode>> banned = new List<List<IntlkNode>>();

            foreach (var rule in _interlocks)
            {
                //the same io and different value
                if (rule.Key.Index != doIndex || rule.Key.IoTypeIsDI == true)
                    continue;

                // Switching to the rule's own safe value is always allowed. For "DO5: DI1", a
                // request for OFF skips the rule, and a request for ON is blocked while DI1 is on.
                if (onOff == rule.Key.IsReversed)
                {
                    continue;
                }

                foreach (var andio in rule.Value)
                {
                    var and = true;
                    //all is true
                    foreach (var ioname in andio)
                    {
                        if (ioname.IoTypeIsDI && ioname.IsReversed)
                        {
                            and &= !IO.DI[FindDI(ioname.Index).Item3].RawData;
                        }
                        else if (ioname.IoTypeIsDI && !ioname.IsReversed)
                        {
                            and &= IO.DI[FindDI(ioname.Index).Item3].RawData;
                        }
                        else if (ioname.IoTypeIsDI == false && ioname.IsReversed)
                        {
                            and &= !IO.DO[FindDO(ioname.Index).Item3].Value;
                        }
                        else
                        {
                            and &= IO.DO[FindDO(ioname.Index).Item3].Value;
                        }
                    }

                    if (and)
                    {
                        List<IntlkNode> lst = new List<IntlkNode>(andio);
                        banned.Add(lst);
                        blocked = true;
                    }
                }
            }

            if (blocked)
            {
                for (int k = 0; k < banned.Count; k++)
                {
                    reason += string.Format("{0}{1}. ", k == 0 ? "" : "\n", k + 1);
                    for (int m = 0; m < banned[k].Count; m++)
                    {
                        var ioNode = banned[k][m];
                        reason += string.Format("{0}{1}-{2}({3})[{4}]", m == 0 ? "" : " & ",
                              ioNode.IoTypeIsDI ? "DI" : "DO", ioNode.Index, ioNode.IoTypeIsDI ? FindDI(ioNode.Index).Item3 : FindDO(ioNode.Index).Item3,
                              (ioNode.IoTypeIsDI ? IO.DI[FindDI(ioNode.Index).Item3].Value : IO.DO[FindDO(ioNode.Index).Item3].Value) ? "ON" : "OFF");
                    }
                }
            }
            return !blocked;
        }

        /// <summary>
        /// Accepts an optional '!' followed by "DO" or "DI" and a number, for example "!DI3" gives
        /// reversed DI index 3. Any other prefix throws.
        /// </summary>
        private void ParseIO(string ioName, out IntlkNode interlockNode)
        {
            interlockNode = new IntlkNode();
            ioName = ioName.Trim();
            
            //point out the io is reversed or not
            //for example, !DI-2
            if (ioName[0] == '!')
            {
                ioName = ioName.Remove(0, 1);
                interlockNode.IsReversed = true;
            }
            else
            {
                interlockNode.IsReversed = false;
            }

            string ioNameType = ioName.Substring(0, 2);
            switch (ioNameType)
            {
                case "DO":
                    interlockNode.IoTypeIsDI = false;
                    break;
                case "DI":
                    interlockNode.IoTypeIsDI = true;
                    break;
                default:
                    throw new Exception("interlock file found error, the io name should be DO or DI leading" + ioName);
            }

            ioName = ioName.Remove(0, 2);
            // Convert.ToInt32 throws on a suffix that is not numeric, and Init turns that
            // exception into a false result.
            interlockNode.Index = Convert.ToInt32(ioName);

            if (interlockNode.Index < 0 || interlockNode.Index >= 1000)
            {
                throw new Exception(string.Format("{0} index out of range", ioName));
            }
        }
    }
}
