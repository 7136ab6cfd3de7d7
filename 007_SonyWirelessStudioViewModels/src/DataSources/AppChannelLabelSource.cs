/*
 * Exposes a receiver channel's label name as a bindable Value that reads and writes straight
 * through to the channel, so the channel remains the only store of the text. The constructor
 * subscribes weakly to the channel's property changes, and each LabelName change is passed on as a
 * Value change notification on the UI thread. Cleanup removes that subscription before the base
 * cleanup runs.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// アプリ側CHの"LabelName"プロパティに対応したチャンネルラベルを提供します。
    /// </summary>
    public class AppChannelLabelSource : ViewModelBase
    {
        IReceiverChannel _receiverChannel;

        #region コンストラクタ

        /// <summary>
        /// <see cref="AppChannelLabelSource"/>クラスのインスタンスを初期化する。
        /// </summary>
        /// <param name="receiverChannel">アプリ側CH</param>
        public AppChannelLabelSource(IReceiverChannel receiverChannel)
        {
            _receiverChannel = receiverChannel ?? throw new ArgumentNullException(nameof(receiverChannel));

            _receiverChannel.ObserveWeakly(this.ReceiverChannel_PropertyChanged);
        }

        #endregion

        /// <summary>
        /// チャンネルラベル
        /// </summary>
        public string Value
        {
            get { return _receiverChannel.LabelName; }
            set { _receiverChannel.LabelName = value; }
        }

        /// <inheritdoc />
        public override void Cleanup()
        {
            _receiverChannel.UnobserveWeakly(this.ReceiverChannel_PropertyChanged);
            base.Cleanup();
        }

        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IReceiverChannel.LabelName))
            {
                // CheckBeginInvokeOnUI runs the notification at once when already on the UI thread
                // and queues it there otherwise, so bound views get the event on their own thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => this.RaisePropertyChanged(nameof(this.Value)));
            }
        }
    }
}
