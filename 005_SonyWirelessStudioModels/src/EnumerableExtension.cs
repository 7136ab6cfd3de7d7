using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Predicate-based search helpers for any sequence, each stopping at the first match.
    /// </summary>
    internal static class EnumerableExtension
    {
        /// <summary>
        /// Returns the zero-based position of the first match, e.g. 1 for [3, 8, 8] matching 8, or
        /// -1 when nothing matches.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> @this, Predicate<T> match)
        {
            int i = 0;
            foreach (var item in @this)
            {
                if (match(item))
                    return i;

                ++i;
            }
            return -1;
        }

        public static T Find<T>(this IEnumerable<T> @this, Predicate<T> match)
        {
            foreach (var item in @this)
            {
                if (match(item))
                    return item;
            }

            // With no match this is default(T), null for reference types, so a matched null
            // element looks the same as no match.
            return default(T);
        }

        public static bool Exists<T>(this IEnumerable<T> @this, Predicate<T> match)
        {
            return @this.FindIndex(match) != -1;
        }
    }
}
