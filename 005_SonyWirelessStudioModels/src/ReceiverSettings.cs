/*
 * Holds the settings of a two-channel receiver: two ReceiverChannelSettings objects plus
 * references to device-property objects such as the destination, the receiver name, the Dante ID,
 * the band and the antenna attenuations. The constructor requires both channel objects, and the
 * parameterless overload supplies fresh ones. Callers reach a channel by index through
 * ChannelSettingsAt, which maps 0 and 1 to the two stored objects and returns null for anything
 * else. Most accessors read and write their field inside lock (this), and every setter only
 * assigns when the incoming value differs from the stored one.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Toolkit = Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Receiver settings model implementing IReceiverSettings on top of DeviceSettings; it stores
    /// property objects rather than raw values, so replacing a property means swapping the object
    /// reference.
    /// </summary>
    class ReceiverSettings : DeviceSettings, IReceiverSettings
    {
        /// <summary>
        /// The two channel objects are assigned in the constructor and can afterwards only be
        /// replaced from inside this class, because their properties are private.
        /// </summary>
        ReceiverChannelSettings channelSettings1;
        ReceiverChannelSettings channelSettings2;
        IDeviceProperty<DestinationInfo> destination;
        /// <summary>
        /// A plain boolean stored directly, unlike the neighbouring fields, which hold
        /// IDeviceProperty objects.
        /// </summary>
        bool subFlag;
        IDeviceNameProperty receiverName;
        IDeviceProperty<DanteIDMode> danteIDMode;
        IDeviceProperty<string> danteID;
        IDeviceProperty<BandBlockInfo> bandBlock;
        IDeviceProperty<BandInfo> band;
        IDeviceProperty<byte> antAttA;
        IDeviceProperty<byte> antAttB;
        IDeviceProperty<byte> antAttC;
        IDeviceProperty<byte> antAttD;
        IDeviceProperty<AntDCOut> antDCOut;
        IDeviceProperty<DiversitySetting> diversitySetting;
        IDeviceProperty<MonitoringMode> monitoringMode;
        IDeviceProperty<WordSync> wordSync;
        IDeviceProperty<bool> delayAdjust;
        IDeviceProperty<SuboutSelect> suboutSelect;
        IDeviceProperty<AlertFunctionSetting> alertFunctionSetting;
        IDeviceProperty<QLSensitivity> qLSensitivity;
        IDeviceProperty<RXSettingLock> rxSettingLock;
        IDeviceProperty<OutputSwap> outputSwap;

        /// <summary>
        /// Delegates to the two-argument constructor with new, empty channel objects, so a
        /// default-built instance still has both channels non-null.
        /// </summary>
        public ReceiverSettings() : this(new ReceiverChannelSettings(), new ReceiverChannelSettings())
        {
        }

        public ReceiverSettings(ReceiverChannelSettings channelSettings1, ReceiverChannelSettings channelSettings2)
        {
            // Both channels are checked before either is stored, so a null in the second argument
            // leaves no half-built object behind.
            if (channelSettings1 == null)
            {
                throw new System.ArgumentNullException("channelSettings1");
            }
            if (channelSettings2 == null)
            {
                throw new System.ArgumentNullException("channelSettings2");
            }
            // Assignment goes through the private properties, so it takes the same instance lock
            // as every later read.
            ChannelSettings1 = channelSettings1;
            ChannelSettings2 = channelSettings2;
        }

        /// <summary>
        /// Private accessor for channel 0; ChannelSettingsAt reads it while already holding the
        /// lock, which works because C# locks are re-entrant on the same thread.
        /// </summary>
        ReceiverChannelSettings ChannelSettings1
        {
            get { lock (this) { return channelSettings1; } }
            set
            {
                lock (this)
                {
                    // The assignment is skipped when the incoming value equals the stored one; for
                    // these fields the effect is the same either way.
                    if (channelSettings1 != value)
                    {
                        channelSettings1 = value;
                    }
                }
            }
        }

        ReceiverChannelSettings ChannelSettings2
        {
            get { lock (this) { return channelSettings2; } }
            set
            {
                lock (this)
                {
                    if (channelSettings2 != value)
                    {
                        channelSettings2 = value;
                    }
                }
            }
        }

        /// <summary>
        /// For interface-typed properties like this one, the != check compares references, so
        /// setting a different object that holds the same data still replaces the field.
        /// </summary>
        public IDeviceProperty<DestinationInfo> Destination
        {
            get { lock (this) { return destination; } }
            set
            {
                lock (this)
                {
                    if (destination != value)
                    {
                        destination = value;
                    }
                }
            }
        }

        /// <summary>
        /// The lock makes a read or a write of the flag run one at a time per instance; it does not
        /// make a read-then-write sequence by a caller atomic.
        /// </summary>
        public bool SubFlag
        {
            get { lock (this) { return subFlag; } }
            set
            {
                lock (this)
                {
                    if (subFlag != value)
                    {
                        subFlag = value;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the dedicated IDeviceNameProperty type instead of the generic IDeviceProperty
        /// wrapper.
        /// </summary>
        public IDeviceNameProperty ReceiverName
        {
            get { lock (this) { return receiverName; } }
            set
            {
                lock (this)
                {
                    if (receiverName != value)
                    {
                        receiverName = value;
                    }
                }
            }
        }

        public IDeviceProperty<DanteIDMode> DanteIDMode
        {
            get { lock (this) { return danteIDMode; } }
            set
            {
                lock (this)
                {
                    if (danteIDMode != value)
                    {
                        danteIDMode = value;
                    }
                }
            }
        }

        public IDeviceProperty<string> DanteID
        {
            get { lock (this) { return danteID; } }
            set
            {
                lock (this)
                {
                    if (danteID != value)
                    {
                        danteID = value;
                    }
                }
            }
        }

        public IDeviceProperty<BandBlockInfo> BandBlock
        {
            get { lock (this) { return bandBlock; } }
            set
            {
                lock (this)
                {
                    if (bandBlock != value)
                    {
                        bandBlock = value;
                    }
                }
            }
        }

        public IDeviceProperty<BandInfo> Band
        {
            get { lock (this) { return band; } }
            set
            {
                lock (this)
                {
                    if (band != value)
                    {
                        band = value;
                    }
                }
            }
        }

        /// <summary>
        /// AntAttA through AntAttD hold one byte-valued property object each, one per antenna input
        /// A to D.
        /// </summary>
        public IDeviceProperty<byte> AntAttA
        {
            get { lock (this) { return antAttA; } }
            set
            {
                lock (this)
                {
                    if (antAttA != value)
                    {
                        antAttA = value;
                    }
                }
            }
        }

        public IDeviceProperty<byte> AntAttB
        {
            get { lock (this) { return antAttB; } }
            set
            {
                lock (this)
                {
                    if (antAttB != value)
                    {
                        antAttB = value;
                    }
                }
            }
        }

        /// <summary>
        /// The getter and setter here read and write the field without entering lock (this), unlike
        /// AntAttA and AntAttB.
        /// </summary>
        public IDeviceProperty<byte> AntAttC
        {
            get
            {
                return antAttC;
            }
            set
            {
                if (antAttC != value)
                {
                    antAttC = value;
                }
            }
        }

        public IDeviceProperty<byte> AntAttD
        {
            get
            {
                return antAttD;
            }
            set
            {
                if (antAttD != value)
                {
                    antAttD = value;
                }
            }
        }

        public IDeviceProperty<AntDCOut> AntDCOut
        {
            get { lock (this) { return antDCOut; } }
            set
            {
                lock (this)
                {
                    if (antDCOut != value)
                    {
                        antDCOut = value;
                    }
                }
            }
        }

        /// <summary>
        /// Accessed without the instance lock, as are MonitoringMode, SuboutSelect, RXSettingLock
        /// and OutputSwap further down.
        /// </summary>
        public IDeviceProperty<DiversitySetting> DiversitySetting
        {
            get
            {
                return diversitySetting;
            }
            set
            {
                if (diversitySetting != value)
                {
                    diversitySetting = value;
                }
            }
        }

        public IDeviceProperty<MonitoringMode> MonitoringMode
        {
            get
            {
                return monitoringMode;
            }
            set
            {
                if (monitoringMode != value)
                {
                    monitoringMode = value;
                }
            }
        }

        /// <summary>
        /// Guarded by the instance lock like the other locked properties; readers see either the
        /// old or the new reference.
        /// </summary>
        public IDeviceProperty<WordSync> WordSync
        {
            get{ lock (this) { return wordSync; } }
            set
            {
                lock (this)
                {
                    if (wordSync != value)
                    {
                        wordSync = value;
                    }
                }
            }
        }

        public IDeviceProperty<bool> DelayAdjust
        {
            get { lock (this) { return delayAdjust; } }
            set
            {
                lock (this)
                {
                    if (delayAdjust != value)
                    {
                        delayAdjust = value;
                    }
                }
            }
        }

        public IDeviceProperty<SuboutSelect> SuboutSelect
        {
            get
            {
                return suboutSelect;
            }
            set
            {
                if (suboutSelect != value)
                {
                    suboutSelect = value;
                }
            }
        }

        public IDeviceProperty<AlertFunctionSetting> AlertFunctionSetting
        {
            get { lock (this) { return alertFunctionSetting; } }
            set
            {
                lock (this)
                {
                    if (alertFunctionSetting != value)
                    {
                        alertFunctionSetting = value;
                    }
                }
            }
        }

        public IDeviceProperty<QLSensitivity> QLSensitivity
        {
            get { lock (this) { return qLSensitivity; } }
            set
            {
                lock (this)
                {
                    if (qLSensitivity != value)
                    {
                        qLSensitivity = value;
                    }
                }
            }
        }

        public IDeviceProperty<RXSettingLock> RXSettingLock
        {
            get
            {
                return rxSettingLock;
            }
            set
            {
                if (rxSettingLock != value)
                {
                    rxSettingLock = value;
                }
            }
        }

        public IDeviceProperty<OutputSwap> OutputSwap
        {
            get
            {
                return outputSwap;
            }
            set
            {
                if (outputSwap != value)
                {
                    outputSwap = value;
                }
            }
        }

        /// <summary>
        /// Fixed at 2, matching the two cases handled in ChannelSettingsAt; valid indexes are
        /// therefore 0 and 1.
        /// </summary>
        public int NumberOfChannelSettings
        {
            get { return 2; }
        }

		/// <summary>
		/// Explicit interface implementation that returns the same objects as the public overload,
		/// typed as IReceiverChannelSettings for callers holding only the interface.
		/// </summary>
		IReceiverChannelSettings IReceiverSettings.ChannelSettingsAt(int channelIndex)
		{
			lock (this)
			{
			    // Example: index 1 yields the second channel object, while index 2 or -1 falls to
			    // default and yields null rather than throwing.
			    switch (channelIndex)
			    {
				    case 0:
					    return ChannelSettings1;
				    case 1:
					    return ChannelSettings2;
				    default:
					    return null;
			    }
			}
		}

		/// <summary>
		/// Public lookup returning the concrete channel type; the whole switch runs under the
		/// instance lock, so it cannot interleave with a write to the channel fields made from
		/// inside this class.
		/// </summary>
		public ReceiverChannelSettings ChannelSettingsAt(int channelIndex)
	    {
		    lock (this)
		    {
			    switch (channelIndex)
			    {
				    case 0:
					    return ChannelSettings1;
				    case 1:
					    return ChannelSettings2;
				    default:
					    // Callers must check for null, since an out-of-range index is reported
					    // only by this return value.
					    return null;
			    }
		    }
	    }
    }
}
