/*
 * The IO definition file of one controller group: its digital and analog points.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torrozo.Core.RT.IOCore
{
    [Serializable]
    public class IO_DEFINE
    {
        [XmlArrayItem("DI_ITEM")]
        public List<DI_ITEM> Dig_In = new List<DI_ITEM>();

        [XmlArrayItem("DO_ITEM")]
        public List<DO_ITEM> Dig_Out = new List<DO_ITEM>();

        [XmlArrayItem("AI_ITEM")]
        public List<AI_ITEM> Ana_In = new List<AI_ITEM>();

        [XmlArrayItem("AO_ITEM")]
        public List<AO_ITEM> Ana_Out = new List<AO_ITEM>();
    }
}
