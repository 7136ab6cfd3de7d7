/*
 * Reports every capability as unsupported; each method returns false. It implements IReceiverTrait
 * directly instead of deriving from ReceiverTrait, so it does not pick up that class's true
 * defaults. A capability added to the interface must therefore be added here as well.
 */
namespace Sony.WirelessStudio.Models.Traits
{
    using Sony.WirelessStudio.ModelInterfaces;

    class UnknownReceiverTrait : IReceiverTrait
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
        /// False for every branch, which matches the ReceiverTrait default.
        /// </summary>
        public virtual bool SupportsAntAtt(AntAttBranch branch)
        {
            return false;
        }

        /// <summary>
        /// ReceiverTrait answers true here, and so does each shown model except DWR_P01DN; this
        /// class answers false.
        /// </summary>
        public virtual bool SupportsAntDCOut()
        {
            return false;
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
        /// Word sync and delay adjust are true in ReceiverTrait but false here.
        /// </summary>
        public virtual bool SupportsWordSync()
        {
            return false;
        }

        public virtual bool SupportsDelayAdjust()
        {
            return false;
        }

        public virtual bool SupportsSuboutSelect()
        {
            return false;
        }

        /// <summary>
        /// Alert function setting and QL sensitivity are true in ReceiverTrait but false here.
        /// </summary>
        public virtual bool SupportsAlertFunctionSetting()
        {
            return false;
        }

        public virtual bool SupportsQLSensitivity()
        {
            return false;
        }

        public virtual bool SupportsRXSettingLock()
        {
            return false;
        }

        public virtual bool SupportsOutputSwap()
        {
            return false;
        }

        public virtual bool SupportsReceiverBand()
        {
            return false;
        }

        /// <summary>
        /// Group, channel and encryption are true in ReceiverTrait and no shown model overrides
        /// them, so every model claims them while this class does not.
        /// </summary>
        public virtual bool SupportsGroup()
        {
            return false;
        }

        public virtual bool SupportsChannel()
        {
            return false;
        }

        public virtual bool SupportsEncryption()
        {
            return false;
        }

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

        public virtual bool SupportsGroundLift()
        {
            return false;
        }

        /// <summary>
        /// AF output and RM setting are also true in ReceiverTrait and false here.
        /// </summary>
        public virtual bool SupportsAFOutput()
        {
            return false;
        }

        public virtual bool SupportsSearchTX()
        {
            return false;
        }

        public virtual bool SupportsRXChannelLabel()
        {
            return false;
        }

        /// <summary>
        /// The methods are virtual, so a subclass could turn individual capabilities back on, as
        /// the model classes do for ReceiverTrait.
        /// </summary>
        public virtual bool SupportsRMSetting()
        {
            return false;
        }
    }
}
