/*
 * Overrides more ReceiverTrait defaults than any other model shown. It turns on Dante ID mode and
 * ID, band block, diversity, monitoring mode, sub-out select, RX setting lock, output swap,
 * receiver band, codec mode, output 1 level, ground lift, TX search and RX channel labels. It is
 * also the only model shown that reports antenna attenuation on all four branches, A to D.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;
    class DWR_R03D_Trait : ReceiverTrait
    {
        public override bool SupportsDanteIDMode()
        {
            return true;
        }

        public override bool SupportsDanteID()
        {
            return true;
        }

        public override bool SupportsBandBlock()
        {
            return true;
        }

        /// <summary>
        /// Only A through D return true; any other enum value reaches default and returns false.
        /// </summary>
        public override bool SupportsAntAtt(AntAttBranch branch)
        {
            switch (branch)
            {
                default:
                    return false;
                case AntAttBranch.A:
                case AntAttBranch.B:
                case AntAttBranch.C:
                case AntAttBranch.D:
                    return true;
            }
        }

        public override bool SupportsDiversitySetting()
        {
            return true;
        }

        public override bool SupportsMonitoringMode()
        {
            return true;
        }

        public override bool SupportsSuboutSelect()
        {
            return true;
        }

        public override bool SupportsRXSettingLock()
        {
            return true;
        }

        public override bool SupportsOutputSwap()
        {
            return true;
        }

        public override bool SupportsReceiverBand()
        {
            return true;
        }

        public override bool SupportsCodecMode()
        {
            return true;
        }

        public override bool SupportsOutput1Level()
        {
            return true;
        }

        public override bool SupportsGroundLift()
        {
            return true;
        }

        public override bool SupportsSearchTX()
        {
            return true;
        }

        public override bool SupportsRXChannelLabel()
        {
            return true;
        }
    }
}
