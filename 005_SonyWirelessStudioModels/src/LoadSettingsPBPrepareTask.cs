/*
 * Prepares a portable base unit and its receiver channels before settings are loaded.
 * InternalExecute connects to the device, checks its model, then attaches slot information to each
 * child receiver entry that is flagged for connection. BackupSettings stores a settings snapshot
 * of the base unit and of each receiver device. All results are written into the shared DeviceInfo
 * prepare-result objects rather than returned.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using LogUtility = Sony.WirelessStudio.Models.Utilities.LogUtility;
using IPortableBaseUnit = Sony.WirelessStudio.Models.Internal.IPortableBaseUnit;
using IReceiver = Sony.WirelessStudio.Models.Internal.IReceiver;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingsPBPrepareTask : LoadSettingsPrepareTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public LoadSettingsPBPrepareTask(
            LoadSettingsDeviceInfo deviceInfo,
            RunningMode originalRunningMode)
            : base(deviceInfo, originalRunningMode)
        {
        }

        private IPortableBaseUnit PortableBaseUnit => DeviceInfo.Device as IPortableBaseUnit;
        private LoadSettingsDeviceProfile PBProfile => DeviceInfo.DeviceProfile;
        private LoadSettingsPBPrepareResult PBPrepareResult => DeviceInfo.PrepareResult as LoadSettingsPBPrepareResult;

        protected override void InternalExecute()
        {
            var result = ConnectToDevice();
            // Errors are copied before the success check, so a failed connection still reports why
            // it failed.
            PBPrepareResult.Errors = result.Errors.ToArray();
            if (!result.IsSuccess())
            {
                // Couldn't connect.
                return;
            }

            CheckDeviceModel();

            // A slot-info failure only marks the device check as failed; execution continues to
            // the final log instead of returning early.
            if (!UpdateSlotInfos())
            {
                DeviceInfo.PrepareResult.DeviceCheck = false;
            }
            else
            {
                Thread.Sleep(10);
            }

            Log.Info("Leave");
        }

        private bool UpdateSlotInfos()
        {
            // Slot infos are fetched lazily, at most once, and only if some channel needs
            // connecting, so the device is not queried when none do.
            PBSlotInfo[] slots = null;
            var numChannels = PortableBaseUnit.NumberOfChannels;
            for (var i = 0; i < numChannels; i++)
            {
                var rxDeviceInfo = DeviceInfo.ChildDeviceInfoAt(i);
                if (rxDeviceInfo == null)
                {
                    continue;
                }

                var prepareResult = rxDeviceInfo as LoadSettingsRXDeviceInfo;
                // Channels not flagged for connection keep whatever slot info they already had.
                if (!prepareResult.ShouldConnectToReceiver)
                {
                    // No need to our prepare task touch this receiver channel.
                    continue;
                }

                if (slots == null)
                {
                    slots = PortableBaseUnit.GetSlotInfos()?.ToArray();
                    if (slots == null)
                    {
                        Log.Error("Getting slot infos failed.");
                        return false;
                    }
                }

                // Slot index is assumed to equal channel index; with 4 channels but 2 reported
                // slots, channels 2 and 3 are skipped with a warning.
                if (i < 0 || slots.Length <= i)
                {
                    Log.Warn("Slot not found.");
                    continue;
                }

                prepareResult.RXPrepareResult.PBSlotInfo = slots[i];
            }

            return true;
        }

        protected override void BackupSettings()
        {
            // The base unit snapshot is taken first; child entries without a receiver device get
            // no backup.
            PBPrepareResult.PBSettingsBackup = PortableBaseUnit.CreateSettings();
            var numChannels = PortableBaseUnit.NumberOfChannels;
            for (var i = 0; i < numChannels; i++)
            {
                var rxDeviceInfo = DeviceInfo.ChildDeviceInfoAt(i);
                if (rxDeviceInfo == null)
                {
                    continue;
                }

                var prepareResult = rxDeviceInfo.PrepareResult as LoadSettingsRXPrepareResult;
                var rx = rxDeviceInfo.Device as IReceiver;
                if (rx == null)
                {
                    continue;
                }

                prepareResult.RXSettingsBackup = rx.CreateSettings(true);
            }
        }
    }
}
