/*
 * Turns on band block, antenna attenuation on A and B, receiver band, codec mode, analog output
 * level and ground lift over ReceiverTrait. The base class answers every other capability query.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;
    class DWR_R02DN_Trait : ReceiverTrait
    {
        public override bool SupportsBandBlock()
        {
            return true;
        }

        /// <summary>
        /// Any branch other than A or B reports no attenuation support.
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

        public override bool SupportsReceiverBand()
        {
            return true;
        }

        public override bool SupportsCodecMode()
        {
            return true;
        }

        public override bool SupportsAnalogOutputLevel()
        {
            return true;
        }

        public override bool SupportsGroundLift()
        {
            return true;
        }
    }
}
