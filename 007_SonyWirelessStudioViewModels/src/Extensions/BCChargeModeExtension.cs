/*
 * Turns a charge mode into its on-screen label; Slow is shown as STORAGE, and any unlisted value
 * becomes an empty string.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides extension methods for BCChargeMode.
	/// </summary>
	internal static class BCChargeModeExtension
	{
		public static string ToDisplayName(this BCChargeMode @this)
		{
			switch (@this)
			{
				case BCChargeMode.Normal:
					return "NORMAL";
				case BCChargeMode.Slow:
					return "STORAGE";
				default:
					return string.Empty;
			}
		}
	}
}
