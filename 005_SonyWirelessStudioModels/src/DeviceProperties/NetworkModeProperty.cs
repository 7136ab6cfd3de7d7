/*
 * Binds a NetworkMode device property to the NetworkMode field of the device's common status; all
 * other behavior is inherited from AdvancedNetworkPropertyBase. GetValue reads that one field,
 * ValuesEqual uses plain enum equality, and the two hooks below make sure that only a change to
 * this field marks the value dirty.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 受信機のネットワークモードの設定を担当するクラスです。
    /// </summary>
    internal class NetworkModeProperty : AdvancedNetworkPropertyBase<NetworkMode>
    {
        #region Constructor and Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="configuration">設定</param>
        /// <param name="receiverCommand">Receiverコマンドオブジェクト</param>
        /// <param name="receiverStatus">Receiverステータスオブジェクト</param>
        public NetworkModeProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : 
             base (configuration, receiverCommand, receiverStatus) {}
        #endregion
        
        #region Overrides of AdvancedNetworkPropertyBase<NetworkMode>
        /// <summary>
        /// 値を得るためのピュアメソッド
        /// </summary>
        /// <returns>値</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override NetworkMode GetValue() { return this.DeviceStatus.CommonStatus.NetworkMode; }

        /// <summary>
        /// 値が同じであるかを確認するピュアメソッド
        /// </summary>
        /// <param name="value1">Value1</param>
        /// <param name="value2">比較対象の値</param>
        /// <returns><c>true</c> ならば値が同じだということになる</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ValuesEqual(NetworkMode value1, NetworkMode value2)
            { return value1 == value2; }

        /// <summary>
        /// 受信機ステータスオブジェクトの受信機共通ステータスオブジェクトのプロパティの値の変更に反応するかを確認するピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns><c>true</c> ならば反応する</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string? propertyName) {
            // Filters common status notifications so only NetworkMode passes; changes to RXIPMode
            // or RedundantIPMode, which sibling properties watch, leave this property alone.
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.NetworkMode):
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 受信機ステータスオブジェクトの受信機共通ステータスオブジェクトのプロパティの値が変更された時に呼び出される反応を作って返すピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override void OnReceiverCommonStatusPropertyChanged(string? propertyName) {
            // Must name the same field as the filter above; a name accepted there but missing here
            // would pass the filter and then do nothing.
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.NetworkMode):
                    // Flags the value as changed after the receiver reports a new network mode, so
                    // it is taken again from GetValue.
                    this.MakeValueDirty();
                    break;
            }
        }
        #endregion
    }
}
