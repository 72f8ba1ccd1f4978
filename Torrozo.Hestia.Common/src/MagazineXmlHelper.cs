/*
 * Keeps one in-memory XML document of magazine recipes, rooted at MagazineList, with one Magazine
 * element per recipe keyed by its id attribute and an optional Position child that stores motor
 * positions as attributes. Callers load the document first through InitFile or Init, then query or
 * edit it; edits change only memory until SaveFile writes a file or GetContent returns the text.
 * Most methods catch exceptions, log them and report failure by returning false with a
 * resource-formatted reason, or by returning 0, an empty dictionary, an empty string or null, so
 * callers must check results. Numbers live as attribute strings, and an empty or absent attribute
 * reads back as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Equipment.MagazineDefine;
using Torrozo.Hestia.Common.Properties;

namespace Torrozo.Hestia.Common
{
    /// <summary>
    /// Every member works on the single _dom instance, so one helper holds exactly one magazine
    /// list at a time, and concurrent callers share and mutate the same tree.
    /// </summary>
    public class MagazineXmlHelper
    {
        public string RailMagazineTypeId = "11111111-1111-1111-1111-111111111111";
        /// <summary>
        /// Shared state for the whole class; InitFile and Init replace its contents, and every
        /// query and edit reads or changes this tree.
        /// </summary>
        private XmlDocument _dom = new XmlDocument();

        public MagazineXmlHelper()
        {
        }

        /// <summary>
        /// Loads the XML file into _dom, replacing whatever was held before; returns false after
        /// logging when the file cannot be read or parsed.
        /// </summary>
        public bool InitFile(string fileName)
        {
            try
            {
                _dom.Load(fileName);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the current in-memory tree, with all edits made since loading, to the given path;
        /// returns false after logging on any I/O or serialization error.
        /// </summary>
        public bool SaveFile(string fileName)
        {
            try
            {
                _dom.Save(fileName);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as InitFile but parses XML text already in memory, such as a string earlier
        /// produced by GetContent.
        /// </summary>
        public bool Init(string content)
        {
            try
            {
                _dom.LoadXml(content);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the serialized current tree, unsaved edits included; before any successful load
        /// the document is empty and this returns an empty string.
        /// </summary>
        public string GetContent()
        {
            return _dom.OuterXml;
        }

        /// <summary>
        /// Returns one (name, description, slot) triple per Magazine, in document order, including
        /// elements without an id; absent name or description come back as empty strings.
        /// </summary>
        public List<Tuple<string, string, int> > GetList()
        {
            List<Tuple<string, string, int>> magazineNames = new List<Tuple<string, string, int>>();
            // The absolute path matches only Magazine elements that are direct children of the
            // root MagazineList.
            XmlNodeList list = _dom.SelectNodes("/MagazineList/Magazine");
            if (list != null)
            {
                foreach (XmlElement element in list)
                {
                    // The slot here is the plain slot attribute written by Add and the full
                    // Update; an absent or non-integer slot makes Convert.ToInt32 throw, and since
                    // this method has no catch the exception reaches the caller.
                    magazineNames.Add(Tuple.Create(element.GetAttribute("name"), element.GetAttribute("description"), Convert.ToInt32(element.GetAttribute("slot"))));
                }
            }
            return magazineNames;
        }


        /// <summary>
        /// Builds a MagazineType for each Magazine that has an id, reading product sizes from the
        /// element's own attributes and the slot count from its Position child. There is no catch,
        /// so a malformed size value throws out of this method.
        /// </summary>
        public List<MagazineType> GetAllMagazineType()
        {
            List<MagazineType> magazineTypes = new List<MagazineType>();
            XmlNodeList list = _dom.SelectNodes("/MagazineList/Magazine");
            if (list != null)
            {
                foreach (XmlElement element in list)
                {
                    // Elements with an absent or empty id are left out of the result entirely,
                    // unlike GetList which includes them.
                    if (string.IsNullOrEmpty(element.GetAttribute("id")))
                    {
                        continue;
                    }

                    // length, margin and width are parsed with double.Parse in the current
                    // culture; an empty or absent attribute becomes 0. Slot comes from Position's
                    // LoadStationInTotalLayer through the element overload, not from the slot
                    // attribute.
                    magazineTypes.Add(new MagazineType() { Id = element.GetAttribute("id"), Name = element.GetAttribute("name"), Description = element.GetAttribute("description"),
                    #region Product size info
                        ProductLength = string.IsNullOrEmpty(element.GetAttribute("length"))? 0:double.Parse(element.GetAttribute("length")),
                        ProductMargin = string.IsNullOrEmpty(element.GetAttribute("margin")) ? 0 : double.Parse(element.GetAttribute("margin")),
                        ProductWidth = string.IsNullOrEmpty(element.GetAttribute("width")) ? 0 : double.Parse(element.GetAttribute("width")),
                        Slot = GetLoadStationInSlot(element)
                        #endregion
                    });
                }
            }
            return magazineTypes;
        }

        public bool Add(string id, string name, string description, int slot, out string reason)
        {
            try
            {
                XmlElement ele = _dom.CreateNode(XmlNodeType.Element, "Magazine", _dom.NamespaceURI) as XmlElement;
                ele.SetAttribute("id", id);
                ele.SetAttribute("name", name.Trim());//防止用户在前面或后面输入空格，有机会导致无法修改和删除
                ele.SetAttribute("description", description.Trim());
                ele.SetAttribute("slot", slot.ToString());

                // If the root is absent, magazineList is null and AppendChild throws, which the
                // catch turns into a false result; a null name or description fails the same way
                // at Trim.
                XmlElement magazineList = _dom.SelectSingleNode("/MagazineList") as XmlElement;
                magazineList.AppendChild(ele);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Add_Magazine0AddFailed1, name, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Add_Magazine0Added, name);
            return true;
        }

        /// <summary>
        /// Deep-clones the source Magazine, including its Position child and any product
        /// attributes, gives the clone idTo and a name prefixed with "Copied " (for example "Tray"
        /// becomes "Copied Tray"), and appends it at the end of the list.
        /// </summary>
        public bool Copy(string idFrom, string idTo, out string reason)
        {
            try
            {
                // When idFrom matches nothing, sourceNode is null and CloneNode throws; the catch
                // logs it and returns false with the exception message in reason.
                XmlElement sourceNode = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", idFrom)) as XmlElement;
                XmlElement ele = sourceNode.CloneNode(true) as XmlElement;
                // The source name is read from sourceNode, not from the clone, and the clone's
                // name is set before its id; neither step checks that idTo is unused.
                ele.SetAttribute("name", "Copied " + sourceNode.GetAttribute("name"));
                ele.SetAttribute("id", idTo);

                XmlElement magazineList = _dom.SelectSingleNode("/MagazineList") as XmlElement;
                magazineList.AppendChild(ele);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Copy_MagazineCopyFailed0, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Copy_MagazineCopied, idFrom);
            return true;
        }

        /// <summary>
        /// Renames one magazine, leaving its description, slot and positions untouched. A missing
        /// id returns false with a not-found reason and, unlike exceptions, is not logged.
        /// </summary>
        public bool Update(string id, string name, out string reason)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    reason = string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id);
                    return false;
                }
                // Trimmed like in Add, so names stay comparable with the exact-match lookup in
                // GetRecipeByName.
                ele.SetAttribute("name", name.Trim());
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0UpdateFailed1, id, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0Updated, id);
            return true;
        }

        /// <summary>
        /// Replaces name, description and slot of an existing magazine in one call; it never
        /// creates a magazine, so an unknown id returns false with the not-found reason.
        /// </summary>
        public bool Update(string id, string name, string description, int slot, out string reason)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    reason = string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id);
                    return false;
                }
                ele.SetAttribute("name", name.Trim());
                ele.SetAttribute("description", description.Trim());
                ele.SetAttribute("slot", slot.ToString());
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0UpdateFailed1, id, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0Updated, id);
            return true;
        }

        /// <summary>
        /// Sets one named position attribute on the magazine's Position child, creating the child
        /// when absent; other attributes on Position are kept. The value is written with the
        /// current culture's number format, which the readers in this class parse with the same
        /// culture.
        /// </summary>
        public bool Update(string id, string posName, double posValue, out string reason)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    reason = string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id);
                    return false;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    // The new node belongs to _dom but is not yet in the tree; the AppendChild
                    // below attaches it.
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                nodePosition.SetAttribute(posName, posValue.ToString());
                // AppendChild attaches a freshly created Position, and for an existing one it
                // first removes it and re-adds it, which moves Position to be the last child of
                // its Magazine without duplicating it.
                ele.AppendChild(nodePosition);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0UpdatePositionFailed1, id, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0PositionUpdated, id);
            return true;
        }

        /// <summary>
        /// Writes any attribute straight onto the Magazine element, not onto Position; this is
        /// where length, margin, width and the TmRecipeItem values read by GetItems, GetRecipe and
        /// GetRecipeByName are stored. The value is stored verbatim, without trimming, and an
        /// invalid attribute name makes SetAttribute throw into the catch.
        /// </summary>
        public bool UpdateProductInfo(string id, string attr, string value, out string reason)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    reason = string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id);
                    return false;
                }
                ele.SetAttribute(attr, value);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0UpdateFailed1, id, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Update_Magazine0Updated, id);
            return true;
        }

        /// <summary>
        /// Returns the PushBarInLeft and PushBarInRight positions keyed by their enum names, or an
        /// empty dictionary when the magazine does not exist.
        /// </summary>
        public Dictionary<string, double> GetPushBarInPosition(string id)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id) );
                    return result;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                // A detached, empty Position stands in when the magazine has none, so every value
                // then reads as 0 and the document itself is not changed.
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                GetNodeValue(ref result, nodePosition, MotorPosition.PushBarInLeft.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.PushBarInRight.ToString());
            }
            catch (Exception ex)
            {
                // If a value fails to parse, the keys already added stay in result, so callers can
                // receive a partial dictionary.
                LOG.Write(ex);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads Position's LoadStationInTotalLayer for the given magazine as a whole number;
        /// returns 0 when the magazine, Position or attribute is missing, or when parsing fails.
        /// </summary>
        public int GetLoadStationInSlot(string id)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return 0;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                // The text is parsed as double and then cast, which truncates toward zero: "12.7"
                // gives 12.7 and then 12, and "-3.5" gives -3.
                return (int)Convert.ToDouble(string.IsNullOrEmpty(nodePosition.GetAttribute(MotorPosition.LoadStationInTotalLayer.ToString())) ? "0" : nodePosition.GetAttribute(MotorPosition.LoadStationInTotalLayer.ToString()));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return 0;
            }
        }

        /// <summary>
        /// Same as GetLoadStationInSlot(string) but reads LoadStationOutTotalLayer, with the same
        /// zero fallbacks and truncation.
        /// </summary>
        public int GetLoadStationOutSlot(string id)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return 0;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                return (int)Convert.ToDouble(string.IsNullOrEmpty(nodePosition.GetAttribute(MotorPosition.LoadStationOutTotalLayer.ToString())) ? "0" : nodePosition.GetAttribute(MotorPosition.LoadStationOutTotalLayer.ToString()));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return 0;
            }
        }


        /// <summary>
        /// Element-based variant used while building MagazineType objects, so the magazine is not
        /// looked up again by id; a null node throws inside the try and yields 0.
        /// </summary>
        public int GetLoadStationInSlot(XmlElement node)
        {
            try
            {
                XmlElement nodePosition = node.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                return (int)Convert.ToDouble(string.IsNullOrEmpty(nodePosition.GetAttribute(MotorPosition.LoadStationInTotalLayer.ToString())) ? "0" : nodePosition.GetAttribute(MotorPosition.LoadStationInTotalLayer.ToString()));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the two load-in slot positions, total layer count and pitch as doubles keyed by
        /// enum name; all four keys are present whenever the magazine exists and every value
        /// parses, absent values showing as 0.
        /// </summary>
        public Dictionary<string, double> GetLoadStationInPosition(string id)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return result;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationInSlot1.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationInSlot2.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationInTotalLayer.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationInPitch.ToString());
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns the three push-bar chamber positions (left, chamber, right) with the same key,
        /// default and partial-result rules as the other position readers.
        /// </summary>
        public Dictionary<string, double> GetPushBarChamberPosition(string id)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return result;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                GetNodeValue(ref result, nodePosition, MotorPosition.PushBarChamberLeft.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.PushBarChamberChamber.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.PushBarChamberRight.ToString());
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Load-out counterpart of GetLoadStationInPosition, with four keys read from the same
        /// Position child.
        /// </summary>
        public Dictionary<string, double> GetLoadStationOutPosition(string id)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return result;
                }
                XmlElement nodePosition = ele.SelectSingleNode("Position") as XmlElement;
                if (nodePosition == null)
                {
                    nodePosition = _dom.CreateNode(XmlNodeType.Element, "Position", _dom.NamespaceURI) as XmlElement;
                }
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationOutSlot1.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationOutSlot2.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationOutTotalLayer.ToString());
                GetNodeValue(ref result, nodePosition, MotorPosition.LoadStationOutPitch.ToString());
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return result;
            }
            return result;
        }

        private void GetNodeValue(ref Dictionary<string, double> result, XmlElement nodePosition, string attr)
        {
            result.Add(attr, Convert.ToDouble(string.IsNullOrEmpty(nodePosition.GetAttribute(attr)) ? "0" : nodePosition.GetAttribute(attr)));
        }

        /// <summary>
        /// Removes the first Magazine with this id. An unknown id leaves ele null, so the
        /// ParentNode access throws and the method returns false with the exception message in
        /// reason.
        /// </summary>
        public bool Delete(string id, out string reason)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                // MagazineList's Current attribute is left as it is, so deleting the current
                // magazine leaves Current naming a missing id, and GetCurrentMagazineItem then
                // returns null.
                ele.ParentNode.RemoveChild(ele);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                reason = string.Format(Resources.MagazineXmlHelper_Delete_Magazine0DeleteFailed1, id, ex.Message);
                return false;
            }
            reason = string.Format(Resources.MagazineXmlHelper_Delete_Magazine0Deleted, id);
            return true;
        }

        /// <summary>
        /// Returns the Current attribute of the root, or an empty string when the attribute is
        /// absent; a missing root throws inside the try, is logged, and also yields an empty
        /// string.
        /// </summary>
        public string GetCurrentMagazineId()
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode("/MagazineList") as XmlElement;
                if (ele.HasAttribute("Current"))
                    return ele.GetAttribute("Current");
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            return "";
        }

        /// <summary>
        /// Resolves the root's Current id to its Magazine and builds a MagazineType the same way
        /// GetAllMagazineType does. Returns null when Current is absent, names no magazine, or a
        /// size value fails double.Parse.
        /// </summary>
        public MagazineType GetCurrentMagazineItem()
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode("/MagazineList") as XmlElement;
                if (ele.HasAttribute("Current"))
                {
                    string id = ele.GetAttribute("Current");
                    XmlElement eleMagazineItem = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                    if (eleMagazineItem != null)
                    {
                        return new MagazineType() { Id = eleMagazineItem.GetAttribute("id"), Name = eleMagazineItem.GetAttribute("name"), Description = eleMagazineItem.GetAttribute("description"),
                            #region Product size info
                            ProductLength = string.IsNullOrEmpty(eleMagazineItem.GetAttribute("length")) ? 0 : double.Parse(eleMagazineItem.GetAttribute("length")),
                            ProductMargin = string.IsNullOrEmpty(eleMagazineItem.GetAttribute("margin")) ? 0 : double.Parse(eleMagazineItem.GetAttribute("margin")),
                            ProductWidth = string.IsNullOrEmpty(eleMagazineItem.GetAttribute("width")) ? 0 : double.Parse(eleMagazineItem.GetAttribute("width")),
                            Slot = GetLoadStationInSlot(eleMagazineItem)
                            #endregion
                        
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            return null;
        }

        /// <summary>
        /// Stores the id on the root as Current without checking that such a magazine exists; the
        /// change lasts only in memory until saved.
        /// </summary>
        public void SetCurrentMagazineId(string id)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode("/MagazineList") as XmlElement;
                ele.SetAttribute("Current", id);
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }

        public double GetPosition(string id, string position)
        {
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']/Position", id)) as XmlElement;
                if (ele.HasAttribute(position))
                    return Convert.ToDouble(ele.GetAttribute(position));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            return 0;
        }

        /// <summary>
        /// Returns one entry per TmRecipeItem name, read from attributes on the Magazine element
        /// itself rather than Position, with absent values as 0.
        /// </summary>
        public Dictionary<string, double> GetItems(string id)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return result;
                }

                // Enum.GetNames yields each name once, so GetNodeValue never sees a duplicate key
                // here; on a parse failure the entries read so far are still returned.
                foreach (var attr in Enum.GetNames(typeof(TmRecipeItem)))
                {
                    GetNodeValue(ref result, ele, attr);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Finds the first Magazine whose name attribute equals name exactly (ordinal,
        /// case-sensitive) and copies its recipe values into a new MagazineNodeItem. Returns null,
        /// not a partly filled object, when no name matches or any value fails to parse.
        /// </summary>
        public MagazineNodeItem GetRecipeByName(string name)
        {
            MagazineNodeItem result = new MagazineNodeItem();
            try
            {
                // A linear scan over every Magazine; names are stored trimmed by Add and Update,
                // so a caller's name with leading or trailing spaces matches nothing.
                XmlElement ele = _dom.SelectNodes("/MagazineList/Magazine").Cast<XmlElement>().FirstOrDefault(x => x.GetAttribute("name") == name);
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, name));
                    return null;
                }

                // Name receives the magazine's id and DisplayName its human-readable name, the
                // same split GetRecipe uses.
                result.Name = ele.GetAttribute("id");
                result.DisplayName = ele.GetAttribute("name");
                result.AO_PB_CHB_Motor_Initial_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_Initial_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_Initial_place.ToString()));
                result.AO_PB_CHB_Motor_push_in__place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_in__place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_in__place.ToString()));
                result.AO_PB_CHB_Motor_push_out__place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_out__place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_out__place.ToString()));
                result.AO_LS_IN_Motor_work_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_work_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_work_place.ToString()));
                result.AO_LS_IN_Motor_Initial_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_Initial_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_Initial_place.ToString()));
                result.AO_Product_margin = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_margin.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_margin.ToString()));
                result.AO_LS_out__first_floor_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_out__first_floor_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_out__first_floor_position.ToString()));
                result.AO_LS_in__first_floor_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_in__first_floor_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_in__first_floor_position.ToString()));
                result.AO_Product_width = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_width.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_width.ToString()));
                result.AO_Product_length = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_length.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_length.ToString()));

                result.AO_PB_CHB__scan_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB__scan_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB__scan_position.ToString()));
                result.AO_Product_floor_space = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_floor_space.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_floor_space.ToString()));
                result.AO_Product_number_of_plies = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_number_of_plies.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_number_of_plies.ToString()));
                result.AO_Box_width = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Box_width.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Box_width.ToString()));
                result.AO_Concave_depth_of_box_bottom = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Concave_depth_of_box_bottom.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Concave_depth_of_box_bottom.ToString()));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Looks up a magazine by id and fills a MagazineNodeItem with the same fifteen attributes
        /// as GetRecipeByName; returns null when the id is unknown or any value fails to parse.
        /// </summary>
        public MagazineNodeItem GetRecipe(string id)
        {
            MagazineNodeItem result = new MagazineNodeItem();
            try
            {
                XmlElement ele = _dom.SelectSingleNode(string.Format("/MagazineList/Magazine[@id='{0}']", id)) as XmlElement;
                if (ele == null)
                {
                    LOG.Write(string.Format(Resources.MagazineXmlHelper_GetLoadStationOutPosition_Magazine0NotExist, id));
                    return null;
                }

                // The argument is used directly because the XPath match guarantees it equals the
                // element's id attribute; for id "A1" named "Tray", Name is "A1" and DisplayName
                // is "Tray".
                result.Name = id;
                result.DisplayName = ele.GetAttribute("name");
                // Same empty-to-zero conversion as GetRecipeByName, reading the attributes that
                // UpdateProductInfo writes on the Magazine element.
                result.AO_PB_CHB_Motor_Initial_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_Initial_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_Initial_place.ToString()));
                result.AO_PB_CHB_Motor_push_in__place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_in__place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_in__place.ToString()));
                result.AO_PB_CHB_Motor_push_out__place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_out__place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB_Motor_push_out__place.ToString()));
                result.AO_LS_IN_Motor_work_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_work_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_work_place.ToString()));
                result.AO_LS_IN_Motor_Initial_place = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_Initial_place.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_IN_Motor_Initial_place.ToString()));
                result.AO_Product_margin = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_margin.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_margin.ToString()));
                result.AO_LS_out__first_floor_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_out__first_floor_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_out__first_floor_position.ToString()));
                result.AO_LS_in__first_floor_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_LS_in__first_floor_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_LS_in__first_floor_position.ToString()));
                result.AO_Product_width = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_width.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_width.ToString()));
                result.AO_Product_length = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_length.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_length.ToString()));

                result.AO_PB_CHB__scan_position = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_PB_CHB__scan_position.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_PB_CHB__scan_position.ToString()));
                result.AO_Product_floor_space = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_floor_space.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_floor_space.ToString()));
                result.AO_Product_number_of_plies = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Product_number_of_plies.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Product_number_of_plies.ToString()));
                result.AO_Box_width = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Box_width.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Box_width.ToString()));
                result.AO_Concave_depth_of_box_bottom = Convert.ToDouble(string.IsNullOrEmpty(ele.GetAttribute(TmRecipeItem.AO_Concave_depth_of_box_bottom.ToString())) ? "0" : ele.GetAttribute(TmRecipeItem.AO_Concave_depth_of_box_bottom.ToString()));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                return null;
            }
            return result;
        }
    }
}
