/*
 * A test section with its definition ID and the ID of this instance, the test type, a minimum
 * portion, a name, its questions and a server timestamp. Type also travels as its name in TypeStr.
 * Sections, questions, passages and options all extend MediaOwner, so each level can carry its own
 * media.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Static;

namespace Imagine.Business.Model
{
    [DataContract]
    public class TestSection : MediaOwner
    {
        [DataMember]
        public long TestSectionInstanceID { get; set; }

        [DataMember]
        public int TestSectionID { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change Type [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/12/2014", "13.3.26.2")]
        public TestType Type { get; set; }

        [DataMember]
        public double MinimumPortion { get; set; }

        [DataMember]
        public string TestSectionName { get; set; }

        [DataMember]
        public List<TestQuestion> Questions { get; set; }

        [DataMember]
        public DateTime ServerDateTime { get; set; }

        [DataMember]
        public string TypeStr
        {
            get { return Type.ToString(); }
            // Writing parses the name and replaces Type.
            set { Type = StringToEnumHelper.Convert<TestType>(value); }
        }
    }
}
