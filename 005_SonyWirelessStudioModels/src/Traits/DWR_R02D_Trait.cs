/*
 * Adds utility band, antenna attenuation on A and B, analog output level, unbalanced output
 * attenuation and ground lift to the ReceiverTrait defaults; every other answer is inherited.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;
    class DWR_R02D_Trait : ReceiverTrait
    {
        public override bool SupportsUtilityBand()
        {
            return true;
        }

        /// <summary>
        /// Any branch other than A or B falls to default and returns false.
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

        public override bool SupportsUnbalOutAtt()
        {
            return true;
        }

        public override bool SupportsGroundLift()
        {
            return true;
        }
    }
}
