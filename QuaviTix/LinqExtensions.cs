/*
 * Flattens a tree lazily in depth-first pre-order: each item is yielded, then all of its
 * descendants through DescendBy, before its next sibling.
 */
using System;
using System.Collections.Generic;

namespace QuaviTix
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> Descendants<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> DescendBy)
        {
            foreach (T value in source)
            {
                yield return value;
                foreach (var child in DescendBy(value).Descendants(DescendBy))
                    yield return child;
            }
        }
    }
}
