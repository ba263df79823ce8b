/*
 * Student record exchanged as a data contract. Equality, hashing and ordering use ID only, so
 * edits to the name or number never change identity.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Imagine.Business.Model;
using QuaviTix.Attributes;

namespace Imagine.Business.Model
{
    [DataContract]
    public class Student : IEquatable<Student>, IComparable<Student>
    {
        [DataMember]
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long")]
        public long ID { get; set; }

        [DataMember]
        public string PreferredName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Marked obsolete yet still a DataMember, so it is still written and read during
        /// serialization.
        /// </summary>
        [Obsolete]
        [DataMember]
        public Photo Photo { get; set; }

        [DataMember]
        public string Number { get; set; }

        /// <summary>
        /// Only a flag; the password itself is not part of this type.
        /// </summary>
        [DataMember]
        public bool HasPassword { get; set; }

        #region IEquatable<Student>

        public bool Equals(Student other)
        {
            // ReSharper disable once PossibleNullReferenceException
            return other.ID == ID;
        }

        #endregion

        public override bool Equals(object obj)
        {
            // A null or non-Student argument fails the is test and gives false.
            return (obj is Student) && Equals(obj as Student);
        }

        public override int GetHashCode()
        {
            return ID.ToString().GetHashCode();
        }

        #region IComparable<Student>

        public int CompareTo(Student other)
        {
            if (other == null)
            {
                // A null other sorts first.
                return 1;
            }

            return ID.CompareTo(other.ID);
        }

        #endregion
    }
}
