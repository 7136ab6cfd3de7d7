/*
 * Fixed, non-editable status viewer page that mirrors the whole receiver channel catalog. On each
 * catalog change, every slot is cleared and the catalog's channels fill the empty slots in catalog
 * order, keeping each channel's previous Scale. It also listens for diversity setting changes.
 * When a receiver switches to _1Ch4Diver, it copies the Scale of that receiver's channel 0 slot to
 * its channel 1 slot. The editing members of IStatusViewerPage return false or do nothing. Cleanup
 * detaches both handlers before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class StatusViewerAllTunersPage : StatusViewerPageBase, IStatusViewerPage
    {
        private bool isSelected;

        public StatusViewerAllTunersPage(IReceiverChannelCatalog receiverChannelCatalog, IChannelSelection channelSelection)
            : base(channelSelection)
        {
            if (receiverChannelCatalog == null)
            {
                throw new ArgumentNullException("receiverChannelCatalog");
            }

            ReceiverChannelCatalog = receiverChannelCatalog;
            ReceiverChannelCatalog.ReceiverChannelsChanged += ReceiverChannelCatalog_ReceiverChannelsChanged;

            Name = FixedValue.AllTunersPageString;
            _diversitySettingPropertyChangedAggregator.PropertyChanged += DiversitySettingProperty_PropertyChanged;
        }

        public override void Cleanup()
        {
            _diversitySettingPropertyChangedAggregator.PropertyChanged -= DiversitySettingProperty_PropertyChanged;
            ReceiverChannelCatalog.ReceiverChannelsChanged -= ReceiverChannelCatalog_ReceiverChannelsChanged;
            base.Cleanup();
        }

        /// <summary>
        /// <see cref="Name"/>を取得または設定します。
        /// </summary>
        private string Name { get; set; }
        /// <summary>
        /// <see cref="ReceiverChannelCatalog"/>を取得または設定します。
        /// </summary>
        private IReceiverChannelCatalog ReceiverChannelCatalog { get; set; }

        /// <summary>
        /// すべてのチューナーチャンネルを再度アサインし直します。
        /// </summary>
        private void ReassignAllReceiverChannels()
        {
            //削除前に各チャンネルのスケールを退避しておく
            var t = new List<Tuple<IReceiverChannel, SimpleStatusControlScale>>();
            // The first pass saves each channel's Scale. It must run before the slots are cleared,
            // because clearing a slot resets its Scale to the default.
            foreach (var ch in this.Channels)
            {
                var rch = ch.ReceiverChannel;
                if (rch != null)
                {
                    t.Add(new Tuple<IReceiverChannel, SimpleStatusControlScale>(rch, ch.Scale));
                }
            }
            // Setting a slot to null also deselects it if selected, which removes its channel from
            // the channel selection.
            foreach (var ch in this.Channels)
            {
                ch.ReceiverChannel = null;
            }
            //チャンネルを上書きする
            foreach (var rch in this.ReceiverChannelCatalog.ReceiverChannels)
            {
                // Each catalog channel takes the first empty slot. Surplus channels get none:
                // catalog [A, B, C] with 2 slots shows A and B and drops C.
                foreach (var ch in this.Channels)
                {
                    if (ch.IsEmpty)
                    {
                        ch.ReceiverChannel = rch;
                        // A channel with no saved entry, such as one that just appeared, gets the
                        // default Scale.
                        ch.Scale = t.Find(x => x.Item1 == rch)?.Item2 ?? default(SimpleStatusControlScale);
                        break;
                    }
                }
            }
        }

        #region explicit IStatusViewerDynamicPageの実装

        string IStatusViewerPage.Name
        {
            get
            {
                lock (this)
                {
                    return Name;
                }
            }
            set
            {
                lock (this)
                {
                    Name = value;
                }
            }
        }

        IEnumerable<IStatusViewerChannel> IStatusViewerPage.Channels
        {
            get { return this.Channels; }
        }

        /// <summary>
        /// This setter raises PropertyChanged even when the value is unchanged, unlike the
        /// slot-level IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }


        bool IStatusViewerPage.IsEditable { get { return false; } }

        public bool CanAddSelectedChannels()
        {
            return false;
        }

        public bool AddSelectedChannels()
        {
            return false;
        }

        public bool AddSelectedChannels(int indexToAdd)
        {
            return false;
        }

        public void RemoveSelectedChannels()
        {
            return;
        }

        public bool CanMoveSelectedChannels()
        {
            return false;
        }

        public void MoveSelectedChannels(int indexToMove)
        {
            return;
        }
        #endregion

        /// <summary>
        /// ReceiverChannelCatalog 内部イベントのハンドラ
        /// </summary>
        private void ReceiverChannelCatalog_ReceiverChannelsChanged(object sender, EventArgs e)
        {
            ReassignAllReceiverChannels();
            // Channels is notified as a whole after reassignment, in addition to the per-slot
            // notifications raised during it.
            RaisePropertyChanged("Channels");
        }

        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var p = sender as IDeviceProperty<DiversitySetting>;
            if (p == null)
            {
                return;
            }
            // Valueプロパティが変更された、かつ Valueが DiversitySetting._1Ch4Diver の場合に、
            // 当該レシーバのチャンネル 0 と 1 のスケールが異なっていたら、チャンネル 0 と 1 のスケールを同期させる。以下は同期させる。
            if (e.PropertyName == "Value" && p.Value == DiversitySetting._1Ch4Diver)
            {
                var receiver = this.FindReceiverFor(p);
                if (receiver != null)
                {
                    // A receiver with fewer than two channels has no pair to synchronize.
                    if (receiver.NumberOfChannels < 2)
                    {
                        return;
                    }
                    var ch0 = this.FindChannelFor(receiver.ChannelAt(0));
                    var ch1 = this.FindChannelFor(receiver.ChannelAt(1));
                    if (ch0 != null && ch1 != null)
                    {
                        // Only channel 1 follows channel 0. Nothing happens if either lookup
                        // returns null.
                        ch1.Scale = ch0.Scale;
                    }
                }
            }
        }


    }
}
