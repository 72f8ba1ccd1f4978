/*
 * Stand-in for the commercial SECS/GEM library FabConnect.SecsGemInterface: own code written from its
 * callers (FaHost), not the maker's. A SECS-II message: stream, function and a tree of data items.
 */
using System;
using System.Collections.Generic;

namespace FabConnect.SecsGemInterface.Common
{
    public enum SECsFormat
    {
        Ascii,
        Binary1,
        List,
        U1,
        U4,
    }

    public class SECsDataItem
    {
        // name given to the lists made by AddList
        internal const string ListName = "Ln";

        private readonly List<SECsDataItem> _items = new List<SECsDataItem>();

        public SECsDataItem(SECsFormat format)
        {
            Format = format;
        }

        private SECsDataItem(string name, object value, SECsFormat format)
        {
            Name = name;
            Value = value;
            Format = format;
        }

        internal string Name { get; }

        public SECsFormat Format { get; }

        public object Value { get; }

        public int Count
        {
            get { return _items.Count; }
        }

        public SECsDataItem this[int index]
        {
            get { return _items[index]; }
        }

        // first child of that name, null if none
        public SECsDataItem this[string name]
        {
            get { return _items.Find(i => i.Name == name); }
        }

        public void AddList()
        {
            _items.Add(new SECsDataItem(ListName, null, SECsFormat.List));
        }

        public void Add(string name, object value, SECsFormat format)
        {
            _items.Add(new SECsDataItem(name, value, format));
        }

        public void Add(string name, string value)
        {
            Add(name, value, SECsFormat.Ascii);
        }

        public void Clear()
        {
            _items.Clear();
        }

        // a value as text; a list in SML-like form
        public override string ToString()
        {
            if (Format == SECsFormat.List)
                return "<L[" + Count + "]" + string.Concat(_items.ConvertAll(i => " " + i)) + ">";
            byte[] bytes = Value as byte[];
            return bytes != null ? BitConverter.ToString(bytes) : Convert.ToString(Value);
        }
    }

    public class SECsMessage
    {
        public SECsMessage(int stream, int function)
        {
            Stream = stream;
            Function = function;
            DataItem = new SECsDataItem(SECsFormat.List);
        }

        public int Stream { get; }

        public int Function { get; set; }

        // the body: its top-level items are the children of this root
        public SECsDataItem DataItem { get; }

        // system bytes given when the message is sent or replied
        internal long TransactionId { get; set; }

        public override string ToString()
        {
            string text = "S" + Stream + "F" + Function;
            for (int i = 0; i < DataItem.Count; i++)
                text += " " + DataItem[i];
            return text;
        }
    }

    public class SECsTransaction
    {
        public SECsTransaction(long id, SECsMessage primary)
        {
            Id = id;
            Primary = primary;
        }

        public long Id { get; }

        public SECsMessage Primary { get; }
    }

    public class SECsEventArgs : EventArgs
    {
    }

    public class SECsPrimaryInEventArgs : EventArgs
    {
        public SECsPrimaryInEventArgs(SECsMessage inputs, long transactionId)
        {
            Inputs = inputs;
            TransactionID = transactionId;
        }

        public SECsMessage Inputs { get; }

        public long TransactionID { get; }
    }
}
