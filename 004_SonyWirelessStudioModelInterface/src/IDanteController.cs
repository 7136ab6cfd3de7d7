using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante システムの状態を表します。
    /// </summary>
    public enum DanteSystemStatus
    {
        /// <summary>
        /// 不完全
        /// </summary>
        Incomplete,

        /// <summary>
        /// 利用不可
        /// </summary>
        Unavailable,

        /// <summary>
        /// 利用可能
        /// </summary>
        Available
    }

    /// <summary>
    /// dante コントローラの機能を表します。
    /// </summary>
    public interface IDanteController
    {
        /// <summary>
        /// dante コントローラのステートを取得します。
        /// </summary>
        DanteSystemStatus DanteSystemStatus
        {
            // Incomplete is the first member and thus zero, so a default status reads as
            // Incomplete, not Unavailable. DanteSystemStatusChanged carries the new value.
            get;
        }

        /// <summary>
        /// dante コントローラのステートが変わった時のイベント。
        /// </summary>
        event EventHandler<GenericEventArgs<DanteSystemStatus>> DanteSystemStatusChanged;
    }
}
