using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイス関連のイベントのイベント引数を汎化したもの。
    /// </summary>
    /// <seealso cref="SendModeNotOK"/>
    /// <seealso cref="ConfigurationChanged"/>
    public class DeviceRelatedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="DeviceRelatedEventArgs"/>の新しいインスタンスを初期化する。
        /// </summary>
        /// <param name="device"><see cref="IDevice"/>。</param>
        public DeviceRelatedEventArgs(IDevice device)
        {
            // The device is stored without a null check, so handlers receive whatever the raiser
            // passes in.
            Device = device;
        }

        /// <summary>
        /// デバイスを取得する。
        /// </summary>
        public IDevice Device { get; }
    }
}
