/*
 * One slot of a status viewer page. It holds at most one receiver channel, exposes that channel's
 * number and statuses through null-propagating getters, and keeps IsSelected in step with the
 * shared IChannelSelection. Changing ReceiverChannel runs a fixed sequence: a hook that deselects
 * when the slot is being cleared, the store, a notification, then notifications for the derived
 * properties, reselection and a Scale reset. The IsSelected property updates the selection, while
 * UpdateIsSelectedWithoutNotify changes only the local flag. Scale is kept as an int so it can use
 * volatile and interlocked access.
 */
using System;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class StatusViewerChannel : ObservableObject, IStatusViewerChannel, GalaSoft.MvvmLight.ICleanup
    {
        private IReceiverChannel receiverChannel;
        private bool isSelected;

        public StatusViewerChannel(IChannelSelection channelSelection)
        {
            if (channelSelection == null)
            {
                throw new ArgumentNullException("channelSelection");
            }

            ChannelSelection = channelSelection;
        }

        public void Cleanup()
        {
            ReceiverChannel = null;
        }
        /// <summary>
        /// このインスタンスが制御する<see cref="IChannelSelection"/>のオブジェクトを取得します。
        /// </summary>
        private IChannelSelection ChannelSelection { get; }
        public IReceiverChannel ReceiverChannel
        {
            get
            {
                return receiverChannel;
            }
            set
            {
                // Reference comparison, so assigning the same channel again raises nothing.
                if (receiverChannel != value)
                {
                    OnReceiverChannelChanging(value);
                    receiverChannel = value;
                    RaisePropertyChanged("ReceiverChannel");
                    OnReceiverChannelChanged();
                }
            }
        }

        public IReceiver AssociatedReceiver { get { return this.ReceiverChannel?.Receiver; } }

        public int ChannelNumber { get { return this.ReceiverChannel?.Number ?? 0; } }

        public IReceiverStatus ReceiverStatus { get { return this.ReceiverChannel?.Receiver?.Status; } }

        public IReceiverChannelRxStatus RxStatus { get { return this.ReceiverChannel?.Status?.RxStatus; } }

        public IReceiverChannelRmStatus RmStatus { get { return this.ReceiverChannel?.Status?.RmStatus; } }

        public IReceiverChannelMetadata Metadata { get { return this.ReceiverChannel?.Status?.Metadata; } }

        public bool IsEmpty
        {
            get
            {
                return this.ReceiverChannel == null;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                var updateRequired = false;
                if (this.isSelected != value)
                {
                    updateRequired = true;
                    // An empty slot can be deselected but never selected; setting true on an empty
                    // slot is ignored.
                    if (value && this.ReceiverChannel == null)
                    {
                        updateRequired = false;
                    }
                }
                if (updateRequired)
                {
                    this.isSelected = value;
                    // The selection is updated before the property notification, so listeners see
                    // IsSelected change only after ChannelSelection already reflects it.
                    OnIsSelectedChanged();
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public SimpleStatusControlScale Scale
        {
            // The stored int is narrowed to byte before being cast back to the enum.
            get
            {
                // thread の write/read 共有メモリの処理
                return (SimpleStatusControlScale)(byte)Thread.VolatileRead(ref _scaleAsInt);
            }
            set
            {
                int iScaleStatus = (int)value; //変換
                int iScaleStatusValueBeforeWrite
                    = Interlocked.CompareExchange(ref _scaleAsInt, iScaleStatus, _scaleAsInt); //書き込む別のスレッドと区別する
                //Interlocked.CompareExchange を経由しても値は変わらないので変化をなかったことに気づけるが
                //たまたますれ違ってうまく気づけないこともありえる
                if (iScaleStatus != iScaleStatusValueBeforeWrite)
                {
                    RaisePropertyChanged("Scale");
                }
            }
        }

        /// <summary>
        /// Backing store for Scale, holding the enum value as an int.
        /// </summary>
        private int _scaleAsInt;

        /// <summary>
        /// Same rule as the IsSelected setter, but it neither touches ChannelSelection nor raises
        /// PropertyChanged.
        /// </summary>
        public void UpdateIsSelectedWithoutNotify(bool value)
        {
            // 変更通知なしでの更新
            var updateRequired = false;
            if (this.isSelected != value)
            {
                updateRequired = true;
                if (value && this.ReceiverChannel == null)
                {
                    updateRequired = false;
                }
            }
            if (updateRequired)
            {
                this.isSelected = value;
            }
        }

        // new ReceiverChannel を設定する前に呼び出される
        private void OnReceiverChannelChanging(IReceiverChannel newValue)
        {
            // Clearing the slot deselects it; a selected slot switched directly to a different
            // channel stays selected only if that channel is in the selection.
            if (this.ReceiverChannel != null && newValue == null)
            {
                IsSelected = false;
            }
        }

        // new ReceiverChannel を設定した後に呼び出される
        private void OnReceiverChannelChanged()
        {
            RaisePropertyChanged("IsEmpty");
            RaisePropertyChanged("ChannelNumber");
            RaisePropertyChanged("ReceiverStatus");
            RaisePropertyChanged("RxStatus");
            RaisePropertyChanged("RmStatus");
            RaisePropertyChanged("Metadata");

            // A selected slot that now holds a channel stays selected only if the selection
            // already contains that receiver and channel index. Otherwise IsSelected becomes
            // false, which calls Remove for the new channel.
            if (receiverChannel != null && IsSelected)
            {
                IsSelected = this.ChannelSelection.IsChannelSelected(receiverChannel.Receiver, receiverChannel.ChannelIndex);
            }

            if (receiverChannel == null)
            {
                // Clearing the slot resets Scale, which is why the page saves each Scale before
                // clearing slots.
                Scale = default(SimpleStatusControlScale);
            }
        }

        // IsSelected を設定した後に呼び出される
        private void OnIsSelectedChanged()
        {
            // null 時は何もしない
            if (this.ReceiverChannel == null)
            {
                return;
            }
            if (IsSelected)
            {
                // Selection is keyed by receiver and ChannelIndex, not by the slot or by Number.
                this.ChannelSelection.Add(this.ReceiverChannel.Receiver, this.ReceiverChannel.ChannelIndex, true);
            }
            else
            {
                this.ChannelSelection.Remove(this.ReceiverChannel.Receiver, this.ReceiverChannel.ChannelIndex);
            }
        }

    }
}
