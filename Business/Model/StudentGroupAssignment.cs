/*
 * Links a student to a group with a session time, and identifies each link by ID alone for
 * equality, hashing and ordering; two subclasses each add one flag.
 */
using System;

using QuaviTix.Util;

namespace Imagine.Business.Model
{
    public class StudentGroupAssignment : IEquatable<StudentGroupAssignment>, IComparable<StudentGroupAssignment>
    {
        public long ID { get; set; }
        public long StudentID { get; set; }
        public long GroupID { get; set; }
        public SerializableTimeSpan SessionTime { get; set; }

        public bool Equals(StudentGroupAssignment other)
        {
            return other != null && other.ID == this.ID;
        }

        public override bool Equals(object obj)
        {
            // Also rejects null. Subclass instances pass, so a StudentGroupLicense and a
            // StudentGroupAssignmentEx with the same ID are equal.
            if (!(obj is StudentGroupAssignment))
            {
                return false;
            }
            return Equals(obj as StudentGroupAssignment);
        }

        public override int GetHashCode()
        {
            // Hashes the ID's text, so equal IDs give equal hashes, matching Equals.
            return this.ID.ToString().GetHashCode();
        }

        public int CompareTo(StudentGroupAssignment other)
        {
            if (other == null)
                return 1;
            return this.ID.CompareTo(other.ID);
        }
    }

    public class StudentGroupLicense : StudentGroupAssignment
    {
        public bool CanRunStudent { get; set; }
    }

    public class StudentGroupAssignmentEx : StudentGroupAssignment
    {
        public bool Disabled { get; set; }
    }
}
