namespace Sony.WirelessStudio.Models.Internal
{
    using Sony.WirelessStudio.ModelInterfaces; 


    /// <summary>
    /// Modelのポータブルベースユニットクラスのインターフェースです。
    /// </summary>
    internal interface IPortableBaseUnit : ModelInterfaces.IPortableBaseUnit, IDevice
    {
        /// <summary>
        /// スロット情報を戻します
        /// </summary>
        /// <returns>スロットごとのスロット情報（0～3）</returns>
        PBSlotInfo[] GetSlotInfos();
        
        /// <summary>
        /// スロットに接続されている受信機モジュールの情報を最新化する
        /// （処理後にスロット情報を取得しなおしたい場合に使用する）
        /// </summary>
        bool UpdateReceiverInfo();
    }
}
