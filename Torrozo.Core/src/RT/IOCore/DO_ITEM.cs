/*
 * Holds one digital output entry of the XML I/O definition, read from attributes of the same name.
 * IOGroupManager registers it by Name and resolves Addr against the DO base address. Subscribe has
 * an empty body.
 */
using System;


using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Xml.Schema;

using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Event;

using Torrozo.Core.Util;

namespace Torrozo.Core.RT.IOCore
{
    [Serializable]
    public class DO_ITEM 
    {
        [XmlAttribute]
        public int Index = 0;

        [XmlAttribute]
        public string Addr;
        [XmlAttribute]
        public string Name = " ";

        [XmlAttribute]
        public string Description = "";

        [XmlAttribute]
        public int Safe_Feedback_Index = 0;
        
        // for UI
        public void Subscribe()
        {
        }
    }
}
