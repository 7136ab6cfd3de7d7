/*
 * Selectable list of RF power settings for the transmitter on a receiver channel. The base class
 * builds and tracks the items, and this class supplies four hooks. They give a label for each
 * RFPowerInfo, a NoData entry, the match test used to find the item for a value, and the unwrap
 * from an item back to its value.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// RFパワーを扱うデータソース
    /// </summary>
    public class RFPowerSource : DevicePropertyItemsSourceBase<RFPowerInfo, ItemsSourceItem<RFPowerInfo>>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">レシーバーチャンネル</param>
        public RFPowerSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(TXPropertyIDs.RFPower) as ISelectableDeviceProperty<RFPowerInfo>, true)
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="deviceProperty">RFパワーデバイスプロパティ</param>
        public RFPowerSource(ISelectableDeviceProperty<RFPowerInfo> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        /// <summary>
        /// 値から表示文字列を作成
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>文字列</returns>
        protected override ItemsSourceItem<RFPowerInfo> CreateItemFor(RFPowerInfo value)
        {
            // The label comes from RFPowerUtility.ToDisplayString, while the item keeps the
            // original value for matching and for writing back.
            return new ItemsSourceItem<RFPowerInfo>(value, RFPowerUtility.ToDisplayString(value));
        }

        /// <summary>
        /// NoDataの選択肢アイテムの作成
        /// </summary>
        /// <returns>アイテム</returns>
        protected override ItemsSourceItem<RFPowerInfo> CreateItemForNoData()
        {
            // Carries RFPowerInfo.Void, so the NoData entry has a value of the right type while it
            // shows the NoData text.
            return new ItemsSourceItem<RFPowerInfo>(RFPowerInfo.Void, CommonConstants.NoData);
        }

        /// <summary>
        /// アイテムが値かどうか
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="value">値</param>
        /// <returns>同じならtrue</returns>
        protected override bool ItemIsForValue(ItemsSourceItem<RFPowerInfo> item, RFPowerInfo value)
        {
            // Matching uses RFPowerInfo's == operator, so whatever equality that type defines
            // decides which item the base class selects for a device value.
            return item.Value == value;
        }

        /// <summary>
        /// 選択肢アイテムから値の取得
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <returns>値</returns>
        protected override RFPowerInfo ValueFor(ItemsSourceItem<RFPowerInfo> item)
        {
            return item.Value;
        }
    }
}
