/*
 * Per-device outcome of the prepare stage. A null check flag means that check was not run. The
 * base SettingsBackup is always null, and subclasses override it to supply a backup.
 */
namespace Sony.WirelessStudio.Models
{
    using System.Collections.Generic;

    using Sony.WirelessStudio.ModelInterfaces;

    internal class LoadSettingsPrepareResult
    {
        internal bool? DeviceCheck { get; set; }

        internal bool? DeviceModelCheck { get; set; }

        internal IEnumerable<IError> Errors { get; set; }

        internal virtual DeviceSettings SettingsBackup
        {
            get;
        }
    }
}
