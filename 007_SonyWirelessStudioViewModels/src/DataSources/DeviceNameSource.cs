/*
 * Exposes a device's name as a two-way string for binding. Names from the device reach Value
 * through UpdateValue, which stores the name via SetValue and raises Value only on a real change.
 * Edits made through the Value setter are stored locally first and then passed to ChangeValue.
 * After a change syncs or its task finishes, UpdateValue re-reads the device so Value mirrors it
 * again, while ValueForDisplay separately follows the property's DisplayName.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// デバイスネームのデータソース
    /// </summary>
    public class DeviceNameSource : StandardDevicePropertySourceBase<IDeviceNameProperty>, IStringSource
    {
        /// <summary>
        /// Starts empty so that the constructor's first UpdateValue raises Value whenever the
        /// device already holds a name.
        /// </summary>
        private string value = string.Empty;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DeviceNameSource(IDeviceNameProperty property)
            : base(property)
        {
            UpdateValue();
        }

        /// <summary>
        /// 名称post時リトライ用
        /// </summary>
        public DeviceNameSource()
        {
            // No property is given here, so UpdateValue is not run and Value stays empty.
            ;
        }

        #region prop.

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
                // ChangeValue runs only when SetValue reports a change, so assigning the current
                // name makes no call.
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
        #endregion

        /// <summary>
        /// 値を更新
        /// </summary>
        private void UpdateValue()
        {
            // Goes through SetValue rather than the Value setter, so a refresh from the device is
            // never sent back through ChangeValue.
            SetValue(GetSourceValue());
        }

        /// <summary>
        /// ソースの取得
        /// </summary>
        /// <returns></returns>
        private string GetSourceValue()
        {
            // With no device property behind this source, the NoFunction text is shown instead of
            // a name.
            if (IsEmptyDeviceProperty)
            {
                return Constants.CommonConstants.NoFunction;
            }

            return DeviceProperty.Value;
        }

        /// <summary>
        /// 値の表示文字列
        /// </summary>
        public string ValueForDisplay
        {
            get
            {
                return IsEmptyDeviceProperty ? Constants.CommonConstants.NoFunction : DeviceProperty.DisplayName;
            }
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

            if (propertyName == "DisplayName")
            {
                RaisePropertyChanged("ValueForDisplay");
            }
        }

        /// <summary>
        /// 値変更成功時のコールバック
        /// </summary>
        protected override void OnChangeValueSync()
        {
            // Queued on the UI dispatcher through MvvmLight's DispatcherHelper, so the
            // RaisePropertyChanged inside UpdateValue happens on that thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.RunAsync(() => { UpdateValue(); });
        }

        /// <summary>
        /// 変更タスクが終了したときに実行
        /// </summary>
        /// <param name="task"></param>
        protected override void ValueChangerTask_Finished(Sony.WirelessStudio.ModelInterfaces.ITask<Sony.WirelessStudio.ModelInterfaces.ITaskResult> task)
        {
            // The task argument is not inspected; Value is re-read from the device property
            // whatever the outcome.
            UpdateValue();
        }

        private static readonly ILog Log = LogUtility.GetLogger(typeof(DeviceNameSource));
    }
}
