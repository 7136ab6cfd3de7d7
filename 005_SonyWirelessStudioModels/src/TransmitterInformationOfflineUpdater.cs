/*
 * In offline mode, fills the transmitter information bag from a configuration provider, keyed by
 * the current transmitter type and band codes, and mirrors the bag into the receiver channel
 * status as TransmitterInformationForFile. The constructor subscribes to the receiver status, the
 * type and band properties, and the bag's change event, and Cleanup removes the same four handlers
 * before calling the base. A change to type or band Value triggers Update, as does a switch of
 * RunningMode to Offline while the bag still holds the factory preset. Each bag change then copies
 * the new information into the channel status, but only while the receiver is offline.
 */
using System;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Toolkit;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;
using Utilities = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{

    /// <summary>
    /// 送信機の情報に関するクラス。
    /// </summary>
    internal class TransmitterInformationOfflineUpdater : TransmitterInformationUpdaterImpl
    {
        private static readonly log4net.ILog
            Log = Utilities.LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public TransmitterInformationOfflineUpdater(
            ITransmitterInformationBag transmitterInfoBag,
            ModelInterfaces.IReceiverStatus receiverStatus,
            ITransmitterConfigurationProvider transmitterConfigProvider,
            ModelInterfaces.IDeviceProperty<ModelInterfaces.TransmitterTypeInfo> transmitterTypeProperty,
            ModelInterfaces.IDeviceProperty<ModelInterfaces.BandInfo> bandProperty,
            IReceiverChannelStatus receiverChannelStatus)
            : base(transmitterInfoBag, receiverStatus)
        {
            // The bag and receiver status are checked by the base constructor; these four are
            // checked here.
            if (transmitterConfigProvider == null) { throw new ArgumentNullException("transmitterConfigProvider"); }
            if (transmitterTypeProperty == null) { throw new ArgumentNullException("transmitterTypeProperty"); }
            if (bandProperty == null) { throw new ArgumentNullException("bandProperty"); }
            if (receiverChannelStatus == null) { throw new ArgumentNullException("receiverChannelStatus"); }

            TransmitterConfigurationProvider = transmitterConfigProvider;
            TransmitterTypeProperty = transmitterTypeProperty;
            BandProperty = bandProperty;
            ReceiverChannelStatus = receiverChannelStatus;

            // RM等の更新情報を監視する。
            PropertyChangedEventHelper.Observe(ReceiverStatus, ReceiverStatus_PropertyChanged);
            // Each Observe here has a matching Unobserve in Cleanup; skipping Cleanup leaves these
            // handlers attached to longer-lived objects.
            PropertyChangedEventHelper.Observe(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
            PropertyChangedEventHelper.Observe(BandProperty, BandProperty_PropertyChanged);
            // Assignments in Update reach the channel status through this event, not by a direct
            // write.
            TransmitterInformationBag.TransmitterInformationChanged += TransmitterInformationBag_TransmitterInformationChanged;
        }

        public override void Cleanup()
        {
            // Handlers are removed before base.Cleanup, so no event can run against a partly
            // cleaned-up updater.
            TransmitterInformationBag.TransmitterInformationChanged -= TransmitterInformationBag_TransmitterInformationChanged;
            PropertyChangedEventHelper.Unobserve(BandProperty, BandProperty_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, ReceiverStatus_PropertyChanged);

            base.Cleanup();
        }

        #region private

        private ITransmitterConfigurationProvider TransmitterConfigurationProvider { get; }

        private ModelInterfaces.IDeviceProperty<ModelInterfaces.TransmitterTypeInfo> TransmitterTypeProperty { get; }
        private ModelInterfaces.IDeviceProperty<ModelInterfaces.BandInfo> BandProperty { get; }
        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        public override void Update()
        {
            // Online and every other non-Offline mode leave the bag as it is.
            if (ReceiverStatus.RunningMode != ModelInterfaces.RunningMode.Offline) { return; }

            var type = TransmitterTypeProperty.Value.Code;
            var band = BandProperty.Value.Code;

            // The provider is asked for the stored configuration matching the current type and
            // band codes.
            ITransmitterConfiguration configuration = TransmitterConfigurationProvider.Request(type, band);
            if (configuration == null)
            {
                // With no matching configuration the bag keeps its previous information; the
                // failure is logged at debug level only.
                Log.DebugFormat("@ERROR TransmitterConfigurationProvider.Request: TransmitterType={0}, Band={1}", type, band);
                return;
            }

            // The handler on TransmitterInformationChanged copies this value into
            // ReceiverChannelStatus.
            TransmitterInformationBag.TransmitterInformation = configuration.TransmitterInformation;
        }

        private void UpdateTransmitterInformationForFile()
        {
            if (ReceiverStatus.RunningMode != ModelInterfaces.RunningMode.Offline) { return; }

            // Stores the same information object held by the bag, not a converted form.
            ReceiverChannelStatus.TransmitterInformationForFile = TransmitterInformationBag.TransmitterInformation;
        }

        //--------------------------------------------------------
        // Helpers
        //--------------------------------------------------------
        private bool CurrentTransmitterInformationIsFactoryPreset()
        {
            var information = TransmitterInformationBag.TransmitterInformation;
            // The RT03 comparison is enabled only for the DWR-R01D model.
            var enableRT03 = ReceiverStatus.DeviceModel == DeviceModel.DWR_R01D;

            return TransmitterInformation.FactoryPreset.EqualsEx(information as TransmitterInformation, enableRT03);
        }

        private void ReceiverStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Going offline refreshes the bag only when it still equals the factory preset, so
            // information that differs from the preset is kept across the mode switch.
            if (e.PropertyName == "RunningMode" &&
                ReceiverStatus.RunningMode == ModelInterfaces.RunningMode.Offline &&
                CurrentTransmitterInformationIsFactoryPreset())
            {
                Log.DebugFormat("TransmitterInformation is Factory Preset. IP[{0}] ", ReceiverStatus.IPAddress);
                Update();
            }
        }

        private void TransmitterTypeProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Value changes of type or band trigger a lookup; other property notifications
            // are ignored.
            if (e.PropertyName == "Value")
            {
                Update();
            }
        }

        private void BandProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                Update();
            }
        }

        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            // Runs for every bag change, including those from Update; it does nothing unless the
            // receiver is offline.
            UpdateTransmitterInformationForFile();
        }
        #endregion private
    }
}
