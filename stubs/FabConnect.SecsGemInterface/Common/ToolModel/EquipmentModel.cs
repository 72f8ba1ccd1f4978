/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. The equipment model, read from GemModel.xml:
 * <EquipmentModel>
 *   <Nameable model="..." softwareRev="..."/>
 *   <GemConnection><HSMS localIPAddress="..."/></GemConnection>
 *   <StatusVariables><SVID id="1" logicalName="..." valueType="Ascii|Boolean|List"/>...</StatusVariables>
 *   <DataVariables><DVID id="1" logicalName="..." valueType="Ascii|Boolean|List"/>...</DataVariables>
 *   <Events><Event id="1" logicalName="..."/>...</Events>
 *   <Alarms><Alarm id="1" logicalName="..." description="..."/>...</Alarms>
 * </EquipmentModel>
 */
using System.Collections.Generic;
using System.Xml;

namespace FabConnect.SecsGemInterface.Common.ToolModel
{
    public enum SECSFormats
    {
        Ascii,
        Boolean,
        List,
    }

    public class VariableType
    {
        public int id;
        public string logicalName;
        public SECSFormats valueType;
    }

    public class SVID : VariableType
    {
    }

    public class DVIDCollection : List<VariableType>
    {
        public bool IsExistLogicalName(string logicalName)
        {
            return Exists(v => v.logicalName == logicalName);
        }
    }

    public class StatusVariables
    {
        public readonly List<SVID> SVIDCollection = new List<SVID>();
    }

    public class DataVariables
    {
        public readonly DVIDCollection DVIDCollection = new DVIDCollection();
    }

    public class Alarm
    {
        public int id;
        public string description;
    }

    public class HSMS
    {
        public string localIPAddress;
    }

    public class GemConnection
    {
        public readonly HSMS HSMS = new HSMS();
    }

    public class Nameable
    {
        public string model;
        public string softwareRev;
    }

    public class EquipmentModel
    {
        public readonly Nameable Nameable = new Nameable();
        public readonly GemConnection GemConnection = new GemConnection();
        public readonly StatusVariables StatusVariables = new StatusVariables();
        public readonly DataVariables DataVariables = new DataVariables();

        // alarms by logical name
        public readonly Dictionary<string, Alarm> Alarms = new Dictionary<string, Alarm>();

        // collection event ids (CEID) by logical name
        internal readonly Dictionary<string, int> Events = new Dictionary<string, int>();

        internal static EquipmentModel Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            EquipmentModel model = new EquipmentModel();

            XmlElement nameable = (XmlElement)root.SelectSingleNode("Nameable");
            model.Nameable.model = nameable.GetAttribute("model");
            model.Nameable.softwareRev = nameable.GetAttribute("softwareRev");
            model.GemConnection.HSMS.localIPAddress = ((XmlElement)root.SelectSingleNode("GemConnection/HSMS")).GetAttribute("localIPAddress");

            foreach (XmlElement e in root.SelectNodes("StatusVariables/SVID"))
                model.StatusVariables.SVIDCollection.Add(Variable(new SVID(), e));
            foreach (XmlElement e in root.SelectNodes("DataVariables/DVID"))
                model.DataVariables.DVIDCollection.Add(Variable(new VariableType(), e));
            foreach (XmlElement e in root.SelectNodes("Events/Event"))
                model.Events.Add(e.GetAttribute("logicalName"), int.Parse(e.GetAttribute("id")));
            foreach (XmlElement e in root.SelectNodes("Alarms/Alarm"))
                model.Alarms.Add(e.GetAttribute("logicalName"), new Alarm { id = int.Parse(e.GetAttribute("id")), description = e.GetAttribute("description") });
            return model;
        }

        private static T Variable<T>(T variable, XmlElement e) where T : VariableType
        {
            variable.id = int.Parse(e.GetAttribute("id"));
            variable.logicalName = e.GetAttribute("logicalName");
            variable.valueType = (SECSFormats)System.Enum.Parse(typeof(SECSFormats), e.GetAttribute("valueType"));
            return variable;
        }
    }
}
