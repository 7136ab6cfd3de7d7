/*
 * Loads transmitter type names from a configuration file given by path.
 */
namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// オンライン送信機タイプ名の構成情報を読み込むインターフェイスです。
    /// </summary>
    public interface IOnlineTransmitterTypeNameManager
    {
        void Load(string configFilePath);
    }
}
