/*
 * Fills a TransmitterSettings object with read-only wrappers of transmitter properties, either
 * from one property paired with its TX ID or by fetching the property from a receiver channel. Set
 * routes an ID to the matching single-property setter through a chain of comparisons, and each
 * receiver-channel overload looks up its own ID and hands the result to that same setter.
 * SetInputLevel also reads AttStatus and may replace it, so the order in which the two are set
 * changes the final attenuation status. SetDwtInformation works differently, building the
 * transmitter information from the channel's band code.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class TransmitterSettingsExtension
    {
        public static void Set(this TransmitterSettings settings, string propertyID, IDeviceProperty deviceProperty)
        {
            // IDs are compared one after another and the first match wins; an ID that matches none
            // of the thirteen branches leaves the settings unchanged.
            if (propertyID == TXPropertyIDs.TransmitterType)
                SetTransmitterType(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.TransmitterName)
                SetTransmitterName(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.PowerSave)
                SetPowerSave(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.RFPower)
                SetRFPower(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.InputLevel)
                SetInputLevel(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.AttStatus)
                SetAttStatus(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.Lcf)
                SetLcf(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.PhantomStatus)
                SetPhantomStatus(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.Time)
                SetTime(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.InternalSG)
                SetInternalSG(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.Lock)
                SetLock(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.PowerSWState)
                SetPowerSWState(settings, deviceProperty);
            else if (propertyID == TXPropertyIDs.BatteryDisplay)
                SetBatteryDisplay(settings, deviceProperty);
        }

        public static void SetDwtInformation(this TransmitterSettings settings, IReceiverChannelInternal receiverChannel)
        {
            // The band property is read as IDeviceProperty<BandInfo>, and only its Code goes into
            // the conversion together with the channel's transmitter information.
            var bandProperty = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;
            settings.DwtInformation = receiverChannel.TransmitterInformation.ToDwtInformation(
                bandProperty.Value.Code);
        }

        public static void SetTransmitterType(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            // Each setter casts with as, so a property of another type becomes null before it
            // reaches the ReadOnlyDeviceProperty wrapper.
            settings.TransmitterType = new ReadOnlyDeviceProperty<TransmitterTypeInfo>(
                (deviceProperty) as IDeviceProperty<TransmitterTypeInfo>);
        }

        public static void SetTransmitterType(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            // Fetches the property under the same TX ID that Set matches for TransmitterType, so
            // both paths end in the same setter.
            SetTransmitterType(settings, receiverChannel.GetProperty(TXPropertyIDs.TransmitterType));
        }

        public static void SetTransmitterName(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            // The name is accepted through ITransmitterNameProperty rather than a generic property
            // type, and wrapped as a string property.
            settings.TransmitterName = new ReadOnlyDeviceProperty<string>(
                deviceProperty as ITransmitterNameProperty);
        }

        public static void SetTransmitterName(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetTransmitterName(settings, receiverChannel.GetProperty(TXPropertyIDs.TransmitterName));
        }

        public static void SetPowerSave(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.PowerSave = new ReadOnlyDeviceProperty<PowerSave>(deviceProperty as IDeviceProperty<PowerSave>);
        }

        public static void SetPowerSave(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetPowerSave(settings, receiverChannel.GetProperty(TXPropertyIDs.PowerSave));
        }

        public static void SetRFPower(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.RFPower = new ReadOnlyDeviceProperty<RFPowerInfo>(
                deviceProperty as IDeviceProperty<RFPowerInfo>);
        }

        public static void SetRFPower(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetRFPower(settings, receiverChannel.GetProperty(TXPropertyIDs.RFPower));
        }

        public static void SetInputLevel(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            // InputLevel is replaced first, because the check below reads the new level from
            // settings.
            settings.InputLevel = new ReadOnlyDeviceProperty<InputLevelStatus>(
                deviceProperty as IDeviceProperty<InputLevelStatus>);

            // Only the IAttStatusProperty form of AttStatus is adjusted; the int form built by
            // SetAttStatus, or a null status, is left as it is.
            if (settings.AttStatus is IAttStatusProperty)
            {
                IAttStatusProperty attStatusProperty = settings.AttStatus as IAttStatusProperty;

                // The status is rebuilt with the nonsense flag flipped when the MIC state and
                // the flag agree. For example, MIC with IsNonsense true becomes false, and
                // any other level with IsNonsense false becomes true.
                if ((settings.InputLevel.Value == InputLevelStatus.MIC) && (attStatusProperty.IsNonsense) ||
                    (settings.InputLevel.Value != InputLevelStatus.MIC) && (!attStatusProperty.IsNonsense))
                {
                    // After this step IsNonsense is true exactly when the level is not MIC; the
                    // enabled, no-function, no-data and value fields are carried over unchanged.
                    settings.AttStatus = new ReadOnlyAttStatusProperty(
                        attStatusProperty.IsEnabled, attStatusProperty.IsNoFunction, attStatusProperty.IsNoData, attStatusProperty.Value,
                        !attStatusProperty.IsNonsense);
                }
            }
        }

        public static void SetInputLevel(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            // Goes through SetInputLevel rather than assigning directly, so the attenuation
            // adjustment also runs for values read from a channel.
            SetInputLevel(settings, receiverChannel.GetProperty(TXPropertyIDs.InputLevel));
        }

        public static void SetAttStatus(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            // The attenuation status keeps its richer form when the device supplies one; otherwise
            // it falls back to an int property. This setter does not reapply the MIC rule from
            // SetInputLevel, so setting AttStatus after InputLevel keeps the device's own nonsense
            // flag.
            if (deviceProperty is IAttStatusProperty)
                settings.AttStatus = new ReadOnlyAttStatusProperty(deviceProperty as IAttStatusProperty);
            else
                settings.AttStatus = new ReadOnlyDeviceProperty<int>(deviceProperty as IDeviceProperty<int>);
        }

        public static void SetAttStatus(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            // Reading AttStatus from a channel replaces any status adjusted earlier by
            // SetInputLevel.
            SetAttStatus(settings, receiverChannel.GetProperty(TXPropertyIDs.AttStatus));
        }

        public static void SetLcf(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.Lcf = new ReadOnlyDeviceProperty<ushort>(
                deviceProperty as IDeviceProperty<ushort>);
        }

        public static void SetLcf(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetLcf(settings, receiverChannel.GetProperty(TXPropertyIDs.Lcf));
        }

        public static void SetPhantomStatus(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.PhantomStatus = new ReadOnlyDeviceProperty<PhantomStatus>(
                deviceProperty as IDeviceProperty<PhantomStatus>);
        }

        public static void SetPhantomStatus(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetPhantomStatus(settings, receiverChannel.GetProperty(TXPropertyIDs.PhantomStatus));
        }

        public static void SetTime(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.Time = new ReadOnlyDeviceProperty<UptimeInfo>(
                deviceProperty as IDeviceProperty<UptimeInfo>);
        }

        public static void SetTime(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetTime(settings, receiverChannel.GetProperty(TXPropertyIDs.Time));
        }

        public static void SetInternalSG(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.InternalSG = new ReadOnlyDeviceProperty<InternalSG>(
                deviceProperty as IDeviceProperty<InternalSG>);
        }

        public static void SetInternalSG(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetInternalSG(settings, receiverChannel.GetProperty(TXPropertyIDs.InternalSG));
        }

        public static void SetLock(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.Lock = new ReadOnlyDeviceProperty<TXLock>(deviceProperty as IDeviceProperty<TXLock>);
        }

        public static void SetLock(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetLock(settings, receiverChannel.GetProperty(TXPropertyIDs.Lock));
        }

        public static void SetPowerSWState(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            // Power switch state follows the same cast-and-wrap pattern, so a mismatched property
            // type again yields a null inner property.
            settings.PowerSWState = new ReadOnlyDeviceProperty<PowerSWState>(
                deviceProperty as IDeviceProperty<PowerSWState>);
        }

        public static void SetPowerSWState(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            SetPowerSWState(settings, receiverChannel.GetProperty(TXPropertyIDs.PowerSWState));
        }

        public static void SetBatteryDisplay(this TransmitterSettings settings, IDeviceProperty deviceProperty)
        {
            settings.BatteryDisplay = new ReadOnlyDeviceProperty<BatteryDisplayMode>(
                deviceProperty as IDeviceProperty<BatteryDisplayMode>);
        }

        public static void SetBatteryDisplay(this TransmitterSettings settings, IReceiverChannel receiverChannel)
        {
            // Like the other channel overloads, this reads the property by its TX ID even though
            // the source is a receiver channel.
            SetBatteryDisplay(settings, receiverChannel.GetProperty(TXPropertyIDs.BatteryDisplay));
        }
    }
}
