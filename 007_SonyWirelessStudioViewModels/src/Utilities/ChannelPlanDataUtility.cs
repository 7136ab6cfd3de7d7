/*
 * Equality checks and display formatting for channel plan items. Band blocks and bands match on
 * their code alone, groups on index and name, and channels on index, name and frequency. Both
 * arguments are dereferenced, so neither may be null. The display helpers wrap a name or frequency
 * in parentheses when only recommended entries are meant to stand out and the entry is not
 * recommended.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class ChannelPlanDataUtility
    {
        public static bool Equals(IChannelPlanBandBlock value1, IChannelPlanBandBlock value2)
        {
            return value1.Code == value2.Code;
        }

        public static bool Equals(IChannelPlanBand value1, IChannelPlanBand value2)
        {
            return value1.Code == value2.Code;
        }

        public static bool Equals(IChannelPlanGroup value1, IChannelPlanGroup value2)
        {
            return value1.Index == value2.Index && string.Equals(value1.Name, value2.Name);
        }

        public static bool Equals(IChannelPlanChannel value1, IChannelPlanChannel value2)
        {
            return value1.Index == value2.Index && string.Equals(value1.Name, value2.Name) && value1.Frequency == value2.Frequency;
        }

        /// <summary>
        /// For example, "A1" that is not recommended gives "(A1)" under OnlyRecommendedGpCh and
        /// stays "A1" under any other display type.
        /// </summary>
        public static string ToDisplayString(string value, bool isRecommended, GpChDisplayType displayType)
        {
            if (displayType == GpChDisplayType.OnlyRecommendedGpCh && !isRecommended)
            {
                return "(" + value + ")";
            }

            return value;
        }

        /// <summary>
        /// The channel's name as the display type shows it.
        /// </summary>
        public static string ToDisplayString(this IChannelPlanChannel channel, GpChDisplayType displayType)
        {
            return ToDisplayString(channel.Name, channel.IsRecommended, displayType);
        }

        /// <summary>
        /// The channel's frequency (MHz) as the display type shows it.
        /// </summary>
        public static string ToDisplayFrequency(this IChannelPlanChannel channel, GpChDisplayType displayType)
        {
            // The frequency is first formatted by its own display conversion, then gets the same
            // parentheses rule as names.
            return ToDisplayString(channel.Frequency.ToDisplayString(), channel.IsRecommended, displayType);
        }
    }
}
