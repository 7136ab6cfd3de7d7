/*
 * Read-only uptime text for the transmitter on a receiver channel. The text is rebuilt from the
 * device property on each read, and both callbacks only re-raise Value.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 送信機の起動時間を扱うデータソース
    /// </summary>
    public class TransmitterTimeSource : DevicePropertySourceBase<IDeviceProperty<UptimeInfo>>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">受信チャンネル</param>
        public TransmitterTimeSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(TXPropertyIDs.Time) as IDeviceProperty<UptimeInfo>) { }

        /// <summary>
        /// バインディングする値
        /// </summary>
        public string Value
        {
            get
            {
                // This check comes before the Void test, so a NoData property shows the NoData
                // text even if its value is Void.
                if (DeviceProperty.IsNoData)
                {
                    return Constants.CommonConstants.NoData;
                }

                return FormatValue(DeviceProperty.Value);
            }
        }

        private static readonly string VOID_TIME_STRING = "--:--";

        private string FormatValue(UptimeInfo time)
        {
            // Void is shown as "--:--", so an unknown time keeps the same shape as a real one.
            if (time == UptimeInfo.Void)
            {
                return VOID_TIME_STRING;
            }
            else
            {
                // Each field is padded to at least two digits. For example, Hour 5 and Minute 7
                // give "05:07", and Hour 123 and Minute 0 give "123:00", because 00 sets a minimum
                // width and not a maximum.
                return string.Format("{0:00}:{1:00}", time.Hour, time.Minute);
            }
        }

        /// <summary>
        /// デバイスプロパティの値が変更されたときに、PropertyChangedを発火
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// デバイスプロパティのIsNoDataが変更されたときに、PropertyChangedを発火
        /// </summary>
        protected override void OnDevicePropertyIsNoDataChanged()
        {
            base.OnDevicePropertyIsNoDataChanged();
            RaisePropertyChanged("Value");
        }
    }
}
