/*
 * A named media item in test content, typed by TestMediaType and also carried as the type name in
 * MediaTypeStr. MediaOwner filters lists of these by type.
 */
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Static;

namespace Imagine.Business.Model
{
    [DataContract]
    public class TestMedia
    {
        [DataMember]
        public string MediaName { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change MediaType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public TestMediaType MediaType { get; set; }

        [DataMember]
        public string MediaTypeStr
        {
            get { return MediaType.ToString(); }
            // Parses the name and replaces MediaType.
            set { MediaType = StringToEnumHelper.Convert<TestMediaType>(value); }
        }
    }
}
