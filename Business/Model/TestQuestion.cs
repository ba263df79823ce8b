/*
 * Test question content: ID, a passage, question text, an option list and a layout, with media
 * names inherited from MediaOwner. Layout is serialized both as the TestFormatType enum and as its
 * name in LayoutStr.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Static;

namespace Imagine.Business.Model
{
    [DataContract]
    public class TestQuestion : MediaOwner
    {
        [DataMember]
        [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
        public int TestQuestionID { get; set; }

        [DataMember]
        public TestPassage Passage { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change Layout [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/12/2014", "13.3.26.2")]
        public TestFormatType Layout { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public List<TestOption> Options { get; set; }

        /// <summary>
        /// Reading gives Layout's member name. Writing parses the name and replaces Layout, so the
        /// two never disagree.
        /// </summary>
        [DataMember]
        public string LayoutStr
        {
            get { return Layout.ToString(); }
            set { Layout = StringToEnumHelper.Convert<TestFormatType>(value); }
        }
    }
}
