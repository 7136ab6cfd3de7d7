/*
 * Reads developer runtime settings by category and key; each getter takes a fallback that defaults
 * to null, 0 or false.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 開発者向けの、アプリケーションの実行時設定にアクセスするためのインターフェースです。
    /// </summary>
    public interface IDeveloperConfiguration
    {
        bool IsEnabled
        {
            get;
        }
        string GetString(string category, string key, string defaultValue = null);
        int GetInt(string category, string key, int defaultValue = 0);
        bool GetBool(string category, string key, bool defaultValue = false);
    }
}
