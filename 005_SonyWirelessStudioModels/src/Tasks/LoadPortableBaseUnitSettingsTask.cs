/*
 * Pushes one stored set of portable base unit settings onto a connected device. Process first runs
 * ProcessPreparing, which connects through ConnectToDevice, and then ProcessLoading, which writes
 * each property in a fixed order with a CommandInterval pause between commands. An abort is
 * checked between most steps and stops the sequence at once. A failed write does not stop the
 * sequence; failures are collected and reported as one LoadingSomeSettingsFailed error.
 * InternalStatus.Code is 0 while connecting and 1 while loading, and Progress is 0.5 once
 * connected.
 */
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// Defines a set of operations for loading portable base unit settings.
    /// </summary>
    internal class LoadPortableBaseUnitSettingsTask : LoadSingleSettingsTaskBase
    {
        /// <summary>
        /// A logger instance.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes an instance of <see cref="LoadPortableBaseUnitSettingsTask"/>.
        /// </summary>
        /// <param name="portableBaseUnit">A target portable base unit.</param>
        /// <param name="pbSettings">Settings.</param>
        public LoadPortableBaseUnitSettingsTask(IPortableBaseUnit portableBaseUnit, IPortableBaseUnitSettings pbSettings)
            : base(portableBaseUnit)
        {
            // Null settings are rejected here so that every later read of Settings in
            // ProcessLoading can dereference it directly.
            if (pbSettings == null)
            {
                throw new ArgumentNullException("pbSettings");
            }

            Settings = pbSettings;
        }

        /// <summary>
        /// Gets settings.
        /// </summary>
        private IPortableBaseUnitSettings Settings { get; }

        /// <summary>
        /// Loads settings from the specified portable base unit.
        /// </summary>
        /// <param name="async">
        /// <c>False</c> (default) when called in the context of a UI thread (initial connection to base unit), <c>True</c> when reloading setting.
        /// </param>
        /// <returns><inheritdoc /></returns>
        protected override ITaskResult Process(bool async)
        {
            ITaskResult preparingResult = ProcessPreparing();

            // Properties are only written after a successful connection, and any other preparing
            // result is handed back unchanged.
            if (preparingResult.ResultCode != TaskResultCode.Complete)
            {
                return preparingResult;
            }

            if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            // Progress is set to halfway once connected, before any property is written.
            InternalStatus.Progress = 0.5;

            // Error and any unrecognised code both become the same local error, so the caller
            // cannot tell which property failed.
            switch (ProcessLoading())
            {
                case TaskResultCode.Complete:
                    return TaskResultConstants.Complete;

                case TaskResultCode.Aborted:
                    return TaskResultConstants.Aborted;

                case TaskResultCode.Error:
                default:
                    return TaskResultUtility.Create(LoadSingleSettingsTaskBase.CreateLocalError(LoadSettingError.Code.LoadingSomeSettingsFailed));
            }
        }

        /// <summary>
        /// Process a <see cref="LoadSingleSettingsTaskBase.ConnectToDevice"/> method.
        /// </summary>
        /// <returns><inheritdoc /></returns>
        private ITaskResult ProcessPreparing()
        {
            // Code 0 marks the connecting phase; ProcessLoading switches it to 1.
            InternalStatus.Code = 0;

            var connectToDeviceResult = ConnectToDevice();

            // Only Complete and Error are passed on as such. Any other code, Aborted included, is
            // logged and replaced by an undefined error, so Process reports it as an error rather
            // than an abort.
            switch (connectToDeviceResult.ResultCode)
            {
                case TaskResultCode.Complete:
                    return TaskResultConstants.Complete;

                case TaskResultCode.Error:
                    return connectToDeviceResult;

                default:
                    Log.WarnFormat("Unexpected task result code: {0}", connectToDeviceResult.ResultCode);
                    return TaskResultUtility.CreateWithUndefinedError();
            }
        }

        /// <summary>
        /// Loads each portable base unit setting into the device.
        /// </summary>
        /// <returns>A task result code.</returns>
        private TaskResultCode ProcessLoading()
        {
            // The device name goes into AdditionalInfo so status consumers can show which unit is
            // being loaded.
            InternalStatus.AdditionalInfo = this.Device.Name;
            InternalStatus.Code = 1;

            // Failures are accumulated rather than returned early. For example, if only the
            // AntDCOut write fails, the remaining properties are still written and the result is
            // Error.
            bool isComplete = true;

            // Ant/Att is loaded first because Ant/Att of PBU effects setting values of other PBU properties.
            if (!LoadAntAtt(Device, Settings))
            {
                isComplete = false;
            }

            // An abort returns Aborted immediately, even after earlier failures, and properties
            // already written stay on the device.
            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            // The calling thread blocks for CommandInterval between consecutive commands to the
            // device.
            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<AntDCOut>(Device, PBPropertyIDs.AntDCOut, Settings.AntDCOut.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<AnalogOutputLevel>(Device, PBPropertyIDs.AnalogOutputLevel, Settings.AnalogOutputLevel.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<AesEbuLvl>(Device, PBPropertyIDs.AesEbuLvl, Settings.AesEbuLvl.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<WordSync>(Device, PBPropertyIDs.WordSync, Settings.WordSync.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<HPMonitorMode>(Device, PBPropertyIDs.HPMonitorMode, Settings.HPMonitorMode.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // The name setting is read through IDeviceProperty<string> to get its string value.
            if (!LoadProperty<string>(Device, PBPropertyIDs.PBName, ((IDeviceProperty<string>)Settings.PortableBaseUnitName).Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            if (!LoadProperty<AlertFunctionSetting>(Device, PBPropertyIDs.AlertFunctionSetting, Settings.AlertFunctionSetting.Value))
            {
                isComplete = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // No abort check follows this last write, so an abort raised during it ends as
            // Complete or Error rather than Aborted.
            if (!LoadProperty<QLSensitivity>(Device, PBPropertyIDs.QLSensitivity, Settings.QLSensitivity.Value))
            {
                isComplete = false;
            }

            if (!isComplete)
            {
                return TaskResultCode.Error;
            }

            return TaskResultCode.Complete;
        }

        /// <summary>
        /// Loads ant/att.
        /// </summary>
        /// <param name="propertyBag">A <see cref="IDevicePropertyBag"/> instance.</param>
        /// <param name="pbSettings">New ant/att.</param>
        /// <returns>
        /// <c>true</c> if success, otherwise <c>false</c>.
        /// </returns>
        private static bool LoadAntAtt(IDevicePropertyBag propertyBag, IPortableBaseUnitSettings pbSettings)
        {
            // Ant/att goes through a dedicated loader instead of LoadProperty because its A and B
            // values are sent together in one Load call.
            var loader = propertyBag.GetProperty(PBPropertyIDs.AntAtt) as IPBAntAttSettingLoader;

            var loaderTask = loader.Load(pbSettings.AntAttA.Value, pbSettings.AntAttB.Value);
            // A null task from the loader counts as a failed ant/att load and is logged.
            if (loaderTask is null)
            {
                Log.Warn("IPBAntAttSettingLoader.Load");
                return false;
            }

            // Waiting here makes the ant/att write finish before the next property command is
            // sent. It succeeds only when the task's result code is Complete.
            loaderTask.WaitUntilDone();

            return loaderTask.Result.ResultCode == TaskResultCode.Complete;
        }
    }
}
