/*
 * Fills a TransmitterSettings from what a receiver channel currently reports: the DWT information
 * for the current RF band and a read-only wrapper around each transmitter property fetched by ID.
 * The constructor accepts only channels that also implement IReceiverChannelInternal, since
 * GetProperty and TransmitterInformationForFile are reached through that interface.
 */
using System;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class TransmitterSettingsMaker
    {
        public TransmitterSettingsMaker(IReceiverChannel receiverChannel)
        {
            if(receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            // A channel that lacks the internal interface fails here with ArgumentException
            // instead of failing later inside Make.
            if(!(receiverChannel is IReceiverChannelInternal))
            {
                throw new ArgumentException("Invalid receiver channel", "receiverChannel");
            }

            ReceiverChannel = receiverChannel as IReceiverChannelInternal;
        }

        private IReceiverChannelInternal ReceiverChannel { get; }

        public bool Make(TransmitterSettings transmitterSettings)
        {
            // If the band property is missing or not an IDeviceProperty<BandInfo>, the as-cast
            // yields null and the next line throws NullReferenceException.
            IDeviceProperty<BandInfo> currentRFBand = ReceiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;

            // The DWT information depends on the band, so the current band's Code is read first
            // and passed in.
            transmitterSettings.DwtInformation = ReceiverChannel.TransmitterInformationForFile.ToDwtInformation(currentRFBand.Value.Code);
            transmitterSettings.TransmitterType = new ReadOnlyDeviceProperty<TransmitterTypeInfo>(ReceiverChannel.GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterTypeInfo>);
            // The name property is fetched as ITransmitterNameProperty, not
            // IDeviceProperty<string>; a property of another type becomes a null argument to the
            // wrapper.
            transmitterSettings.TransmitterName = new ReadOnlyDeviceProperty<string>(ReceiverChannel.GetProperty(TXPropertyIDs.TransmitterName) as ITransmitterNameProperty);
            transmitterSettings.PowerSave = new ReadOnlyDeviceProperty<PowerSave>(ReceiverChannel.GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>);
            transmitterSettings.RFPower = new ReadOnlyDeviceProperty<RFPowerInfo>(ReceiverChannel.GetProperty(TXPropertyIDs.RFPower) as IDeviceProperty<RFPowerInfo>);
            transmitterSettings.InputLevel = new ReadOnlyDeviceProperty<InputLevelStatus>(ReceiverChannel.GetProperty(TXPropertyIDs.InputLevel) as IDeviceProperty<InputLevelStatus>);
            // AttStatus is the only setting not assigned with a wrapper here; SetAttStatus
            // receives the whole channel instead.
            transmitterSettings.SetAttStatus(ReceiverChannel);
            transmitterSettings.Lcf = new ReadOnlyDeviceProperty<ushort>(ReceiverChannel.GetProperty(TXPropertyIDs.Lcf) as IDeviceProperty<ushort>);
            transmitterSettings.PhantomStatus = new ReadOnlyDeviceProperty<PhantomStatus>(ReceiverChannel.GetProperty(TXPropertyIDs.PhantomStatus) as IDeviceProperty<PhantomStatus>);
            transmitterSettings.Time = new ReadOnlyDeviceProperty<UptimeInfo>(ReceiverChannel.GetProperty(TXPropertyIDs.Time) as IDeviceProperty<UptimeInfo>);
            transmitterSettings.InternalSG = new ReadOnlyDeviceProperty<InternalSG>(ReceiverChannel.GetProperty(TXPropertyIDs.InternalSG) as IDeviceProperty<InternalSG>);
            transmitterSettings.Lock = new ReadOnlyDeviceProperty<TXLock>(ReceiverChannel.GetProperty(TXPropertyIDs.Lock) as IDeviceProperty<TXLock>);
            transmitterSettings.PowerSWState = new ReadOnlyDeviceProperty<PowerSWState>(ReceiverChannel.GetProperty(TXPropertyIDs.PowerSWState) as IDeviceProperty<PowerSWState>);
            transmitterSettings.BatteryDisplay = new ReadOnlyDeviceProperty<BatteryDisplayMode>(ReceiverChannel.GetProperty(TXPropertyIDs.BatteryDisplay) as IDeviceProperty<BatteryDisplayMode>);
            
            // True on the only path that finishes; any failure above leaves as an exception,
            // possibly after some settings are already assigned.
            return true;
        }
    }
}
