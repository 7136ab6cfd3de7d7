/*
 * Supplies the default capability answers for a receiver, and the model classes override them
 * selectively. Group, channel, encryption, AF output, word sync, delay adjust, antenna DC out,
 * alert function setting, QL sensitivity and RM setting default to true. The remaining
 * capabilities default to false, so a model must opt in by overriding. Every method is virtual, so
 * changing a default here changes the answer for each model that does not override it.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// 受信機のトレイット情報を提供します。
    /// </summary>
    class ReceiverTrait : IReceiverTrait
    {
        public virtual bool SupportsDanteIDMode()
        {
            return false;
        }

        public virtual bool SupportsDanteID()
        {
            return false;
        }

        public virtual bool SupportsBandBlock()
        {
            return false;
        }

        public virtual bool SupportsUtilityBand()
        {
            return false;
        }

        /// <summary>
        /// Returns false for every branch; a model must override this to claim attenuation on any
        /// branch.
        /// </summary>
        public virtual bool SupportsAntAtt(AntAttBranch branch)
        {
            return false;
        }

        /// <summary>
        /// True by default; DWR_P01DN_Trait overrides it to false.
        /// </summary>
        public virtual bool SupportsAntDCOut()
        {
            return true;
        }

        public virtual bool SupportsDiversitySetting()
        {
            return false;
        }

        public virtual bool SupportsMonitoringMode()
        {
            return false;
        }

        /// <summary>
        /// True by default; among the models shown, only DWR_P01DN_Trait turns this off.
        /// </summary>
        public virtual bool SupportsWordSync()
        {
            return true;
        }

        public virtual bool SupportsDelayAdjust()
        {
            return true;
        }

        public virtual bool SupportsSuboutSelect()
        {
            return false;
        }

        /// <summary>
        /// Alert function setting and QL sensitivity both default to true, and among the models
        /// shown only DWR_P01DN_Trait turns them off.
        /// </summary>
        public virtual bool SupportsAlertFunctionSetting()
        {
            return true;
        }

        public virtual bool SupportsQLSensitivity()
        {
            return true;
        }

        public virtual bool SupportsRXSettingLock()
        {
            return false;
        }

        public virtual bool SupportsOutputSwap()
        {
            return false;
        }

        /// <summary>
        /// Receiver band is opted into by DWR_P01DN, DWR_R02DN and DWR_R03D.
        /// </summary>
        public virtual bool SupportsReceiverBand()
        {
            return false;
        }

        public virtual bool SupportsGroup()
        {
            return true;
        }

        public virtual bool SupportsChannel()
        {
            return true;
        }

        /// <summary>
        /// 暗号化機能に対応しているか検査する。
        /// </summary>
        /// <returns></returns>
        public virtual bool SupportsEncryption()
        {
            return true;
        }

        /// <summary>
        /// Codec mode is opted into by the same three models as receiver band: DWR_P01DN, DWR_R02DN
        /// and DWR_R03D.
        /// </summary>
        public virtual bool SupportsCodecMode()
        {
            return false;
        }
        public virtual bool SupportsAnalogOutputLevel()
        {
            return false;
        }

        public virtual bool SupportsOutput1Level()
        {
            return false;
        }

        public virtual bool SupportsUnbalOutAtt()
        {
            return false;
        }

        /// <summary>
        /// Ground lift is opted into by DWR_R02DN, DWR_R02D and DWR_R03D.
        /// </summary>
        public virtual bool SupportsGroundLift()
        {
            return false;
        }

        public virtual bool SupportsAFOutput()
        {
            return true;
        }

        public virtual bool SupportsSearchTX()
        {
            return false;
        }

        public virtual bool SupportsRXChannelLabel()
        {
            return false;
        }

        public virtual bool SupportsRMSetting()
        {
            return true;
        }
    }
}
