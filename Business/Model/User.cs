/*
 * Data-contract user summary whose identity is its ID: Equals, GetHashCode and CompareTo look only
 * at ID. As a result, users with the same ID but different names count as duplicates in sets and
 * dictionaries.
 */
using System;
using System.Runtime.Serialization;

namespace Imagine.Business.Model
{
    [DataContract]
    public class User : IEquatable<User>, IComparable<User>
    {
        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Account { get; set; }

        /// <summary>
        /// Marked [Obsolete] but still a [DataMember], so it stays in the serialized contract.
        /// </summary>
        [Obsolete]
        [DataMember]
        public Photo Photo { get; set; }

        [DataMember]
        public long InstitutionID { get; set; }

        public bool Equals(User other)
        {
            return other != null && other.ID == this.ID;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is User))
            {
                return false;
            }
            return Equals(obj as User);
        }

        public override int GetHashCode()
        {
            return this.ID.ToString().GetHashCode();
        }

        public int CompareTo(User other)
        {
            // Null sorts before any user.
            if (other == null)
                return 1;
            return this.ID.CompareTo(other.ID);
        }
    }
}
