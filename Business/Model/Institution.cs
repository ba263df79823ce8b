/*
 * Institution node with an optional parent ID. Equals, GetHashCode and CompareTo all use ID only,
 * so other fields never affect equality or sort order.
 */
using System;

namespace Imagine.Business.Model
{
    public class Institution : IEquatable<Institution>, IComparable<Institution>
    {
        public long ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null when no parent institution is set.
        /// </summary>
        public long? ParentID { get; set; }

        #region IEquatable<Institution>

        public bool Equals(Institution other)
        {
            // ReSharper disable once PossibleNullReferenceException
            return other.ID == ID;
        }

        #endregion

        public override bool Equals(object obj)
        {
            // A null or non-Institution argument fails the is test and gives false.
            return (obj is Institution) && Equals(obj as Institution);
        }

        public override int GetHashCode()
        {
            return ID.ToString().GetHashCode();
        }

        #region IComparable<Institution>

        public int CompareTo(Institution other)
        {
            if (other == null)
            {
                return 1;
            }
            
            return ID.CompareTo(other.ID);
        }

        #endregion
    }
}
