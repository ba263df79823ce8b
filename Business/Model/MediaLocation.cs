using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Imagine.Data.Runtime;
using QuaviTix;
using Imagine.Data;
using QuaviTix.Attributes;

namespace Imagine.Business.Model
{
    /// <summary>
    /// AudioLocation must stay listed for both serializers so it can travel inside
    /// MediaLocation-typed members.
    /// </summary>
    [DataContract]
    [KnownType(typeof(AudioLocation))]
    [XmlInclude(typeof(AudioLocation))]
    public class MediaLocation
    {
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Priority and Name are sent as-is; this type does no ordering or checking of them.
        /// </summary>
        [DataMember]
        public string URL { get; set; } // any type of file, even zip, etc, even more than one to assemble into a file.
    }

    [DataContract]
    public class AudioLocation : MediaLocation
    {
        [DataMember]
        [DeprecatedSharedCode("Change Language [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public FirstLanguage? Language { get; set; }   // used to determine writing direction in user input targets

    	#region added for silverlight

		/// <summary>
		/// Null maps to null in both directions, so a location with no language round-trips
		/// unchanged.
		/// </summary>
		[DataMember]
		public string LanguageStr { get { return Language.HasValue ? Language.ToString() : null; } set { Language = value != null ? value.Convert<FirstLanguage>() : (FirstLanguage?)null; } }

	    #endregion
    }
    #region media data

    // one AudioLocation is for visuals / default and separate for Non-visuals / text.
    public class MediaCollection
    {
        public AudioLocation[] AudioMediaCollection { get; set; }  // for text instructions, output alerts, etc
        public MediaLocation[] VideoMediaCollection { get; set; }
        public MediaLocation[] GraphicMediaCollection { get; set; }
        public MediaLocation[] AnimationMediaCollection { get; set; }
    }
    #endregion
}
