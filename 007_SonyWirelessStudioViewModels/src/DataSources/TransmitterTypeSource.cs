/*
 * Selectable list of transmitter types for a receiver channel. The receiver-channel constructor
 * looks up the TransmitterType property and chains to the property constructor. The base class
 * then builds the items through the hooks here: it labels each type by its Name, adds a NoData
 * entry, matches items to values with ==, and unwraps an item back to its value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// 送信機タイプを扱うデータソース
    /// </summary>
    public class TransmitterTypeSource : DevicePropertyItemsSourceBase<TransmitterTypeInfo, ItemsSourceItem<TransmitterTypeInfo>>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">受信チャンネル</param>
        public TransmitterTypeSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.TransmitterType) as ISelectableDeviceProperty<TransmitterTypeInfo>)
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="deviceProperty">送信機タイプの選択型デバイスプロパティ</param>
        public TransmitterTypeSource(ISelectableDeviceProperty<TransmitterTypeInfo> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        /// <summary>
        /// 値から選択肢オブジェクトを作成
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>選択肢オブジェクト</returns>
        protected override ItemsSourceItem<TransmitterTypeInfo> CreateItemFor(TransmitterTypeInfo value)
        {
            // The visible label is taken directly from the type's Name, while the item still holds
            // the whole TransmitterTypeInfo.
            return new ItemsSourceItem<TransmitterTypeInfo>(value, value.Name);
        }

        /// <summary>
        /// NoDataの選択肢アイテムの作成
        /// </summary>
        /// <returns>アイテム</returns>
        protected override ItemsSourceItem<TransmitterTypeInfo> CreateItemForNoData()
        {
            // TransmitterTypeInfo.Empty gives the NoData entry a value of the right type alongside
            // the NoData text.
            return new ItemsSourceItem<TransmitterTypeInfo>(TransmitterTypeInfo.Empty, CommonConstants.NoData);
        }

        /// <summary>
        /// アイテムが値かどうか
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="value">値</param>
        /// <returns>同じならtrue</returns>
        protected override bool ItemIsForValue(ItemsSourceItem<TransmitterTypeInfo> item, TransmitterTypeInfo value)
        {
            // The equality defined by TransmitterTypeInfo decides which item the base class
            // selects for a device value.
            return item.Value == value;
        }

        /// <summary>
        /// 選択肢アイテムから値の取得
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <returns>値</returns>
        protected override TransmitterTypeInfo ValueFor(ItemsSourceItem<TransmitterTypeInfo> item)
        {
            return item.Value;
        }
    }
}
