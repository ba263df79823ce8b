using System;
using QuaviTix;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// The key of a media set's audio table: an audio name and its spoken language (null for the
    /// language-neutral entry). Two lookups with the same name and language are equal.
    /// </summary>
    public class AudioLookup : IEquatable<AudioLookup>
    {
        public AudioLookup(string name, Language? language)
        {
            Name = name;
            Language = language;
        }

        public string Name { get; private set; }

        public Language? Language { get; private set; }

        public bool Equals(AudioLookup other)
        {
            if (ReferenceEquals(other, null))
                return false;
            return string.Equals(Name, other.Name) && Language == other.Language;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AudioLookup);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ Language.GetHashCode();
            }
        }

        public override string ToString()
        {
            return Language.HasValue ? Name + " (" + Language.Value + ")" : Name;
        }
    }
}
