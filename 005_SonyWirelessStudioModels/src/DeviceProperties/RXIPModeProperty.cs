/*
 * Binds an IPMode device property to the RXIPMode field of the device's common status; all other
 * behavior is inherited from AdvancedNetworkPropertyBase. RedundantIPModeProperty uses the same
 * IPMode type and differs only in the field it reads and watches, so the field name here is what
 * keeps the two apart. GetValue reads the field, and ValuesEqual uses plain enum equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 受信機のIPモードの設定を担当するクラスです。
    /// </summary>
    internal class RXIPModeProperty : AdvancedNetworkPropertyBase<IPMode>
    {
        #region Constructor and Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="configuration">設定</param>
        /// <param name="receiverCommand">Receiverコマンドオブジェクト</param>
        /// <param name="receiverStatus">Receiverステータスオブジェクト</param>
        public RXIPModeProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : 
            base(configuration, receiverCommand, receiverStatus) {}
        #endregion


        #region Overrides of AdvancedNetworkPropertyBase<IPMode>
        /// <summary>
        /// 値を得るためのピュアメソッド
        /// </summary>
        /// <returns>値</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override IPMode GetValue() { return this.DeviceStatus.CommonStatus.RXIPMode; }

        /// <summary>
        /// 値が同じであるかを確認するピュアメソッド
        /// </summary>
        /// <param name="value1">Value1</param>
        /// <param name="value2">比較対象の値</param>
        /// <returns><c>true</c> ならば値が同じだということになる</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ValuesEqual(IPMode value1, IPMode value2) { return value1 == value2;}

        /// <summary>
        /// 受信機ステータスオブジェクトの受信機共通ステータスオブジェクトのプロパティの値の変更に反応するかを確認するピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns><c>true</c> ならば反応する</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string? propertyName) {
            // Only RXIPMode passes; a change to RedundantIPMode, which has the same type, must not
            // mark this property dirty.
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.RXIPMode):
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
            // Must list the same field as the filter above; a name accepted there but missing here
            // would pass the filter and then do nothing.
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.RXIPMode):
                    // Flags the value as changed after the receiver reports a new RXIPMode, so it
                    // is taken again from GetValue.
                    this.MakeValueDirty();
                    break;
            }
        }
        #endregion
    }
}
