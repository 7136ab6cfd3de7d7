/*
 * Read-only text for the power switch state of the transmitter on a receiver channel. Value is
 * computed from the device property on each read, so both callbacks only re-raise Value so that
 * bindings fetch it again.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 電源入力を扱うデータソース
    /// </summary>
    public class PowerSWStateSource : DevicePropertySourceBase<IDeviceProperty<PowerSWState>>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">受信チャンネル</param>
        public PowerSWStateSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(TXPropertyIDs.PowerSWState) as IDeviceProperty<PowerSWState>)
        {
        }

        /// <summary>
        /// バインディングする値
        /// </summary>
        public string Value
        {
            get
            {
                // IsNoData is checked first, so the NoData text wins over whatever the property's
                // Value holds.
                return DeviceProperty.IsNoData ? CommonConstants.NoData : PowerSWStateToString(DeviceProperty.Value);
            }
        }

        /// <summary>
        /// デバイスプロパティの値が変更されたときに、PropertyChanged
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// デバイスプロパティのIsNoDataが変更されたときに、PropertyChanged
        /// </summary>
        protected override void OnDevicePropertyIsNoDataChanged()
        {
            base.OnDevicePropertyIsNoDataChanged();
            // Needed because Value can switch between the NoData text and the state even when the
            // state itself has not changed.
            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// 電源入力状態から文字列に変換
        /// </summary>
        private static string PowerSWStateToString(PowerSWState value)
        {
            // Off maps to "OFF" and On maps to "ON"; any other state yields an empty string rather
            // than an error.
            switch (value)
            {
                case PowerSWState.Off:
                    return "OFF";
                case PowerSWState.On:
                    return "ON";
                default:
                    return string.Empty;
            }
        }
    }
}
