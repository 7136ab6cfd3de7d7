using System;

namespace Sony.WirelessStudio.Views.Extensions
{
    internal static class GenericExtension
    {
        /// <summary>
        /// Runs the action on the value and returns the same value, for chaining.
        /// </summary>
        public static T Do<T>(this T @this, Action<T> action)
        {
            action(@this);
            return @this;
        }
    }
}
