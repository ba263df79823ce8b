/*
 * Group record exchanged as a data contract. Equals, GetHashCode and CompareTo all use ID alone,
 * so two groups with the same ID but different names are equal and sort together. GroupType is
 * carried both as an enum and as its name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Imagine.Business.Model;
using QuaviTix;
using QuaviTix.Attributes;
using QuaviTix.Util;
using Imagine.Data.Runtime;

namespace Imagine.Business.Model
{
    [DataContract]
    public class Group : IEquatable<Group>, IComparable<Group>
    {
        [DataMember]
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long UserID { get; set; }

        [DataMember]
        public SerializableTimeSpan DefaultSessionTime { get; set; }

        [DataMember]
        public bool HasStudents { get; set; }
        
        [DataMember]
        [DeprecatedSharedCode("Change GroupType [DataMember] attribute to [XmlIgnore] to remove direct enum serialization.",
            "5/19/2014", "13.5.34.17")]
        public GroupType GroupType { get; set; }
        
        /// <summary>
        /// Text mirror of GroupType. Reading gives the enum member name. Writing parses through
        /// StringToEnumHelper and replaces GroupType, so reading always reflects the current
        /// GroupType.
        /// </summary>
        [DataMember]
        public string GroupTypeStr
        {
            get { return GroupType.ToString(); }
            set { GroupType = StringToEnumHelper.Convert<GroupType>(value); }
        }

        #region IEquatable<Group>

        public bool Equals(Group other)
        {
            // ReSharper disable once PossibleNullReferenceException
            return other.ID == ID;
        }

        #endregion

        public override bool Equals(object obj)
        {
            // The is test makes a null or non-Group argument return false.
            return (obj is Group) && Equals(obj as Group);
        }

        public override int GetHashCode()
        {
            // Hashes the decimal string of ID, so equal IDs give equal hash codes, matching
            // Equals.
            return ID.ToString().GetHashCode();
        }

        #region IComparable<Group>

        public int CompareTo(Group other)
        {
            // A null other sorts first: any group compares greater than null.
            if (other == null)
            {
                return 1;
            }

            return ID.CompareTo(other.ID);
        }

        #endregion
    }
}
