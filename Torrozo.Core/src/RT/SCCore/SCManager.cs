/*
 * Keeps the program's configuration parameters in memory and on disk as XML. Initialize first
 * repairs PmConfig.xml from the backup, temp or default file. It then merges that file against
 * SCDefaultConfig.xml, so the file takes the default's layout but keeps its own values. Next it
 * deserializes the file into _scData and indexes each SCItem field under a Section_Field key in
 * _items. Callers read and write parameters through that index or through SaveConfig, which walks
 * _scData by reflection, while a background thread repeatedly writes _scData to the .bak file,
 * copies it to the current and temp files, and once a day to a timestamped copy under Bak.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Xml;
using System.IO;
using System.Threading;
using System.Text;

using Torrozo.Core.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Properties;

namespace Torrozo.Core.RT.SCCore
{
    /// <summary>
    /// Shared state is _scData, the _items index built from it, and the file names set in
    /// Initialize; the lookups in GetItem and GetStringItem are the only places that take
    /// _itemLocker.
    /// </summary>
    public class SCManager : ISCManager
    {
        /// <summary>
        /// 存放所有SC参数的顶层数据结构
        /// </summary>
        private SCData _scData;
        /// <summary>
        /// 参数保存线程
        /// </summary>
        private Thread _cfgThread;
        /// <summary>
        /// 当前配置文件名
        /// </summary>
        private string _currentConfigFileName;
        /// <summary>
        /// 备份配置文件名
        /// </summary>
        private string _backupConfigFileName;

        /// <summary>
        /// Third recovery source after the backup; TaskRun refreshes it by copying the .bak file on
        /// the passes that do not serialize.
        /// </summary>
        private string _tempConfigFileName;
        /// <summary>
        /// 缺省配置文件名称
        /// </summary>
        private string _defaultConfigFileName;

        /// <summary>
        /// 配置参数文件目录
        /// </summary>
        public string ConfigFileDirectoryPath { get; set; }

        /// <summary>
        /// 参数对象同步锁
        /// </summary>
        private object _itemLocker = new object();
        /// <summary>
        /// 配置参数查询字段
        /// </summary>
        private Dictionary<string, object> _items = new Dictionary<string, object>();

        /// <summary>
        /// Driven once per TaskRun pass: CLK is set from whether today differs from the last
        /// snapshot date, Q decides whether the daily copy under Bak is made, and RST is set after
        /// any error in the pass.
        /// </summary>
        private R_TRIG _autoSaveCfg = new R_TRIG();
        /// <summary>
        /// 上次保存参数文件的时间
        /// </summary>
        private DateTime _lastSaveCfgDt = DateTime.MinValue;
        /// <summary>
        /// True means the next pass serializes _scData into the .bak file; false means the next
        /// pass copies that .bak into the .tmp file, so the two kinds of pass alternate every five
        /// seconds.
        /// </summary>
        private bool _saveBackupFile = true;//strict the order
        /// <summary>
        /// SC manager 线程执行标志
        /// </summary>
        private bool _bAlive = true;
        /// <summary>
        /// Template for one Entry element in GetXmlConfig output: placeholders 0 to 7 are name,
        /// description, type name, unit, value, default, low limit and high limit; the leading
        /// space indents it under its Section.
        /// </summary>
        string entryString = " <Entry Name=\"{0}\" Description=\"{1}\" Type=\"{2}\" Unit=\"{3}\" Value=\"{4}\" Default=\"{5}\" RangeLowLimit=\"{6}\" RangeUpLimit=\"{7}\" />";

        /// <summary>
        /// Only publishes this instance through SC.Manager; no file is read until Initialize is
        /// called.
        /// </summary>
        public SCManager()
        {
            SC.Manager = this;
        }

        public void Initialize()
        {
            // All paths below are built by plain concatenation, so the directory value is expected
            // to end with a path separator, as the Bak\\ folder built in TaskRun also assumes.
            ConfigFileDirectoryPath = PathManager.GetCfgDir();
            _defaultConfigFileName = ConfigFileDirectoryPath + "SCDefaultConfig.xml";
            _tempConfigFileName = ConfigFileDirectoryPath + "PmConfig.xml.tmp";
            _backupConfigFileName = ConfigFileDirectoryPath + "PmConfig.xml.bak";
            _currentConfigFileName = ConfigFileDirectoryPath + "PmConfig.xml";

            // Recovery runs before loading so that LoadMergedConfigData finds a well-formed
            // current file, or startup stops here with an ApplicationException.
            CheckAndRecoverConfigFile();

            LoadMergedConfigData();

            // The saving thread starts only after _scData is loaded, because its first pass
            // serializes _scData straight into the .bak file.
            _cfgThread = new Thread(new ThreadStart(Pm_Config_Thread));
            // A background thread does not keep the process alive once the foreground threads end.
            _cfgThread.IsBackground = true;
            _cfgThread.Priority = ThreadPriority.BelowNormal;
            _cfgThread.Name = "SystemConfigSaveThread";
            _cfgThread.Start();

            // Passes ConfigCenter one lambda per indexed key; the lambda calls GetItemValue each
            // time it runs, so it yields the value at call time rather than at startup.
            foreach (var item in _items)
            {
                string key = item.Key;
                ConfigCenter.CONFIG.Subscribe("", key, () => GetItemValue(key));
            }
        }

        /// <summary>
        /// Only clears the loop flag; the thread finishes its current pass and five-second sleep
        /// before it sees the flag, and nothing waits for it to exit.
        /// </summary>
        public void Terminate()
        {
            _bAlive = false;
        }

        #region "first init step: check AND recover damaged config file..."

        /// <summary>
        /// Everything runs inside one try, so the ApplicationException thrown when no source loads
        /// is itself caught by the general handler and rethrown wrapped, with its message appended
        /// to the read-error text.
        /// </summary>
        void CheckAndRecoverConfigFile()
        {
            try
            {
                // prog first run, copy default config
                if (!File.Exists(_currentConfigFileName) && !File.Exists(_backupConfigFileName))
                {
                    // The current file is known to be absent here, so copying without overwrite
                    // cannot clash; on a first run this gives the shipped defaults.
                    File.Copy(_defaultConfigFileName, _currentConfigFileName);
                }

                // if current config file is damaged(to be not loaded), then copy backup file to current file
                if (!IsXmlFileLoadable(_currentConfigFileName))
                {
                    // Sources are tried in the order the saving thread writes them: .bak, then
                    // .tmp, then the default. Example: with only PmConfig.xml.bak present, the
                    // missing current file fails the load test and the backup is copied in.
                    if (File.Exists(_backupConfigFileName) && IsXmlFileLoadable(_backupConfigFileName))
                    {
                        File.Copy(_backupConfigFileName, _currentConfigFileName, true);
                    }
                    else if (File.Exists(_tempConfigFileName) && IsXmlFileLoadable(_tempConfigFileName))
                    {
                        File.Copy(_tempConfigFileName, _currentConfigFileName, true);
                    }
                    else if (File.Exists(_defaultConfigFileName) && IsXmlFileLoadable(_defaultConfigFileName))
                    {
                        File.Copy(_defaultConfigFileName, _currentConfigFileName, true);
                    }
                    else
                    {
                        throw new ApplicationException("文件损坏，无法从错误中自动恢复，需联系管理员手动恢复或者重新安装软件程序");
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LOG.Write(ex);
                throw new ApplicationException("需要管理员权限运行程序");
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                throw new ApplicationException("读取系统配置文件发生错误," + ex.Message);
            }
        }

        /// <summary>
        /// Tests only that the file parses as XML, not that it matches SCData; a missing file also
        /// makes Load throw, so it counts as not loadable and is logged.
        /// </summary>
        private bool IsXmlFileLoadable(string file)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, an external DTD or entity referenced by the file is not
                // fetched during the check.
                doc.XmlResolver = null;
                doc.Load(file);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Merge and deserialize use the same file: the current file first and, only if its merge
        /// fails, the backup. Each merge rewrites that file before it is read, so the file read has
        /// the default file's layout.
        /// </summary>
        private void LoadMergedConfigData()
        {
            if (DoPmConfigFileMerge(_currentConfigFileName))
            {
                // If reading PmConfig.xml throws, DeserialFromXml falls back to the path plus
                // .bak, which here is the backup file, not merged in this branch.
                _scData = DeserialFromXml<SCData>(_currentConfigFileName);
            }
            else if (DoPmConfigFileMerge(_backupConfigFileName))
            {
                _scData = DeserialFromXml<SCData>(_backupConfigFileName);
            }
            else
            {
                throw new ApplicationException("合并参数配置文件发生异常");
            }

            if (_scData == null)
            {
                throw new ApplicationException("反序列化配置文件发生异常");
            }

            _items = GetItems();
        }

        /// <summary>
        /// 通过对象名字查找配置参数
        /// </summary>
        public T GetItem<T>(string name) where T : class
        {
            T item = null;
            lock (_itemLocker)
            {
                if (_items.ContainsKey(name))
                {
                    // A key that exists but holds an object not of type T yields null just like a
                    // missing key, and both cases log the same warning.
                    item = _items[name] as T;
                }
            }

            if (item == null)
            {
                LOG.Warning(String.Format(@"SC find item is null, name is {0}""", name));
            }

            return item;
        }

        /// <summary>
        /// Same lookup as GetItem with the type fixed to SCString; an entry of another item type
        /// gives null and a warning.
        /// </summary>
        public SCString GetStringItem(string name)
        {
            SCString item = null;
            lock (_itemLocker)
            {
                if (_items.ContainsKey(name))
                {
                    item = _items[name] as SCString;
                }
            }

            if (item == null)
            {
                LOG.Warning(String.Format(@"SC find item is null, name is {0}""", name));
            }

            return item;
        }

        /// <summary>
        /// 通过对象名字查找配置参数
        /// </summary>
        public object GetItemValue(string name)
        {
            SCItem item = GetItem<SCItem>(name);
            // Unknown names fall through every type test and return null, as does an indexed item
            // of any type other than the four checked; found values are returned boxed.
            if (item as SCItem<double> != null)
                return ((SCItem<double>)item).Value;
            else if (item as SCItem<bool> != null)
                return ((SCItem<bool>)item).Value;
            else if (item as SCItem<int> != null)
                return ((SCItem<int>)item).Value;
            else if (item as SCString != null)
                return ((SCString)item).Value;

            return null;
        }

        /// <summary>
        /// 根据对象名设置参数的值
        /// </summary>
        public void SetItemValue(string name, object value)
        {
            // A name that is not found leaves item null, so no branch runs and the call does
            // nothing beyond GetItem's warning.
            SCItem item = GetItem<SCItem>(name);
            if (item as SCItem<double> != null)
            {
                // Values are parsed from their string form, so any object whose ToString text
                // parses as a number is accepted.
                double itemValue = Convert.ToDouble(value.ToString());
                double min = ((SCItem<double>)item).RangeLowLimit;
                double max = ((SCItem<double>)item).RangeUpLimit;
                // Out-of-range doubles are rejected, not clamped: with limits 0 and 100, a value
                // of 150 posts a warning message and leaves the stored value as it was.
                if (itemValue < min || itemValue > max)
                {
                    EV.PostMessage("System", EventEnum.DefaultWarning, string.Format(Resources.SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid, item.Description, min, max, itemValue));
                    return;
                }

                itemValue = Math.Min(itemValue, ((SCItem<double>)item).RangeUpLimit);
                itemValue = Math.Max(itemValue, ((SCItem<double>)item).RangeLowLimit);
                ((SCItem<double>)item).Value = itemValue;
            }
            else if (item as SCItem<bool> != null)
            {
                ((SCItem<bool>)item).Value = Convert.ToBoolean(value.ToString());
            }
            else if (item as SCItem<int> != null)
            {
                // Integers are clamped instead of rejected: with limits 0 and 10, a value of 15 is
                // stored as 10 and -3 as 0.
                int itemValue = Convert.ToInt32(value.ToString());
                itemValue = Math.Min(itemValue, ((SCItem<int>)item).RangeUpLimit);
                itemValue = Math.Max(itemValue, ((SCItem<int>)item).RangeLowLimit);
                ((SCItem<int>)item).Value = itemValue;
            }
            else if (item as SCString != null)
            {
                ((SCString)item).Value = (string)value;
            }
        }

        /// <summary>
        /// SC manager线程，负责备份和保存SC文件
        /// </summary>
        private void Pm_Config_Thread()
        {
            // Each pass runs TaskRun and then sleeps five seconds; TaskRun catches its own
            // exceptions, so an error in one pass does not end the loop.
            while (_bAlive)
            {
                TaskRun();
                Thread.Sleep(5000);
            }
        }

        private void TaskRun()
        {
            try
            {
                // The .bak file is written first and copied over the current file only when
                // serialization reports success, so a failed write leaves PmConfig.xml untouched
                // and the flag unchanged, and the next pass serializes again.
                if (_saveBackupFile)
                {
                    bool result = ObjectSerializer.SerializeObjectToXmlFile(_backupConfigFileName, _scData);
                    if (result)
                    {
                        _saveBackupFile = false;
                        File.Copy(_backupConfigFileName, _currentConfigFileName, true);
                    }
                }
                else
                {
                    // The alternate pass copies the last written .bak into .tmp, giving the third
                    // copy that CheckAndRecoverConfigFile can fall back on.
                    File.Copy(_backupConfigFileName, _tempConfigFileName, true);
                    _saveBackupFile = true;
                }

                // _lastSaveCfgDt starts at DateTime.MinValue, so the first pass after startup sees
                // a new day; after a snapshot it holds today's date until the date changes.
                _autoSaveCfg.CLK = DateTime.Today != _lastSaveCfgDt;
                if (_autoSaveCfg.Q)
                {
                    // Snapshots go to a Bak subfolder, named from the yyyyMMdd_HHmmss time
                    // followed by .PmConfig.xml, so each snapshot gets its own file.
                    string folderName = ConfigFileDirectoryPath + "Bak\\";
                    DirectoryInfo folderInfo = new DirectoryInfo(folderName);
                    if (!folderInfo.Exists)
                    {
                        folderInfo.Create();
                        folderInfo.Refresh(); // Mono keeps the state read before Create, so setting the attributes would throw
                    }
                    // Assigning the attributes replaces whatever the folder had with Hidden alone.
                    folderInfo.Attributes = FileAttributes.Hidden;
                    File.Copy(_backupConfigFileName, string.Format(@"{0}{1}.{2}", folderName, DateTime.Now.ToString("yyyyMMdd_HHmmss"), "PmConfig.xml"), true);
                    // Set only after the copy succeeds; an exception before it leaves the date
                    // unchanged and sets RST on the trigger in the catch below.
                    _lastSaveCfgDt = DateTime.Today;
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex, "保存参数文件出错");
                _autoSaveCfg.RST = true;
            }
        }

        /// <summary>
        /// Builds an XML description of every section from _scData by reflection: each SCData field
        /// becomes a Section element, its string field supplies the section Description, and every
        /// other field is rendered by getXMLString. On any exception the error is logged and an
        /// empty string is returned.
        /// </summary>
        public string GetXmlConfig(string path)
        {
            try
            {
                FieldInfo[] datas = typeof(SCData).GetFields();
                StringBuilder sb = new StringBuilder();
                sb.Append(@"<?xml version=""1.0""?><SCData xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">");
                string tempSection = "";
                StringBuilder tmp = new StringBuilder();
                foreach (var data in datas)
                {
                    FieldInfo[] items = data.FieldType.GetFields();
                    object tmpobj = data.GetValue(_scData);

                    // tmp is reused for every section and cleared here so that entries of one
                    // section do not carry into the next.
                    tmp.Clear();
                    foreach (var item in items)
                    {
                        // Fields are matched on their type name, so any string field, whatever it
                        // is called, sets the section description; if a section has several, the
                        // last one wins.
                        if (item.FieldType.Name == "String")
                            tempSection = string.Format("  <Section Name=\"{0}\" Description=\"{1}\">", data.Name, SecurityElement.Escape((string)item.GetValue(tmpobj)));
                        else
                            tmp.Append(getXMLString(item.GetValue(tmpobj), item.Name));
                    }

                    sb.Append(tempSection);
                    sb.Append(tmp.ToString());
                    sb.Append("  </Section>");
                }
                sb.Append("</SCData>");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }

            return "";
        }

        /// <summary>
        /// Formats one field as Entry XML by reading each member through reflection. Booleans are
        /// written as Int32 with value 1 or 0 and limits 0 and 1, and strings get empty limits. A
        /// double array becomes one entry per element numbered from 1, so an array field Gain with
        /// three items yields Gain1, Gain2 and Gain3. Any other type returns an empty string.
        /// </summary>
        private string getXMLString<T>(T data, string fieldName)
        {
            if (data as SCItem<double> != null) //SCItem<double>
            {
                // Text members go through SecurityElement.Escape because they are placed inside
                // double-quoted attributes; numeric members are inserted in their default string
                // form.
                return string.Format(entryString, fieldName, SecurityElement.Escape((string)typeof(SCItem<double>).GetField("Description").GetValue(data)), "Double",
                                    SecurityElement.Escape((string)typeof(SCItem<double>).GetField("Unit").GetValue(data)), typeof(SCItem<double>).GetField("Value").GetValue(data),
                                    typeof(SCItem<double>).GetField("Default").GetValue(data), typeof(SCItem<double>).GetField("RangeLowLimit").GetValue(data),
                                    typeof(SCItem<double>).GetField("RangeUpLimit").GetValue(data));
            }
            else if (data as SCItem<bool> != null) //SCItem<bool>
            {
                return string.Format(entryString, fieldName, SecurityElement.Escape((string)typeof(SCItem<bool>).GetField("Description").GetValue(data)), "Int32", "",
                                    (bool)typeof(SCItem<bool>).GetField("Value").GetValue(data) ? 1 : 0,
                                    (bool)typeof(SCItem<bool>).GetField("Default").GetValue(data) ? 1 : 0, 0, 1);
            }
            else if (data as SCItem<int> != null) //SCItem<int>
            {
                return string.Format(entryString, fieldName, SecurityElement.Escape((string)typeof(SCItem<int>).GetField("Description").GetValue(data)), "Int32",
                                    SecurityElement.Escape((string)typeof(SCItem<int>).GetField("Unit").GetValue(data)), typeof(SCItem<int>).GetField("Value").GetValue(data),
                                    typeof(SCItem<int>).GetField("Default").GetValue(data), typeof(SCItem<int>).GetField("RangeLowLimit").GetValue(data),
                                    typeof(SCItem<int>).GetField("RangeUpLimit").GetValue(data));
            }
            else if (data as SCString != null)
            {
                return string.Format(entryString, fieldName, SecurityElement.Escape((string)typeof(SCString).GetField("Description").GetValue(data)), "String",
                                    SecurityElement.Escape((string)typeof(SCString).GetField("Unit").GetValue(data)), SecurityElement.Escape((string)typeof(SCString).GetField("Value").GetValue(data)),
                                    SecurityElement.Escape((string)typeof(SCString).GetField("Default").GetValue(data)), "", "");
            }
            else if (data as SCItem<double>[] != null) //SCItem<double>[]
            {
                if (data as SCItem<double>[] is SCItem<double>[] items)
                {
                    StringBuilder sb = new StringBuilder();
                    int pid = 1;
                    foreach (var item in items)
                    {
                        sb.Append(string.Format(entryString, fieldName + (pid++).ToString(),
                                            SecurityElement.Escape((string)typeof(SCItem<double>).GetField("Description").GetValue(item)),
                                            "Double",
                                            SecurityElement.Escape((string)typeof(SCItem<double>).GetField("Unit").GetValue(item)),
                                            typeof(SCItem<double>).GetField("Value").GetValue(item),
                                            typeof(SCItem<double>).GetField("Default").GetValue(item),
                                            typeof(SCItem<double>).GetField("RangeLowLimit").GetValue(item),
                                            typeof(SCItem<double>).GetField("RangeUpLimit").GetValue(item)));
                    }

                    return sb.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Applies every entry even after one fails, logging each failure; the result is false if
        /// any entry failed or an exception escaped, true otherwise.
        /// </summary>
        public bool UpdateConfiguration(string groupName, List<ConfigCenter.ConfigEntry> lstEntry)
        {
            bool result = true;
            try
            {
                foreach (var entry in lstEntry)
                {
                    string failReason;
                    if (!SaveConfig(groupName, entry.EntryName, entry.Value, out failReason))
                    {
                        LOG.Error(String.Format(@"保存SC失败{0}.{1}, {2}", groupName, entry.EntryName, failReason));
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }

            return result;
        }


        /// <summary>
        /// 保存某个参数的值
        /// </summary>
        public bool SaveConfig(string groupName, string elementName, string cfgValue, out string failReason)
        {
            // Walks SCData by reflection: the field named groupName, then within it the field
            // named elementName, then that item's Value field, which is converted and set in
            // memory only, since no file is written here. found becomes true once the element name
            // matches, even if the item has no Value field.
            try
            {
                XmlDocument doc = new XmlDocument();
                bool found = false;

                //find out the field
                FieldInfo[] datas = typeof(SCData).GetFields();
                foreach (var data in datas)
                {
                    if (data.Name == groupName)
                    {
                        object tmpobj = data.GetValue(_scData);
                        FieldInfo[] items = tmpobj.GetType().GetFields();
                        foreach (var item in items)
                        {
                            if (item.Name == elementName)
                            {
                                found = true;
                                object tmpItem = item.GetValue(tmpobj);
                                FieldInfo[] values = tmpItem.GetType().GetFields();
                                foreach (var value in values)
                                {
                                    if (value.Name == "Value")
                                    {
                                        Type targetType = value.FieldType;
                                        // Boolean entries arrive as 0 or 1: 0 becomes false and
                                        // any other text becomes true before conversion.
                                        if (targetType.Name.ToLower() == "boolean")
                                            cfgValue = cfgValue == "0" ? "false" : "true";    //firsd: xml -> boolean,
                                        object converted = Convert.ChangeType(cfgValue, targetType);   //second: string -> target type, last check same as old value ?
                                        object low = tmpItem.GetType().GetField("RangeLowLimit")?.GetValue(tmpItem);
                                        object up = tmpItem.GetType().GetField("RangeUpLimit")?.GetValue(tmpItem);
                                        // Only double and int values are range checked; with
                                        // limits 0 and 100, a value of 120 returns false with the
                                        // formatted message as failReason and leaves the item
                                        // unchanged.
                                        if ((converted is double || converted is int) && (((IComparable)converted).CompareTo(low) < 0 || ((IComparable)converted).CompareTo(up) > 0))
                                        {
                                            failReason = string.Format(Resources.SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid, ((SCItem)tmpItem).Description, low, up, converted);
                                            return false;
                                        }
                                        string oldValue = value.GetValue(tmpItem) == null ? "" : value.GetValue(tmpItem).ToString();
                                        string newValue = converted == null ? "" : converted.ToString();

                                        // Old and new values are compared by their string form, so
                                        // the field is assigned only when that text differs.
                                        if (oldValue != newValue)
                                            value.SetValue(tmpItem, converted);
                                        break;
                                    }
                                }

                                break;
                            }
                        }

                        break;
                    }
                }

                // An unknown group or element gives false with a not-found reason; on success
                // failReason is empty.
                failReason = found ? "" : string.Format("{0}.{1} not found", groupName, elementName);
                return found;
            }
            catch (Exception ex)
            {
                // Conversion failures, such as non-numeric text for a numeric item, end here with
                // the exception message as the reason.
                failReason = String.Format(@"保存失败:{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 通过反射查找配置文件中所有的SCItem对象,对象名字由类名与类成员名拼接构成
        /// </summary>
        private Dictionary<string, object> GetItems()
        {
            try
            {
                Dictionary<string, object> lst = new Dictionary<string, object>();
                FieldInfo[] datas = typeof(SCData).GetFields();
                foreach(var data in datas)
                {
                    object tmpobj = data.GetValue(_scData);
                    foreach (var item in tmpobj.GetType().GetFields())
                    {
                        object r_item = item.GetValue(tmpobj);
                        // Only fields whose value is an SCItem are indexed; array fields such as
                        // SCItem<double>[] are not SCItem objects and cannot be reached by name.
                        if (r_item is SCItem)
                        {
                            // The key joins section and field with an underscore: a field Speed in
                            // section Motion gives Motion_Speed.
                            string entryName = string.Format("{0}_{1}", data.Name, item.Name);
                            // A repeated key keeps the first item and logs a warning.
                            if (lst.ContainsKey(entryName))
                                LOG.Warning(@"Find Confilct SC name {0}", entryName);
                            else
                                lst.Add(entryName, r_item);
                        }
                    }
                }

                return lst;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                // Errors are logged and rethrown, so a failure here aborts LoadMergedConfigData
                // and with it Initialize.
                throw ex;
            }
        }

        /// <summary>
        /// 合并两个XML文件
        /// </summary>
        private bool DoPmConfigFileMerge(string configFile)
        {
            // The default file is the template: for each entry under each of its sections, the
            // Value text found at the same path in configFile replaces the default value, and the
            // template is then saved over configFile.
            try
            {
                XmlDocument docSrc = new XmlDocument();
                XmlDocument docRef = new XmlDocument();
                docSrc.XmlResolver = null;
                docRef.XmlResolver = null;
                docSrc.Load(configFile);
                docRef.Load(_defaultConfigFileName);

                //opt src
                foreach (XmlElement tmpelement in docRef.DocumentElement.ChildNodes)  //SCData
                {
                    string gName = tmpelement.Name;
                    foreach (XmlNode tmpnode in tmpelement.ChildNodes)
                    {
                        if (tmpnode.NodeType != XmlNodeType.Element)   //comments
                            continue;

                        string sName = tmpnode.Name;
                        string xpathStr = string.Format(@"/SCData/{0}/{1}/Value", gName, sName);
                        XmlElement srcValue = docSrc.SelectSingleNode(xpathStr) as XmlElement;
                        // A missing or empty value in configFile keeps the default value.
                        if (srcValue == null || string.IsNullOrEmpty(srcValue.InnerText))
                        {
                            continue;
                        }
                        // Example: the default holds A/X and A/Y, and the file holds A/X with
                        // value 5 and A/Z; the result has X at 5, Y at its default, and no Z.
                        tmpnode.SelectSingleNode("Value").InnerText = srcValue.InnerText;
                    }
                }

                // A failure at any step returns false, letting LoadMergedConfigData move on to the
                // backup file.
                docRef.Save(configFile);
            }
            catch (Exception ex)
            {
                LOG.Write(ex, string.Format("合并XML配置文件{0}发生错误", configFile));
                return false;
            }

            return true;
        }



        /// <summary>
        /// Reads filePath and, if that throws, filePath plus .bak; default(T) is returned when
        /// neither exists or both reads fail, which LoadMergedConfigData turns into an exception.
        /// </summary>
        public T DeserialFromXml<T>(string filePath)
        {
            FileInfo sourceFileInfo = new FileInfo(filePath);
            FileInfo destFileInfo = new FileInfo(filePath + ".bak");
            T resultData = default(T);

            // Either file existing is enough to proceed; a missing main file then makes the first
            // read throw, which leads to the .bak fallback.
            if (!sourceFileInfo.Exists
                && !destFileInfo.Exists)
            {
                return default(T);
            }
            else
            {
                try
                {
                    resultData = ObjectSerializer.DeserializeObjectFromXmlFile<T>(filePath);
                }
                catch (Exception ex)
                {
                    LOG.Write(ex, string.Format("反序列化{0}出错", filePath));
                    try
                    {
                        resultData = ObjectSerializer.DeserializeObjectFromXmlFile<T>(filePath + ".bak");
                    }
                    catch (Exception ex1)
                    {
                        LOG.Write(ex1, string.Format(@"反序列化{0}出错", filePath + @".bak"));
                        return default(T);
                    }
                }

                return resultData;
            }
        }

        /// <summary>
        /// Writes C# source declaring class SCName with one string constant per _items key, whose
        /// name and value are both the key, such as Motion_Speed. _SCName.cs in the config
        /// directory is overwritten on each call, and because it reads _items it is only meaningful
        /// after Initialize.
        /// </summary>
        public void GenerateEnumName()
        {
            string fileName = ConfigFileDirectoryPath + "_SCName.cs";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("//文件根据{0}生成", "SCData.cs"));
            sb.AppendLine(string.Format("//生成时间：{0}", DateTime.Now));
            sb.AppendLine();
            sb.AppendLine("\r\nnamespace Torrozo.Common.Core\r\n{\r\n      public  class SCName\r\n      {");
            foreach (var item in _items.Keys)
            {
                sb.AppendLine(string.Format("\t\t\t public const string {0} = \"{0}\";", item.Replace('.', '_'), item));
                sb.AppendLine();
            }
            sb.AppendLine("\r\n      }\r\n}");

            using (StreamWriter sw = new StreamWriter(fileName, false))
            {
                sw.Write(sb.ToString());
                sw.Close();
            }
        }
        
    }
}
