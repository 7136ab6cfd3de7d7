using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// Band、Gp、Channelの組を表す構造体
	/// </summary>
	internal struct BandGpChInfo : IBandGpChInfo
	{
		/// <summary>
		/// Band情報
		/// </summary>
		public BandInfo Band { get; set; }

		/// <summary>
		/// Gp情報
		/// </summary>
		public GroupInfo Group { get; set; }

		/// <summary>
		/// Channel情報
		/// </summary>
		public ChannelInfo Channel { get; set; }
	}
}
