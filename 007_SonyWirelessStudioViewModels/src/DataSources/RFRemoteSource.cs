/*
 * Boolean source for a channel's RF remote setting, with all of its behaviour in
 * BoolDevicePropertySource. One constructor looks up the property on the channel by the RFRemote
 * ID; the other takes a property directly.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// RFリモートのタイプセレクタのデータソース
    /// </summary>
    public class RFRemoteSource : BoolDevicePropertySource
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">チャンネル</param>
        public RFRemoteSource(IReceiverChannel receiverChannel)
            : base(receiverChannel, RFRemotePropertyIDs.RFRemote)
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="deviceProperty">デバイスプロパティ</param>
        public RFRemoteSource(IDeviceProperty<bool> deviceProperty)
            : base(deviceProperty)
        {
        }

        private static readonly ILog Log = LogUtility.GetLogger(typeof(RFRemoteSource));
    }
}
