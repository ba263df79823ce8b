/*
 * Defines the serializable shapes that carry activity scoring, activity menu choices, saved
 * key/value data and review-menu availability between the parts of the program. ScoringData groups
 * per-skill MasteryData and PercentageData, and each of those holds its own ResponseData records.
 * ActivitySpecificBase is an abstract root whose derived types are registered with both the XML
 * serializer (XmlInclude) and the data-contract serializer (KnownType), so an array typed as the
 * base can carry any of them. The review-menu types nest from section to activity to data set to
 * ActivitySpecificSection. Each level keeps a private list that the serializers skip, and exposes
 * it as an array property that they read and replace instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using QuaviTix.Util;
using QuaviTix.Attributes;
using QuaviTix;
using Imagine.Data;
using Imagine.Data.Runtime;
using System.Runtime.Serialization;

namespace Imagine.Business.Model
{
    #region Scoring Data
    public class ScoringData
    {
        public MasteryData[] MasteryDataCollection { get; set; }
        public PercentageData[] PercentageDataCollection { get; set; }
        public int OverrideCorrectCount { get; set; }   // ONLY to be used in testing strategies, not activities.  -1 if not running test strategies. 
    }
    #region mastery data

    public class MasteryData
    {
        public string SkillName { get; set; }
        public bool Mastered { get; set; }
        public ResponseData[] Responses { get; set; }
    }

    public class ResponseData
    {
        public short Response { get; set; }
        public short AttemptNumber { get; set; }
        public short QuestionNumber { get; set; }
    }

    public class PercentageData
    {
        public string SkillName { get; set; }
        public short NumCorrect { get; set; }
        public short NumPossible { get; set; }
        public ResponseData[] Responses { get; set; }
    }

    #endregion
    #endregion

    #region ActivitySpecific data
    /// <summary>
    /// Each derived type is listed in both the XmlInclude and the KnownType attributes. A subclass
    /// added to only one list is not recognized by the other serializer when it sits in a field
    /// typed as ActivitySpecificBase.
    /// </summary>
    [DataContract]
    [XmlInclude(typeof(ActivitySpecificData))]
    [KnownType(typeof(ActivityMenuChoice))]
    [KnownType(typeof(ActivitySpecificData))]
    [XmlInclude(typeof(ReviewMenuEnabledActivitySection))]
    [KnownType(typeof(RecordingData))]
    [XmlInclude(typeof(ActivityMenuChoice))]
    [XmlInclude(typeof(RecordingData))]
    [KnownType(typeof(ReviewMenuEnabledActivitySection))]
    public abstract class ActivitySpecificBase
    {

    }

    [DataContract]
    public class ActivityMenuChoice : ActivitySpecificBase
    {

        /// <summary>
        /// Action is written both as the enum here and as text through ActionStr, so a payload
        /// carries the value twice. When both are read, whichever setter runs last decides the
        /// value.
        /// </summary>
        [DataMember]
        [DeprecatedSharedCode("Change Action [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", ShareRevisionDate = "5/12/2014", ShareRevisionNumber = "13.3.26.2")]
        public Actions Action { get; set; }
        [DataMember]
        public ActivityMenuActivitySelection ActivitySelection { get; set; }

        #region strings for Silverlight

        /// <summary>
        /// Text form of Action. The getter yields the member name, for example "GoOn", and the
        /// setter turns text back into Actions through the Convert extension.
        /// </summary>
        [DataMember]
        public string ActionStr { get { return Action.ToString(); } set { Action = value.Convert<Actions>(); } }

        #endregion

        public enum Actions
        {
            ActivitySelected,
            SelectedDifferentReviewActivity,
            GoOn
        }
    }

    [DataContract]
    public class ActivityMenuActivitySelection
    {
        [DataMember]
        public string ActivityName { get; set; }
        [DataMember]
        public short DataSet { get; set; }
        /// <summary>
        /// Elements are plain Name/Value pairs of ActivitySpecificData.
        /// </summary>
        [DataMember]
        public ActivitySpecificData[] ActivitySpecificDataCollection { get; set; }
    }
    [DataContract]
    public class ActivitySpecificData : ActivitySpecificBase
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
    #endregion

    #region activity saved data (SSLD)

    /// <summary>
    /// Key/value pair of saved activity data, carried in
    /// CompletedActivityData.ActivitySavedDataCollection.
    /// </summary>
    [DataContract]
    public class ActivitySavedData
    {
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
    #endregion

    #region review menu enabled activity sections

    public class ReviewMenuEnabledActivitySection : ActivitySpecificBase
    {
        /// <summary>
        /// Both serializers skip this list. The ReviewMenuEnabledActivityCollection property is
        /// what gets written and read in its place.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        private List<ReviewMenuEnabledActivity> _rmeaList = new List<ReviewMenuEnabledActivity>();

        /// <summary>
        /// Appends without checking, so the same activity can appear more than once.
        /// </summary>
        public void Add(ReviewMenuEnabledActivity rmea)
        {
            _rmeaList.Add(rmea);
        }

        public ReviewMenuEnabledActivity[] ReviewMenuEnabledActivityCollection
        {
            // Returns a fresh array on each call, so assigning into the returned array does not
            // change the section. Use Add or the setter instead.
            get { return _rmeaList.ToArray(); }
            // Copies the given array into a new list, replacing everything added before. A null
            // array makes the List constructor throw ArgumentNullException.
            set { _rmeaList = new List<ReviewMenuEnabledActivity>(value); }
        }
    }

    public class ReviewMenuEnabledActivity
    {
        public string Name { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        private List<ReviewMenuEnabledDataSet> _rmedList = new List<ReviewMenuEnabledDataSet>();

        public void Add(ReviewMenuEnabledDataSet rmed)
        {
            _rmedList.Add(rmed);
        }

        public ReviewMenuEnabledDataSet[] ReviewMenuEnabledDataSetsCollection
        {
            get { return _rmedList.ToArray(); }
            // Replaces the whole list with a copy of the array. Null throws, as with the other
            // collection setters.
            set { _rmedList = new List<ReviewMenuEnabledDataSet>(value); }
        }
    }

    public class ReviewMenuEnabledDataSet
    {
        [IgnoreDataMember]
        [XmlIgnore]
        private List<ActivitySpecificSection> _assList = new List<ActivitySpecificSection>();

        public int Num { get; set; }

        public void Add(ActivitySpecificSection ass)
        {
            _assList.Add(ass);
        }

        /// <summary>
        /// Same copy-on-get and replace-on-set behaviour as the other review-menu collections.
        /// </summary>
        public ActivitySpecificSection[] ReviewMenuActivitySpecificCollection
        {
            get { return _assList.ToArray(); }
            set { _assList = new List<ActivitySpecificSection>(value); }
        }
    }

    public class ActivitySpecificSection
    {
        [IgnoreDataMember]
        [XmlIgnore]
        private SerializableDictionary _actSpec = new SerializableDictionary();

        public void Add(string key, string value)
        {
            _actSpec.Add(key, value);
        }

        public string this[string str] { get { return _actSpec[str]; } set { _actSpec[str] = value; } }

        /// <summary>
        /// The getter hands out the live dictionary, not a copy, so changes made through it alter
        /// this section.
        /// </summary>
        public SerializableDictionary ActivitySpecific
        {
            get { return _actSpec; }
            set { _actSpec = value; }
        }

        /// <summary>
        /// Casts obj directly, so any other type throws InvalidCastException. A null obj fails when
        /// ComparisonHelper is called on it. The result is a culture-aware string comparison of the
        /// two flattened forms.
        /// </summary>
        public int CompareTo(object obj)
        {
            ActivitySpecificSection d = (ActivitySpecificSection)obj;

            string thisHelper = ComparisonHelper();
            string dHelper = d.ComparisonHelper();
            int retVal = thisHelper.CompareTo(dHelper);
            return retVal;
        }

        /// <summary>
        /// Appends each "key,value" pair in sorted key order, so insertion order does not affect
        /// the result. For example, entries b=2 and a=1 give "a,1b,2".
        /// </summary>
        private string ComparisonHelper()
        {
            StringBuilder sBuild = new StringBuilder();
            foreach (string key in _actSpec.Keys.OrderBy(x => x))
            {
                sBuild.Append(key + "," + _actSpec[key]);
            }
            return sBuild.ToString();
        }
    }

    #endregion
}
