/*
 * Enumerations for wafer slot status, wafer material and carrier status, plus display names for
 * wafer materials.
 */
using System.Collections.Generic;

namespace Torrozo.Core.Equipment.SusceptorDefine
{
  /// <summary>
  /// 标识WaferStatus，使用Susceptor的RFID来标识：RFID正确读取，RFID未读到，Susceptor没有RFID，位置传感器检测到状态
  /// </summary>
public enum WaferStatus
{
  Unknown,
  Absent,
  Present,
}

public enum WaferType
{
  Sapphire,
  SiliconChip,
  SiliconCarbid,
  Unknown
}

//此处数字表示相关的警戒标注颜色:无反应，未处理（绿色），处理完成（紫色），处理失败（黄色），异常（红色），正在处理（蓝色）。
public enum SusceptorStatus
{
  None        = 0,
  Unprocessed = 1,
  Processed   = 2,
  NG          = 3,
  Error       = 4,
  Processing  = 5,
  /// <summary>
  /// Takes the next value, 6.
  /// </summary>
  NotEmpty
}

public static class WaferTypeName
{
  public static Dictionary<WaferType, string> Dic;
  static WaferTypeName()
  {
    // Unknown has no entry, so indexing Dic with it throws KeyNotFoundException.
    Dic = new Dictionary<WaferType, string>();
    Dic[WaferType.Sapphire]     = "蓝宝石";
    Dic[WaferType.SiliconChip]  = "硅片";
    Dic[WaferType.SiliconCarbid]= "碳化硅";
  }
}
}
