/*
 * Provides the title text "ATT" or "Gain" for the attenuation control, following the shared ATT
 * display mode. The title is computed when the object is constructed, and a weak subscription
 * recomputes it on the UI thread when the mode changes. Cleanup ends the subscription. The static
 * MakeValue holds the mode-to-text mapping.
 */
using System.ComponentModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// AttかGainのタイトル文字列を提供するクラス
    /// </summary>
    public class TxAttTitleSource : ObservableObject, IStringSource, ICleanup
    {
        private readonly IOtherSetting _otherSetting;
        private string _value = string.Empty;

        /// <summary>
        /// <see cref="TxAttTitleSource"/> クラスのコンストラクタ
        /// </summary>
        public TxAttTitleSource()
        {
            // Takes the shared setting from the model registry and computes the first title before
            // subscribing.
            _otherSetting = Models.Get<IOtherSetting>();
            _value = MakeValue(_otherSetting.ATTDisplayMode);
            this._otherSetting.ObserveWeakly(OtherSetting_PropertyChanged);
        }

        public string Value
        {
            get { return _value; }

            set
            {
                // Notifies only on a real change, so a mode event that leaves the title the same
                // raises nothing.
                if (_value != value)
                {
                    _value = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// PropertyChangedイベントからメソッドを外す
        /// </summary>
        public void Cleanup()
        {
            // Ends the weak subscription, so later mode changes no longer update this title.
            this._otherSetting.UnobserveWeakly(OtherSetting_PropertyChanged);
        }

        private void OtherSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ATTDisplayMode")
            {
                // Moves the update to the UI thread, since Value is bound by the view whichever
                // thread raised the change.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Value = MakeValue(_otherSetting.ATTDisplayMode);
                });
            }
        }

        /// <summary>
        /// ATT表示モードからタイトル文字列を作り出す
        /// </summary>
        /// <param name="attDisplayMode">ATT表示モード</param>
        /// <returns>タイトル文字列</returns>
        public static string MakeValue(ATTDisplayMode attDisplayMode)
        {
            // Any mode other than ATT or Gain gives an empty title.
            switch (attDisplayMode)
            {
                case ATTDisplayMode.ATT:
                    return "ATT";
                case ATTDisplayMode.Gain:
                    return "Gain";
                default:
                    return string.Empty;
            }
        }
    }
}
