/*
 * Holds a target word with counters for shots fired at it and hits landed on it.
 */
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Blaster
{
    public class Target
    {
        public string Word { get; set; }

        public int ShotsAtWord { get; set; }

        public int HitsOnWord { get; set; }

        public Target(string word)
        {
            Word = word;
        }
    }
}
