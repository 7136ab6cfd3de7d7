namespace Sony.WirelessStudio.Models
{
    using System;

    /// <summary>
    /// 送信機情報バックのインターフェイスです。
    /// 受信機モデルが実装します。
    /// </summary>
    internal interface ITransmitterInformationBag
    {
        // ほんとは「Get only」して set は「Model ここと受信機の中」からのみ出来るようにしたかった。
        // 現状そういう構造になっていないため、.NET の仕組みの都合上では、両方とも internal にはできないが、
        // TransmitterInformation については set のみ explicit interface で隠していることで、同等の保護を施す。
        ITransmitterInformation TransmitterInformation { get; set; }
        
        /// <summary>
        /// Raised when TransmitterInformation is replaced.
        /// </summary>
        event EventHandler TransmitterInformationChanged;
    }
}
