/*
 * Returns receiver configurations as one array from a single request.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;



    /// <summary>
    /// 受信機の構成情報プロバイダインターフェイス
    /// </summary>
    interface IReceiverConfigurationProvider
    {
        IReceiverConfiguration[] RequestAllConfigurations();
    }
}
