using System;
using System.Collections.Generic;
using Imagine.Interface.Factory;

namespace Imagine.Activities.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates), drawing from the activity's random factory so
        /// every order is equally likely. Arrays work too, since they are lists.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, IRandomFactory randomFactory)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = randomFactory.Next(i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }

        /// <summary>
        /// Shuffles three lists of the same length in place with one and the same permutation, so
        /// index i in all three still refers to the same item afterwards.
        /// </summary>
        public static void Shuffle<T1, T2, T3>(this IList<T1> list, IList<T2> second, IList<T3> third, IRandomFactory randomFactory)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = randomFactory.Next(i + 1);
                Swap(list, i, j);
                Swap(second, i, j);
                Swap(third, i, j);
            }
        }

        /// <summary>
        /// Returns the index of the first item from startIndex on that matches the predicate, or -1
        /// if none does.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate, int startIndex = 0)
        {
            for (int i = startIndex; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        private static void Swap<T>(IList<T> list, int i, int j)
        {
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
