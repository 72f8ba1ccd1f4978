/*
 * Holds one digital input entry of the XML I/O definition, with each field read from the attribute
 * of the same name. IOGroupManager registers an entry only when its Name is not empty and Expected
 * is true, and resolves Addr against the group's DI base address. Subscribe does nothing.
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
    public class DI_ITEM
    {
        [XmlAttribute]
        public int Index = 0;

        [XmlAttribute]
        public bool Expected = false;

        [XmlAttribute]
        public bool NeedLatch = false;

        [XmlAttribute]
        public bool LatchWhen = false;

        [XmlAttribute]
        public bool NeedNoiseFilter = false;

        [XmlAttribute]
        public bool IsSoftwareDI = false;

        [XmlAttribute]
        public int FilterTime_Ms;

        [XmlAttribute]
        public string Addr;

        [XmlAttribute]
        public string Name = " ";

        [XmlAttribute]
        public string Description = "";
        
        // for UI
        public void Subscribe()
        {
        }
    }
}
