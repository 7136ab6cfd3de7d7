using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイス登録エラー情報。
	/// </summary>
	internal class DeviceRegistrationErrorInfo : IDeviceRegistrationErrorInfo
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="deviceType">エラーの要因となったデバイスのタイプ。</param>
		/// <param name="parentDeviceType">エラーの要因となったデバイスの親デバイスのタイプ。</param>
		/// <param name="maximumDeviceCount">
		/// エラーの要因となったデバイスの最大登録台数。
		/// エラーの原因がデバイス種別と子デバイス数の組み合わせ違反（AirTracなどが複数つながっている場合）であるときは 0 を設定する。
		/// </param>
		/// <remarks>
		/// ParentDeviceType と MaximumDeviceCount はオプションなので、省略した場合、 0 として扱われる。
		/// </remarks>
		public DeviceRegistrationErrorInfo
		(
			DeviceType deviceType,
			DeviceType parentDeviceType = DeviceType.Unknown,
			int maximumDeviceCount = 0
		)
		{
			// Only the device type is required; the parent type and maximum count default to
			// DeviceType.Unknown and 0 when omitted, so 0 stands for an unknown maximum.
			DeviceType = deviceType;
			ParentDeviceType = parentDeviceType;
			MaximumDeviceCount = maximumDeviceCount;
		}

		/// <summary>
		/// エラーの要因となったデバイスのタイプ。
		/// </summary>
		public DeviceType DeviceType { get; }

		/// <summary>
		/// エラーの要因となったデバイスの親デバイスのタイプ。
		/// </summary>
		public DeviceType ParentDeviceType { get; }

		/// <summary>
		/// エラーの要因となったデバイスの最大登録台数。
		/// 0 は、最大登録台数が不明であることを意味する。
		/// </summary>
		/// <remarks>
		/// エラーの原因がデバイス種別と子デバイス数の組み合わせ違反（AirTracなどが複数つながっている場合）であるときは 0 に設定される。
		/// </remarks>
		public int MaximumDeviceCount { get; }

		/// <summary>
		/// 文字列表現。
		/// </summary>
		/// <returns>文字列表現。</returns>
		public override string ToString()
		{
			// ParentDeviceType is not included in this text, so two errors that differ only in
			// their parent type print the same.
			return string.Format
			(
				"DeviceType={0}, MaximumDeviceCount={1}",
				DeviceType,
				MaximumDeviceCount
			);
		}
	}
}
