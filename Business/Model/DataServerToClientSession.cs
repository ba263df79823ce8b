/*
 * Session state that travels with client and server calls. An abstract SessionState holds the
 * shared settings, and MenuModeSession and StudentSession extend it. Both serializers learn the
 * two derived types from attributes on the base, so a field typed as SessionState can carry
 * either. Most enum members also have a *Str property reading and writing the same value as text.
 * The two Activity arrays are kept out of XML and travel only as string arrays. GetShallowCopy
 * produces a member-wise copy of whichever derived type the instance is.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using QuaviTix.Util;
using Imagine.Data.Runtime;
using QuaviTix;
using Imagine.Data;
using QuaviTix.Attributes;

namespace Imagine.Business.Model
{
    /// <summary>
    /// The derived types are registered for both the XML and the data-contract serializer. A new
    /// subclass needs entries in both lists to travel in a SessionState field.
    /// </summary>
    [XmlInclude(typeof(StudentSession))]
    [DataContract]
    [KnownType(typeof(MenuModeSession))]
    [KnownType(typeof(StudentSession))]
    [XmlInclude(typeof(MenuModeSession))]
    public abstract class SessionState
    {
        [DataMember]
        public byte[] Token { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change CurrentlyPlayingActivity [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public Activity? CurrentlyPlayingActivity { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change CurrentlyPlayingDataSet [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public string CurrentlyPlayingDataSet { get; set; }   // this could be the number of a data set (as in "Activity_1"), the name of a subset (as in "GreatRoomNight"), or it could also be full names (as in "Conversation", or "Eeee1")
        /// <summary>
        /// These two are public fields rather than properties, yet both serializers still write
        /// them. This array's elements depend on the ActivitySpecificBase registrations.
        /// </summary>
        [DataMember]
        public ActivitySpecificBase[] CurrentlyPlayingActivitySpecificCollection;
        [DataMember]
        public int ClientMaxSupportedDataSet;
        [DataMember]
        [DeprecatedSharedCode("Change FirstLanguage [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public FirstLanguage FirstLanguage { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change WrittenLanguage [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public WrittenLanguage WrittenLanguage { get; set; }	//note - this consents permission for audio only. Text is based off First Language at the moment.
        [DataMember]
        [DeprecatedSharedCode("Change LaguageSupportOption [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public LanguageSupportOptions LanguageSupportOption { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change PrintOption [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public PrintOption PrintOption { get; set; }
        [DataMember]
        public bool ClientHasPrinter { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change FeatureID [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public ProductFeature FeatureID { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change Platform [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/19/2014", ShareRevisionNumber = "13.5.34.17")]
        public ClientPlatform Platform { get; set; }
        [XmlIgnore]	// not in datacontract because silverlight already converted to string versions.
        public Activity[] ClientSupportedActivities { get; set; }
        [XmlIgnore]	// not in datacontract because silverlight already converted to string versions.
        public Activity[] ClientUnsupportedActivities { get; set; }

        #region added for silverlight because can't do NetDataContractSerialization with property getters and setters
        /// <summary>
        /// Keeps null in both directions. Any other value round-trips as the Activity member name
        /// through ToString and the Convert extension.
        /// </summary>
        [DataMember]
        public string CurrentlyPlayingActivityStr { get { return CurrentlyPlayingActivity.HasValue ? CurrentlyPlayingActivity.ToString() : null; } set { CurrentlyPlayingActivity = value != null ? value.Convert<Activity>() : (Activity?)null; } }
        /// <summary>
        /// Reads and writes the same string as CurrentlyPlayingDataSet, so the value is serialized
        /// twice. On reading, whichever setter runs last wins.
        /// </summary>
        [DataMember]
        public string CurrentlyPlayingDataSetStr { get { return CurrentlyPlayingDataSet; } set { CurrentlyPlayingDataSet = value; } }     // this is a shortcut that doesn't require an enum type.
        /// <summary>
        /// Text forms of the enum settings above. Each getter returns the member name, and each
        /// setter converts text back into the matching enum.
        /// </summary>
        [DataMember]
        public string FirstLanguageStr { get { return FirstLanguage.ToString(); } set { FirstLanguage = value.Convert<FirstLanguage>(); } }
        [DataMember]
        public string WrittenLanguageStr { get { return WrittenLanguage.ToString(); } set { WrittenLanguage = value.Convert<WrittenLanguage>(); } }
        [DataMember]
        public string LanguageSupportOptionStr { get { return LanguageSupportOption.ToString(); } set { LanguageSupportOption = value.Convert<LanguageSupportOptions>(); } }
        [DataMember]
        public string PrintOptionStr { get { return PrintOption.ToString(); } set { PrintOption = value.Convert<PrintOption>(); } }
        [DataMember]
        public string FeatureIDStr { get { return FeatureID.ToString(); } set { FeatureID = value.Convert<ProductFeature>(); } }
        [DataMember]
        public string PlatformStr { get { return Platform.ToString(); } set { Platform = value.Convert<ClientPlatform>(); } }
        /// <summary>
        /// A null array stays null in both directions. Otherwise each Activity becomes its name in
        /// the same order, and the setter converts the string array back to Activity values.
        /// </summary>
        [DataMember]
        public string[] ClientSupportedActivitiesStr { get { return ClientSupportedActivities != null ? ClientSupportedActivities.Select<Activity, string>(a => a.ToString()).ToArray<string>() : null; } set { ClientSupportedActivities = value == null ? null : value.Convert<Activity>(); } }
        /// <summary>
        /// Same mapping as ClientSupportedActivitiesStr, applied to the unsupported list.
        /// </summary>
        [DataMember]
        public string[] ClientUnsupportedActivitiesStr { get { return ClientUnsupportedActivities != null ? ClientUnsupportedActivities.Select<Activity, string>(a => a.ToString()).ToArray<string>() : null; } set { ClientUnsupportedActivities = value == null ? null : value.Convert<Activity>(); } }
        #endregion

        [DataMember]
        public string ClientVersion { get; set; }	// version number sent from client.  Examining this allows the code or the client to make decisions about whether the client is old or new before they call a function.

        /// <summary>
        /// Values are fixed explicitly, so the numeric form of English (0) and Spanish (1) stays
        /// the same if members are reordered.
        /// </summary>
        public enum ProductFeature  // identifies whether we're the Spanish or English product
        {
            English = 0,
            Spanish = 1
        };


        /// <summary>
        /// Sliverlight is 0 and Unity is 1. These numbers are what the enum form of Platform
        /// carries when serialized.
        /// </summary>
        public enum ClientPlatform  // identifies whether we're on flash or unity
        {
            Sliverlight = 0,
            Unity = 1
        }


        /// <summary>
        /// MemberwiseClone keeps the runtime type, so copying a StudentSession yields a
        /// StudentSession. Reference members such as Token, the activity arrays and
        /// CurrentlyPlayingActivitySpecificCollection are shared, so changing their contents shows
        /// in both objects. Reassigning a member on the copy does not affect the original.
        /// </summary>
        public SessionState GetShallowCopy()
        {

            return (SessionState)this.MemberwiseClone();
        }

    }

    /// <summary>
    /// Session used in menu mode. It adds a pass count and a ContentLevel, with ContentLevel also
    /// sent as text.
    /// </summary>
    [DataContract]
    public class MenuModeSession : SessionState
    {
        [DataMember]
        public int TimesThrough { get; set; }
        [DataMember]
        [DeprecatedSharedCode("Change ContentLevel [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/19/2014", ShareRevisionNumber = "13.5.34.17")]
        public ContentLevel ContentLevel { get; set; }

        #region added for silverlight

        /// <summary>
        /// Text form of ContentLevel: the getter returns the member name, and the setter parses
        /// text back.
        /// </summary>
        [DataMember]
        public string ContentLevelStr { get { return ContentLevel.ToString(); } set { ContentLevel = value.Convert<ContentLevel>(); } }

        #endregion
    }

    /// <summary>
    /// Session for a named student. It adds identity, timing, history and test results on top of
    /// the shared SessionState settings.
    /// </summary>
    [DataContract]
    public class StudentSession : SessionState
    {
        [DataMember]
        public string StudentName { get; set; }
        [DataMember]
        public string NickName { get; set; }
        [DataMember]
        public bool Authenticated { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change LastReviewMenuContentLevel [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public ContentLevel LastReviewMenuContentLevel { get; set; }
        [DataMember]
        public DateTime StartTime { get; set; }
        /// <summary>
        /// The prescribed and elapsed times use SerializableTimeSpan rather than TimeSpan.
        /// </summary>
        [DataMember]
        public SerializableTimeSpan PrescribedTime { get; set; }
        [DataMember]
        public SerializableTimeSpan ElapsedTime { get; set; }
        [DataMember]
        public string SessionHistory { get; set; }
        /// <summary>
        /// Nullable, so the session id can be left unset.
        /// </summary>
        [DataMember]
        public long? SessionId { get; set; }
        [DataMember]
        public bool IsSimSession { get; set; }

        /// <summary>
        /// TestSectionInstance results carried with the session.
        /// </summary>
        [DataMember]
        public TestSectionInstance TestResults { get; set; }
        // Made for Silverlight
        [DataMember]
        public string LastReviewMenuContentLevelStr { get { return LastReviewMenuContentLevel.ToString(); } set { LastReviewMenuContentLevel = value.Convert<ContentLevel>(); } }
    }
}
