/*
 * A Group with a print option, serialized both as the PrintOption enum and as its name through
 * PrintOptionStr. Equality and ordering stay ID-only from Group.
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
    public class GroupEx : Group
    {
        [DataMember]
        [DeprecatedSharedCode("Change PrintOption [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public PrintOption PrintOption { get; set; }
        
        /// <summary>
        /// Setting the string parses it and overwrites PrintOption.
        /// </summary>
        [DataMember]
        public string PrintOptionStr
        {
            get { return PrintOption.ToString(); }
            set { PrintOption = StringToEnumHelper.Convert<PrintOption>(value); }
        }
    }
}
