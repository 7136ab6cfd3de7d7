using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    // ----------------------------------------------------------------------
    #region LoadSettingsFinalizeTask

    /// <summary>
    /// Represents a task to run a LoadSettingsFinalizeTXProcess.
    /// </summary>
    internal class LoadSettingsFinalizeTask : LoadSettingsInternalTask
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="finalizeTXProcess">LoadSettingsFinalizeTXProcess</param>
        internal LoadSettingsFinalizeTask(LoadSettingsFinalizeTXProcess finalizeTXProcess)
        {
            // A null process is rejected here so that Execute never has to check for it.
            if (finalizeTXProcess == null) throw new ArgumentNullException(nameof(finalizeTXProcess));

            this.FinalizeTXProcess = finalizeTXProcess;
        }

        /// <summary>
        /// Finalize process.
        /// </summary>
        private LoadSettingsFinalizeTXProcess FinalizeTXProcess { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override void Execute()
        {
            // The process's TaskResultCode is discarded, so a PowerSave failure is not reported
            // through this task.
            this.FinalizeTXProcess.Execute();
        }

        #endregion
    }

    #endregion
}
