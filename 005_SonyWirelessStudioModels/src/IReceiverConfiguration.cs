namespace Sony.WirelessStudio.Models
{
    using System.Xml.XPath;
    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// 受信機の構成情報インターフェイス
    /// </summary>
    interface IReceiverConfiguration
    {
        /// <summary>
        /// デバイスモデル
        /// </summary>
        DeviceModel DeviceModel { get; }

        /// <summary>
        /// デバイスモデル名
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// サブ受信機かどうか
        /// </summary>
        bool SubFlag { get; }
    }
}
