/*
 * Keeps the set of selected receiver channels. Items can be added or removed one channel at a
 * time, per whole receiver, or per whole portable base unit, and Changed reports changes, though
 * the Add overloads can hold it back.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 受信機チャンネルの選択状態を管理するインターフェースです。
    /// </summary>
    public interface IChannelSelection
    {
        /// <summary>
        /// 選択されている項目の数を取得します。
        /// </summary>
        int NumberOfItems
        {
            get;
        }

        /// <summary>
        /// 選択されている項目を取得します。
        /// </summary>
        IEnumerable<IChannelSelectionItem> Items
        {
            get;
        }

        /// <summary>
        /// 選択が空かどうかを取得します。
        /// </summary>
        bool IsEmpty
        {
            get;
        }

        /// <summary>
        /// 選択状態が変化した際に発生するイベントです。
        /// </summary>
        event EventHandler Changed;

        /// <summary>
        /// isRaiseEvent defaults to true; pass false to add several items quietly, then call
        /// RaiseChangeEvent once.
        /// </summary>
        void Add(IReceiver receiver, int channelIndex, bool isRaiseEvent = true);
        /// <summary>
        /// Adds a batch of receiver and channel-index pairs in one call.
        /// </summary>
        void Add(List<Tuple<IReceiver, int>> receiverChannels);
        void Add(IReceiver receiver, bool isRaiseEvent = true);
        void Add(IPortableBaseUnit portableBaseunit, bool isRaiseEvent = true);
        void Remove(IReceiver receiver, int channelIndex);
        void Remove(IReceiver receiver);
        void Remove(IPortableBaseUnit portableBaseunit);
        void Clear();

        /// <summary>
        /// 選択が有効かどうかを取得または設定します。
        /// </summary>
        bool IsEnabled
        {
            get;
            set;
        }

        bool IsChannelSelected(IReceiver receiver, int channelIndex);
        /// <summary>
        /// GetLastAddedItem gives one item, while GetLastAddedItemsList gives a sequence.
        /// </summary>
        IChannelSelectionItem GetLastAddedItem();
        IEnumerable<IChannelSelectionItem> GetLastAddedItemsList();
        void RaiseChangeEvent();
    }
}
