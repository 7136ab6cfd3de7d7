/*
 * Linear-search helpers over any sequence that stop at the first element matching the predicate.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides extension methods for IEnumerable.
	/// </summary>
	internal static class EnumerableExtension
	{
		public static int FindIndex<T>(this IEnumerable<T> @this, Predicate<T> match)
		{
			var index = 0;

			foreach (var item in @this)
			{
				if (match(item))
				{
					return index;
				}

				index++;
			}

			// -1 means no match, and Exists relies on this value.
			return (-1);
		}

		public static T Find<T>(this IEnumerable<T> @this, Predicate<T> match)
		{
			foreach (var item in @this)
			{
				if (match(item))
				{
					return item;
				}
			}

			// This cannot be told apart from a matching element that equals default(T), such as
			// null.
			return default(T);
		}

		public static bool Exists<T>(this IEnumerable<T> @this, Predicate<T> match)
		{
			return EnumerableExtension.FindIndex(@this, match) != (-1);
		}
	}
}
