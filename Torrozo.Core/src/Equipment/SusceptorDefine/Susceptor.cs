/*
 * Models one wafer carrier: its identity, recipe, processing times and per-slot wafer status and
 * type, with its layout in Config. A zone query takes the zone's position in Config.Zones, follows
 * the zone's Section name to the matching Section, and returns that section's consecutive run of
 * notches or their display numbers. It returns null when Config is missing, the zone index is past
 * the zone list, or no section matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Torrozo.Core.Equipment.SusceptorDefine
{
[DataContract]
public class Susceptor
{
  [DataMember]
  public Guid Id { get; set; } //载具在系统中的编号，唯一标示，系统自动生产

  [DataMember]
  public WaferStatus[] WaferStatusArray{ get; set; }

  [DataMember]
  public WaferType[] WaferTypeArray { get; set; }

  [DataMember]
  public string Type { get; set; }   //载具的类型，载具设备支持的存在放载具的类型列表，同一设备可以支持多个载具，同一种载具也会对应多个设备，此处用来进行匹配

  [DataMember]
  public SusceptorConfig Config { get; set; }  //载具的布局配置，使用时需检查其是否为配置状态

  [DataMember]
  public SusceptorStatus Status { get; set; }   //当前载具的状态

  [DataMember]
  public string RecipeName { get; set; }       //此载具需要使用的Recipe名称

  [DataMember]
  public string UserDefinedId { get; set; }    //用户定义的载具ID号

  [DataMember]
  public string Description { get; set; }      //载具需要说明的附录

  [DataMember]
  public string ModuleProcessedIn { get; set; }   //载具已经放入的处理腔

  [DataMember]
  public string ModuleBufferedIn { get; set; }    //载具已经放入的承载腔

  [DataMember]
  public DateTime CreateTime { get; set; }    //载具创建时间

  [DataMember]
  public DateTime ProcessStartTime { get; set; }     //载具处理开始时间

  [DataMember]
  public DateTime ProcessEndTime { get; set; }      //载具处理结束时间


  //扩展属性
  [DataMember]
  public string TargetRecipe{get; set;}

  /// <summary>
  /// Both slot arrays get 150 default entries, so every slot starts as WaferStatus.Unknown and
  /// WaferType.Sapphire. Id stays Guid.Empty, so a new carrier counts as empty until an Id is
  /// assigned.
  /// </summary>
  public Susceptor()
  {
    WaferStatusArray = new WaferStatus[150];
    WaferTypeArray = new WaferType[150]; 
    CreateTime = DateTime.Now;
    TargetRecipe = string.Empty;
  }

  public bool IsEmpty()
  {
    return Id == Guid.Empty;
  }

  public bool IsUnProcessed()
  {
    // True only when an Id is set and Status is Unprocessed.
    return !(Id == Guid.Empty || Status != SusceptorStatus.Unprocessed);
  }

  public int[] GetZoneDisplayNumber(int zone)         //读取第几个Zone的显示号（Wafer的ID号）
  {
    if (zone >= GetZoneNameList().Length)
      return null;

    Section section = GetZoneSection(zone);
    if (section == null)
      return null;

    return GetSectionDisplayNumber(section.Name);
  }

  public Notch[] GetZoneNotch(int zone)                  //读取第zone个Zone的Wafer的Notch信息，
  {
    Section section = GetZoneSection(zone);
    if (section == null)
      return null;

    return GetSectionNotch(GetZoneSection(zone).Name);   //GetZoneSection(zone)).Name代表第zone的Section的名称
  }

  private Section GetZoneSection(int zone)
  {
    if (Config == null)
      return null;

    string[] ZoneName = GetZoneNameList();
    if (zone >= ZoneName.Length) return null;

    Zone z = Config.Zones.Find(x => x.Name == ZoneName[zone]);
    return Config.Sections.Find(x => x.Name == z.Section);       //zone属于哪个section

  }

  public string[] GetZoneNameList()
  {
    List<string> ZoneName = new List<string>();
    if (Config == null) return ZoneName.ToArray();

    foreach (Zone zone in Config.Zones)
    {
      ZoneName.Add(zone.Name);
    }
    return ZoneName.ToArray();
  }

  private Notch[] GetSectionNotch(string section)
  {
    // The section's position in Config.Sections; Notches are grouped in the same order.
    int SectionIndex = Config.Sections.FindIndex( x => x.Name == section );  //返回第section section的index
    int SectionStart = 0;
    for (int i = 0; i< SectionIndex; i++)
    {
      SectionStart += Config.Sections[i].NotchCount;   //返回从notche0开始到section
    }
    // Example: with A=10, B=12 and C=14 notches, section C has index 2 and starts at 22, so this
    // returns Notches[22] through Notches[35].
    return Config.Notches.GetRange(SectionStart, Config.Sections[SectionIndex].NotchCount).ToArray();
  }

  private int[] GetSectionDisplayNumber(string section)
  {
    Notch[] NotchInSection = GetSectionNotch(section);
    int[] DisplayIndex = new int[NotchInSection.Length]; 
    for ( int i = 0; i < DisplayIndex.Length; i++)
    {
      DisplayIndex[i] = NotchInSection[i].DisplayIndex;
    }
    return DisplayIndex;
  }
}
}
