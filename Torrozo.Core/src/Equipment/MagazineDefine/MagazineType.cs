/*
 * One magazine model from the magazine configuration: its identity, the product size it holds
 * and its number of slots.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Equipment.MagazineDefine
{
    [Serializable]
    [DataContract]
    public class MagazineType
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double ProductLength { get; set; }
        [DataMember]
        public double ProductMargin { get; set; }
        [DataMember]
        public double ProductWidth { get; set; }

        [DataMember]
        public int Slot { get; set; }
    }
}
