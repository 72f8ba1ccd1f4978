/*
 * Reply model for the lot lookup, filled by Json.NET: a status envelope whose Data holds the
 * device, the lot record and its components. JCFabAuto reads Lot.RuncardRecipe as the recipe, and
 * Lot.TAG plus each Component.ComponentID for check-in.
 */
namespace Torrozo.Core.MES.JC
{
  using System.Collections.Generic;

  public class LotInformation
  {
    public bool Success { get; set; }

    public bool IsSuccess { get; set; }

    public Data Data { get; set; }

    public string Message { get; set; }

    public string CreateTime { get; set; }

    public string MachineName { get; set; }

    public string UserId { get; set; }

    public string ClientIpAddress { get; set; }
  }

  /// <summary>
  /// A namespace-level type, separate from the Data class nested in CheckInInformation.
  /// </summary>
  public class Data
  {
    public Device Device{ get; set; }

    public MyLot Lot{ get; set; }

    /// <summary>
    /// Starts as an empty list, so when a reply omits Components, CheckIn's ForEach finds no items
    /// instead of a null list.
    /// </summary>
    private List<Component> m_components = new List<Component>();

    public List<Component> Components 
    {
      set { m_components =value; } 
      get { return m_components; }
    }
  }

  public class Device
  {
    public bool DoCotTest { get; set; }

    public string ProductName { get; set; }

    public int WaferSize { get; set; }

    public int Thickness { get; set; }

    public string DBR { get; set; }

    public string HLRecipe { get; set; }

    public string CounterRecipe { get; set; }

    public string OperationRecipe { get; set; }

    public string CutLabelRbRemark { get; set; }
  }

  public class MyLot
  {
    public string Lot { get; set; }

    public string DeviceName { get; set; }

    public string OperationName { get; set; }

    public string RouteName { get; set; }

    public int RouteVersion { get; set; }

    public string ProductName { get; set; }

    public string Status { get; set; }

    public int Quantity { get; set; }

    public string RuncardRecipe { get; set; }

    public int RecipeVersion { get; set; }

    public string EquipmentName { get; set; }

    public string TAG { get; set; }
  }

  public class Component
  {
    public string ProductType { get; set; }

    public string ComponentID { get; set; }

    public int ComponentQuantity { get; set; }

    public string DeviceName { get; set; }

    public string SorterGroup { get; set; }

    public string CreateTime { get; set; }

    public string CreateDay { get; set; }

    public string CreateLot { get; set; }

    public string LASERMARK { get; set; }
  }
}
