/*
 * Maps a battery display mode to its uppercase label; RemainTime reads as TIME, and any unlisted
 * value yields an empty string.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides extension methods for BatteryDisplayMode.
	/// </summary>
	internal static class BatteryDisplayModeExtension
	{
		public static string ToDisplayName(this BatteryDisplayMode @this)
		{
			switch (@this)
			{
				case BatteryDisplayMode.Icon:
					return "ICON";
				case BatteryDisplayMode.Percent:
					return "PERCENT";
				case BatteryDisplayMode.RemainTime:
					return "TIME";
				default:
					return string.Empty;
			}
		}
	}
}
