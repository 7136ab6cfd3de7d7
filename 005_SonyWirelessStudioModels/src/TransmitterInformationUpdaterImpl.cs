/*
 * Base for the offline and online transmitter information updaters: it checks and stores the
 * transmitter information bag, the receiver status and the configuration for subclasses. Update
 * and Cleanup do nothing here; subclasses override both, and each Cleanup override calls this one
 * last.
 */
using System;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 送信機の情報に関するクラス。
    /// </summary>
    internal class TransmitterInformationUpdaterImpl : GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// This overload resolves the configuration from ServiceLocator, so an IConfiguration must
        /// already be registered when it is called.
        /// </summary>
        public TransmitterInformationUpdaterImpl(
            ITransmitterInformationBag transmitterInfoBag,
            IReceiverStatus receiverStatus)
            : this(transmitterInfoBag, receiverStatus, ServiceLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>   コンストラクタ。 </summary>
        /// <param name="transmitterInfoBag">送信機情報</param>
        public TransmitterInformationUpdaterImpl(
            ITransmitterInformationBag transmitterInfoBag,
            IReceiverStatus receiverStatus,
            IConfiguration configuration)
        {
            if (transmitterInfoBag == null) { throw new ArgumentNullException("transmitterInfoBag"); }
            if (receiverStatus == null) { throw new ArgumentNullException("receiverStatus"); }
            // All three dependencies are required; a null one throws before any field is set.
            if (configuration == null) { throw new ArgumentNullException("configuration"); }

            TransmitterInformationBag = transmitterInfoBag;
            ReceiverStatus = receiverStatus;
            Configuration = configuration;
        }

        /// <summary>
        /// Does nothing here; kept virtual so subclasses can remove their subscriptions.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        #region protected

        /// <summary>   送信機情報を取得する。 </summary>
        protected ITransmitterInformationBag TransmitterInformationBag { get; }
        protected IReceiverStatus ReceiverStatus { get; }

        protected IConfiguration Configuration { get; }

        #endregion protected

        /// <summary>   送信機情報を更新する。 </summary>
        public virtual void Update()
        {
        }

    }
}
