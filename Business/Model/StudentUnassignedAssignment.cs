/*
 * Pairs a student ID with an institution ID under its own ID. Equality, hashing and ordering use
 * that ID only, so differing StudentID or InstitutionID values never make two records unequal.
 */
using System;

namespace Imagine.Business.Model
{
    public class StudentUnassignedAssignment : IEquatable<StudentUnassignedAssignment>, IComparable<StudentUnassignedAssignment>
    {
        public long ID { get; set; }
        public long StudentID { get; set; }
        public long InstitutionID { get; set; }


        public bool Equals(StudentUnassignedAssignment other)
        {
            return other != null && other.ID == this.ID;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is StudentUnassignedAssignment))
            {
                return false;
            }
            return Equals(obj as StudentUnassignedAssignment);
        }

        public override int GetHashCode()
        {
            return this.ID.ToString().GetHashCode();
        }

        public int CompareTo(StudentUnassignedAssignment other)
        {
            // A null other sorts before this instance, so nulls come first in ascending sorts.
            if (other == null)
                return 1;
            return this.ID.CompareTo(other.ID);
        }
    }
}
