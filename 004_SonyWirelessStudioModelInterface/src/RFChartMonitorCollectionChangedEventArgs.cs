using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// TXが追加、またはTXが削除されたときのイベント引数。
    /// </summary>
    public class RFChartMonitorCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="RFChartMonitorCollectionChangedEventArgs"/>を初期化する。
        /// </summary>
        /// <param name="monitor"><see cref="IRFChartMonitor"/>。</param>
        public RFChartMonitorCollectionChangedEventArgs(IRFChartMonitor monitor)
        {
            // The event is raised both when a monitor is added and when one is removed; this
            // argument does not say which.
            Monitor = monitor;
        }

        /// <summary>
        /// モニタを取得する。
        /// </summary>
        public IRFChartMonitor Monitor { get; }
    }
}
