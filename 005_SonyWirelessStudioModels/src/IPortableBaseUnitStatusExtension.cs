/*
 * Copies a portable base unit's state from the engine's WseDevicePB object into the model. It
 * first copies the fields shared by all devices, then the unit's common status, converting engine
 * values to model types field by field.
 */
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    static class IPortableBaseUnitStatusExtension
    {
        internal static void Update(this IPortableBaseUnitStatus @this, WseDevicePB corePB)
        {
            if (corePB == null)
                return;

            IDeviceStatusExtension.Update(@this, corePB);

            Update(@this.CommonStatus, corePB.CommonStatus);
        }

        /// <summary>
        /// This overload has no null check, so both arguments must be non-null.
        /// </summary>
        internal static void Update(this IPortableBaseUnitCommonStatus @this, PBCommonStatus coreCommonStatus)
        {
            @this.CommonAlert = coreCommonStatus.COMMON_ALART;
            @this.CommonError = coreCommonStatus.COMMON_ERROR;

            {
                // A raw attenuation value that the coder cannot decode becomes AntAtt.Unknown, so
                // an unrecognised engine reading still leaves a defined value. Antenna B is
                // handled the same way.
                var rawAntAttA = coreCommonStatus.ANT_ATT_a;
                @this.AntAttA = AntAttCoder.CanDecode(rawAntAttA) ? AntAttCoder.Decode(rawAntAttA) : AntAtt.Unknown;
            }

            {
                var rawAntAttB = coreCommonStatus.ANT_ATT_b;
                @this.AntAttB = AntAttCoder.CanDecode(rawAntAttB) ? AntAttCoder.Decode(rawAntAttB) : AntAtt.Unknown;
            }

            @this.AntDCOut = TypeConverter.FromEngine(coreCommonStatus.ANT_DC_OUT);
            @this.AnalogOutputLevel = TypeConverter.FromEngine(coreCommonStatus.AnalogOutputLevel);
            @this.AesEbuLvl = TypeConverter.FromEngine(coreCommonStatus.AES_EBU_LVL);
            @this.WordSync = TypeConverter.FromEngine(coreCommonStatus.WordSyncSetting);
            @this.HPMonitorMode = TypeConverter.FromEngine(coreCommonStatus.HpMonitorMode);
            @this.PBName = coreCommonStatus.PB_NAME;
            @this.AlertFunctionSetting = TypeConverter.FromEngine(coreCommonStatus.ALERT_FUNCTION_SETTING);
            // Copied without conversion, unlike the engine settings around it.
            @this.HPMonitorSetting = coreCommonStatus.HP_MONITOR_SETTING;
            @this.QLSensitivity = TypeConverter.FromEngine(coreCommonStatus.QL_Sensitivity);
        }
    }
}
