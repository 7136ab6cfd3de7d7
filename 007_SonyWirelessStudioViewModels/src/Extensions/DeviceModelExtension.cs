using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides extension methods for DeviceModel.
	/// </summary>
	internal static class DeviceModelExtension
	{
		/// <summary>
		/// Only DWR_P01DN counts as a portable receiver.
		/// </summary>
		public static bool IsForPortableReceiver(this DeviceModel @this)
		{
			switch (@this)
			{
				case DeviceModel.DWR_P01DN:
					return true;
				default:
					return false;
			}
		}
	}
}
