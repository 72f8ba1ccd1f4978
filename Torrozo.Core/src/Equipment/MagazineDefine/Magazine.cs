/*
 * One magazine on the line: what each of its slots holds, indexed by slot number.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Equipment.MagazineDefine
{
    [Serializable]
    [DataContract]
    public class Magazine
    {
        [DataMember]
        public SubstrateType[] SubstrateTypeArray { get; set; }

        /// <summary>
        /// Used by XmlSerializer, which then fills SubstrateTypeArray from the file.
        /// </summary>
        public Magazine()
        {
        }

        /// <summary>
        /// Makes one slot per type.Slot, all Normal when full is set and all Invalid otherwise.
        /// The magazines are also reset while no type is configured, and a null type gives a
        /// magazine without slots.
        /// </summary>
        public Magazine(MagazineType type, bool full)
        {
            SubstrateTypeArray = new SubstrateType[type == null ? 0 : type.Slot];
            if (full)
            {
                for (int i = 0; i < SubstrateTypeArray.Length; i++)
                {
                    SubstrateTypeArray[i] = SubstrateType.Normal;
                }
            }
        }
    }
}
