/*
 * Lists the unit-wide write commands, each returning a bool. Their parameter types match the
 * IPortableBaseUnitCommonStatus properties, apart from CommonAlert and CommonError.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPortableBaseUnitCommand : IDeviceCommand
    {
        /// <summary>
        /// Both AntAtt values go in one call, so changing only A still requires passing a value for
        /// B.
        /// </summary>
        bool ANT_ATT(AntAtt antAttA, AntAtt antAttB);
        bool ANT_DC_OUTPUT(AntDCOut antDCOut);
        bool ANALOG_OUTPUT_LEVEL(AnalogOutputLevel analogOutputLevel);
        bool AES_EBU_LVL_MIC(AesEbuLvl aesEbuLvl);
        bool WORD_SYNC_SOURCE(WordSync wordSync);
        bool HP_MONITOR_MODE(HPMonitorMode hpMonitorMode);
        bool PB_NAME(string pbName);
        bool ALERT_FUNCTION_SETTING(AlertFunctionSetting alertFunctionSetting);
        bool SELECT_MONITOR(byte hpMonitorSettings);
        bool QL_SENSITIVITY(QLSensitivity qlSensitivity);
    }
}
