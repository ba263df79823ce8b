/*
 * Request and response shapes for activity flow between client and server. GetNextActivityInfo and
 * SessionTerminatedInfo each bundle a finished activity's CompletedActivityData with the current
 * SessionState. ActivityResultInfo carries what the client plays next: URL, media, activity
 * specifics, locale, lesson data and skills to score. Enum-valued members are paired with *Str
 * string properties that read and write the same enum, so a value can travel as an enum, as text,
 * or both. GetActivityMediaInfo and ActivityMediaInfo pair an activity and data set, or a
 * MediaCollection, with session state, and they carry no serialization attributes.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using QuaviTix;
using Imagine.Data.Runtime;
using QuaviTix.Util;
using QuaviTix.Attributes;

namespace Imagine.Business.Model
{
    #region get next activity info
    [DataContract]
    public class GetNextActivityInfo   // Getting the next activity
    {
        [DataMember]
        public SessionState SessionState {get;set;}
        [DataMember]
        public bool ProvideMediaData { get; set; }
        [DataMember]
        public CompletedActivityData CompletedActivityData { get; set; }
        /// <summary>
        /// Elements can be any subtype registered on ActivitySpecificBase. Anything else cannot be
        /// serialized through this array.
        /// </summary>
        [DataMember]
        public ActivitySpecificBase[] ActivitySpecifics { get; set; }
    }

    [DataContract]
    public class SessionTerminatedInfo   // Ending Ella
    {
    	[DataMember]
        [DeprecatedSharedCode("Change TerminationMethod [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/19/2014", ShareRevisionNumber = "13.5.34.17")]
        public TerminationMethod TerminationMethod { get; set; }
        [DataMember]
        public CompletedActivityData CompletedActivityData { get; set; }
		[DataMember]
        public SessionState SessionState { get; set; }

        #region strings for silverlight

        /// <summary>
        /// Text form of TerminationMethod. The getter gives the member name, and the setter
        /// converts text back into the enum.
        /// </summary>
        [DataMember]
        public string TerminationMethodStr { get { return TerminationMethod.ToString(); } set { TerminationMethod = value.Convert<TerminationMethod>(); } }

        #endregion
    }
    #endregion

    #region get activity result
    [DataContract]
    public class CompletedActivityData
    {
        [DataMember]
        [DeprecatedSharedCode("Change SkippedType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/19/2014", ShareRevisionNumber = "13.5.34.17")]
        public ActivitySkippedType? SkippedType { get; set; }
        [DataMember]
        public SerializableTimeSpan ActivityElapsedTime { get; set; }   // hours, minutes, seconds only
        [DataMember]
        public ScoringData ScoringData { get; set; }
        [DataMember]
        public ActivitySavedData[] ActivitySavedDataCollection { get; set; }

        #region strings for silverlight

        /// <summary>
        /// Keeps null in both directions, so an unset SkippedType round-trips as absent rather than
        /// as a default enum member. A set value travels as its member name.
        /// </summary>
        [DataMember]
        public string SkippedTypeStr { get { return SkippedType.HasValue ? SkippedType.ToString() : null; } set { SkippedType = value != null ? value.Convert<ActivitySkippedType>() : (ActivitySkippedType?)null; } }

        #endregion
    }

    // What does the client need to know when an activity is complete?
    [DataContract]
    public class ActivityResultInfo
    {
        [DataMember]
        public string URL { get; set; } // might be empty string if no more in activity, but does not mean activity is complete
        /// <summary>
        /// Typed as the abstract base, so it relies on the XmlInclude and KnownType registrations
        /// on ActivitySpecificBase.
        /// </summary>
        [DataMember]
        public ActivitySpecificBase[] ActivitySpecificDataCollection { get; set; }
        [DataMember]
        public int TimesThrough { get; set; }
        [DataMember]
        public MediaCollection MediaCollection { get; set; }
        [DataMember]
        public SessionState SessionState { get; set; }

        // Added for localization of start button, scoring text in Silverlight.
        [DataMember]
        public string Locale { get; set; }

        // Added for Unity so it doesn't have to call GetSessionInfo again
        [DataMember]
        [DeprecatedSharedCode("Change FirstLanguage [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public FirstLanguage FirstLanguage { get; set; }
        [DataMember]
        public bool PrintingEnabled { get; set; }
        [DataMember]
        public bool UseTestingStubMedia { get; set; }
        [DataMember]
        public string ActivityName { get; set; }
        [DataMember]
        public short DataSet { get; set; }
        [DataMember]
        public bool FromReviewMenu { get; set; }
        [DataMember]
        public byte[] Photo { get; set; }
        [DataMember]
        public TestSection TestSection { get; set; }

        /// <summary>
        /// Neither serializer writes this property directly. ContentLevel travels only as text
        /// through ContentLevelStr, which reads and writes it.
        /// </summary>
        [XmlIgnore]
        public ContentLevel ContentLevel { get; set; }

        #region lesson artist data

        [DataMember]
        public string PendingLessonState { get; set; }
        [DataMember]
        public string Branch { get; set; }
        [DataMember]
        public string Strand { get; set; }
        [DataMember]
        public string Lesson { get; set; }
        /// <summary>
        /// Serialized in XML under the element type name ScoreableSkill, set on Skill.
        /// </summary>
        [DataMember]
        public Skill[] SkillsThatShouldBeScored { get; set; }

        #endregion

        #region strings for silverlight

        [DataMember]
        public string FirstLanguageStr { get { return FirstLanguage.ToString(); } set { FirstLanguage = value.Convert<FirstLanguage>(); } }
        /// <summary>
        /// The getter returns the ContentLevel member name, and the setter parses text back into
        /// ContentLevel. This is the only serialized route for ContentLevel.
        /// </summary>
        [DataMember]
        public string ContentLevelStr { get { return ContentLevel.ToString(); } set { ContentLevel = value.Convert<ContentLevel>(); } }

        #endregion
    }

    /// <summary>
    /// XmlType renames the type to ScoreableSkill for the XML serializer only. The data-contract
    /// name is still Skill.
    /// </summary>
    [XmlType("ScoreableSkill")]
    [DataContract]
    public class Skill
    {
        [DataMember]
        public int SkillID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change SkillType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public SkillType SkillType { get; set; }

        #region for silverlight

        /// <summary>
        /// Holds SkillType as text. The getter returns its member name, and the setter converts
        /// text back into SkillType.
        /// </summary>
        [DataMember]
        public string LayoutStr { get { return SkillType.ToString(); } set { SkillType = value.Convert<SkillType>(); } }

        #endregion
    }
    #endregion

    #region get media data

    /// <summary>
    /// Names one activity and data set together with the session state. ActivityMediaInfo pairs a
    /// MediaCollection with session state in the same way.
    /// </summary>
    public class GetActivityMediaInfo
    {
        public string ActivityName { get; set; }
        public short DataSet { get; set; }
        public SessionState SessionState { get; set; }
    }

    public class ActivityMediaInfo
    {
        public MediaCollection MediaCollection { get; set; }
        public SessionState SessionState { get; set; }
    }
    #endregion
}
