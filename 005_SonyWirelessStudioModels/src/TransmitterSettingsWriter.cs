/*
 * Converts an ITransmitterSettings object into the engine's SDWT structure field by field and
 * saves it to a file through the engine. Write fills the structure and hands the device
 * information block and the attenuation status to static helpers. It then stamps the application
 * version and calls Engine.SaveSingleDWTSetting with the base class's FilePath, returning that
 * call's result. Enum-like settings pass through TypeConverter.ToEngine, the low-cut filter
 * through LcfCoder, and two settings are reduced to booleans.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using Sony.WirelessStudio.Models.Utilities;
using DwtInformation = Sony.WirelessStudio.ModelInterfaces.DwtInformation;

namespace Sony.WirelessStudio.Models
{
    internal class TransmitterSettingsWriter : SettingsReaderWriterBase
    {
        #region Public Types
        /// <summary>
        /// The path and engine are kept by the base class and read back as FilePath and Engine when
        /// Write saves.
        /// </summary>
        public TransmitterSettingsWriter(string filePath, IEngine engine) : base(filePath, engine)
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a fresh SDWT on each call and changes no state of its own, so the writer can be
        /// reused for several saves to the same path.
        /// </summary>
        public bool Write(ITransmitterSettings transmitterSettings)
        {
            SDWT coreTransmitterSettings = new SDWT();

            SetDwtInformation(transmitterSettings.DwtInformation, coreTransmitterSettings.DWT_INFORMATION);
            coreTransmitterSettings.TransmitterType = TypeConverter.ToEngine(transmitterSettings.TransmitterType.Value.Code);
            coreTransmitterSettings.TX_NAME = transmitterSettings.TransmitterName.Value;
            coreTransmitterSettings.POWER_SAVE = TypeConverter.ToEngine(transmitterSettings.PowerSave.Value);

            RFPowerInfo rfPower = transmitterSettings.RFPower.Value;
            coreTransmitterSettings.RF_POWER_mode = TypeConverter.ToEngine(rfPower.Mode);
            // The mode goes through the enum converter, while the numeric power value is copied
            // unchanged.
            coreTransmitterSettings.RF_POWER_value = rfPower.Value;

            coreTransmitterSettings.INPUT_LEVEL_Status = TypeConverter.ToEngine(transmitterSettings.InputLevel.Value);
            SetAttStatus(coreTransmitterSettings, transmitterSettings.AttStatus);
            coreTransmitterSettings.LCF = LcfCoder.Encode(transmitterSettings.Lcf.Value);
            coreTransmitterSettings.Phantom_Status = TypeConverter.ToEngine(transmitterSettings.PhantomStatus.Value);

            UptimeInfo time = transmitterSettings.Time.Value;
            coreTransmitterSettings.Time_hour = time.Hour;
            coreTransmitterSettings.Time_minutes = time.Minute;

            // Only _1kHz maps to true; every other InternalSG value is stored as false, just as
            // only PowerSWState.On becomes true below.
            coreTransmitterSettings.Internal_SG = (transmitterSettings.InternalSG.Value == InternalSG._1kHz) ? true : false;
            coreTransmitterSettings.Lock = TypeConverter.ToEngine(transmitterSettings.Lock.Value);
            coreTransmitterSettings.Power_SW_State = (transmitterSettings.PowerSWState.Value == PowerSWState.On) ? true : false;

            BatteryDisplayMode batteryDisplayMode = transmitterSettings.BatteryDisplay.Value;
            // None is never saved; it is stored as Icon so the file always carries a concrete
            // display mode.
            if (BatteryDisplayMode.None == batteryDisplayMode)
            {
                batteryDisplayMode = BatteryDisplayMode.Icon;
            }
            coreTransmitterSettings.BatteryDisplay = TypeConverter.ToEngine(batteryDisplayMode);

            // Writes the running application's version into the structure's own Version member
            // right before the save, so the file records it.
            VersionInfoUtility.SetApplicationVersionTo(coreTransmitterSettings.Version);

            return Engine.SaveSingleDWTSetting(FilePath, coreTransmitterSettings);
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Fills the engine-side object passed in rather than returning a new one.
        /// </summary>
        private static void SetDwtInformation(DwtInformation dwtInfo, GalsaVo.DwtInformation coreDwtInfo)
        {
            coreDwtInfo.BAND_CODE = TypeConverter.ToEngine(dwtInfo.BandCode);
            // The RF power and LCF tables are copied element by element into new arrays of the
            // same length, and an empty source yields an empty array. The input-level and phantom
            // tables are assigned directly without this copy step.
            ushort[] rfPowerTable = new ushort[dwtInfo.RFPowerTable.Length];
            if (dwtInfo.RFPowerTable.Length != 0)
            {
                dwtInfo.RFPowerTable.CopyTo(rfPowerTable, 0);
            }
            coreDwtInfo.RF_POWER_TABLE = rfPowerTable;
            coreDwtInfo.INPUT_LEVEL_TABLE = dwtInfo.InputLevelTable;
            coreDwtInfo.ATT_STEP = dwtInfo.AttStep;
            coreDwtInfo.ATT_MAX = dwtInfo.AttMax;
            coreDwtInfo.ATT_MIN = dwtInfo.AttMin;
            byte[] lcfTable = new byte[dwtInfo.LcfTable.Length];
            if (dwtInfo.LcfTable.Length != 0)
            {
                dwtInfo.LcfTable.CopyTo(lcfTable, 0);
            }
            coreDwtInfo.LCF_TABLE = lcfTable;
            coreDwtInfo.PHANTOM_TABLE = dwtInfo.PhantomTable;
        }
        
         /// <summary>
        ///  対応しないデバイスのattStatus=255の場合はsbyte型にキャストした値-1になってしまうため、attStatusをSDWT構造体に代入するメソッドを追加しました
        /// </summary>
        private static void SetAttStatus(SDWT sdwt, IDeviceProperty<int> property)
        {
            if (property is IAttStatusProperty)
            {
                if ((property as IAttStatusProperty).IsNonsense)
                {
                    // A flagged value is replaced by 0 whatever Value holds.
                    sdwt.ATT_Status = 0;
                }
                else{
                    sdwt.ATT_Status = (sbyte)property.Value;
                }
            }
            else
            {
                // Properties that do not implement IAttStatusProperty carry no such flag, so their
                // value is always cast to sbyte directly.
                sdwt.ATT_Status = (sbyte)property.Value;
            }
        }
        #endregion
    }
}
