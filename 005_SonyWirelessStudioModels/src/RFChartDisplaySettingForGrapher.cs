/*
 * Binds the inherited chart display setting to the grapher's own slot,
 * DisplaySettingInRFChartGrapher under dwlNc.General, so both reading and writing the setting go
 * through that one stored value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    public class RFChartDisplaySettingForGrapher : RFChartDisplaySetting
    {
        public RFChartDisplaySettingForGrapher(IDwlNc iDwlNc) : base(iDwlNc)
        {
        }

        protected override uint GetValueFromDwlNc()
        {
            return dwlNc.General.DisplaySettingInRFChartGrapher;
        }

        protected override void SetValueToDwlNc(uint value)
        {
            dwlNc.General.DisplaySettingInRFChartGrapher = value;
        }
    }
}
