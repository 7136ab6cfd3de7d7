/*
 * Wraps a receiver channel's label source for the label setting view. It decorates the no-function
 * text, hands edits to an external delegate instead of writing them itself, and is enabled only
 * when the running mode and the inner source both allow it. Changes from the inner source and from
 * the configuration are relayed as this object's own notifications, and Cleanup removes both
 * subscriptions before cleaning up the inner source.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Threading;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RXCHLabelSettingRXChannelLabelSource : GalaSoft.MvvmLight.ViewModelBase
    {
        readonly IConfiguration _config;
        readonly RXChannelLabelSource _innerSource;

        /// <summary>
        /// The only path by which an edit reaches the label; when it is null, edits are dropped and
        /// the view is refreshed back to the current label.
        /// </summary>
        public Action<RXCHLabelSettingRXChannelLabelSource, string> ChangeValueDelegate;

        public RXCHLabelSettingRXChannelLabelSource(IReceiverChannel rxch, IConfiguration config)
        {
            _innerSource = new RXChannelLabelSource(rxch);
            _config = config ?? throw new ArgumentNullException("config");

            _innerSource.ObserveWeakly(RXChannelLabelSource_PropertyChanged);
            _config.ObserveWeakly(Configuration_PropertyChanged);
        }

        public string Value {
            get {
                var result = _innerSource.Value;
                if (result == CommonConstants.NoFunction) {
                    // Angle brackets mark the no-function state in the view.
                    return $"<{result}>";
                }
                return result;
            }
            set {
                // Setting the label already shown makes no delegate call and queues no refresh.
                if (_innerSource.Value == value) {
                    return;
                }

                this.ChangeValueDelegate?.Invoke(this, value);

                // IMPORTANT: ここで ChangeValueDelegate の中で Configuration.AllChanged が発行されるが
                //            このときは以下の条件文は false となるため、呼ばれる前に必ず PropertyChanged 
                //            イベントが発行されなければならない。
                //            そのために以下の非同期処理(RunAsync)が必要になる。
                //            この処理がないと変更への反映が正しく行われなくなる。
                DispatcherHelper.RunAsync(() => {
                    // Example: the label is "A", the user enters "B", and the delegate does not
                    // apply it; when the queued check runs, the label is still "A", so Value is
                    // raised and the view reads "A" again.
                    if (_innerSource.Value != value) {
                        this.RaisePropertyChanged(() => Value);
                    }
                });
            }
        }

        /// <summary>
        /// <see cref="RunningMode.Online"/> の場合は利用可能、<see cref="RunningMode.Scan"/> の場合は利用不可占
        /// </summary>
        public bool IsEnabled {
            // Both conditions must hold; in any other running mode it is disabled even if the
            // inner source is enabled.
            get { return _config.RunningMode == RunningMode.Online && _innerSource.IsEnabled; }
        }

        public override void Cleanup()
        {
            _config.UnobserveWeakly(Configuration_PropertyChanged);
            _innerSource.UnobserveWeakly(RXChannelLabelSource_PropertyChanged);

            _innerSource.Cleanup();
            base.Cleanup();
        }

        private void RXChannelLabelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName) {
            // Relies on the inner source using the same property names, Value and IsEnabled, as
            // this class; any other names are ignored.
            case nameof(Value):
                this.RaisePropertyChanged(() => Value);
                break;
            case nameof(IsEnabled):
                this.RaisePropertyChanged(() => IsEnabled);
                break;
            }
        }

        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConfiguration.RunningMode)) {
                // Running mode can change off the UI thread, so the notification is marshalled;
                // both Value and IsEnabled are raised here.
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    this.RaisePropertyChanged(() => Value);
                    this.RaisePropertyChanged(() => IsEnabled);
                });
            }
        }

    }
}
