/*
 * Carrier layout definition that XmlSerializer can read (scalars as attributes, lists as repeated
 * Notch, Section and Zone elements with no wrapper), as can DataContract serializers. Susceptor
 * slices Notches using each Section's NotchCount in list order, and finds a Zone's section by
 * matching Zone.Section to Section.Name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Torrozo.Core.Equipment.SusceptorDefine
{
[Serializable]
[DataContract]
public class SusceptorConfig
{
  [DataMember]
  [XmlAttribute]
  public string Type { get; set; }   // Type = "LPSC080909"  SusceptorConfig类型

  [DataMember]
  [XmlAttribute]
  public double Diameter { get; set; }   // Susceptor 的平面的直径

  [DataMember]
  [XmlAttribute]
  public double NotchDiameter { get; set; }   // note 的直径

  [DataMember]
  [XmlElement("Notch")]
  public List<Notch> Notches { get; set; }

  [DataMember]
  [XmlElement("Section")]
  public List<Section> Sections { get; set; }

  [DataMember]
  [XmlElement("Zone")]
  public List<Zone> Zones { get; set; }
}

[Serializable]
[DataContract]
public class Notch
{
  [DataMember]
  [XmlAttribute]
  public int Index { get; set; }   //notch顺序

  /// <summary>
  /// These values are what GetZoneDisplayNumber returns for a zone.
  /// </summary>
  [DataMember]
  [XmlAttribute]
  public int DisplayIndex { get; set; }  //放置顺序，跟Wafer顺序一样，从1开始连续排列

  [DataMember]
  [XmlAttribute]
  public double X { get; set;}  //setX，setY

  [DataMember]
  [XmlAttribute]
  public double Y { get; set;}  

  [DataMember]
  [XmlAttribute]
  public string SectionName { get; set; }
}

[Serializable]
[DataContract]
public class Section
{
  [DataMember]
  [XmlAttribute]
  public string Name { get; set; }

  [DataMember]
  [XmlAttribute]
  public int NotchCount { get; set; }

  [DataMember]
  [XmlAttribute]
  public double Diameter { get; set; }

}

[Serializable]
[DataContract]
public class Zone
{
  [DataMember]
  [XmlAttribute]
  public string Name { get; set; }

  /// <summary>
  /// Must equal some Section.Name for zone lookups to return data; otherwise they return null.
  /// </summary>
  [DataMember]
  [XmlAttribute]
  public string Section { get; set; }  //圆环区域，区域的计算（根据section 数据），可选

  [DataMember]
  [XmlAttribute]
  public double Diameter { get; set; }
}
}
