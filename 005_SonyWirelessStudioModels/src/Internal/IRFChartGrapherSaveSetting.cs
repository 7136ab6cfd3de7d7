/*
 * Adds a custom save date folder string to the public save setting.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    /// <summary>
    /// 保存の設定です。
    /// </summary>
    internal interface IRFChartGrapherSaveSetting : ModelInterfaces.IRFChartGrapherSaveSetting
    {
        string CustomSaveDateFolder { get; }
    }
}
