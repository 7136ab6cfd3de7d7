/*
 * Null-tolerant sequence comparison: the same reference (including both null) is equal, one null
 * is unequal, otherwise elements are compared in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides the utility to enumerations.
	/// </summary>
	internal static class EnumerableUtility
	{
		public static bool NullableSequenceEqual<TSource>(IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			return ReferenceEquals(first, second) || ((first != null) && (second != null) && first.SequenceEqual(second));
		}
	}
}
