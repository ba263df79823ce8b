// Stand-in for ModestTree (the helper library shipped with Zenject): the LINQ helpers the callers use.
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class LinqExtensions
    {
        /// <summary>True when the sequence has no elements.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }
    }
}
