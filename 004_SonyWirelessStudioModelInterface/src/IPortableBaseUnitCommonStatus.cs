/*
 * Holds unit-wide values as settable properties. CommonAlert, CommonError and HPMonitorSetting are
 * raw bytes, and the rest use the same types the command interface sends.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPortableBaseUnitCommonStatus
    {
        byte CommonAlert { get; set; }
        byte CommonError { get; set; }
        /// <summary>
        /// A and B are separate properties here, while ANT_ATT sends them together as a pair.
        /// </summary>
        AntAtt AntAttA { get; set; }
        AntAtt AntAttB { get; set; }
        AntDCOut AntDCOut { get; set; }
        AnalogOutputLevel AnalogOutputLevel { get; set; }
        AesEbuLvl AesEbuLvl { get; set; }
        WordSync WordSync { get; set; }
        HPMonitorMode HPMonitorMode { get; set; }
        string PBName { get; set; }
        AlertFunctionSetting AlertFunctionSetting { get; set; }
        byte HPMonitorSetting { get; set; }
        QLSensitivity QLSensitivity { get; set; }
    }
}
