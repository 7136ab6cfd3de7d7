/*
 * Makes a background task abortable: Abort calls Stop, which clears ShouldContinue and blocks
 * until the background work has returned.
 */
using Sony.WirelessStudio.Toolkit;
using log4net;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// LoadSettingsTaskBase
    /// </summary>
    internal abstract class LoadSettingsTaskBase : BackgroundTaskBase, IAbortableTask
    {
        /// <summary>
        /// Abort
        /// </summary>
        public void Abort()
        {
            this.Stop();
        }
    }
}
