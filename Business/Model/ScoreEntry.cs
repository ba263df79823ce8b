/*
 * One score row for an activity data set. It holds a timestamp, the activity, lesson, strand and
 * skill names, and how many items were possible versus correct. SkillType and the optional
 * SkillGroup each travel both as enums and as name strings.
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
    public class ScoreEntry
    {
        [DataMember]
        public long ScoreID { get; set; }

        [DataMember]
        public DateTime DateTime { get; set; }

        [DataMember]
        public string ActivityName { get; set; }

        [DataMember]
        public int DataSetNumber { get; set; }

        [DataMember]
        public string DataSetName { get; set; }

        [DataMember]
        public string SkillName { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change SkillType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public SkillType SkillType { get; set; }

        /// <summary>
        /// Nullable, unlike SkillType, so an entry may have no skill group.
        /// </summary>
        [DataMember]
        [DeprecatedSharedCode("Change SkillGroup [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public SkillGroup? SkillGroup { get; set; }

        /// <summary>
        /// These are raw counts only. No ratio is computed, and Mastered is stored independently
        /// rather than derived from them.
        /// </summary>
        [DataMember]
        public int NumPossible { get; set; }

        [DataMember]
        public int NumCorrect { get; set; }

        [DataMember]
        public bool Mastered { get; set; }

        [DataMember]
        public string LessonName { get; set; }

        [DataMember]
        public string LessonBranchName { get; set; }

        [DataMember]
        public string StrandName { get; set; }

        /// <summary>
        /// Reads the enum name. Writing parses the name and replaces SkillType.
        /// </summary>
        [DataMember]
        public string SkillTypeStr
        {
            get { return SkillType.ToString(); }
            set { SkillType = StringToEnumHelper.Convert<SkillType>(value); }
        }

        [DataMember]
        public string SkillGroupStr
        {
            // Null maps to null in both directions, so a missing group survives a round trip. A
            // non-null string is parsed into SkillGroup.
            get
            {
                if (SkillGroup == null)
                {
                    return null;
                }
                
                return SkillGroup.ToString();
            }
            set
            {
                SkillGroup = value != null
                    ? StringToEnumHelper.Convert<SkillGroup>(value)
                    : default(SkillGroup?);
            }
        }
    }
}
