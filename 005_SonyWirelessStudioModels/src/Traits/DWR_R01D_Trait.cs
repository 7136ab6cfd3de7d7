/*
 * Turns on utility band, antenna attenuation on branches A and B, and analog output level over the
 * ReceiverTrait defaults; every other answer is inherited.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;
    class DWR_R01D_Trait : ReceiverTrait
    {
        public override bool SupportsUtilityBand()
        {
            return true;
        }

        /// <summary>
        /// Any branch other than A or B returns false.
        /// </summary>
        public override bool SupportsAntAtt(AntAttBranch branch)
        {
            switch (branch)
            {
                default:
                    return false;
                case AntAttBranch.A:
                case AntAttBranch.B:
                    return true;
            }
        }

        public override bool SupportsAnalogOutputLevel()
        {
            return true;
        }
    }
}
