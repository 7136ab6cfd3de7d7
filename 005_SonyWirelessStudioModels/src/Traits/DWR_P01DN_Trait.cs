/*
 * Overrides the ReceiverTrait defaults for one model. It reports antenna attenuation on branches A
 * and B only, turns off antenna DC out, word sync, alert function setting and QL sensitivity, and
 * turns on receiver band and codec mode. Every other query keeps the base answer.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;
    /// <summary>
    /// DWR-P01DNのトレイット情報を提供します。
    /// </summary>
    class DWR_P01DN_Trait : ReceiverTrait
    {
        /// <summary>
        /// Any other branch value, including C and D, falls to default and returns false.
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

        public override bool SupportsAntDCOut()
        {
            return false;
        }

        public override bool SupportsWordSync()
        {
            return false;
        }

        public override bool SupportsAlertFunctionSetting()
        {
            return false;
        }

        public override bool SupportsQLSensitivity()
        {
            return false;
        }

        public override bool SupportsReceiverBand()
        {
            return true;
        }

        public override bool SupportsCodecMode()
        {
            return true;
        }
    }
}
