/*
 * Holds a class name and a sequence name as one value, sorted ordinally by class name and then by
 * sequence name. Equality and hashing also use just these two names, so equal pairs hash alike.
 */
using System;

namespace Imagine.Framework.ServerCommunication
{
    public class ActivityNamePair : IComparable
    {
        public ActivityNamePair()
        { }

        public string ClassName { get; set; }
        public string SequenceName { get; set; }
        
        #region IComparable Members

        /// <summary>
        ///     Orders by class name, then by sequence name; returns 0 if equal
        /// </summary>
        /// <param name="obj">Object</param>
        public int CompareTo(object obj)
        {
            // A null argument returns 1, ordering every pair after null.
            if (obj == null)
                return 1;

            ActivityNamePair target = obj as ActivityNamePair;

            // For ("A","X") against ("A","Y") the class names tie, so the ordinal sequence
            // comparison decides and gives a negative result.
            if (target != null)
                return string.CompareOrdinal(ClassName, target.ClassName) != 0
                         ? string.CompareOrdinal(ClassName, target.ClassName)
                         : string.CompareOrdinal(SequenceName, target.SequenceName);
            else
                throw new ArgumentException("Object is not ActivityNamePair");
        }
        #endregion

        public override int GetHashCode()
        {
            int hash = 13;

            // Both names must be non-null here; the line multiplies hash by (7 + the name's hash),
            // since *= applies after the addition.
            hash *= 7 + ClassName.GetHashCode();
            hash *= 7 + SequenceName.GetHashCode();

            return hash;

        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The is check also admits subclasses of ActivityNamePair.
            if (!(obj is ActivityNamePair))
                return false;

            // Equality rests on the two names.
            ActivityNamePair other = (ActivityNamePair)obj;
            return ClassName == other.ClassName && SequenceName == other.SequenceName;
        }
    }
}
