/*
 * Extends User with the data-contract fields of a user account: role, language, credentials,
 * contact details and institution identifiers. Role and Language are non-nullable enums. Each is
 * paired with a string property whose getter returns the enum name and whose setter parses the
 * text through StringToEnumHelper.Convert into the same field.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using QuaviTix;
using QuaviTix.Attributes;
using SD = Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    [DataContract]
    public class UserEx : User
    {
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change Role [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        public SD.UserType Role { get; set; }

        [DataMember]
        [DeprecatedSharedCode("Change Language [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.", "5/12/2014", "13.3.26.2")]
        public SD.WrittenLanguage Language { get; set; }

        /// <summary>
        /// Serialized like every other member here, so the hash travels wherever a UserEx is sent.
        /// </summary>
        [DataMember]
        public byte[] PasswordHash { get; set; }

        [DataMember]
        public bool WindowsAuthentication { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public bool IsBuiltInAdmin { get; set; }

        /// <summary>
        /// A unique ID for the current row, without regard to any other user.
        /// </summary>
        [DataMember]
        public Guid UniqueID { get; set; }

        /// <summary>
        /// The unique ID shared by all users in the current Institution.
        /// </summary>
        [DataMember]
        public Guid InstitutionUniqueID { get; set; }

        [DataMember]
        public string InstitutionName { get; set; }

        /// <summary>
        /// External SSO ID.
        /// </summary>
        [DataMember]
        public string SsoID { get; set; }

        /// <summary>
        /// Because Role is not nullable, this getter never returns null; an unset Role reads as the
        /// text of the enum's default value.
        /// </summary>
        [DataMember]
        public string RoleStr
        {
            get
            {
                return Role.ToString();
            }
            set
            {
                // Unlike the string twins in StudentEx, there is no null check here, so the value
                // goes straight to StringToEnumHelper.Convert.
                Role = StringToEnumHelper.Convert<SD.UserType>(value);
            }
        }

        [DataMember]
        public string LanguageStr
        {
            get
            {
                return Language.ToString();
            }
            set
            {
                Language = StringToEnumHelper.Convert<SD.WrittenLanguage>(value);
            }
        }
        
    }
}
