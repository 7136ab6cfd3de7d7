namespace Sony.WirelessStudio.Models.Constants
{
	/// <summary>
	/// A set of model constants.
	/// </summary>
	internal static class DeviceConstants
	{
		/// <summary>
		/// The maximum number of Rx Units on a WS project
		/// </summary>
		public static int MaximumNumberOfReceivers = 41;

		/// <summary>
		/// The maximum number of Tx Units (Remote Control, 8000,5000) on a WS project
		/// </summary>
		public static int MaximumNumberOfRemoteControlUnits = 15;

		/// <summary>
		/// The maximum number of Tx Units (Portable Base, DWB-2) on a WS project
		/// </summary>
		public static int MaximumNumberOfPortableBaseUnits = 14;

		/// <summary>
		/// The maximum number of Tx Units (TA-05) on a WS project.
		/// </summary>
		public static int MaximumNumberOfBatteryChargers = 41;
	}
}
