/*
 * Snapshot type of a thermocouple. It is a WCF known type of the query service,
 * and no member of it is used yet.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITThermalCoupleData
    {
    }
}
