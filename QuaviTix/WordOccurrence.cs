/*
 * Names the nth appearance of a word; it acts as a value key whose equality needs both the word
 * and the number to match.
 */
namespace QuaviTix
{
    public struct WordOccurrence
    {
        public readonly int Occurrence;
        public readonly string Word;

        public WordOccurrence(string word, int occurrence)
        {
            Word = word;
            Occurrence = occurrence;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WordOccurrence)) return false;
            var other = (WordOccurrence)obj;
            return Word == other.Word && Occurrence == other.Occurrence;
        }

        public override int GetHashCode()
        {
            // A null Word adds nothing, so (null, 2) hashes to the hash of 2 without throwing.
            var hash = Occurrence.GetHashCode();
            if (Word != null)
                hash += Word.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            // Formats as (word, occurrence), for example (cat, 2).
            return string.Format("({0}, {1})", Word, Occurrence);
        }
    }
}
