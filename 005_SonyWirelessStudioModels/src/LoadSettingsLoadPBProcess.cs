/*
 * Loads a portable base unit's settings by running one property process per setting, in a fixed
 * order, against the unit's property bag. Execute builds the processes and sends them one after
 * another with a short pause. It then waits briefly for the device to report a full status update,
 * verifies every process, records errors, copies reflected values into the prepared backup and
 * derives one result code. Abort may be called at any time: it stops the sending loop and skips
 * verification, but the backup and result steps still run over whatever results exist.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    // ----------------------------------------------------------------------
    #region LoadSettingsLoadPBProcess

    /// <summary>
    /// Represents a processing to load settings to an PB.
    /// </summary>
    internal class LoadSettingsLoadPBProcess : LoadSettingsLoadProcess, Sony.WirelessStudio.Toolkit.IAbortable
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="portableBaseUnit">IPortableBaseUnit</param>
        /// <param name="pbSettings">IPortableBaseUnitSettings</param>
        /// <param name="prepareResult">PreparingResult</param>
        internal LoadSettingsLoadPBProcess(IPortableBaseUnit portableBaseUnit, IPortableBaseUnitSettings pbSettings, LoadSettingsPBPrepareResult prepareResult)
            : base(portableBaseUnit as Sony.WirelessStudio.Models.Internal.IDevice)
        {
            // The base constructor runs first and already rejects a unit that is not an IDevice,
            // including null.
            if (portableBaseUnit == null) throw new ArgumentNullException(nameof(portableBaseUnit));
            if (pbSettings == null) throw new ArgumentNullException(nameof(pbSettings));
            if (prepareResult == null) throw new ArgumentNullException(nameof(prepareResult));

            this.PortableBaseUnit = portableBaseUnit;
            this.Settings = pbSettings;
            this.PrepareResult = prepareResult;
            // TargetName is captured once here, so a later change to the unit's Name is not seen
            // through it.
            this.TargetName = portableBaseUnit.Name;
        }

        #endregion

        #region Properties

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets the target name.
        /// </summary>
        public override string TargetName { get; }

        private bool isAborted;

        /// <summary>
        /// Indicates whether the current process is aborted.
        /// </summary>
        private bool IsAborted
        {
            get
            {
                // Locked so that Abort and the Execute loop, which may run on different threads,
                // see a consistent flag.
                lock (this)
                {
                    return this.isAborted;
                }
            }
            set
            {
                lock (this)
                {
                    this.isAborted = value;
                }
            }
        }


        /// <summary>
        /// Target PB.
        /// </summary>
        private IPortableBaseUnit PortableBaseUnit { get; }

        /// <summary>
        /// Settings to load.
        /// </summary>
        private IPortableBaseUnitSettings Settings { get; }

        /// <summary>
        /// Prepare-result this process uses.
        /// </summary>
        private LoadSettingsPBPrepareResult PrepareResult { get; }

        /// <summary>
        /// Backup of current settings of the target PB.
        /// </summary>
        private PortableBaseUnitSettings BackupSettings
        {
            get { return this.PrepareResult.PBSettingsBackup; }
        }

        private LoadSettingsLoadPropertyProcess[] PropertyProcesses { get; set; }

        /// <summary>
        /// Pause in milliseconds after each property command in ExecutePropertyProcesses; with nine
        /// processes this adds about 90 ms.
        /// </summary>
        private static int CommandInterval { get { return 10; } }

        #endregion

        #region Methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns>The processing result.</returns>
        public override TaskResultCode Execute()
        {
            Log.InfoFormat("Enter {0}", this.PortableBaseUnit);

            this.MakePropertyProcesses();

            Log.Info("ExecutePropertyProcesses");
            this.ExecutePropertyProcesses();

            Log.Info("WaitUntilDeviceStatusUpdated");
            // The flag is cleared only after all commands are sent, so an update raised while
            // sending does not count. The wait polls 15 times at 100 ms, about 1.5 s, and its
            // false return on timeout is ignored, so verification proceeds either way.
            this.DeviceStatusUpdated = false;
            this.WaitUntilDeviceStatusUpdated(15, 100);

            Log.Info("VerifyPropertyProcesses");
            this.VerifyPropertyProcesses();
            this.ReplaceBackupSettingsWithSucceededSettings();

            var result = this.GetResultCode();

            Log.InfoFormat("Leave {0}", result);

            return result;
        }

        /// <summary>
        /// Aborts execution.
        /// </summary>
        public void Abort()
        {
            this.IsAborted = true;
        }

        private void MakePropertyProcesses()
        {
            // AntAtt gets its own process because it sets two branches in one command; the rest
            // share the standard process. The array order is the send order.
            this.PropertyProcesses = new LoadSettingsLoadPropertyProcess[]
                                    {
                                        new LoadSettingsLoadPBAntAttProcess(this.PortableBaseUnit, this.Settings),
                                        CreateStandardPropertyProcess<AntDCOut>(this.PortableBaseUnit, PBPropertyIDs.AntDCOut, this.Settings.AntDCOut.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.AnalogOutputLevel, this.Settings.AnalogOutputLevel.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.AesEbuLvl, this.Settings.AesEbuLvl.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.WordSync, this.Settings.WordSync.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.HPMonitorMode, this.Settings.HPMonitorMode.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.PBName, this.Settings.PortableBaseUnitName.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.AlertFunctionSetting, this.Settings.AlertFunctionSetting.Value),
                                        CreateStandardPropertyProcess(this.PortableBaseUnit, PBPropertyIDs.QLSensitivity, this.Settings.QLSensitivity.Value),
                                    };
        }

        /// <summary>
        /// Lets the type argument be inferred from the value; the AntDCOut entry names it
        /// explicitly.
        /// </summary>
        private static LoadSettingsLoadStandardPropertyProcess<TValue> CreateStandardPropertyProcess<TValue>(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value)
        {
            return new LoadSettingsLoadStandardPropertyProcess<TValue>(devicePropertyBag, propertyID, value);
        }

        private void ExecutePropertyProcesses()
        {
            if (this.IsAborted) return;

            // Shared with every process by ref: once one reports ConnectionError, the later ones
            // return without sending and keep a null Result, though the loop still sleeps after
            // each.
            var connectionErrorOccurred = false;

            foreach (var pp in this.PropertyProcesses)
            {
                pp.Execute(ref connectionErrorOccurred);
                // Checked after each command, so an abort stops before the next property but not
                // in the middle of one.
                if (this.IsAborted) return;
                
                System.Threading.Thread.Sleep(CommandInterval);
            }
        }

        private void VerifyPropertyProcesses()
        {
            if (this.IsAborted) return;

            // Two passes: every process decides ValueIsReflected first, then each records errors
            // from its own result.
            foreach (var pp in this.PropertyProcesses)
            {
                pp.Verify();
            }
            foreach (var pp in this.PropertyProcesses)
            {
                pp.SetErrorToBagIfNecessary();
            }
        }

        private void ReplaceBackupSettingsWithSucceededSettings()
        {
            // Without a backup from the prepare step there is nothing to update.
            if (this.BackupSettings == null) return;

            foreach (var pp in this.PropertyProcesses)
            {
                pp.ReplaceBackupSetting(this.BackupSettings);
            }
        }

        private TaskResultCode GetResultCode()
        {
            // One failing process makes the whole load Error, whether from a command error or an
            // unreflected value. Skipped processes (null Result) do not count, so a run aborted
            // before any command returns Complete.
            foreach (var pp in this.PropertyProcesses)
            {
                if (pp.IsFailure == true)
                {
                    return TaskResultCode.Error;
                }
            }

            return TaskResultCode.Complete;
        }


        #endregion
    }

    #endregion
}
