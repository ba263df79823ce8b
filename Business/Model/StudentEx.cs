/*
 * Extends Student with the data-contract fields of a student record: names, password, test status,
 * language and grade settings, account and sign-on identifiers, and the Lex scheduling and change
 * fields. Each nullable enum here also has a string twin. The twin's getter returns the enum's
 * ToString name, and its setter parses the text through StringToEnumHelper.Convert, so both forms
 * read and write the same value. Null maps to null in both directions. Gender alone keeps a
 * private backing field so that its setter can fold NotSpecified into null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Util;
using QuaviTix.Attributes;

using SD = Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    [DataContract]
    public class StudentEx : Student
    {

        #region Student properties

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Holds either a specified gender or null; NotSpecified is never stored here because the
        /// setter replaces it with null.
        /// </summary>
        private SD.Gender? _gender;

        [DeprecatedSharedCode("Change Gender [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        [DataMember]
        public SD.Gender? Gender
        {
            get
            {
                return _gender;
            }
            [DeprecatedSharedCode("New NotSpecified value for Gender enum added. Treat NotSpecified value as nullable.", "5/12/2014", "13.3.26.2")]
            set
            {
                // Example: assigning NotSpecified leaves _gender null, so Gender and GenderStr
                // both read back null rather than the NotSpecified name.
                if (!value.HasValue || value.Value == SD.Gender.NotSpecified)
                {
                    _gender = null;
                }
                else
                {
                    _gender = value;
                }
            }
        }

        [DataMember]
        public TestStatus PreTest { get; set; }

        [DataMember]
        public TestStatus PostTest { get; set; }

        [DataMember]
        public TestStatus OnDemandTest { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change OralLanguage [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        public SD.FirstLanguage? OralLanguage { get; set; }

        [DeprecatedSharedCode("Change PrintoutLanguage [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        [DataMember]
        public SD.WrittenLanguage? PrintoutLanguage { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change GradeLevel [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        public SD.GradeLevel? GradeLevel { get; set; }

        /// <summary>
        /// Holds the types as plain strings; nothing in this class converts them to or from an
        /// enum.
        /// </summary>
        [DeprecatedSharedCode("Change StudentType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        [DataMember]
        public List<string> StudentTypes { get; set; }

        [DataMember]
        public String AccountName { get; set; }

        [DataMember]
        public string SsoID { get; set; }

        [DataMember]
        public Guid StudentGuid { get; set; }


        [DataMember]
        public bool LexIsSchedulable { get; set; }

        [DataMember]
        public DateTime? LexChangeTime { get; set; }

        [DataMember]
        public long? LexChangeUserId { get; set; }

        [DataMember]
        public long? LexChangeInstitutionId { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change LexChangeReasonId [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        public SD.LexileTestAdministrationChangeReason? LexChangeReasonId { get; set; }

        /// <summary>
        /// String form of LexChangeReasonId: the getter gives the enum member name, or null when no
        /// reason is set. The setter sends non-null text through StringToEnumHelper.Convert, and
        /// null clears the reason.
        /// </summary>
        [DataMember]
        public string LexChangeReasonIdStr
        {
            get
            {
                return LexChangeReasonId == null ? null : LexChangeReasonId.ToString();
            }
            set
            {
                LexChangeReasonId = value == null ? null : (SD.LexileTestAdministrationChangeReason?)StringToEnumHelper.Convert<SD.LexileTestAdministrationChangeReason>(value);
            }
        }

        #endregion

        /// <summary>
        /// Unlike the other string twins, GenderStr has no [DataMember], so only Gender is written
        /// by the data contract. Its setter still goes through Gender, so text that converts to
        /// NotSpecified also ends as null.
        /// </summary>
        public string GenderStr
        {
            get
            {
                return Gender == null ? null : Gender.ToString();
            }
            set
            {
                Gender = value == null ? null : (SD.Gender?)StringToEnumHelper.Convert<SD.Gender>(value);
            }
        }

        /// <summary>
        /// Reads and writes OralLanguage: null text clears it, and a null OralLanguage reads back
        /// as null text.
        /// </summary>
        [DataMember]
        public string OralLanguageStr
        {
            get
            {
                return OralLanguage == null ? null : OralLanguage.ToString();
            }
            set
            {
                OralLanguage = value == null ? null : (SD.FirstLanguage?)StringToEnumHelper.Convert<SD.FirstLanguage>(value);
            }
        }

        [DataMember]
        public string PrintoutLanguageStr
        {
            get
            {
                return PrintoutLanguage == null ? null : PrintoutLanguage.ToString();
            }
            set
            {
                PrintoutLanguage = value == null ? null : (SD.WrittenLanguage?)StringToEnumHelper.Convert<SD.WrittenLanguage>(value);
            }
        }

        [DataMember]
        public string GradeLevelStr
        {
            get
            {
                return GradeLevel == null ? null : GradeLevel.ToString();
            }
            set
            {
                // The cast to SD.GradeLevel? gives both branches of the conditional the same
                // nullable type, so null can be assigned.
                GradeLevel = value == null ? null : (SD.GradeLevel?)StringToEnumHelper.Convert<SD.GradeLevel>(value);
            }
        }
        
    }

    // Student pretest and posttest status.
    public class TestStatus
    {
        // true if pretest or posttest can be assigned based on the current student state.
        public bool Assignable { get; set; }

        // true if pretest or posttest is already assigned.
        public bool Assigned { get; set; }
    }
}
