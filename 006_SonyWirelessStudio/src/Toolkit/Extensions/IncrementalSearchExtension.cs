/*
 * Sequence search helpers driven by a caller-supplied function.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit.Extensions
{
    public static class IncrementalSearchExtension
    {
        /// <summary>
        /// Eager, not deferred: sources is enumerated once at call time into a new list, keeping
        /// source order.
        /// </summary>
        public static IEnumerable<T> GetPartialSearchList<T,U>(this IEnumerable<T> sources, U key, Func<T, U, bool> function)
        {
            List<T> items = new List<T>();
            foreach(var source in sources)
            {
                if (function(source, key))
                {
                    items.Add(source);
                }
            }
            return items;
        }
        /// <summary>
        /// Returns the first non-null result of function, which may differ from the element itself,
        /// or without function the first element whose Equals matches key. Returns default(T) when
        /// nothing matches. Example: ["ab","cd"] with key "cd" and no function returns "cd".
        /// </summary>
        public static T ConteinsKey<T,U>(this IEnumerable<T> sources, U key, Func<T, U, T> function=null) 
        {
            var target = default(T);
            foreach (var source in sources)
            {
                if (function != null)
                {
                    var tmp = function(source, key);
                    // For a value type T this check always passes, so the first element's result
                    // is returned.
                    if (tmp != null)
                    {
                        target = tmp;
                        break;
                    }
                }
                else
                {
                    if (source.Equals(key))
                    {
                        target = source;
                        break;
                    }
                }
            }
            return target;
        }
    }
}
