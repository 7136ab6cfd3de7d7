using System;
using System.Diagnostics.CodeAnalysis;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ReceiverChannelSettingsExtention class
    /// </summary>
    internal static class ReceiverChannelSettingsExtention
    {
        /// <summary>
        /// Setting method for selecting property setting method with propertyID.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings </param>
        /// <param name="propertyID">property to set PropertyID</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        public static void Set(this ReceiverChannelSettings settings, string propertyID, IDeviceProperty deviceProperty)
        {
            // Each property ID is matched against the known receiver and remote IDs in turn, and
            // at most one branch runs; an ID that matches none of them leaves the settings
            // unchanged without any error.
            if (propertyID == RXPropertyIDs.ReceiverBand)
            {
                // Each branch returns straight after its setter, so no later comparison is
                // evaluated once a match has been found.
                settings.SetBand(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.GroupAndChannel)
            {
                settings.SetGroupAndChannel(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.Encryption)
            {
                settings.SetEncryption(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.CodecMode)
            {
                settings.SetCodecMode(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.AnalogOutputLevel)
            {
                settings.SetAnalogOutputLevel(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.Output1Level)
            {
                settings.SetOutput1Level(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.UnbalOutAtt)
            {
                settings.SetUnbalOutAtt(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.GroundLift)
            {
                settings.SetGroundLift(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.AFOutput)
            {
                settings.SetAFOutput(deviceProperty);

                return;
            }

            if (propertyID == RXPropertyIDs.ChannelLabel)
            {
                settings.SetChannelLabel(deviceProperty);

                return;
            }

            // This ID comes from the remote property set, not the receiver one, but it is stored
            // in the same channel settings as the others.
            if (propertyID == RFRemotePropertyIDs.RFRemote)
            {
                settings.SetRMSetting(deviceProperty);

                return;
            }
        }

        /// <summary>
        /// Band setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        public static void SetBand(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // The "as" cast gives null when the property is not of the band type, and that null is
            // handed to the read-only wrapper unchanged.
            settings.Band = new ReadOnlyDeviceProperty<BandInfo>(deviceProperty as IDeviceProperty<BandInfo>);
        }

        /// <summary>
        /// Band setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetBand(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            // Reads the band property from the receiver and copies it through the device-property
            // overload, so both overloads share one path.
            settings.SetBand(receiver.GetProperty(RXPropertyIDs.ReceiverBand));
        }

        /// <summary>
        /// SetGroupAndChannel setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.GroupInfo>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.ChannelInfo>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetGroupAndChannel(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // Group and channel arrive together as one composite property and are split into two
            // separate read-only snapshots.
            var source = deviceProperty as IGroupAndChannelProperty;
            // If the property is not a group-and-channel property, the cast gives null and reading
            // Group throws a NullReferenceException.
            settings.Group = new ReadOnlyDeviceProperty<GroupInfo>(source.Group as IDeviceProperty<GroupInfo>);
            // Channel is taken from the same source object as Group, so the two values come from
            // one reading of the property.
            settings.Channel = new ReadOnlyDeviceProperty<ChannelInfo>(source.Channel as IDeviceProperty<ChannelInfo>);
        }

        /// <summary>
        /// SetGroupAndChannel setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetGroupAndChannel(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetGroupAndChannel(receiver.GetProperty(RXPropertyIDs.GroupAndChannel));
        }

        /// <summary>
        /// SetEncryption setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<System.String>..ctor()", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.Models.EncryptionMode>..ctor()", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetEncryption(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // The encryption property carries both the mode and the password, so both settings are
            // filled from this one source.
            var source = deviceProperty as IEncryptionProperty;
            // The mode snapshot is built from the whole source property, not from a single value.
            settings.EncryptionMode = new ReadOnlyDeviceProperty<EncryptionMode>(source);
            // The password snapshot copies the enabled, no-function and no-data flags from the
            // mode source, so both snapshots report the same availability.
            settings.EncryptionPassword = new ReadOnlyDeviceProperty<string>(source.IsEnabled, source.IsNoFunction, source.IsNoData, source.Password);
        }

        /// <summary>
        /// SetEncryption setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetEncryption(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetEncryption(receiver.GetProperty(RXPropertyIDs.Encryption));
        }

        /// <summary>
        /// CodecMode setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.CodecMode>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetCodecMode(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // A property of another type casts to null, and that null is passed to the wrapper as
            // it is.
            settings.CodecMode = new ReadOnlyDeviceProperty<CodecMode>(deviceProperty as IDeviceProperty<CodecMode>);
        }

        /// <summary>
        /// CodecMode setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetCodecMode(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetCodecMode(receiver.GetProperty(RXPropertyIDs.CodecMode));
        }
    
        /// <summary>
        /// Analog output level setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.AnalogOutputLevel>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetAnalogOutputLevel(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // The analog level is stored with its own enum type; a property of any other type
            // casts to null.
            settings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(deviceProperty as IDeviceProperty<AnalogOutputLevel>);
        }

        /// <summary>
        /// Analog output level setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetAnalogOutputLevel(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetAnalogOutputLevel(receiver.GetProperty(RXPropertyIDs.AnalogOutputLevel));
        }

        /// <summary>
        /// Digital output level setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<System.Int32>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetOutput1Level(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // Output 1 level is treated as a plain integer, and only an int-typed property gives a
            // non-null source.
            settings.Output1Level = new ReadOnlyDeviceProperty<int>(deviceProperty as IDeviceProperty<int>);
        }

        /// <summary>
        /// Digital output level setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetOutput1Level(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetOutput1Level(receiver.GetProperty(RXPropertyIDs.Output1Level));
        }

        /// <summary>
        /// Unbalanced output attenuation setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<System.Int32>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetUnbalOutAtt(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // Unbalanced output attenuation is also stored as an int, the same way as the output
            // level.
            settings.UnbalOutAtt = new ReadOnlyDeviceProperty<int>(deviceProperty as IDeviceProperty<int>);
        }

        /// <summary>
        /// Unbalanced output attenuation setting method
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetUnbalOutAtt(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetUnbalOutAtt(receiver.GetProperty(RXPropertyIDs.UnbalOutAtt));
        }

        /// <summary>
        /// Ground lift setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.GroundLift>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetGroundLift(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // Ground lift keeps its enum type so the stored value matches what the device reports.
            settings.GroundLift = new ReadOnlyDeviceProperty<GroundLift>(deviceProperty as IDeviceProperty<GroundLift>);
        }

        /// <summary>
        /// Ground lift setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetGroundLift(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetGroundLift(receiver.GetProperty(RXPropertyIDs.GroundLift));
        }

        /// <summary>
        /// AF output setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.ModelInterfaces.AFOutput>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetAFOutput(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // The AF output setting is wrapped the same way as the other single-value properties.
            settings.AFOutput = new ReadOnlyDeviceProperty<AFOutput>(deviceProperty as IDeviceProperty<AFOutput>);
        }

        /// <summary>
        /// AF output setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetAFOutput(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            settings.SetAFOutput(receiver.GetProperty(RXPropertyIDs.AFOutput));
        }

        /// <summary>
        /// Channel label setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<System.String>..ctor(Sony.WirelessStudio.ModelInterfaces.IDeviceProperty`1<!0>)", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetChannelLabel(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // Unlike the other settings, the channel label has no overload that reads from an
            // IReceiver.
            settings.ChannelLabel = new ReadOnlyDeviceProperty<string>(deviceProperty as IDeviceProperty<string>);
        }

        /// <summary>
        /// SetRMSetting setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="deviceProperty">IDeviceProperty to set</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Sony.WirelessStudio.Models.ReadOnlyDeviceProperty`1<Sony.WirelessStudio.Models.RMSetting>..ctor()", Justification = "Does not get the return value of ReadOnlyDeviceProperty object.")]
        public static void SetRMSetting(this ReceiverChannelSettings settings, IDeviceProperty deviceProperty)
        {
            // The remote property is a bool on the device but is stored as the RMSetting enum.
            var source = deviceProperty as IDeviceProperty<bool>;
            // True maps to On and false to Off, and the availability flags are copied across
            // unchanged, so a no-data property still produces either On or Off from its raw
            // value.
            settings.RMSetting = new ReadOnlyDeviceProperty<RMSetting>(source.IsEnabled, source.IsNoFunction, source.IsNoData, source.Value ? RMSetting.On : RMSetting.Off);
        }

        /// <summary>
        /// RMSetting setting method.
        /// </summary>
        /// <param name="settings">set ReceiverChannelSettings.</param>
        /// <param name="receiver">IReceiver for the setting source.</param>
        public static void SetRMSetting(this ReceiverChannelSettings settings, IReceiver receiver)
        {
            // The ID comes from the remote property set, which matches the ID handled in Set.
            settings.SetRMSetting(receiver.GetProperty(RFRemotePropertyIDs.RFRemote));
        }
    }
}
