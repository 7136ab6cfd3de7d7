/*
 * Prepare-stage outcome for a portable base unit. It holds one receiver prepare result per channel
 * and a PB settings backup, which it also exposes through the general SettingsBackup slot.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.ModelInterfaces;

    internal class LoadSettingsPBPrepareResult : LoadSettingsPrepareResult
    {
        private PortableBaseUnitSettings pbSettingsBackup;

        internal LoadSettingsPBPrepareResult()
        {
            // The array length is fixed by PortableBaseUnit.NumberOfChannels, and every slot is
            // filled here, so no entry is null.
            int numberOfChannels = PortableBaseUnit.NumberOfChannels;
            this.RXPrepareResults = new LoadSettingsRXPrepareResult[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.RXPrepareResults[i] = new LoadSettingsRXPrepareResult();
            }
        }

        internal LoadSettingsRXPrepareResult[] RXPrepareResults { get; }

        internal PortableBaseUnitSettings PBSettingsBackup
        {
            get
            {
                return this.pbSettingsBackup;
            }
            set
            {
                if (this.pbSettingsBackup == value)
                {
                    return;
                }
                this.pbSettingsBackup = value;
            }
        }

        /// <summary>
        /// Lets code that knows only the base type read the PB backup. The backup stays null until
        /// PBSettingsBackup is set.
        /// </summary>
        internal override DeviceSettings SettingsBackup
        {
            get
            {
                return this.PBSettingsBackup;
            }
        }
    }
}
