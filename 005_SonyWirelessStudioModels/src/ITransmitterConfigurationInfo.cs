/*
 * Pairs a TransmitterType with a maximum RF power and a configuration holding a type name and
 * transmitter information.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Fundamental;


    /// <summary>
    /// 送信機の構成情報インターフェイス
    /// </summary>
    interface ITransmitterConfigurationInfo // NOTE: 各送信機の構成情報ではなく、全ての送信機も構成情報をまとめたデータです。
    {
        TransmitterType TransmitterType { get; }
        int MaximumRFPower { get; }
        ITransmitterConfiguration Content { get; }
    }
}
