using System;
using System.Threading.Tasks;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante Monitoring 設定機能を表します。
    /// </summary>
    public interface IDanteMonitoringSetting
    {
        /// <summary>
        /// Dante Monitoring の状態を取得します。
        /// </summary>
        DanteMonitoringStatus Status
        {
            // ChangeAsync takes no argument. Re-read Status on StatusChanged rather than relying
            // on the returned result alone.
            get;
        }

        /// <summary>
        /// Dante Monitoring の状態を変更します。
        /// </summary>
        /// <returns>変更の結果</returns>
        Task<ITaskResult> ChangeAsync();

        /// <summary>
        /// Dante Monitoring の状態が更新された時のイベント。
        /// </summary>
        event EventHandler StatusChanged;
    }
}
