/*
 * Looks up a transmitter configuration by type and band, and lists transmitter types paired with
 * name strings.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;

    using ModelInterfaces;

    /// <summary>
    /// 送信機の構成情報プロバイダインターフェイス
    /// </summary>
    interface ITransmitterConfigurationProvider
    {
        ITransmitterConfiguration Request(TransmitterType transmitterType, BandCode band);
        IEnumerable<Tuple<TransmitterType, string>> RequestAllTransmitterTypesAndNames();
    }
}
