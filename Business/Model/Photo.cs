/*
 * Photo payload with an optional ID, raw image bytes and a photo type, carried both as the enum
 * and as its name in TypeStr.
 */
using System;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    [DataContract]
    public class Photo
    {
        [DataMember]
        [DeprecatedSharedCode("Change Type [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/12/2014", "13.3.26.2")]
        public PhotoType Type { get; set; }

        [DataMember]
        public long? ID { get; set; }

        [DataMember]
        public byte[] Bytes { get; set; }

        [DataMember]
        public string TypeStr
        {
            get { return Type.ToString(); }
            // Writing TypeStr parses the name and replaces Type.
            set { Type = StringToEnumHelper.Convert<PhotoType>(value); }
        }
    }
}
