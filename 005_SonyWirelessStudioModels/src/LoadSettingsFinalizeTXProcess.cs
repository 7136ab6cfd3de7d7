/*
 * Applies the transmitter's PowerSave setting to a receiver channel as the final step of loading
 * settings. When the prepare step produced a settings backup, it then passes the channel to that
 * backup's SetPowerSave. Execute only wraps InternalExecute with enter and leave logging. A
 * failure caused by a lost connection is not reported as an error, so the run still reaches the
 * backup step and returns Complete. Any other failure, or a null load result, returns Error
 * without touching the backup.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    // ----------------------------------------------------------------------
    #region LoadSettingsFinalizeTXProcess

    /// <summary>
    /// Represents a processing to apply the last things of LoadSettings to a receiver device.
    /// </summary>
    internal class LoadSettingsFinalizeTXProcess
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="receiverChannel">IReceiverChannel</param>
        /// <param name="transmitterSettings">ITransmitterSettings</param>
        /// <param name="txPrepareResult">LoadSettingsTXPrepareResult</param>
        internal LoadSettingsFinalizeTXProcess(IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings, LoadSettingsTXPrepareResult txPrepareResult)
        {
            // All three arguments are required, since InternalExecute dereferences each of them
            // (the prepare result through SettingsBackup) without further null checks.
            if (receiverChannel == null) throw new ArgumentNullException(nameof(receiverChannel));
            if (transmitterSettings == null) throw new ArgumentNullException(nameof(transmitterSettings));
            if (txPrepareResult == null) throw new ArgumentNullException(nameof(txPrepareResult));

            this.ReceiverChannel = receiverChannel;
            this.TransmitterSettings = transmitterSettings;
            this.TXPrepareResult = txPrepareResult;
        }

        #endregion

        #region Properties

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Indicates whether the current process is aborted.
        /// </summary>
        private bool IsAborted { get; }

        /// <summary>
        /// Target receiver device.
        /// </summary>
        private IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// Settings to load.
        /// </summary>
        private ITransmitterSettings TransmitterSettings { get; }

        /// <summary>
        /// Prepare-result this process uses.
        /// </summary>
        private LoadSettingsTXPrepareResult TXPrepareResult { get; }

        /// <summary>
        /// Backup of current settings of the receiver device.
        /// </summary>
        private TransmitterSettings SettingsBackup
        {
            // Read through on each access, so it returns whatever backup the prepare result holds
            // when InternalExecute runs; it may be null.
            get { return this.TXPrepareResult.SettingsBackup; }
        }

        private static int CommandInterval { get { return 10; } }

        #endregion

        #region Methods

        /// <summary>
        /// Executes.
        /// </summary>
        /// <returns>The processing result.</returns>
        public TaskResultCode Execute()
        {
            Log.InfoFormat("Enter {0}", this.ReceiverChannel);

            var result = this.InternalExecute();
            Log.InfoFormat("Leave {0}", result);
            return result;
        }

        private TaskResultCode InternalExecute()
        {
            // A null result counts as an error here, unlike the property processes, where a null
            // result means the property was skipped.
            var taskResult = LoadSettingsUtility.LoadDevicePropertySetting<PowerSave>(this.ReceiverChannel, TXPropertyIDs.PowerSave, this.TransmitterSettings.PowerSave.Value);
            if (taskResult == null) return TaskResultCode.Error;

            // A failure whose errors include ConnectionError falls through as if it had succeeded:
            // a dropped link ends as Complete, while a rejected value ends as Error.
            if (taskResult.IsFailure() && taskResult.Errors.Is(CommonError.Code.ConnectionError) == false)
            {
                Log.ErrorFormat("Changing PowerSave to {0} failed", this.TransmitterSettings.PowerSave.Value);
                return TaskResultCode.Error;
            }

            var backup = this.SettingsBackup;
            // Without a backup there is nothing to update, so the run ends as Complete.
            if (backup == null) return TaskResultCode.Complete;

            backup.SetPowerSave(this.ReceiverChannel);
            return TaskResultCode.Complete;
        }
        #endregion
    }

    #endregion
}
