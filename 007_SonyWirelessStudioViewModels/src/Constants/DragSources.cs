/*
 * Builds drag source identifiers by adding one shared prefix to each name, giving a distinct key
 * for each draggable view.
 */
namespace Sony.WirelessStudio.ViewModels.Constants
{
    /// <summary>
    /// DragSource の定数を管理します。
    /// </summary>
    internal static class DragSources
    {
        #region コンソタンフィールド

        private const string Prefix = "Sony.WirelessStudio.DragSources.";

        public static readonly string DeviceList = Prefix + "DeviceList";
        public static readonly string StatusViewer = Prefix + "StatusViewer";
        public static readonly string SimpleStatusViewer = Prefix + "SimpleStatusViewer";

        #endregion
    }
}
