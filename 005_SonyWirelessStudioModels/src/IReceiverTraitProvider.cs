namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// 受信機トレイト（機能）プロバイダ
    /// </summary>
    interface IReceiverTraitProvider
    {
        /// <summary>
        /// 指定デバイスモデルの受信機トレイト（機能）を返す
        /// </summary>
        /// <param name="deviceModel">デバイスモデル</param>
        IReceiverTrait Request(DeviceModel deviceModel);
    }
}
