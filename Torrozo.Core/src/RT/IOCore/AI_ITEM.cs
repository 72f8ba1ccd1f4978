/*
 * Holds one analog input entry of the XML I/O definition, read from attributes of the same name.
 * IOGroupManager resolves Addr against the AI base address. Subscribe checks Name but takes no
 * action.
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
    public class AI_ITEM
    {
        [XmlAttribute]
        public int Index = 0;

        [XmlAttribute]
        public string Addr;
        [XmlAttribute]
        public string Name = " ";

        [XmlAttribute]
        public string Description = "";
        
        // for UI
        public void Subscribe()
        {
            if (!string.IsNullOrEmpty(Name))
            {
            }
        }
    }
}
