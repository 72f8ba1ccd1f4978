/*
 * Data item of a gate valve. It is a WCF known type of the query service, and no member of it is
 * used yet.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.UI.ControlDataContext
{
    [Serializable]
    [DataContract]
    public class GateValveDataItem
    {
    }
}
