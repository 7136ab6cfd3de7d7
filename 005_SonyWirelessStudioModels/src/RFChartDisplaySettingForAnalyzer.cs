/*
 * Binds the inherited chart display setting to the analyzer's own slot,
 * DisplaySettingInRFChartAnalyzer under dwlNc.General, so both reading and writing the setting go
 * through that one stored value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    public class RFChartDisplaySettingForAnalyzer : RFChartDisplaySetting
    {
        public RFChartDisplaySettingForAnalyzer(IDwlNc iDwlNc) : base(iDwlNc)
        {
        }

        protected override uint GetValueFromDwlNc()
        {
            return dwlNc.General.DisplaySettingInRFChartAnalyzer;
        }

        protected override void SetValueToDwlNc(uint value)
        {
            dwlNc.General.DisplaySettingInRFChartAnalyzer = value;
        }
    }
}
