/*
 * Keeps a history of leak-check results in one XML file under the config directory, and holds the
 * whole document in memory in _dom. Initialize must run first: it creates the file from _template
 * or loads the existing one, and the other methods rely on that loaded root. AddLeakCheck and
 * Delete change the in-memory document and then rewrite the whole file. GetHistoryLeakCheck reads
 * only the in-memory copy, so changes made to the file after loading are not seen until Initialize
 * runs again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Core.RT.Log;
using Torrozo.Common.Util;

namespace Torrozo.Hestia.RT.Module
{
    class LeakCheckResultManager : Singleton<LeakCheckResultManager>
    {
        public void Initialize()
        {
            // Failures here are logged and rethrown, while the other methods log and carry on, so
            // the caller learns that the history could not be opened.
            try
            {
                if (!File.Exists(_fileName))
                {
                    // A missing file is created as an empty LeakCheckResult root, so later appends
                    // find a root.
                    _dom.LoadXml(_template);
                    _dom.Save(_fileName);
                }
                else
                {
                    _dom.Load(_fileName);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                throw;
            }
        }

        public bool AddLeakCheck(DateTime date, int leakCheckTime, int beginPressure, int endPressure, double leakRate, string status, string mode)
        {
            try
            {
                // Each result becomes one LeakCheck element that holds every value as attribute
                // text. The Id is a fresh GUID, and Delete matches on it.
                XmlElement node = _dom.CreateNode(XmlNodeType.Element, "LeakCheck", _dom.NamespaceURI) as XmlElement;
                node.SetAttribute("Id", Guid.NewGuid().ToString());
                node.SetAttribute("Date", date.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                node.SetAttribute("LeakCheckStatus", status);
                // Five decimals are kept, so a leak rate of 0.0123456 is stored as "0.01235".
                node.SetAttribute("LeakRate", leakRate.ToString("F5"));
                node.SetAttribute("StartPressure", beginPressure.ToString());
                node.SetAttribute("StopPressure", endPressure.ToString());
                node.SetAttribute("LeakCheckMode", mode);
                node.SetAttribute("LeakCheckTime", leakCheckTime.ToString());
                // If Initialize has not loaded a document, this lookup finds no root and the
                // append throws, which the catch turns into a false return.
                XmlElement root = _dom.SelectSingleNode("/LeakCheckResult") as XmlElement;
                root.AppendChild(node);
                // The full document is written on every add.
                _dom.Save(_fileName);
                return true;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }
        }

        public List<LeakCheckResultItem> GetHistoryLeakCheck()
        {
            List<LeakCheckResultItem> result = new List<LeakCheckResultItem>();
            try
            {
                // Entries come back in document order, which is the order they were appended.
                XmlNodeList nodes = _dom.SelectNodes("/LeakCheckResult/LeakCheck");
                if (nodes != null)
                {
                    foreach (XmlElement node in nodes)
                    {
                        try
                        {
                            result.Add(new LeakCheckResultItem()
                            {
                                Id = node.GetAttribute("Id"),
                                Date = Convert.ToDateTime(node.GetAttribute("Date")),
                                LeakCheckStatus = node.GetAttribute("LeakCheckStatus"),
                                LeakRate = Convert.ToDouble(node.GetAttribute("LeakRate")),
                                StartPressure = Convert.ToInt32(node.GetAttribute("StartPressure")),
                                StopPressure = Convert.ToInt32(node.GetAttribute("StopPressure")),
                                LeakCheckMode = node.GetAttribute("LeakCheckMode"),
                                LeakCheckTime = Convert.ToInt32(node.GetAttribute("LeakCheckTime")),
                            });
                        }
                        catch (Exception ex)
                        {
                            // an entry that does not parse is passed over, the others are listed
                            LOG.Write(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-entry loop still returns what was collected so far,
                // possibly an empty list.
                LOG.Write(ex);
            }
            return result;
        }

        public void Delete(string id)
        {
            try
            {
                XmlElement node = null;
                // The first LeakCheck whose Id equals the given id is chosen.
                foreach (XmlElement item in _dom.SelectNodes("/LeakCheckResult/LeakCheck"))
                {
                    if (item.GetAttribute("Id") == id)
                    {
                        node = item;
                        break;
                    }
                }
                node.ParentNode.RemoveChild(node);
                _dom.Save(_fileName);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }

        /// <summary>
        /// A new file starts as an XML declaration and an empty LeakCheckResult root that declares
        /// the xsi and xsd namespaces.
        /// </summary>
        string _template = "<?xml version=\"1.0\" encoding=\"utf-16\"?> " +
            "<LeakCheckResult xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
            "</LeakCheckResult>";

        XmlDocument _dom = new XmlDocument();
        string _fileName = PathManager.GetCfgDir() + @"\LeakCheckResult.xml";
    }
}
