using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスのモデルを表す。
    /// <para>このクラスはイミュータブルです。</para>
    /// </summary>
    public class DeviceModelInfo : IDeviceModelInfo
    {
        /// <summary>
        /// <see cref="DeviceModelInfo"/>を初期化する。
        /// </summary>
        /// <param name="type">Type。</param>
        /// <param name="name">Name。</param>
        public DeviceModelInfo(DeviceModel type, string name)
        {
            // Name is not null-checked, unlike ChannelInfo, so a null name is accepted and kept as
            // is.
            Type = type;
            Name = name;
        }

        /// <summary>
        /// デバイスのモデルの汎用的な識別子を取得する。
        /// </summary>
        public DeviceModel Type { get; }

        /// <summary>
        /// デバイスのモデルのStudio Specの識別子を取得する。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// <see cref="DeviceModelInfo"/>の無効な値。
        /// <see cref="Type"/>: <see cref="DeviceModel.Unknown"/>、<see cref="Name"/>: <c>(empty string)</c>。
        /// </summary>
        public static readonly DeviceModelInfo Void = new DeviceModelInfo(DeviceModel.Unknown, string.Empty);
    }
}
