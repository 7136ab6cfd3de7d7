/*
 * Do runs an action on a value and returns that same value for chaining.
 */
using System;

namespace Sony.WirelessStudio.Models.Extensions
{
    internal static class GenericExtension
    {
        public static T Do<T>(this T @this, Action<T> action)
        {
            action(@this);
            return @this;
        }
    }
}
