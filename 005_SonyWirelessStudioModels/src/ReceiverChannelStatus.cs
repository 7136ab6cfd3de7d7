/*
 * Ties one receiver channel's index to its rx status, rm status, metadata and alert sub-objects,
 * which are supplied once and never replaced, and adds a few values of its own. Change reporting
 * is mixed. CanEditBandCode and DelaySample raise PropertyChanged, the two transmitter information
 * properties raise their own events, and TransmitterInformationCache raises nothing.
 * DeviceChannelID pushes its new value into the rm status and metadata when those are the concrete
 * model types. Each mutable value is read and written under a lock on the instance, and events are
 * raised after the lock is released.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverChannelStatus : ObservableObject, Internal.IReceiverChannelStatus, ModelInterfaces.IReceiverChannelStatus, ITransmitterInformationBag
    {
        /// <summary>
        /// All four sub-objects are required and are checked in this order, so the first null one
        /// gives its name to the exception. channelIndex is stored without any range check.
        /// </summary>
        public ReceiverChannelStatus(
            int channelIndex,
            IReceiverChannelRxStatus rxStatus,
            IReceiverChannelRmStatus rmStatus,
            IReceiverChannelMetadata metadata,
            IDeviceAlertStatus alertStatus)
        {
            if (rxStatus == null)
            {
                throw new ArgumentNullException(nameof(rxStatus));
            }
            if (rmStatus == null)
            {
                throw new ArgumentNullException(nameof(rmStatus));
            }
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            if (alertStatus == null)
            {
                throw new ArgumentNullException(nameof(alertStatus));
            }

            this.ChannelIndex = channelIndex;
            this.RxStatus = rxStatus;
            this.RmStatus = rmStatus;
            this.Metadata = metadata;
            this.AlertStatus = alertStatus;
        }

        public int ChannelIndex { get; }

        /// <summary>
        /// Starts false, so nothing is raised until a caller first sets it to true.
        /// </summary>
        private bool canEditBandCode;

        public bool CanEditBandCode
        {
            get
            {
                lock (this)
                {
                    return this.canEditBandCode;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.canEditBandCode != value)
                    {
                        this.canEditBandCode = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("CanEditBandCode");
                }
            }
        }

        /// <summary>
        /// Starts at DelaySampleInfo.Empty rather than null. The setter compares with
        /// Object.Equals, so a new instance equal to the current one is neither stored nor
        /// announced.
        /// </summary>
        private DelaySampleInfo delaySample = DelaySampleInfo.Empty;

        public DelaySampleInfo DelaySample
        {
            get
            {
                lock (this)
                {
                    return this.delaySample;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (!Object.Equals(this.delaySample, value))
                    {
                        this.delaySample = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged(nameof(this.DelaySample));
                }
            }
        }

        public IReceiverChannelRxStatus RxStatus { get; }
        public IReceiverChannelRmStatus RmStatus { get; }
        public IReceiverChannelMetadata Metadata { get; }
        public IDeviceAlertStatus AlertStatus { get; }

        /// <summary>
        /// Starts null, unlike the two information fields below, which start at
        /// TransmitterInformation.Empty. Setting it always stores the value and raises nothing.
        /// </summary>
        private ITransmitterInformation transmitterInformationCache = null;

        public ITransmitterInformation TransmitterInformationCache
        {
            get
            {
                lock (this)
                {
                    return this.transmitterInformationCache;
                }
            }

            set
            {
                lock (this)
                {
                    this.transmitterInformationCache = value;
                }
            }
        }

        private ITransmitterInformation transmitterInformationForFile = Sony.WirelessStudio.Models.TransmitterInformation.Empty;

        public ITransmitterInformation TransmitterInformationForFile
        {
            get
            {
                lock (this)
                {
                    return this.transmitterInformationForFile;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    // Equality is decided by TransmitterInformationUtility.Equals rather than by
                    // reference. Assigning an equal copy keeps the old instance and raises no
                    // event.
                    if (!TransmitterInformationUtility.Equals(this.transmitterInformationForFile, value))
                    {
                        this.transmitterInformationForFile = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    // Raised on the thread that made the change, after the lock is released. The
                    // null-conditional call skips it when no handler is attached.
                    this.TransmitterInformationForFileChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler TransmitterInformationForFileChanged;

        private ITransmitterInformation transmitterInformation = Sony.WirelessStudio.Models.TransmitterInformation.Empty;

        public ITransmitterInformation TransmitterInformation
        {
            get
            {
                lock (this)
                {
                    return this.transmitterInformation;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    // Uses the same content comparison as TransmitterInformationForFile but raises
                    // its own separate event.
                    if (!TransmitterInformationUtility.Equals(this.transmitterInformation, value))
                    {
                        this.transmitterInformation = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.TransmitterInformationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler TransmitterInformationChanged;


        private DeviceChannelIdentifier deviceChannelID = DeviceChannelIdentifier.Empty;

        public DeviceChannelIdentifier DeviceChannelID
        {
            get { lock (this) { return this.deviceChannelID; } }
            set
            {
                var propertyChanged = false;
                lock (this)
                {
                    // An equal ID leaves the rm status and metadata untouched, because propagation
                    // happens only on a real change.
                    if (this.deviceChannelID != value)
                    {
                        this.deviceChannelID = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    // Propagation runs after the lock is released, so the child setters never
                    // execute while this instance is locked.
                    OnDeviceChannelIDChanged();
                }
            }
        }

        private void OnDeviceChannelIDChanged()
        {
            // Only the concrete ReceiverChannelRmStatus and ReceiverChannelMetadata receive the
            // ID. Any other implementation of those interfaces is skipped without error, and the
            // two checks are independent.
            if (this.RmStatus is ReceiverChannelRmStatus)
            {
                (this.RmStatus as ReceiverChannelRmStatus).DeviceChannelID = DeviceChannelID;
            }
            if (this.Metadata is ReceiverChannelMetadata)
            {
                (this.Metadata as ReceiverChannelMetadata).DeviceChannelID = DeviceChannelID;
            }
        }
    }
}
