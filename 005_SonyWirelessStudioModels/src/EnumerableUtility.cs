using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    internal static class EnumerableUtility
    {
        public static bool NullableSequenceEqual<TSource>(IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            // True when both are the same reference or both null, false when only one is null,
            // otherwise an element-wise SequenceEqual with the default comparer.
            return (first == second) ||
                   (first != null && second != null && first.SequenceEqual(second));
        }
    }
}
