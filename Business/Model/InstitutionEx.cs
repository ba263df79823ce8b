/*
 * An Institution with address, licence figures, play-at-home flags and a Lex scheduling setting,
 * plus who changed that setting, when, from which institution and why. It inherits Institution's
 * ID-only equality, so two InstitutionEx objects with the same ID are equal even if their details
 * differ. Only the change reason has a string mirror.
 */
using System;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    public class InstitutionEx : Institution
    {
        public string Address { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public string Country { get; set; }

        public int? LicenseLimit { get; set; }

        public int LicensesUsed { get; set; }

        /// <summary>
        /// Nullable like LicenseLimit. Nothing here derives it from LicenseLimit and LicensesUsed,
        /// so it holds whatever the caller assigns.
        /// </summary>
        public int? LicensesAvailable { get; set; }

        public DateTime LicenseExpiration { get; set; }

        public bool IsSiteInstitution { get; set; }

        public bool CanSetLimit { get; set; }

        public bool LexIsSchedulable { get; set; }

        public DateTime? LexChangeTime { get; set; }

        public long? LexChangeUserId { get; set; }

        public long? LexChangeInstitutionId { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change LexileTestAdministrationChangeReason" +
            " [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/12/2014", "13.3.26.2")]
        public LexileTestAdministrationChangeReason? LexChangeReasonId { get; set; }

        /// <summary>
        /// Null maps to null in both directions: a null reason reads as null, and setting null
        /// clears LexChangeReasonId instead of parsing. Any other string is parsed into the enum.
        /// </summary>
        [DataMember]
        public string LexChangeReasonIdStr
        {
            get
            {
                if (LexChangeReasonId == null)
                {
                    return null;
                }

                return LexChangeReasonId.ToString();
            }
            set
            {
                LexChangeReasonId = value != null
                    ? StringToEnumHelper.Convert<LexileTestAdministrationChangeReason>(value)
                    : default(LexileTestAdministrationChangeReason?);
            }
        }

        public bool PlayAtHomeEnabled { get; set; }

        public bool PlayAtHomeCurrentlyAllowed { get; set; }

        public int? SiteLicensesUsed { get; set; }

        public int? StandardLicensesUsed { get; set; }
    }
}
