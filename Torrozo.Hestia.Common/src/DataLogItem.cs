/*
 * Holds the summary of one recipe run as a data-contract object whose six properties serialize by
 * name. The begin and end times are kept as strings, not as parsed dates.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Hestia.Common
{
    [Serializable, DataContract]
    public class DataLogItem
    {
        [DataMember]
        public string RecipeRunGuid { get; set; }

        [DataMember]
        public string DataLogName { get; set; }

        [DataMember]
        public string RecipeName { get; set; }

        [DataMember]
        public string ProcessBeginTime { get; set; }

        [DataMember]
        public string ProcessEndTime { get; set; }

        [DataMember]
        public string RecipeResult { get; set; }
    }
}
