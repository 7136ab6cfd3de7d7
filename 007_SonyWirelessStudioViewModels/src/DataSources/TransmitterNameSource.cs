/*
 * Two-way string source for the transmitter name on a receiver channel. Names from the device
 * reach Value through UpdateValue, which stores the name via SetValue and raises Value only on a
 * real change. Edits made through the Value setter are stored first and then passed to
 * ChangeValue. When a change task finishes, the name is re-read so that Value tracks the device
 * again. ValueForDisplay reads DisplayValue and is re-raised when the property reports a change to
 * it.
 */
using System.Runtime.CompilerServices;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;
using log4net;


namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 送信機名称のデータソース
    /// </summary>
    public class TransmitterNameSource : StandardDevicePropertySourceBase<IDeviceProperty<string>>, IStringSource
    {

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">レシーバーチャンネル</param>
        public TransmitterNameSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.TransmitterName) as IDeviceProperty<string>)
        {
        }

        /// <summary>
        /// Empty at the start, so the first UpdateValue in the constructor raises Value whenever
        /// the device already holds a name.
        /// </summary>
        private string value = string.Empty;
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="deviceProperty">送信機名称デバイスプロパティ</param>
        public TransmitterNameSource(IDeviceProperty<string> deviceProperty)
            : base(deviceProperty)
        {
            UpdateValue();
        }

        /// <summary>
        /// 値
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Skipped when the text is unchanged, so re-entering the same name makes no
                // ChangeValue call.
                if (SetValue(value))
                    ChangeValue(value);
            }
        }

        private bool SetValue(string value)
        {
            if (this.value != value)
            {
                this.value = value;
                RaisePropertyChanged("Value");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 値を更新
        /// </summary>
        private void UpdateValue()
        {
            // Uses SetValue rather than the Value setter, so a refresh from the device is not sent
            // back through ChangeValue. Unlike DeviceNameSource, there is no fallback for an empty
            // property here.
            SetValue(DeviceProperty.Value);
        }

        /// <summary>
        /// 値の表示文字列
        /// </summary>
        public string ValueForDisplay
        {
            get
            {
                // DisplayValue is read from the property viewed as ITransmitterNameProperty, not
                // from the stored Value.
                return (DeviceProperty as ITransmitterNameProperty).DisplayValue;
            }
        }

        /// <summary>
        /// デバイスプロパティのIsNoDataが変更されたときに呼び出されるコールバック
        /// </summary>
        protected override void OnDevicePropertyIsNoDataChanged()
        {
            base.OnDevicePropertyIsNoDataChanged();
            // Only re-raises Value; the stored name is not re-read at this point.
            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// デバイスプロパティの値が変更されたときに呼び出されるコールバック
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            UpdateValue();
        }

        /// <summary>
        /// デバイスプロパティのPropertyChangedが発火したときに呼び出されるコールバック
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnDevicePropertyPropertyChanged(string propertyName)
        {
            base.OnDevicePropertyPropertyChanged(propertyName);

            if (propertyName == "DisplayValue")
            {
                RaisePropertyChanged("ValueForDisplay");
            }
        }

        /// <summary>
        /// 値変更成功時のコールバック
        /// </summary>
        /// <param name="task"></param>
        protected override void ValueChangerTask_Finished(Sony.WirelessStudio.ModelInterfaces.ITask<Sony.WirelessStudio.ModelInterfaces.ITaskResult> task)
        {
            UpdateValue();
        }

        private static readonly ILog Log = LogUtility.GetLogger(typeof(TransmitterNameSource));
    }
}
