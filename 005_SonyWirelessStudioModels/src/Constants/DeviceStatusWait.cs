namespace Sony.WirelessStudio.Models.Constants
{
	/// <summary>
	/// A set of constants for waiting device status to be updated.
	/// </summary>
	static class DeviceStatusWait
	{
		/// <summary>
		/// The timeout value in milliseconds.
		/// </summary>
		public static readonly int TimeoutInMilliSec = 5000; // 5 seconds

		/// <summary>
		/// The timeout value in milliseconds for spectrum scan.
		/// </summary>
		public static readonly int TimeoutForSpectrumScan = 5000; // 5 seconds

		/// <summary>
		/// The interval in milliseconds.
		/// </summary>
		public static readonly int IntervalInMilliSec = 30; // 30 milliseconds
	}
}
