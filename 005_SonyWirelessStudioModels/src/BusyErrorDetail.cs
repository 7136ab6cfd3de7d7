// =====================================================================================
// using

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models {
	/// <summary>
	/// Value type: each copy carries its own Reason, and assigning it to IBusyErrorDetail boxes a
	/// copy.
	/// </summary>
	internal struct BusyErrorDetail : IBusyErrorDetail
	{
		public BusyErrorReasonType Reason {get; set;}
	}
}
