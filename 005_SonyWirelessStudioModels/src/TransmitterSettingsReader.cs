/*
 * Loads one transmitter's saved settings through the engine and copies them into a
 * TransmitterSettings as read-only device properties. Read asks the engine for the file's single
 * DWT setting, converts its DWT information, then calls one helper per property, each converting
 * one or more SDWT fields to the model's types. The constructor also fetches an
 * IOnlineTransmitterTypeNameProvider from the service locator, used only to label the transmitter
 * type.
 */
using System;
using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    class TransmitterSettingsReader : SettingsReaderWriterBase
    {
        public TransmitterSettingsReader(string filePath, IEngine engine)
            : base(filePath, engine)
        {
            IOnlineTransmitterTypeNameProvider nameProvider = ServiceLocator.GetInstance<IOnlineTransmitterTypeNameProvider>();

            // Construction fails with a plain Exception when no provider is registered, so a
            // reader never exists without one.
            if (nameProvider == null)
            {
                throw new Exception("Failed to get an instance of IOnlineTransmitterTypeNameProvider");
            }

            OnlineTransmitterTypeNameProvider = nameProvider;
        }


        private IOnlineTransmitterTypeNameProvider OnlineTransmitterTypeNameProvider { get; }

        public bool Read(TransmitterSettings transmitterSettings)
        {
            object singleDWTSetting = Engine.LoadSingleDWTSetting(FilePath);

            // An engine result of null means nothing was loaded and gives false; a non-null object
            // of any type other than SDWT throws instead.
            if (singleDWTSetting == null)
            {
                return false;
            }

            if (!(singleDWTSetting is SDWT))
            {
                throw new InvalidOperationException("Unexpected SDWT");
            }

            SDWT settingDWT = singleDWTSetting as SDWT;

            transmitterSettings.DwtInformation = settingDWT.DWT_INFORMATION.FromEngine();

            // Each helper reads only from settingDWT and writes one property, so the order of
            // these calls does not change the result.
            ReadTransmitterType(transmitterSettings, settingDWT);
            ReadTransmitterName(transmitterSettings, settingDWT);
            ReadPowerSave(transmitterSettings, settingDWT);
            ReadRFPower(transmitterSettings, settingDWT);
            ReadInputLevel(transmitterSettings, settingDWT);
            ReadAttStatus(transmitterSettings, settingDWT);
            ReadLcf(transmitterSettings, settingDWT);
            ReadPhantomStatus(transmitterSettings, settingDWT);
            ReadTime(transmitterSettings, settingDWT);
            ReadInternalSG(transmitterSettings, settingDWT);
            ReadLock(transmitterSettings, settingDWT);
            ReadPowerSWState(transmitterSettings, settingDWT);
            ReadBatteryDisplay(transmitterSettings, settingDWT);

            return true;
        }

        private void ReadTransmitterType(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            TransmitterType transmitterType = settingDWT.TransmitterType.FromEngine();
            // The display name comes from the provider, looked up by the converted type, not from
            // the file.
            string transmitterName = this.OnlineTransmitterTypeNameProvider.GetTransmitterName(transmitterType);

            var transmitterTypeInfo = new TransmitterTypeInfo(transmitterType, transmitterName);

            // The three leading false flags are passed for every property read here; only the name
            // and ATT status carry an extra editability value.
            transmitterSettings.TransmitterType = new ReadOnlyDeviceProperty<TransmitterTypeInfo>(false, false, false, transmitterTypeInfo);
        }

        private static void ReadPowerSave(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            transmitterSettings.PowerSave = new ReadOnlyDeviceProperty<PowerSave>(false, false, false, settingDWT.POWER_SAVE.FromEngine());
        }

        private static void ReadTransmitterName(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            string name = settingDWT.TX_NAME;
            string rPMName = name;
            // The name is editable only when the file holds no name: null or "" gives true, "Mic
            // 1" gives false. The same string serves as rPMName.
            bool editable = string.IsNullOrEmpty(name);
            transmitterSettings.TransmitterName = new ReadOnlyDeviceNameProperty(false, false, editable, name, rPMName);
        }

        private static void ReadRFPower(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            var rfPowerInfo = new RFPowerInfo(settingDWT.RF_POWER_mode.FromEngine(), settingDWT.RF_POWER_value);
            transmitterSettings.RFPower = new ReadOnlyDeviceProperty<RFPowerInfo>(false, false, false, rfPowerInfo);
        }

        private static void ReadInputLevel(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            transmitterSettings.InputLevel = new ReadOnlyDeviceProperty<InputLevelStatus>(false, false, false, settingDWT.INPUT_LEVEL_Status.FromEngine());
        }

        private static void ReadAttStatus(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            // The raw engine input level is compared before any conversion: EN_AutoExpanded makes
            // ATT status non-editable, every other level leaves it editable.
            bool editable = settingDWT.INPUT_LEVEL_Status != TypeOfInputLevelStatus.EN_AutoExpanded;
            // ATT_Status is stored as its integer value.
            transmitterSettings.AttStatus = new ReadOnlyAttStatusProperty(false, false, false, (int)settingDWT.ATT_Status, editable);
        }

        private static void ReadLcf(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            // The file keeps LCF in encoded form; LcfCoder.Decode turns it into the ushort the
            // property holds.
            transmitterSettings.Lcf = new ReadOnlyDeviceProperty<ushort>(false, false, false, LcfCoder.Decode(settingDWT.LCF));
        }

        private static void ReadPhantomStatus(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            transmitterSettings.PhantomStatus = new ReadOnlyDeviceProperty<PhantomStatus>(false, false, false, settingDWT.Phantom_Status.FromEngine());
        }
        
        private static void ReadInternalSG(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            // Internal_SG is a flag: true becomes 1kHz and false becomes Off, so no other
            // InternalSG value can come from a file.
            transmitterSettings.InternalSG = new ReadOnlyDeviceProperty<InternalSG>(false, false, false, settingDWT.Internal_SG ? InternalSG._1kHz : InternalSG.Off);
        }

        private static void ReadLock(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            transmitterSettings.Lock = new ReadOnlyDeviceProperty<TXLock>(false, false, false, settingDWT.Lock.FromEngine());
        }

        private static void ReadPowerSWState(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            // Same flag-to-enum mapping: true is On, false is Off.
            transmitterSettings.PowerSWState = new ReadOnlyDeviceProperty<PowerSWState>(false, false, false, settingDWT.Power_SW_State ? PowerSWState.On : PowerSWState.Off);
        }

        private static void ReadBatteryDisplay(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            transmitterSettings.BatteryDisplay = new ReadOnlyDeviceProperty<BatteryDisplayMode>(false, false, false, settingDWT.BatteryDisplay.FromEngine());
        }

        private static void ReadTime(TransmitterSettings transmitterSettings, SDWT settingDWT)
        {
            // Hours and minutes are taken as stored; only those two parts of the uptime are read
            // from the file.
            var time = new UptimeInfo(settingDWT.Time_hour, settingDWT.Time_minutes);
            transmitterSettings.Time = new ReadOnlyDeviceProperty<UptimeInfo>(false, false, false, time);
        }
    }
}
