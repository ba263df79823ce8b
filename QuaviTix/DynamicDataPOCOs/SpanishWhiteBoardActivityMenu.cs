/*
 * Defines data-contract menu entries. A Spanish menu item adds Spanish display text, a subheading,
 * a title and an icon to ActivityMenuItem. An instance then adds an activity name, a type, a
 * dataset, an activity-specific string, a language and a Spanish type.
 */
using System.Runtime.Serialization;

namespace QuaviTix.DynamicDataPOCOs {
    [DataContract]
    public class SpanishActivityMenuItem : ActivityMenuItem {
        /// <summary>
        /// DataMember orders run from 17 to 20 here and continue from 21 to 26 in the subclass, so
        /// a new member needs a number not already used in the chain.
        /// </summary>
        [DataMember (Order=17)]
        public string DisplayTextSpanish { get; set; }

        [DataMember (Order=18)]
        public string SubHeadingSpanish { get; set; }

        [DataMember (Order=19)]
        public string SpanishTitle { get; set; }

        [DataMember (Order=20)]
        public string SpanishIcon { get; set; }
    }

    [DataContract]
    public class SpanishActivityMenuInstance : SpanishActivityMenuItem {
        [DataMember (Order=21)]
        public string ActivityName { get; set; }

        [DataMember (Order=22)]
        public string ActivityType { get; set; }

        [DataMember (Order=23)]
        public string DataSet { get; set; }

        [DataMember (Order=24)]
        public string ActivitySpecific { get; set; }

        [DataMember (Order=25)]
        public string Language { get; set; }

        [DataMember (Order=26)]
        public string ActivityTypeSpanish { get; set; }
    }
}
