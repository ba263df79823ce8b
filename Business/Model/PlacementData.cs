/*
 * A position within a strand: the Strand enum with its name string, a display StrandName, the
 * lesson number, the total lesson count and whether an active lesson exists.
 */
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    [DataContract]
    public class PlacementData
    {
        [DataMember]
        [DeprecatedSharedCode("Change Strand [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public Strand Strand { get; set; }

        /// <summary>
        /// Separate from StrandStr, which is always the enum member name. Nothing here keeps the
        /// two in step.
        /// </summary>
        [DataMember]
        public string StrandName { get; set; }

        [DataMember]
        public int LessonNum { get; set; }

        [DataMember]
        public string StrandStr
        {
            get { return Strand.ToString(); }
            set { Strand = StringToEnumHelper.Convert<Strand>(value); }
        }

        [DataMember]
        public bool ExistsActiveLesson { get; set; }

        [DataMember]
        public int TotalLessons { get; set; }
    }
}
