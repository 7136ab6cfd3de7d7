/*
 * Merges the public mark-all manager and marker interfaces, and adds a way to raise the
 * CanAddMark-changed notification.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using ModelInterfaces;

    /// <summary>
    /// RFChartのMarkAllを編集して管理するクラスです。
    /// </summary>
    internal interface IRFChartMarkAllManager : ModelInterfaces.IRFChartMarkAllManager, ModelInterfaces.IRFChartMarker
    {
        void RaiseCanAddMarkChanged();
    }
}
