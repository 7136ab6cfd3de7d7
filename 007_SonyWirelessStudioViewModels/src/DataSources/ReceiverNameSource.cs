using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 受信機名称のデータソース
    /// </summary>
    public class ReceiverNameSource : DeviceNameSource
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ReceiverNameSource(IReceiver receiver)
            : base(receiver.GetProperty(RXPropertyIDs.ReceiverName) as IDeviceNameProperty)
        {
        }
    }
}
