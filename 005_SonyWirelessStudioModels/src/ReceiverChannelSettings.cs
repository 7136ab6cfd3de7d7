/*
 * Groups one receiver channel's configurable items, each held as an IDeviceProperty wrapper rather
 * than a plain value. The class only stores and returns wrapper references. It raises no change
 * notifications and never reads or changes the values inside the wrappers. Most accessors lock on
 * the instance, so swapping a reference and reading it cannot interleave; Output1Level is the only
 * property that does not take that lock. TransmitterSettings exposes the concrete type publicly
 * and the interface type through an explicit IReceiverChannelSettings member.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Not an ObservableObject, so replacing a wrapper here notifies nobody. Code that already
    /// holds the old wrapper keeps using it until it reads the property again.
    /// </summary>
    public class ReceiverChannelSettings : IReceiverChannelSettings
    {
        /// <summary>
        /// Every wrapper starts null until assigned, so each getter returns null before its first
        /// set.
        /// </summary>
        private IDeviceProperty<BandInfo> band;
        private IDeviceProperty<GroupInfo> group;
        private IDeviceProperty<ChannelInfo> channel;
        private IDeviceProperty<EncryptionMode> encryptionMode;
        private IDeviceProperty<string> encryptionPassword;
        private IDeviceProperty<CodecMode> codecMode;
        private IDeviceProperty<AnalogOutputLevel> analogOutputLevel;
        /// <summary>
        /// Output1Level and UnbalOutAtt are wrapped as int here, while the rx status model holds
        /// them as enums.
        /// </summary>
        private IDeviceProperty<int> output1Level;
        private IDeviceProperty<int> unbalOutAtt;
        private IDeviceProperty<GroundLift> groundLift;
        private IDeviceProperty<AFOutput> aFOutput;
        private IDeviceProperty<string> _channelLabel;
        private IDeviceProperty<RMSetting> rMSetting;

        public IDeviceProperty<BandInfo> Band
        {
            get
            {
                lock (this)
                {
                    return band;
                }
            }
            set
            {
                lock (this)
                {
                    // Operands typed as an interface compare by reference, so this check only
                    // skips storing the same wrapper again. No event follows either way, so the
                    // check has no visible effect.
                    if (band != value)
                    {
                        band = value;
                    }
                }
            }
        }
        public IDeviceProperty<GroupInfo> Group
        {
            get
            {
                lock (this)
                {
                    return group;
                }
            }
            set
            {
                lock (this)
                {
                    if (group != value)
                    {
                        group = value;
                    }
                }
            }
        }
        public IDeviceProperty<ChannelInfo> Channel
        {
            get
            {
                lock (this)
                {
                    return channel;
                }
            }
            set
            {
                lock (this)
                {
                    if (channel != value)
                    {
                        channel = value;
                    }
                }
            }
        }

        public IDeviceProperty<EncryptionMode> EncryptionMode
        {
            get
            {
                lock (this)
                {
                    return encryptionMode;
                }
            }
            set
            {
                lock (this)
                {
                    if (encryptionMode != value)
                    {
                        encryptionMode = value;
                    }
                }
            }
        }
        public IDeviceProperty<string> EncryptionPassword
        {
            get
            {
                lock (this)
                {
                    return encryptionPassword;
                }
            }
            set
            {
                lock (this)
                {
                    if (encryptionPassword != value)
                    {
                        encryptionPassword = value;
                    }
                }
            }
        }
        public IDeviceProperty<CodecMode> CodecMode
        {
            get
            {
                lock (this)
                {
                    return codecMode;
                }
            }
            set
            {
                lock (this)
                {
                    if (codecMode != value)
                    {
                        codecMode = value;
                    }
                }
            }
        }

        public IDeviceProperty<AnalogOutputLevel> AnalogOutputLevel
        {
            get
            {
                lock (this)
                {
                    return analogOutputLevel;
                }
            }
            set
            {
                lock (this)
                {
                    if (analogOutputLevel != value)
                    {
                        analogOutputLevel = value;
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes this wrapper without the instance lock, unlike the properties around
        /// it.
        /// </summary>
        public IDeviceProperty<int> Output1Level
        {
            get
            {
                return output1Level;
            }
            set
            {
                if (output1Level != value)
                {
                    output1Level = value;
                }
            }
        }

        public IDeviceProperty<int> UnbalOutAtt
        {
            get
            {
                lock (this)
                {
                    return unbalOutAtt;
                }
            }
            set
            {
                lock (this)
                {
                    if (unbalOutAtt != value)
                    {
                        unbalOutAtt = value;
                    }
                }
            }
        }
        public IDeviceProperty<GroundLift> GroundLift
        {
            get
            {
                lock (this)
                {
                    return groundLift;
                }
            }
            set
            {
                lock (this)
                {
                    if (groundLift != value)
                    {
                        groundLift = value;
                    }
                }
            }
        }
        public IDeviceProperty<AFOutput> AFOutput
        {
            get
            {
                lock (this)
                {
                    return aFOutput;
                }
            }
            set
            {
                lock (this)
                {
                    if (aFOutput != value)
                    {
                        aFOutput = value;
                    }
                }
            }
        }
        public IDeviceProperty<string> ChannelLabel
        {
            get
            {
                lock (this)
                {
                    return this._channelLabel;
                }
            }
            set
            {
                lock (this)
                {
                    // Stores unconditionally, which has the same outcome as the guarded setters
                    // because nothing is raised.
                    this._channelLabel = value;
                }
            }
        }

        public IDeviceProperty<RMSetting> RMSetting
        {
            get
            {
                lock (this)
                {
                    return rMSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (rMSetting != value)
                    {
                        rMSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// An explicit interface member. Callers typed as IReceiverChannelSettings get the same
        /// object through the ITransmitterSettings view and cannot replace it, because only the
        /// public property has a setter.
        /// </summary>
        ITransmitterSettings IReceiverChannelSettings.TransmitterSettings { get => TransmitterSettings; }
        /// <summary>
        /// Starts null until a TransmitterSettings instance is assigned.
        /// </summary>
        private TransmitterSettings transmitterSettings;
        public TransmitterSettings TransmitterSettings
        {
            get
            {
                lock (this)
                {
                    return transmitterSettings;
                }
            }
            set
            {
                lock (this)
                {
                    if (transmitterSettings != value)
                    {
                        transmitterSettings = value;
                    }
                }
            }
        }
    }
}
