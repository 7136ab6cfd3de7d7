namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// 送信機の構成情報インターフェイス
    /// </summary>
    interface ITransmitterConfiguration
    {
        /// <summary>
        /// 送信機名
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// 送信機のタイプ情報を取得する
        /// </summary>
        ITransmitterInformation TransmitterInformation { get; }
    }
}
