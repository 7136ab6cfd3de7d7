using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The load settings transmit target.
    /// </summary>
    internal class LoadSettingsTXTarget : LoadSettingsTarget
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LoadSettingsTXTarget class.
        /// </summary>
        /// <param name="rxSettings">The receiver settings of using this transmitter.</param>        
        /// <param name="settings">Tthe transmitter settings.</param>
        /// <param name="rxDeviceInfo">The device information of the receiver to which
        /// the transmitter is bound.</param>
        /// <param name="receiverChannelIndex">The index of a receiver channel.</param>
        /// <param name="singleLoadSettings">The value indicating whether the load settings is
        /// performed for only one receiver or not.</param> 
        /// <exception cref="ArgumentNullException">Any argument is null.</exception> 
        /// The specified receiver doesn't have a receiver channel at the specified index.
        public LoadSettingsTXTarget(IReceiverSettings rxSettings, ITransmitterSettings settings, LoadSettingsRXDeviceInfo rxDeviceInfo, int receiverChannelIndex, bool singleLoadSettings) : this(rxSettings, settings, rxDeviceInfo, receiverChannelIndex, singleLoadSettings, null) { }

        /// <summary>
        /// Initializes a new instance of the LoadSettingsTXTarget class.
        /// </summary>
        /// <param name="rxSettings">The receiver settings of using this transmitter.</param> 
        /// <param name="settings">The transmitter settings of using this transmitter.</param>
        /// <param name="rxDeviceInfo">The device information of the receiver to which
        /// the transmitter is bound.</param>
        /// <param name="receiverChannelIndex">The index of a receiver channel.</param>
        /// <param name="singleLoadSettings">The value indicating whether the load settings is
        /// performed for only one receiver or not.</param> 
        /// <exception cref="ArgumentNullException">Any argument is null.</exception>
        /// The specified receiver doesn't have a receiver channel at the specified index.
        public LoadSettingsTXTarget(IReceiverSettings rxSettings, ITransmitterSettings settings, LoadSettingsRXDeviceInfo rxDeviceInfo, int receiverChannelIndex, bool singleLoadSettings, LoadSettingsDeviceInfo pbDeviceInfo) : base(LoadSettingsTargetType.TX)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (rxDeviceInfo == null)
            {
                throw new ArgumentNullException("rxDeviceInfo");
            }

            // The receiver device is cast with "as", so a device that is not an IReceiver causes a
            // NullReferenceException here rather than an ArgumentException.
            IReceiverChannel rxChannel = (rxDeviceInfo.Device as IReceiver).ChannelAt(receiverChannelIndex);
            // A null channel for the given index is reported as an ArgumentException; rxSettings
            // and pbDeviceInfo are stored without a null check.
            if (rxChannel == null)
            {
                throw new ArgumentException("Failed to get a receiver channel from a receiver");
            }

            // Properties are assigned only after every check passes, so a failed constructor
            // leaves nothing half set.
            this.RXDeviceInfo = rxDeviceInfo;
            this.ReceiverChannelIndex = receiverChannelIndex;
            this.PBDeviceInfo = pbDeviceInfo;
            this.ReceiverChannel = rxChannel;
            this.Settings = settings;
            this.RxSettings = rxSettings;
            this.SingleLoadSettings = singleLoadSettings;
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the device info of the receiver to which the transmitter is bound.
        /// </summary>
        internal LoadSettingsRXDeviceInfo RXDeviceInfo { get; }

        /// <summary>
        /// Gets the index of a receiver channel.
        /// </summary>
        internal int ReceiverChannelIndex { get; }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the device info of PowerBack unit to which the is bound
        /// </summary>
        private LoadSettingsDeviceInfo PBDeviceInfo { get; }

        /// <summary>
        /// Gets the receiver channel.
        /// </summary>
        private IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// Gets the settings of the transmitter.
        /// </summary>
        private ITransmitterSettings Settings { get; }

        /// <summary>
        /// Gets the receiver settings of using this transmitter.
        /// </summary>
        private IReceiverSettings RxSettings { get; }

        /// <summary>
        /// Gets the transmit preparation process result of the transmitter
        /// corresponding to the index of the receiver channel.
        /// </summary>
        private LoadSettingsTXPrepareResult TXPrepareResult { get { return (this.RXDeviceInfo.PrepareResult as LoadSettingsRXPrepareResult).TXPrepareResults[this.ReceiverChannelIndex]; } }

        /// <summary>
        /// Gets the value indicating whether the load settings is performed for only one receiver or not.
        /// </summary>
        private bool SingleLoadSettings { get; }
        #endregion

        /// <summary>
        /// Gets the device info of all dependent devices.
        /// </summary>
        /// <returns>The device info of all dependent devices.</returns>
        internal override IEnumerable<LoadSettingsDeviceInfo> GetDependentDeviceInfos()
        {
            List<LoadSettingsDeviceInfo> result = new List<LoadSettingsDeviceInfo>();

            result.Add(RXDeviceInfo);
            // The PowerBack device is a dependency only when one was supplied; the receiver is
            // always first in the list.
            if (this.PBDeviceInfo != null)
            {
                result.Add(this.PBDeviceInfo);
            }

            return result;
        }


        #region Internal Methods
        /// <summary>
        /// Creates the process to prepare a transmit device.
        /// </summary>
        /// <returns>The process to prepare a transmit device.</returns>
        internal LoadSettingsPrepareTXProcess CreatePrepareTXProcess()
        {
            // TXPrepareResult is read at call time from the receiver's prepare result, so these
            // factory methods require the receiver's prepare result to be a
            // LoadSettingsRXPrepareResult with an entry at ReceiverChannelIndex.
            return new LoadSettingsPrepareTXProcess(this.ReceiverChannel, this.Settings, this.TXPrepareResult, this.SingleLoadSettings);
        }

        /// <summary>
        /// Creates the process to load transmitter settings to a receiver.
        /// </summary>
        /// <returns>The process to load transmitter settings to a receiver.</returns>
        internal override ILoadSettingsLoadProcess CreateLoadProcess()
        {
            return new LoadSettingsLoadTXProcess(this.ReceiverChannel, this.Settings, this.RxSettings, this.TXPrepareResult, this.SingleLoadSettings);
        }

        /// <summary>
        /// Creates the process to finalize a transmit device.
        /// </summary>
        /// <returns>The process to finalize a transmit device.</returns>
        internal LoadSettingsFinalizeTXProcess CreateFinalizeProcess()
        {
            return new LoadSettingsFinalizeTXProcess(this.ReceiverChannel, this.Settings, this.TXPrepareResult);
        }
        #endregion
    }
}
