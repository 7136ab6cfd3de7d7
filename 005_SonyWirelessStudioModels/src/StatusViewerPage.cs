/*
 * Maintains one page of a fixed row of status-viewer slots (Channels, from the base class), each
 * of which may show one receiver channel and its scale. Items in the shared channel selection are
 * resolved against the receiver-channel catalog, then placed into, moved within or cleared from
 * the slots. A receiver whose diversity setting is _1Ch4Diver takes two adjacent slots: the chosen
 * channel first, then the receiver's channel 1 with the same scale. The constructor subscribes to
 * catalog changes and to the base class's static diversity-setting aggregator, and Cleanup must
 * run to unsubscribe. Layout changes are bracketed by "Pre-Channels" and "Post-Channels"
 * notifications, with "Channels" raised between them, and most interface members lock on this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal class StatusViewerPage : StatusViewerPageBase, IStatusViewerPage
    {
        /// <summary>
        /// Lazily built by ReadOnlyChannels. ReadOnlyCollection wraps the list it is given rather
        /// than copying it, so one instance keeps showing later slot changes.
        /// </summary>
        private ReadOnlyCollection<IStatusViewerChannel> readOnlyChannels;
        /// <summary>
        /// Backing field for IStatusViewerPage.IsSelected; unlike the other interface members it is
        /// read and written without the lock.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="channelSelection">チャンネル選択情報。</param>
        /// <param name="receiverChannelCatalog">実機受信機のチャンネル群。</param>
        /// <param name="statusViewerManager">ステータスビューワー管理情報。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="receiverChannelCatalog"/> または<paramref name="statusViewerManager"/> が <c>null</c> です。</exception>
        public StatusViewerPage(IChannelSelection channelSelection, IReceiverChannelCatalog receiverChannelCatalog, IStatusViewerManager statusViewerManager) : base(channelSelection)
        {
            // Only the catalog and the manager are checked here; channelSelection goes to the base
            // constructor and is stored below as it is.
            if (null == receiverChannelCatalog)
            {
                throw new ArgumentNullException("receiverChannelCatalog");
            }
            if (null == statusViewerManager)
            {
                throw new ArgumentNullException("statusViewerManager");
            }

            this.ChannelSelection = channelSelection;
            this.ReceiverChannelCatalog = receiverChannelCatalog;
            this.StatusViewerManager = statusViewerManager;

            // Both handlers stay attached until Cleanup. The aggregator is a static member of
            // StatusViewerPageBase, so its event keeps a reference to this page until it is
            // unsubscribed.
            this.ReceiverChannelCatalog.ReceiverChannelsChanged += ReceiverChannelCatalog_ReceiverChannelsChanged;
            StatusViewerPageBase._diversitySettingPropertyChangedAggregator.PropertyChanged += DiversitySettingProperty_PropertyChanged;
        }

        /// <summary>
        /// オブジェクトをクリンナップします。
        /// </summary>
        public override void Cleanup()
        {
            // Handlers are detached before the slots are cleaned, so catalog or diversity events
            // raised during cleanup no longer reach this page.
            StatusViewerPageBase._diversitySettingPropertyChangedAggregator.PropertyChanged -= DiversitySettingProperty_PropertyChanged;
            this.ReceiverChannelCatalog.ReceiverChannelsChanged -= ReceiverChannelCatalog_ReceiverChannelsChanged;

            foreach (var ch in Channels)
            {
                // Each slot is cleaned through CleanupUtility before the base class cleans up its
                // own state.
                CleanupUtility.Cleanup(ch);
            }
            base.Cleanup();
        }

        /// <summary>
        /// 名前を取得および設定します。
        /// </summary>
        /// <returns>
        /// 表示する際のページ名を返します。
        /// <note>デフォルト名は見ての通り #1 #2 ... です。</note>
        /// </returns>
        public string Name { get; set; }

        //------------------<Private Properties>------------------
        private ReadOnlyCollection<IStatusViewerChannel> ReadOnlyChannels
        {
            get
            {
                // The wrapper is created on first use and then reused for every later call.
                if (null == readOnlyChannels)
                {
                    readOnlyChannels = new ReadOnlyCollection<IStatusViewerChannel>(Channels);
                }
                return readOnlyChannels;
            }
        }
        private IChannelSelection ChannelSelection { get; set; }
        private IReceiverChannelCatalog ReceiverChannelCatalog { get; set; }
        private IStatusViewerManager StatusViewerManager { get; set; }
        //------------------</Private Properties>------------------

        //------------------<Private Method(Common)>------------------
        private bool AddSelectedChannels(int indexToAdd)
        {
            // Resolves each selection item to a catalog channel, skips channels already on the
            // page, and places the rest starting at indexToAdd. If no slot is free from there to
            // the end, it wraps around and scans the slots before indexToAdd. It returns false
            // only when a _1Ch4Diver channel could not get two adjacent free slots; a single
            // channel that finds no slot is simply left out.
            bool allSucceeded = true;
            RaisePropertyChanged("Pre-Channels");

            // 追加対象のReceiverChannelを取得する。
            List<IReceiverChannel> receiverChannels2Add = new List<IReceiverChannel>();
            foreach (IChannelSelectionItem item in this.ChannelSelection.Items)
            {
                IReceiverChannel receiverChannel = this.FindReceiverChannelFor(item);
                if (null != receiverChannel)
                {
                    receiverChannels2Add.Add(receiverChannel);
                }
            }

            // ReceiverChannelを追加する
            int firstIndex = indexToAdd;
            // The forward scan runs from indexToAdd up to this count.
            int end = Channels.Count; // 配置可能なスロット数はStatusViewerPageBase.MaxChannelCount固定である。

            foreach (IReceiverChannel receiverChannel in receiverChannels2Add)
            {
                // 既にAssignされていないか確認する
                if (null != this.FindChannelAssigned(receiverChannel))
                {
                    continue;
                }

                bool isAdded = false;

                // A _1Ch4Diver receiver needs two adjacent empty slots: the selected channel goes
                // in the first and the receiver's channel 1 goes in the second. A null receiver or
                // property counts as not _1Ch4Diver.
                bool isReceiver4ANTENNAMode = (receiverChannel.Receiver?.DiversitySettingProperty?.Value == DiversitySetting._1Ch4Diver);
                // firstIndex is shared across all channels. After a placement, break leaves it on
                // the slot just filled, so the next channel resumes scanning there. Example:
                // indexToAdd 2, the first channel goes into slot 2, and the second channel sees
                // slot 2 taken and moves on to slot 3.
                for (; end > firstIndex; ++firstIndex)
                {
                    var next = Channels[firstIndex];
                    if (!next.IsEmpty)
                    {
                        continue;
                    }

                    if (isReceiver4ANTENNAMode)
                    {
                        // A pair cannot start in the last slot because its second slot would fall
                        // past the end.
                        if ((firstIndex + 1) >= end)
                        {
                            continue;
                        }

                        var next2 = Channels[firstIndex + 1];
                        if (!next.IsEmpty || !next2.IsEmpty)
                        {
                            continue;
                        }

                        next.ReceiverChannel = receiverChannel;

                        // The second slot gets the receiver's channel 1, and it copies the first
                        // slot's scale so both halves of the pair match.
                        var invisible2Ch = receiverChannel.Receiver?.ChannelAt(1);
                        if (null == invisible2Ch)
                        {
                            continue;
                        }

                        next2.ReceiverChannel = invisible2Ch;
                        next2.Scale = next.Scale;

                        isAdded = true;
                        break;
                    }
                    else
                    {
                        next.ReceiverChannel = receiverChannel;
                        isAdded = true;
                        break;
                    }
                }

                // The fallback scan covers only slots 0 to indexToAdd-1. For a pair, both slots
                // must lie before indexToAdd. Example: with indexToAdd 3, a pair can use slots 0-1
                // or 1-2, but not 2-3.
                if (!isAdded)
                {
                    for (int i = 0; i < indexToAdd; ++i)
                    {
                        var next = Channels[i];
                        if (!next.IsEmpty)
                        {
                            continue;
                        }

                        if (isReceiver4ANTENNAMode)
                        {
                            if ((i + 1) >= indexToAdd)
                            {
                                continue;
                            }

                            var next2 = Channels[i + 1];
                            if (!next.IsEmpty || !next2.IsEmpty)
                            {
                                continue;
                            }

                            next.ReceiverChannel = receiverChannel;

                            var invisible2Ch = receiverChannel.Receiver?.ChannelAt(1);
                            if (null == invisible2Ch)
                            {
                                continue;
                            }

                            next2.ReceiverChannel = invisible2Ch;
                            next2.Scale = next.Scale;

                            isAdded = true;
                            break;
                        }
                        else
                        {
                            next.ReceiverChannel = receiverChannel;
                            break;
                        }
                    }

                    // Only a pair that could not be placed makes the whole call return false.
                    if (isReceiver4ANTENNAMode && !isAdded)
                    {
                        allSucceeded = false;
                    }
                }
            }

            // These notifications are raised even when no slot changed.
            RaisePropertyChanged("Channels");
            RaisePropertyChanged("Post-Channels");

            // The selection is cleared whether or not every channel was placed.
            this.ChannelSelection.Clear();

            return allSucceeded;
        }

        /// <summary>
        /// Clears the slots showing the selected channels, together with the hidden partner of any
        /// _1Ch4Diver pair. It raises no notifications, so callers must bracket it themselves. The
        /// selection itself is left untouched.
        /// </summary>
        private void RemoveSelectedChannelsWithNoChangeEvent()
        {
            // 消去対象のReceiverChannelを一時的に格納する
            List<IStatusViewerChannel> removeTarget = new List<IStatusViewerChannel>();

            foreach (IChannelSelectionItem item in this.ChannelSelection.Items)
            {
                // チャンネルパスが存在するか確認する。これが無いと消去判定が出来ない。
                var receiverChannel = this.FindReceiverChannelFor(item);
                // Only displayable channels are removed here; the hidden channel 1 of a _1Ch4Diver
                // pair goes along with its visible partner.
                if (null != receiverChannel && receiverChannel.IsDisplayable)
                {
                    // Channels is searched with the receiver channel's Equals method;
                    // FindChannelAssigned compares through ReceiverChannelUtility.Equals instead.
                    var visibleChannel = this.Channels.Find(ch => receiverChannel.Equals(ch.ReceiverChannel));
                    if (null != visibleChannel)
                    {
                        removeTarget.Add(visibleChannel);

                        bool isReceiver4ANTENNAMode = (receiverChannel.Receiver?.DiversitySettingProperty?.Value == DiversitySetting._1Ch4Diver);
                        if (isReceiver4ANTENNAMode)
                        {
                            // The partner slot is found by matching the receiver's channel 1
                            // anywhere on the page, not only in the slot next to the visible one.
                            var invisible2Ch = receiverChannel.Receiver.ChannelAt(1);
                            var invisible2ChAssigned = this.Channels.Find(ch => invisible2Ch.Equals(ch.ReceiverChannel));
                            if (null != invisible2ChAssigned)
                            {
                                removeTarget.Add(invisible2ChAssigned);
                            }
                        }
                    }
                }
            }

            // 可視チャンネルを消去する
            foreach (var ch in removeTarget)
            {
                // Slots are cleared only after all of them are collected, so the Find calls above
                // see the layout unchanged while the loop runs.
                ch.ReceiverChannel = null;
            }
        }

        /// <summary>
        /// Returns null for items with no device, a device whose Type is not DWR, or an empty
        /// channel path. Otherwise it returns the first catalog channel whose receiver matches the
        /// device and whose ChannelIndex equals the first path element. Example: path [1] on a DWR
        /// device gives that receiver's channel with index 1.
        /// </summary>
        private IReceiverChannel FindReceiverChannelFor(IChannelSelectionItem item)
        {
            // 受信機以外の場合は、ステータスビューワー上に表示は無い。

            if (null == item.Device || DeviceType.DWR != item.Device.Type)
            {
                return null;
            }

            if (0 >= item.ChannelPath.Count)
            {
                return null;
            }
            foreach (var ch in this.ReceiverChannelCatalog.ReceiverChannels)
            {
                if (DeviceUtility.Equals(ch.Receiver, item.Device) && ch.ChannelIndex == item.ChannelPath[0])
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first slot whose channel matches through ReceiverChannelUtility.Equals, or
        /// null for null input or when no slot matches.
        /// </summary>
        private IStatusViewerChannel FindChannelAssigned(IReceiverChannel receiverChannel)
        {
            if (null == receiverChannel)
            {
                return null;
            }
            foreach (var item in this.Channels)
            {
                if (ReceiverChannelUtility.Equals(item.ReceiverChannel, receiverChannel))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs when a receiver switches to _2Ch2Diver. It lays out the receiver's channels 0 and 1
        /// depending on which of them are on the page. If neither is shown, only the Pre/Post
        /// notifications are raised.
        /// </summary>
        private void OnReceiver4ANTENNAto2ANTENNA(IReceiver receiver)
        {
            bool isChanged = false;
            RaisePropertyChanged("Pre-Channels");

            var ch1 = receiver.ChannelAt(0);
            var ch2 = receiver.ChannelAt(1);

            var ch1visible = FindChannelAssigned(ch1);
            var ch2visible = FindChannelAssigned(ch2);

            // When only channel 1 is shown, its slot is cleared and each later slot takes its
            // right-hand neighbour's channel, shifting the tail down by one. Only ReceiverChannel
            // moves here; scales stay with their slots.
            if (null == ch1visible && null != ch2visible) // 可視チャンネルがch2
            {
                ch2visible.ReceiverChannel = null;

                int index = Channels.IndexOf(ch2visible);
                if (0 <= index)
                {
                    for (int i = index; (Channels.Count - 1) > i; ++i)
                    {
                        Channels[i].ReceiverChannel = Channels[i + 1].ReceiverChannel;
                        isChanged = true;
                    }
                }
            }
            else if (null != ch1visible && null == ch2visible) // 可視チャンネルがch1
            {
                // When only channel 0 is shown, the slots after it shift right by one, starting
                // from the end, so the last slot's channel is dropped. Channel 1 then goes
                // directly after channel 0. Example: MaxStatusViewerChannelCount 8 and index1 2
                // copy slots 6..3 into 7..4, then slot 3 gets channel 1.
                int index1 = Channels.IndexOf(ch1visible);
                if (0 <= index1 && (index1 + 1) < Channels.Count)
                {
                    for (int i = FixedValue.MaxStatusViewerChannelCount - 2; index1 < i; --i)
                    {
                        var ch1OnIndex1 = Channels[i];
                        Channels[i + 1].ReceiverChannel = ch1OnIndex1.ReceiverChannel;
                    }

                    Channels[index1 + 1].ReceiverChannel = ch2;
                    isChanged = true;

                    // The selection is replaced with the receiver, using the overload that takes a
                    // bool.
                    this.ChannelSelection.Clear();
                    this.ChannelSelection.Add(receiver, true);
                }
            }
            else if (null != ch1visible && null != ch2visible) // 両者。ただ、DiversityModeをONにする時には、必ず、"a"チャンネルのパスが使われるのでここには滅多に到達しないはず
            {
                int index1 = Channels.IndexOf(ch1visible);
                int index2 = Channels.IndexOf(ch2visible);

                if (0 <= index1 && 0 <= index2)
                {
                    // Example with index1 1 and index2 4: slot 3 is copied into 4, then slot 2
                    // into 3, and the loop stops at i=2. Slot 2 then gets channel 1, so it follows
                    // channel 0 and the channel that was in slot 2 moves to slot 3.
                    if (index1 < index2)
                    {
                        for (int i = index2; index1 < (i - 1); --i)
                        {
                            var ch1OnIndex1 = Channels[i];
                            ch1OnIndex1.ReceiverChannel = Channels[i - 1].ReceiverChannel;
                        }

                        Channels[index1 + 1].ReceiverChannel = ch2;
                    }
                    else // index1 > index2
                    {
                        // Example with index2 1 and index1 4: slots 2, 3 and 4 shift left into 1,
                        // 2 and 3, which puts channel 0 in slot 3, and slot 4 then gets channel 1.
                        for (int i = index2 + 1; index1 >= i; ++i)
                        {
                            var ch1OnIndex1 = Channels[i];
                            Channels[i - 1].ReceiverChannel = ch1OnIndex1.ReceiverChannel;
                        }

                        Channels[index1].ReceiverChannel = ch2;
                    }
                    isChanged = true;

                    this.ChannelSelection.Clear();
                    this.ChannelSelection.Add(receiver, true);
                }
            }

            // "Channels" is raised only when a case changed the layout; Pre/Post are always
            // raised.
            if (isChanged)
            {
                RaisePropertyChanged("Channels");
            }

            RaisePropertyChanged("Post-Channels");
        }

        /// <summary>
        /// Runs when a receiver switches to _1Ch4Diver. It makes the receiver's channel 1 sit
        /// directly after channel 0 with the same scale. Shifts here go through
        /// MoveReceiverChannel, so each scale travels with its channel.
        /// </summary>
        private void OnReceiver2ANTENNAto4ANTENNA(IReceiver receiver)
        {
            bool isChanged = false;
            RaisePropertyChanged("Pre-Channels");

            var ch1 = receiver.ChannelAt(0);
            var ch2 = receiver.ChannelAt(1);

            var ch1visible = FindChannelAssigned(ch1);
            var ch2visible = FindChannelAssigned(ch2);

            // These default to the two slots found above. At the end, the destination takes the
            // source's scale when both are set; in the channel-1-only case the source is null, so
            // no scale is copied.
            IStatusViewerChannel copySourceChannel = ch1visible;
            IStatusViewerChannel copyDestinationChannel = ch2visible;

            // When only channel 1 is shown, it leaves the page: the later slots move left with
            // their scales, and the last slot is cleared so the final entry is not duplicated.
            if (null == ch1visible && null != ch2visible) // 可視チャンネルがch2
            {
                ch2visible.ReceiverChannel = null;

                int index = Channels.IndexOf(ch2visible);
                if (0 <= index)
                {
                    var last = Channels.Count - 1;
                    for (var i = index; i < last; ++i)
                    {
                        MoveReceiverChannel(Channels[i + 1], Channels[i]);
                    }

                    Channels[last].ReceiverChannel = null;
                }
                isChanged = true;
            }
            else if (null != ch1visible && null == ch2visible) // 可視チャンネルがch1
            {
                int indexCh1Visible = Channels.IndexOf(ch1visible);
                if (0 <= indexCh1Visible)
                {
                    // The visible slot is far enough from the end for its right-hand neighbour to
                    // be moved out of the way. If that neighbour is occupied, a gap is opened by
                    // shifting toward the first free slot found after it.
                    if (indexCh1Visible < FixedValue.MaxStatusViewerChannelCount - 2)
                    {
                        if (!Channels[indexCh1Visible + 1].IsEmpty)
                        {
                            // 空を探す
                            var freeSlotIndex = -1;
                            for (var i = indexCh1Visible + 2; FixedValue.MaxStatusViewerChannelCount > i; ++i)
                            {
                                if (Channels[i].IsEmpty)
                                {
                                    freeSlotIndex = i;
                                    break;
                                }
                            }

                            // 空が無い場合は、開ける
                            if (-1 == freeSlotIndex)
                            {
                                // With no free slot, the last slot is emptied. If it holds a
                                // non-displayable channel, such as the hidden half of a pair, the
                                // last two slots are cleared together so a pair is not split.
                                if (Channels[FixedValue.MaxStatusViewerChannelCount - 1].ReceiverChannel.IsDisplayable)
                                {
                                    Channels[FixedValue.MaxStatusViewerChannelCount - 1].ReceiverChannel = null;
                                    freeSlotIndex = FixedValue.MaxStatusViewerChannelCount - 1;
                                }
                                else
                                {
                                    Channels[FixedValue.MaxStatusViewerChannelCount - 1].ReceiverChannel = null;
                                    Channels[FixedValue.MaxStatusViewerChannelCount - 2].ReceiverChannel = null;
                                    freeSlotIndex = FixedValue.MaxStatusViewerChannelCount - 2;
                                }
                            }

                            // Example with MaxStatusViewerChannelCount 8, visible slot 2 and free
                            // slot 5: slot 4 moves to 5 and slot 3 moves to 4, which leaves slot 3
                            // for channel 1.
                            for (int i = freeSlotIndex - 1; indexCh1Visible < i; --i)
                            {
                                MoveReceiverChannel(Channels[i], Channels[i + 1]);
                            }
                        }

                        copyDestinationChannel = Channels[indexCh1Visible + 1];
                        copyDestinationChannel.ReceiverChannel = ch2;
                    }
                    else if (indexCh1Visible == (FixedValue.MaxStatusViewerChannelCount - 2))
                    {
                        // The right-hand neighbour is the last slot, and it is overwritten with
                        // channel 1 whatever it held.
                        copyDestinationChannel = Channels[indexCh1Visible + 1];
                        copyDestinationChannel.ReceiverChannel = ch2;
                    }
                    else if (indexCh1Visible == (FixedValue.MaxStatusViewerChannelCount - 1))
                    {
                        // 前に空があれば使用して移動する。なければ処理しない（ビジュアル的には2ANTENNAの最後のスロットに表示される）
                        var freeSlotIndex = -1;
                        // Searches backward for a free slot. Example with 8 slots and slot 5 free:
                        // slots 6 and 7 move left to 5 and 6, which brings channel 0 to slot 6,
                        // and channel 1 takes slot 7.
                        for (int i = FixedValue.MaxStatusViewerChannelCount - 2; 0 <= i; --i)
                        {
                            if (Channels[i].IsEmpty)
                            {
                                freeSlotIndex = i;
                                break;
                            }
                        }

                        if (-1 != freeSlotIndex)
                        {
                            for (int i = freeSlotIndex; (FixedValue.MaxStatusViewerChannelCount - 1) > i; ++i)
                            {
                                MoveReceiverChannel(Channels[i + 1], Channels[i]);
                            }

                            copyDestinationChannel = Channels[FixedValue.MaxStatusViewerChannelCount - 1];
                            copyDestinationChannel.ReceiverChannel = ch2;
                        }
                    }

                    // The layout is marked changed and the selection is replaced even when no free
                    // slot was found in the last-slot case.
                    isChanged = true;

                    this.ChannelSelection.Clear();
                    // The selection is replaced with the receiver using the overload that takes an
                    // index and a bool.
                    this.ChannelSelection.Add(receiver, 0, true);
                }
            }
            else if (null != ch1visible && null != ch2visible) // 両者。
            {
                int index1 = Channels.IndexOf(ch1visible);
                int index2 = Channels.IndexOf(ch2visible);

                if (0 <= index1 && 0 <= index2)
                {
                    if (index1 < index2)
                    {
                        // Slots between the pair shift right by one with their scales, which
                        // overwrites channel 1's old slot. Channel 1 then goes directly after
                        // channel 0.
                        for (int i = index2; (index1 + 1) < i; --i)
                        {
                            MoveReceiverChannel(Channels[i - 1], Channels[i]);
                        }

                        copyDestinationChannel = Channels[index1 + 1];
                        copyDestinationChannel.ReceiverChannel = ch2;
                    }
                    else
                    {
                        // Slots from index2+1 to index1 shift left, so channel 0 ends at index1-1.
                        // The scale source is therefore taken from that slot, not from the slot
                        // found earlier. Channel 1 then fills index1.
                        for (int i = index2 + 1; index1 >= i; ++i)
                        {
                            MoveReceiverChannel(Channels[i], Channels[i - 1]);
                        }

                        copySourceChannel = Channels[index1 - 1];
                        copyDestinationChannel = Channels[index1];
                        copyDestinationChannel.ReceiverChannel = ch2;

                        var last = FixedValue.MaxStatusViewerChannelCount - 1;
                        // If the pair's shift left a gap right after it, the tail moves left to
                        // close it and the last slot is cleared. Example with 8 slots, index1 4
                        // and slot 5 empty: slots 6 and 7 move to 5 and 6, and slot 7 is cleared.
                        if (index1 < last && Channels[index1 + 1].IsEmpty)
                        {
                            for (int i = index1 + 1; i < last; ++i)
                            {
                                MoveReceiverChannel(Channels[i + 1], Channels[i]);
                            }
                            Channels[last].ReceiverChannel = null;
                        }
                    }
                    isChanged = true;

                    this.ChannelSelection.Clear();
                    this.ChannelSelection.Add(receiver, 0, true);
                }
            }

            if (null != copySourceChannel && null != copyDestinationChannel)
            {
                // Copied after all moves, so channel 1 always ends up with channel 0's final
                // scale.
                copyDestinationChannel.Scale = copySourceChannel.Scale;
            }

            if (isChanged)
            {
                RaisePropertyChanged("Channels");
            }

            RaisePropertyChanged("Post-Channels");
        }
        //------------------</Private Method(Common)>------------------

        //------------------<IStatusViewerPage 実装>------------------

        // 戻り値のIEnumarableは、Channelを変更していたら、変更後のChannelを返さなければならない。

        // use lock(this) to guard multi thread access.

        string IStatusViewerPage.Name
        {
            get
            {
                lock (this) // ReadOnlyではなく、呼び出し側でCopyすることは出来ない
                {
                    return Name;
                }
            }
            set
            {
                lock (this)
                {
                    Name = value;
                    RaisePropertyChanged("Name");
                    // The manager is notified inside the lock, after subscribers have seen the
                    // "Name" change.
                    this.StatusViewerManager.OnPageNameChanged();
                }
            }
        }

        IEnumerable<IStatusViewerChannel> IStatusViewerPage.Channels
        {
            get
            {
                lock (this)
                {
                    // The lock covers only building or fetching the wrapper; callers enumerate it
                    // after the lock is released.
                    return ReadOnlyChannels;
                }
            }
        }

        bool IStatusViewerPage.IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                // "IsSelected" is raised on every set, even when the value does not change.
                RaisePropertyChanged("IsSelected");
            }
        }

        bool IStatusViewerPage.IsEditable
        {
            get
            {
                // Pages of this class always report themselves as editable.
                return true;
            }
        }

        /// <summary>
        /// 選択チャンネルのチャンネル追加を実行できるかどうか判定します。
        /// </summary>
        /// <returns>
        /// 選択チャンネルのチャンネルを追加できる場合は <c>true</c>、そうでなければ <c>false</c> を返します。
        /// </returns>
        bool IStatusViewerPage.CanAddSelectedChannels()
        {
            lock (this)
            {
                // True when the selection is not empty and at least one slot is free. It does not
                // check whether a _1Ch4Diver channel would get two adjacent slots, or whether the
                // items resolve to catalog channels.
                if (this.ChannelSelection.IsEmpty)
                {
                    return false;
                }

                foreach (var stsvChannel in Channels)
                {
                    if (stsvChannel.IsEmpty)
                    {
                        return true; // 空きあり
                    }
                }
                return false; // 空きなし
            }
        }

        /// <summary>
        /// 選択チャンネルを追加します。
        /// </summary>
        /// <returns>
        ///  DiversityModeを選択した時は、Aチャンネルが追加できてもBチャンネルが追加できない可能性がある。
        ///  その時は<c>false</c>を返す。
        ///  それ以外、あるいは、ペアに成功した場合は、<c>true</c>を返す。
        /// </returns>
        bool IStatusViewerPage.AddSelectedChannels()
        {
            lock (this)
            {
                // With index 0 the forward scan covers every slot, so the wrap-around scan has
                // nothing to check.
                return this.AddSelectedChannels(0);
            }
        }

        /// <summary>
        /// 選択チャンネルを、statusViewerChannelsのindexToAdd以降に追加します。
        /// </summary>
        /// <returns>
        ///  DiversityModeを選択した時は、Aチャンネルが追加できてもBチャンネルが追加できない可能性がある。
        ///  その時は<c>false</c>を返す。
        ///  それ以外、あるいは、ペアに成功した場合は、<c>true</c>を返す。
        /// </returns>
        bool IStatusViewerPage.AddSelectedChannels(int indexToAdd)
        {
            lock (this)
            {
                return this.AddSelectedChannels(indexToAdd);
            }
        }

        /// <summary>
        /// 選択チャンネルのチャンネル消去を実行します。
        /// </summary>
        void IStatusViewerPage.RemoveSelectedChannels()
        {
            // Pre is raised before taking the lock and the other two after releasing it. Unlike
            // adding, removal leaves the selection in place.
            RaisePropertyChanged("Pre-Channels");

            lock (this)
            {
                this.RemoveSelectedChannelsWithNoChangeEvent();
            }

            RaisePropertyChanged("Channels");
            RaisePropertyChanged("Post-Channels");
        }

        /// <summary>
        /// 空きスロットがあるか確認します
        /// </summary>
        /// <seealso cref="IStatusViewerPage.MoveSelectedChannels(int)"/>
        bool IStatusViewerPage.CanMoveSelectedChannels()
        {
            lock (this)
            {
                // Uses the same test as CanAddSelectedChannels: a non-empty selection and at least
                // one free slot.
                if (this.ChannelSelection.IsEmpty)
                {
                    return false;
                }

                foreach (var stsvChannel in Channels)
                {
                    if (stsvChannel.IsEmpty)
                    {
                        return true; // 空きあり
                    }
                }
                return false; // 空きなし
            }
        }


        /// <summary>
        /// 選択チャンネルのチャンネル移動を実行します。
        /// </summary>
        void IStatusViewerPage.MoveSelectedChannels(int indexToMove)
        {
            // Records each selected channel with its current scale, clears those channels, then
            // places them again starting at indexToMove, marking each placed slot as selected.
            // Non-displayable channels are skipped, because a pair's hidden half is placed along
            // with its visible partner. The selection is not cleared.
            RaisePropertyChanged("Pre-Channels");

            lock (this)
            {
                // 移動対象のReceiverChannelを取得する。
                var receiverChannels2Add = new List<Tuple<IReceiverChannel, SimpleStatusControlScale>>();
                foreach (var item in this.ChannelSelection.Items)
                {
                    var receiverChannel = this.FindReceiverChannelFor(item);
                    if (null != receiverChannel)
                    {
                        // The scale must be read before removal, because FindIndividualScale looks
                        // it up in the slots. Channels not on the page get the default scale
                        // value.
                        var scale = this.FindIndividualScale(receiverChannel).GetValueOrDefault();
                        receiverChannels2Add.Add(new Tuple<IReceiverChannel, SimpleStatusControlScale>(receiverChannel, scale));
                    }
                }

                // 移動対象のReceiverChannelを消去する
                this.RemoveSelectedChannelsWithNoChangeEvent();

                // 移動対象のReceiverChannelを追加する
                int firstIndex = indexToMove;
                int end = Channels.Count; // 配置可能なスロット数はStatusViewerPageBase.MaxChannelCount固定である。

                foreach (var channelSet in receiverChannels2Add)
                {
                    bool alreadyAdded = false;
                    var ch = channelSet.Item1;
                    var scale = channelSet.Item2;

                    if (!ch.IsDisplayable)
                    {
                        continue;
                    }

                    if (ch.Receiver?.DiversitySettingProperty?.Value == DiversitySetting._1Ch4Diver)
                    {
                        // Same pair placement as AddSelectedChannels, except that a missing
                        // channel 1 still counts the first slot as placed.
                        for (; end > firstIndex; ++firstIndex)
                        {
                            var next = Channels[firstIndex];
                            if (next.IsEmpty)
                            {
                                if ((firstIndex + 1) >= end)
                                {
                                    continue;
                                }

                                var next2 = Channels[firstIndex + 1];
                                if (!next.IsEmpty || !next2.IsEmpty)
                                {
                                    continue;
                                }

                                next.ReceiverChannel = ch;
                                next.Scale = scale;

                                var invisible2Ch = ch.Receiver?.ChannelAt(1);
                                if (null != invisible2Ch)
                                {
                                    next2.ReceiverChannel = invisible2Ch;
                                    next2.Scale = next.Scale;
                                }
                                next.IsSelected = true;

                                alreadyAdded = true;
                                break;
                            }
                        }

                        if (!alreadyAdded)
                        {
                            // The fallback restarts at 0 and runs up to and including indexToMove,
                            // so a pair's second slot may be indexToMove+1. firstIndex stays where
                            // this loop stopped, and the next channel's forward scan resumes from
                            // there.
                            for (firstIndex = 0; firstIndex <= indexToMove; ++firstIndex)
                            {
                                var next = Channels[firstIndex];
                                if (next.IsEmpty)
                                {
                                    if ((firstIndex + 1) >= end)
                                    {
                                        continue;
                                    }

                                    var next2 = Channels[firstIndex + 1];
                                    if (!next.IsEmpty || !next2.IsEmpty)
                                    {
                                        continue;
                                    }

                                    next.ReceiverChannel = ch;
                                    next.Scale = scale;

                                    var invisible2Ch = ch.Receiver?.ChannelAt(1);
                                    if (null != invisible2Ch)
                                    {
                                        next2.ReceiverChannel = invisible2Ch;
                                        next2.Scale = next.Scale;
                                    }
                                    next.IsSelected = true;

                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (; end > firstIndex; ++firstIndex)
                        {
                            var next = Channels[firstIndex];
                            if (next.IsEmpty)
                            {
                                next.ReceiverChannel = ch;
                                next.Scale = scale;
                                next.IsSelected = true;

                                alreadyAdded = true;
                                break;
                            }
                        }

                        if (!alreadyAdded)
                        {
                            // If the channel is not placed here, it stays off the page with no
                            // failure reported.
                            for (firstIndex = 0; firstIndex <= indexToMove; ++firstIndex)
                            {
                                var next = Channels[firstIndex];
                                if (next.IsEmpty)
                                {
                                    next.ReceiverChannel = ch;
                                    next.Scale = scale;
                                    next.IsSelected = true;

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            RaisePropertyChanged("Channels");
            RaisePropertyChanged("Post-Channels");
        }
        //------------------</IStatusViewerPage 実装>------------------

        //------------------<Event Handler>------------------
        private void ReceiverChannelCatalog_ReceiverChannelsChanged(object sender, EventArgs e)
        {
            // Clears every slot whose channel is no longer in the catalog. Pre/Post are raised on
            // every catalog change, and "Channels" only when a slot was cleared.
            bool isChanged = false;

            RaisePropertyChanged("Pre-Channels");

            var now = this.ReceiverChannelCatalog.ReceiverChannels;
            foreach (var channel in Channels)
            {
                if (null != channel.ReceiverChannel
                 && null == now.Find(x => x == channel.ReceiverChannel))
                {
                    channel.ReceiverChannel = null;
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                RaisePropertyChanged("Channels");
            }

            RaisePropertyChanged("Post-Channels");
        }

        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // prop is null when the sender is not a DiversitySetting property, and it is passed to
            // FindReceiverFor as it is.
            var prop = sender as ISelectableDeviceProperty<DiversitySetting>;

            // Only changes to the "Value" property trigger a relayout; other property names are
            // ignored.
            if ("Value" == e.PropertyName)
            {
                var receiver = FindReceiverFor(prop);
                if (null == receiver)
                {
                    return;
                }

                // Only the _2Ch2Diver and _1Ch4Diver values trigger a relayout; any other value is
                // ignored.
                if (receiver.DiversitySettingProperty.Value == DiversitySetting._2Ch2Diver)
                {
                    OnReceiver4ANTENNAto2ANTENNA(receiver);
                }
                else if (receiver.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver)
                {
                    OnReceiver2ANTENNAto4ANTENNA(receiver);
                }
            }
        }
        //------------------</Event Handler>------------------

        //------------------<Private Method>------------------
        private SimpleStatusControlScale? FindIndividualScale(IReceiverChannel receiverChannel)
        {
            // Returns the scale of the first slot that holds this exact channel reference, or null
            // when the channel is null or not shown.
            if (null != receiverChannel)
            {
                foreach (var ch in Channels)
                {
                    if (ch.ReceiverChannel == receiverChannel)
                    {
                        return ch.Scale;
                    }
                }
            }
            return null;
        }

        private static void MoveReceiverChannel(IStatusViewerChannel from, IStatusViewerChannel to)
        {
            // The source slot keeps its channel and scale, so callers must overwrite or clear it
            // afterwards to avoid leaving a duplicate.
            to.ReceiverChannel = from.ReceiverChannel;
            to.Scale = from.Scale;
        }
        //------------------</Private Method>------------------
    }
}
