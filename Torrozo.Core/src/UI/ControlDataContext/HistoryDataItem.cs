/*
 * One logged value of a recipe run's history: the sample time, the logged column name and the
 * value. Booleans are logged as 0 or 1.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.UI.ControlDataContext
{
    [Serializable]
    [DataContract]
    public class HistoryDataItem
    {
        [DataMember]
        public DateTime dateTime;
        [DataMember]
        public string dbName;
        [DataMember]
        public double value;
    }
}
