/*
 * Turns one receiver channel's live status into bindable properties for a status meter view.
 * Setting ReceiverChannel rewires the watched model objects: receiver common status, RX status, RM
 * status, metadata, and the TX power-save and RF power properties. Their PropertyChanged events
 * can come from other threads. Most are filtered, gathered into dirty-name sets under a lock, and
 * replayed later on the UI dispatcher as this object's own notifications. A shared 500 ms blinking
 * trigger calls StateChanged, which drives indicator blinking, the AF display cycle, AF peak-hold
 * resets, the name/SLEEP alternation and band-unmatch polling. Cleanup undoes the subscriptions,
 * and a developer flag can start a random-data demo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Provides RF, Audio, and TX information.
    /// </summary>
    public class ReceiverChannelStatusSource : ViewModelBase, IBlinkingTriggerClient
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configuration">Configuration</param>
        public ReceiverChannelStatusSource(IConfiguration configuration)
        {
            // The configuration is read by the battery icon, blinking and AF display logic, so a
            // missing instance is rejected here rather than failing later on a trigger tick.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            Configuration = configuration;

            // Registers this object with the shared 500 ms trigger, which then calls StateChanged
            // on each state change. Cleanup must call RemoveClient, or the trigger keeps calling
            // into a cleaned-up source.
            BlinkingTrigger_500Interval = Context.Instance.ViewModelLocator.GetInstance<IBlinkingTrigger>(BlinkingInterval._500msec);
            BlinkingTrigger_500Interval.AddClient(this);

            // Starting point for AF peak-hold timing. The first hold reset in StateChanged fires
            // on the first tick more than AFPeakHoldInterval seconds after construction.
            _lastAFPeakResetTime = DateTime.Now;

            QLDataSource = new QLDataSource();
            // ResetAFPeakTimerTicked is static, so every live instance subscribes to the same
            // event. A reset raised by any one instance runs this handler on all of them.
            ResetAFPeakTimerTicked += statusSource_ResetAFPeakTimerTicked;

            //Other setting
            OtherSetting = Context.Instance.ModelLocator.GetInstance<IOtherSetting>();
            // A setting of 0 gives a 2-second hold. Any other setting gives 0, which the AF code
            // treats as hold off: the meter then follows AFLevel directly and the periodic reset
            // is skipped. The field is static, so the last assignment applies to all instances.
            AFPeakHoldInterval = OtherSetting.AFPeakHoldSetting == 0 ? 2 : 0;

            CurrentAFDisplayMode = AFDisplayMode.Normal;

            // These are sets, so a property that changes many times before the UI pass runs is
            // announced only once.
            DirtyPropertyNamesForCommonStatus = new HashSet<string>();
            DirtyPropertyNamesForRxStatus = new HashSet<string>();
            DirtyPropertyNamesForMetadata = new HashSet<string>();
            // Weak observation keeps these long-lived model objects from holding this source
            // alive; Cleanup removes the handlers explicitly as well.
            PropertyChangedEventHelper.ObserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(OtherSetting, OtherSetting_PropertyChanged);

            IDeveloperConfiguration developerConfiguration = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();
            // This developer flag also makes IsReceiverChannelActive return true for receivers
            // that are not under a portable base unit, so the demo values are shown instead of
            // defaults.
            if (developerConfiguration.GetBool("StatusViewer", "StatusMeterDemo", false))
            {
                double intervalTimer = 500;
                List<int> rssiA_Array = new List<int>();
                List<int> rssiB_Array = new List<int>();
                List<int> rssiC_Array = new List<int>();
                List<int> rssiD_Array = new List<int>();
                Random random = new Random();

                // Each 500 ms tick adds a random value from 0 to 99 per antenna and keeps at most
                // 5000 / 500 = 10 samples. The published RSSI is the moving average truncated to a
                // byte. For example, samples 10, 20 and 31 give an average of 20.33, which is
                // stored as 20.
                intervalTimer_rssi = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(intervalTimer) };
                intervalTimer_rssi.Tick += (s,e) => {
                    if (rssiA_Array.Count >= (5000 / intervalTimer))
                    {
                        rssiA_Array.RemoveAt(0);
                    }
                    rssiA_Array.Add(random.Next(100));
                    RxStatus.RssiA = (byte)rssiA_Array.Average();

                    if (rssiB_Array.Count >= (5000 / intervalTimer))
                    {
                        rssiB_Array.RemoveAt(0);
                    }
                    rssiB_Array.Add(random.Next(100));
                    RxStatus.RssiB = (byte)rssiB_Array.Average();

                    if (rssiC_Array.Count >= (5000 / intervalTimer))
                    {
                        rssiC_Array.RemoveAt(0);
                    }
                    rssiC_Array.Add(random.Next(100));
                    RxStatus.RssiC = (byte)rssiC_Array.Average();

                    if (rssiD_Array.Count >= (5000 / intervalTimer))
                    {
                        rssiD_Array.RemoveAt(0);
                    }
                    rssiD_Array.Add(random.Next(100));
                    RxStatus.RssiD = (byte)rssiD_Array.Average();

                    // The diversity branch follows the stronger of antennas A and B. When they are
                    // equal the previous selection stays.
                    if (RxStatus.RssiA != RxStatus.RssiB) {
                        RxStatus.DiversitySel = RxStatus.RssiA > RxStatus.RssiB ? DiversitySel.ABranch : DiversitySel.BBranch;
                    }

                    // Re-reads the channel's RxStatus. The setter does nothing when the instance
                    // is unchanged, so this only rewires when the channel has swapped its status
                    // object.
                    UpdateRxStatus();
                };
                intervalTimer_rssi.Start();

                intervalTimer = 50; //1秒行間に20確認する
                List<int> AFLevelArray = new List<int>();
                // The AF demo ticks every 50 ms with random levels from 0 to 60. It averages the
                // last 10 samples, which covers about 500 ms.
                intervalTimer_AFLevel = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(intervalTimer) };
                intervalTimer_AFLevel.Tick += (s,e) => {

                    if (AFLevelArray.Count >= 10)
                    {
                        AFLevelArray.RemoveAt(0);
                    }
                    AFLevelArray.Add(random.Next(61));
                    RxStatus.AFLevel = (byte)AFLevelArray.Average();

                    // Counts ticks on which the stored level is at least the current average. On
                    // the 60th such tick (3000 / 50, about 3 s), both the stored level and the
                    // receiver peak take the current average and the count restarts.
                    if (Last1AFLevel >= RxStatus.AFLevel)
                    {
                        if (++peakMaxCount >= (3000 / intervalTimer))
                        {
                            RxStatus.AFPeakLevel = Last1AFLevel = RxStatus.AFLevel;
                            peakMaxCount = 0;
                        }
                    }

                    UpdateRxStatus();
                };
                intervalTimer_AFLevel.Start();
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        private IConfiguration Configuration { get; }

        /// <summary>
        /// Gets the blinking trigger for a blinking interval of 500 ms.
        /// </summary>
        private IBlinkingTrigger BlinkingTrigger_500Interval { get; }

        /// <summary>
        /// Gets a AFPeakHold timer interval time[Sec].
        /// </summary>
        private static int AFPeakHoldInterval { get; set; }

        /// <summary>
        /// Gets the OtherSetting.
        /// </summary>
        private IOtherSetting OtherSetting { get; }

        /// <summary>
        /// The demo mode's meter timers, stopped by Cleanup.
        /// </summary>
        private DispatcherTimer intervalTimer_rssi, intervalTimer_AFLevel;

        /// <summary>
        /// Cleans up the source.
        /// </summary>
        public override void Cleanup()
        {
            // Teardown order matters. Subscriptions go first, then the status objects are nulled
            // through their setters so those also unobserve. The channel is cleared last, which
            // releases the name and type sources and clears the remaining status references.
            base.Cleanup();

            // Detaching from the static event is required; otherwise the static delegate keeps
            // this instance reachable, and every other instance's resets keep reaching it.
            ResetAFPeakTimerTicked -= statusSource_ResetAFPeakTimerTicked;
            PropertyChangedEventHelper.UnobserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(OtherSetting, OtherSetting_PropertyChanged);

            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus?.CommonStatus, CommonStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(RFPowerInfoProperty, RFPowerInfo_PropertyChanged);
            // Stops StateChanged calls. The demo timers are only created in demo mode, hence the
            // null-conditional stops.
            BlinkingTrigger_500Interval.RemoveClient(this);
            intervalTimer_rssi?.Stop();
            intervalTimer_AFLevel?.Stop();

            // Assigning through the properties runs their setters, which unobserve the old objects
            // and raise change notifications for the now-default values.
            RxStatus = null;
            RmStatus = null;
            Metadata = null;

            // The QL source is cleaned before ReceiverChannel is cleared. Clearing the channel
            // afterwards still passes null to QLDataSource.ReceiverChannel through
            // UpdateQLDataSource.
            QLDataSource.Cleanup();

            ReceiverChannel = null;
        }
        #region Receiver Channel
        /// <summary>
        /// Counts StateChanged calls. Its parity picks the phase of the transmitter name / SLEEP
        /// alternation.
        /// </summary>
        private int BlinkCount { get; set; }
        private IReceiverChannel receiverChannel;
        public IReceiverChannel ReceiverChannel
        {
            get { return receiverChannel; }
            set
            {
                // Reference comparison, so assigning the same channel again does not rewire or
                // re-raise anything.
                if (receiverChannel != value)
                {
                    receiverChannel = value;
                    OnReceiverChannelChanged();
                }
            }
        }

        /// <summary>
        /// Gets the PowerSave property.
        /// </summary>
        private IDeviceProperty<PowerSave> PowerSaveProperty { get; set; }

        /// <summary>
        /// Gets the RFPower property.
        /// </summary>
        private ISelectableDeviceProperty<RFPowerInfo> RFPowerInfoProperty { get; set; }

        /// <summary>
        /// Gets the source for the transmitter name.
        /// </summary>
        private TransmitterNameSource TransmitterNameSource { get; set; }
        
        /// <summary>
        /// Gets the source for the transmitter type.
        /// </summary>
        private TransmitterTypeSource TransmitterTypeSource { get; set; }

        /// <summary>
        /// Decides whether the transmitter name
        /// should blink with transmitter sleep display.
        /// </summary>
        private bool ShouldBlinkTxNameAndSleep => 
            (PowerSaveProperty != null) &&
            Configuration.OnlineMode &&
            (PowerSaveProperty.Value == PowerSave.Sleep);

        /// <summary>
        /// Handles when ReceiverChannel is changed.
        /// </summary>
        private void OnReceiverChannelChanged()
        {
            // Resolves the per-channel helpers for the new channel. The as casts yield null when
            // the channel has no such property of that type; TransmitterName and TransmitterType
            // then fall back to empty and Unknown.
            if (receiverChannel != null)
            {
                PowerSaveProperty = receiverChannel.GetProperty(TXPropertyIDs.PowerSave) as
                    IDeviceProperty<PowerSave>;

                TransmitterNameSource = new TransmitterNameSource(receiverChannel);

                RFPowerInfoProperty = receiverChannel.GetProperty(TXPropertyIDs.RFPower) as
                    ISelectableDeviceProperty<RFPowerInfo>;
                PropertyChangedEventHelper.ObserveWeakly(RFPowerInfoProperty, RFPowerInfo_PropertyChanged);

                PropertyChangedEventHelper.ObserveWeakly(receiverChannel.Receiver, Receiver_PropertyChanged);
                // The channel's own IsActive is only consulted for receivers under a portable base
                // unit (see IsReceiverChannelActive), so its changes are only watched in that
                // case.
                if (receiverChannel.Receiver?.Parent is IPortableBaseUnit)
                {
                    PropertyChangedEventHelper.ObserveWeakly(receiverChannel, ReceiverChannel_PropertyChanged);
                }

                TransmitterTypeSource = new TransmitterTypeSource(receiverChannel);
            }
            else
            {
                // For a null channel each helper is dropped, and the name and type sources are
                // cleaned up first.
                PowerSaveProperty = null;

                TransmitterNameSource?.Cleanup();
                TransmitterNameSource = null;

                RFPowerInfoProperty = null;

                TransmitterTypeSource?.Cleanup();
                TransmitterTypeSource = null;
            }

            // Refreshes every status reference from the new channel, or to null. Each setter
            // re-raises its dependent properties; UpdateMetadata also recomputes the battery icon
            // visibility.
            UpdateReceiverStatus();
            UpdateRxStatus();
            UpdateRmStatus();
            UpdateMetadata();
            UpdateQLDataSource();
        }

        /// <summary>
        /// Gets the QL data source.
        /// </summary>
        public QLDataSource QLDataSource { get; }

        /// <summary>
        /// Updates the QL data source.
        /// </summary>
        private void UpdateQLDataSource()
        {
            // Keeps the QL source pointed at the same channel as this source.
            QLDataSource.ReceiverChannel = ReceiverChannel;
        }

        #endregion


        #region Receiver Status

        /// <summary>
        /// Gets or sets ReceiverStatus.
        /// </summary>
        private IReceiverStatus receiverStatus;
        /// <summary>
        /// The changing hook runs before the field is replaced, so it unobserves the old
        /// CommonStatus; the changed hook then observes the new one.
        /// </summary>
        private IReceiverStatus ReceiverStatus
        {
            get { return receiverStatus; }
            set
            {
                if (receiverStatus != value)
                {
                    OnReceiverStatusChanging();
                    receiverStatus = value;
                    OnReceiverStatusChanged();
                }
            }
        }

        /// <summary>
        /// Updates ReceiverStatus.
        /// </summary>
        private void UpdateReceiverStatus()
        {
            // Becomes null when there is no channel or no receiver, which drops the CommonStatus
            // observation.
            ReceiverStatus = ReceiverChannel?.Receiver?.Status;
        }

        /// <summary>
        /// Handles when ReceiverStatus is changing.
        /// </summary>
        private void OnReceiverStatusChanging()
        {
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus?.CommonStatus, CommonStatus_PropertyChanged);
        }

        /// <summary>
        /// Handles when ReceiverStatus is changed.
        /// </summary>
        private void OnReceiverStatusChanged()
        {
            PropertyChangedEventHelper.ObserveWeakly(ReceiverStatus?.CommonStatus, CommonStatus_PropertyChanged);

            //Raise events
            RaisePropertyChanged("WordSync");
            // Only the word-sync properties are re-raised here. The output-swap properties are
            // announced through the dirty-name pass or the receiver handlers.
            RaisePropertyChanged("WordSyncStatus");
        }

        #endregion


        #region RX Status

        /// <summary>
        /// Gets or sets RxStatus.
        /// </summary>
        private IReceiverChannelRxStatus rxStatus;
        /// <summary>
        /// The old instance is unobserved before the field changes and the new one is observed
        /// after, so events from a replaced status object stop reaching this source.
        /// </summary>
        public IReceiverChannelRxStatus RxStatus
        {
            get { return rxStatus; }
            set
            {
                if (rxStatus != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(rxStatus, RxStatus_PropertyChanged);
                    rxStatus = value;
                    PropertyChangedEventHelper.ObserveWeakly(rxStatus, RxStatus_PropertyChanged);
                    OnRxStatusChanged();
                }
            }
        }

        /// <summary>
        /// Handles when RxStatus is changed.
        /// </summary>
        private void OnRxStatusChanged()
        {
            //Raise events related with RxStatus.
            RaisePropertyChanged("RFAlert");
            // These notifications make the view re-read every RX-derived getter. Those getters
            // also depend on IsReceiverChannelActive, which is why the Alive and IsActive handlers
            // call this method too.
            RaisePropertyChanged("DiversitySel");
            RaisePropertyChanged("RssiA");
            RaisePropertyChanged("RssiB");
            RaisePropertyChanged("RssiC");
            RaisePropertyChanged("RssiD");
            RaisePropertyChanged("QLLow");
            RaisePropertyChanged("AFLevel");
            RaisePropertyChanged("AFPeakAlert");
            RaisePropertyChanged("AutoFreqChangeStatus");

            // The peak meter only moves while metadata is in sync. It stores absolute values and
            // only moves toward a smaller magnitude. Example: meter 40 and AFLevel -25 give |-25|
            // < 40, so the meter becomes 25.
            if (MetaSyncAlive)
            {
                //AF Peak Hold meter
                if (AFPeakHoldInterval == 0)
                {
                    if (Math.Abs(AFPeakLevelForMeter) > Math.Abs(AFLevel))
                    {
                        AFPeakLevelForMeter = AFLevel;
                    }
                }
                else if (Math.Abs(AFPeakLevelForMeter) > Math.Abs(AFPeakLevelOfRx))
                {
                    AFPeakLevelForMeter = AFPeakLevelOfRx;
                }
            }

            // With no RxStatus the three alert flags keep their previous values instead of
            // clearing.
            if (RxStatus != null)
            {
                IsAFEncryptionAlert = RxStatus.EncryptionUnmatch;
                IsAFCodecUnmatch = RxStatus.CodecModeUnmatch;
                IsAFMuting = (RxStatus.AFOutput == AFOutput.Muting);
            }
        }

        #endregion


        #region RM Status

        /// <summary>
        /// Gets or sets RmStatus.
        /// </summary>
        private IReceiverChannelRmStatus rmStatus;
        /// <summary>
        /// Same rewiring pattern as RxStatus; only LinkQuality depends on this object.
        /// </summary>
        public IReceiverChannelRmStatus RmStatus
        {
            get { return rmStatus; }
            set
            {
                if (rmStatus != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(rmStatus, RmStatus_PropertyChanged);
                    rmStatus = value;
                    PropertyChangedEventHelper.ObserveWeakly(rmStatus, RmStatus_PropertyChanged);
                    OnRmStatusChanged();
                }
            }
        }

        /// <summary>
        /// Handles when RmStatus is changed.
        /// </summary>
        private void OnRmStatusChanged()
        {
            //Raise events related with RmStatus.
            RaisePropertyChanged("LinkQuality");
        }

        #endregion


        #region Metadata

        /// <summary>
        /// Gets or sets Metadata.
        /// </summary>
        private IReceiverChannelMetadata metadata;
        /// <summary>
        /// Same rewiring pattern as RxStatus. Metadata feeds the battery, TX name and type, input
        /// level and MetaSync-based properties.
        /// </summary>
        private IReceiverChannelMetadata Metadata
        {
            get { return metadata; }
            set
            {
                if (metadata != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(metadata, Metadata_PropertyChanged);
                    metadata = value;
                    PropertyChangedEventHelper.ObserveWeakly(metadata, Metadata_PropertyChanged);
                    OnMetadataChanged();
                }
            }
        }
      
        /// <summary>
        /// Handles when Metadata is changed.
        /// </summary>
        private void OnMetadataChanged()
        {
            //Raise events related with Metadata.
            RaisePropertyChanged("BatteryStatus");
            RaisePropertyChanged("BatteryAlerm");
            RaisePropertyChanged("PowerSourceExternal");
            RaisePropertyChanged("BatteryDisplayMode");
            RaisePropertyChanged("TransmitterName");
            RaisePropertyChanged("TransmitterType");
            // The remaining time only matters to the view in RemainTime mode, so it is only
            // announced then.
            if (BatteryDisplayMode == BatteryDisplayMode.RemainTime)
            {
                // Raised only in RemainTime mode, matching the TimeHour and TimeMinutes handling
                // in UpdateMetadataProperties.
                RaisePropertyChanged("BatteryRemainTimeValue");
            }

            // The icon visibility depends on MetaSync, which lives in metadata, so it is
            // recomputed whenever the metadata object changes.
            UpdateBatteryShowStatus();
        }

        /// <summary>
        /// Updates the corresponding RxStatus instance.
        /// </summary>
        private void UpdateRxStatus()
        {
            // Assumes a set channel always has a Status object; only the channel itself is
            // null-checked.
            RxStatus = ReceiverChannel?.Status.RxStatus;
        }

        /// <summary>
        /// Updates the corresponding RmStatus instance.
        /// </summary>
        private void UpdateRmStatus() {
            RmStatus = ReceiverChannel?.Status.RmStatus;
        }

        /// <summary>
        /// Updates the corresponding Metadata instance.
        /// </summary>
        private void UpdateMetadata() {
            Metadata = ReceiverChannel?.Status.Metadata;

            // Raised even when the metadata instance did not change, because the displayed name
            // comes from TransmitterNameSource, which is replaced along with the channel.
            RaisePropertyChanged("TransmitterName");
        }

        
        #endregion


        #region Status Properties

        /// <summary>
        /// Gets the RF alert.
        /// </summary>
        public RFAlert RFAlert
        {
            get
            {
                // Every RX-derived getter follows this pattern: an inactive channel reports the
                // default even when RxStatus still holds a value, so stale readings are not shown
                // after the receiver drops.
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.RFAlert ?? RFAlert.None;
                }
                return RFAlert.None;
            }
        }

        /// <summary>
        /// Gets the selected diversity antenna.
        /// </summary>
        public DiversitySel DiversitySel
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.DiversitySel ?? DiversitySel.NoFunction;
                }
                return DiversitySel.NoFunction;
            }
        }

        /// <summary>
        /// Gets the RSSI of antenna A.
        /// </summary>
        public byte RssiA
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    // Defaults.Rssi is used both when the channel is inactive and when no RxStatus
                    // is attached.
                    return RxStatus?.RssiA ?? Defaults.Rssi;
                }
                return Defaults.Rssi;
            }
        }

        /// <summary>
        /// Gets the RSSI of antenna B.
        /// </summary>
        public byte RssiB
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.RssiB ?? Defaults.Rssi;
                }
                return Defaults.Rssi;
            }
        }

        /// <summary>
        /// Gets the RSSI of antenna C.
        /// </summary>
        public byte RssiC
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.RssiC ?? Defaults.Rssi;
                }
                return Defaults.Rssi;
            }
        }

        /// <summary>
        /// Gets the RSSI of antenna D.
        /// </summary>
        public byte RssiD
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.RssiD ?? Defaults.Rssi;
                }
                return Defaults.Rssi;
            }
        }

        /// <summary>
        /// Gets whether the QL is low.
        /// </summary>
        public bool QLLow
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.QLLow ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the AF level.
        /// </summary>
        public int AFLevel
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.AFLevel ?? Defaults.AFLevel;
                }
                return Defaults.AFLevel;
            }
        }

        /// <summary>
        /// Gets the AF peak level reported by the receiver.
        /// </summary>
        public int AFPeakLevelOfRx
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    // This is the receiver's own peak. AFPeakLevelForMeter is the separately held
                    // value the meter draws.
                    return RxStatus?.AFPeakLevel ?? Defaults.AFLevel;
                }
                return Defaults.AFLevel;
            }
        }

        /// <summary>
        /// Gets the AF peak alert.
        /// </summary>
        public bool AFPeakAlert
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return RxStatus?.AFPeakAlert ?? Defaults.AFPeakAlert;
                }
                return Defaults.AFPeakAlert;
            }
        }

        /// <summary>
        /// Gets the TX battery status.
        /// </summary>
        public byte BatteryStatus
        {
            // The metadata-based battery properties do not check channel activity. Their
            // visibility is governed separately by IsShowTxBatteryIcon.
            get { return Metadata?.BatteryStatus ?? Defaults.BatteryStatus; }
        }

        /// <summary>
        /// Gets the TX battery alarm.
        /// </summary>
        public bool BatteryAlerm
        {
            get { return Metadata?.BatteryAlerm ?? Defaults.BatteryAlerm; }
        }

        /// <summary>
        /// Gets whether the TX is powered by an external source.
        /// </summary>
        public bool PowerSourceExternal
        {
            get { return Metadata?.IsPowerSourceExternal ?? Defaults.PowerSourceExternal; }
        }

        /// <summary>
        /// Gets the TX battery display mode.
        /// </summary>
        public BatteryDisplayMode BatteryDisplayMode
        {
            get { return Metadata?.BatteryDisplayMode ?? Defaults.BatteryDisplayMode; }
        }

        /// <summary>
        /// Gets the remaining battery time (hours in the upper byte, minutes in the lower byte).
        /// </summary>
        public short BatteryRemainTimeValue
        {
            get
            {
                if (Metadata == null)
                {
                    return 0;
                }
                // Packs hours into the upper byte and minutes into the lower byte. Example: 2 h 30
                // min gives (2 << 8) + 30 = 542, which is 0x021E.
                return (short)((Metadata.TimeHour << 8) + Metadata.TimeMinutes);
            }
        }

        /// <summary>
        /// Gets the RF power mode.
        /// </summary>
        public RFPower RFPower
        {
            // Falls back to Unknown when the channel exposes no RF power property.
            get { return RFPowerInfoProperty?.Value.Mode ?? RFPower.Unknown; }
        }

        /// <summary>
        /// Gets the link quality.
        /// </summary>
        public LinkQuality LinkQuality
        {
            get
            {
                // While active, the RM value is passed through unchanged, and a missing RmStatus
                // reads as None.
                if (IsReceiverChannelActive())
                {
                    return RmStatus?.LinkQuality ?? LinkQuality.None;
                }

                // When inactive, any reported level is shown as Level3. Every other value
                // falls through to None.
                if (RmStatus != null)
                {
                    switch (RmStatus.LinkQuality)
                    {
                        case LinkQuality.Level1:
                        case LinkQuality.Level2:
                        case LinkQuality.Level3:
                        case LinkQuality.Level0:
                            return LinkQuality.Level3;
                    }
                }

                return LinkQuality.None;
            }
        }

        /// <summary>
        /// Gets the word sync setting.
        /// </summary>
        public WordSync WordSync
        {
            // The word-sync values skip the activity check. StateChanged combines them with
            // IsReceiverChannelActive itself.
            get { return ReceiverStatus?.CommonStatus?.WordSync ?? WordSync.Unknown; }
        }

        /// <summary>
        /// Gets the word sync status.
        /// </summary>
        public WordSyncStatus WordSyncStatus
        {
            get { return ReceiverStatus?.CommonStatus?.WordSyncStatus ?? WordSyncStatus.Unknown; }
        }

        /// <summary>
        /// Gets the auto frequency change setting.
        /// </summary>
        public AutoFreqChangeSetting AutoFreqChange
        {
            get { return ReceiverStatus?.CommonStatus?.AutoFreqChangeSetting ?? AutoFreqChangeSetting.NoFunction; }
        }

        /// <summary>
        /// Gets the auto frequency change status.
        /// </summary>
        public AutoFreqChangeStatus AutoFreqChangeStatus
        {
            // Unlike the other RX-derived properties, this one is not gated on channel activity;
            // StateChanged adds that check before blinking.
            get { return RxStatus?.AutoFreqChangeStatus ?? AutoFreqChangeStatus.NoFunction; }
        }

        /// <summary>
        /// Gets the TX input level status.
        /// </summary>
        public InputLevelStatus InputLevel
        {
            get { return Metadata?.InputLevelStatus ?? InputLevelStatus.Unknown; }
        }

        /// <summary>
        /// Gets whether the metadata is in sync.
        /// </summary>
        public bool MetaSyncAlive
        {
            get
            {
                // Reads the field directly; without metadata the channel is treated as out of
                // sync.
                if (metadata == null)
                {
                    return false;
                }
                return metadata.MetaSync;
            }
        }

        #endregion


        #region Receiver Properties

        /// <summary>
        /// Decides whether the RAA should blink with TX battery icon.
        /// </summary>
        private bool ShouldBlinkBatteryIcon { get; set; }

        /// <summary>
        /// Updates the TX battery icon is shown or hidden.
        /// </summary>
        private void UpdateBatteryShowStatus()
        {
            //TX Battery icon is showed/hidden:
            if (Configuration.OnlineMode && IsReceiverChannelActive() && (MetaSyncAlive == true))
            {
                // All three conditions must hold: online mode, an active channel, and metadata in
                // sync. Losing any one hides the icon on the next recomputation.
                IsShowTxBatteryIcon = true;
            }
            else
            {
                IsShowTxBatteryIcon = false;
            }
        }

        /// <summary>
        /// Resolves whether the receiver channel instance is active.
        /// </summary>
        /// <returns>
        /// If true, the receiver channel instance is active,
        /// else the receiver channel instance is not active.
        /// </returns>
        private bool IsReceiverChannelActive()
        {
            // Without a receiver the channel is never active, and every gated getter returns its
            // default.
            IReceiver receiver = ReceiverChannel?.Receiver;
            if (receiver == null) return false;

            IDeveloperConfiguration developerConfiguration = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();

            // Under a portable base unit both the receiver and this channel must be up. Elsewhere
            // the demo flag forces activity, and otherwise only the receiver's Alive state counts.
            if (receiver.Parent is IPortableBaseUnit)
            {
                return receiver.Alive && ReceiverChannel.IsActive;
            }
            else
            {
                if (developerConfiguration.GetBool("StatusViewer", "StatusMeterDemo", false))
                {
                    return true;
                }
                else
                {
                    return receiver.Alive;
                }
            }
        }

        /// <summary>
        /// Raises a notification only on an actual change, so repeated recomputation from several
        /// handlers costs nothing in the view.
        /// </summary>
        public bool IsShowTxBatteryIcon
        {
            get { return this.isShowTxBatteryIcon; }
            set
            {
                if (this.isShowTxBatteryIcon != value)
                {
                    this.isShowTxBatteryIcon = value;
                    RaisePropertyChanged("IsShowTxBatteryIcon");
                }
            }
        }

        #endregion


        #region UI - Marshalling

        /// <summary>
        /// Gets the properties having changed value in CommonStatus property.
        /// </summary>
        private ISet<string> DirtyPropertyNamesForCommonStatus { get; }

        /// <summary>
        /// Gets the properties having changed value in RxStatus property.
        /// </summary>
        private ISet<string> DirtyPropertyNamesForRxStatus { get; }

        /// <summary>
        /// Gets the properties having changed value in MetaData property.
        /// </summary>
        private ISet<string> DirtyPropertyNamesForMetadata { get; }

        /// <summary>
        /// Gets or sets true if its property updating is running, else false.
        /// </summary>
        private bool IsInUpdatingProperties { get; set; }

        /// <summary>
        /// Invokes the update of properties in asynchronous
        /// if the update is currently not in progress.
        /// </summary>
        private void TryToInvokeUpdateProperties()
        {
            // Callers hold lock(this). The flag lets only one UI pass be pending at a time;
            // further changes just add names to the sets that pass will drain.
            if (IsInUpdatingProperties)
            {
                return;
            }
            IsInUpdatingProperties = true;

            UpdateProperties();
        }

        /// <summary>
        /// Updates properties in asynchronous.
        /// </summary>
        private void UpdateProperties()
        {
            // Runs on the UI dispatcher. Names are snapshotted and cleared under the lock, and
            // notifications are raised outside it so view handlers never run while model threads
            // wait on the lock. Example: RssiA changing three times and AFLevel once before the
            // pass produce two notifications.
            DispatcherHelper.UIDispatcher.InvokeAsync(() =>
            {
                string[] dirtyPropertyNames_common, dirtyPropertyNames_rx, dirtyPropertyNames_metadata;
                lock (this)
                {
                    dirtyPropertyNames_common = new string[DirtyPropertyNamesForCommonStatus.Count];
                    DirtyPropertyNamesForCommonStatus.CopyTo(dirtyPropertyNames_common, 0);
                    DirtyPropertyNamesForCommonStatus.Clear();

                    dirtyPropertyNames_rx = new string[DirtyPropertyNamesForRxStatus.Count];
                    DirtyPropertyNamesForRxStatus.CopyTo(dirtyPropertyNames_rx, 0);
                    DirtyPropertyNamesForRxStatus.Clear();

                    dirtyPropertyNames_metadata = new string[DirtyPropertyNamesForMetadata.Count];
                    DirtyPropertyNamesForMetadata.CopyTo(dirtyPropertyNames_metadata, 0);
                    DirtyPropertyNamesForMetadata.Clear();
                }

                // Common status names are processed first, then RX, then metadata. Within a set,
                // order follows HashSet enumeration.
                foreach (string propertyName in dirtyPropertyNames_common)
                {
                    UpdateCommonStatusProperties(propertyName);
                }

                foreach (string propertyName in dirtyPropertyNames_rx)
                {
                    UpdateRxStatusProperties(propertyName);
                }

                foreach (string propertyName in dirtyPropertyNames_metadata)
                {
                    UpdateMetadataProperties(propertyName);
                }

                // Names added while notifications were being raised are handled by queuing another
                // pass. InvokeAsync returns at once, so this does not deepen the stack. The flag
                // is cleared only under the lock when all sets are empty, so a concurrent add
                // either sees the flag still set and is covered by this check, or sees it cleared
                // and starts a new pass.
                lock (this)
                {
                    if (DirtyPropertyNamesForCommonStatus.Count > 0 ||
                        DirtyPropertyNamesForRxStatus.Count > 0 ||
                        DirtyPropertyNamesForMetadata.Count > 0)
                    {
                        UpdateProperties();
                    }
                    else
                    {
                        IsInUpdatingProperties = false;
                    }
                }
            });
        }

        #endregion


        #region UI - Common Status

        /// <summary>
        /// Updates the specified property sync RX common status.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        private void UpdateCommonStatusProperties(string propertyName)
        {
            // Maps model names to this object's properties. Both output-swap names surface through
            // OutputChannelName, the only swap-derived property re-announced here.
            if (propertyName == "WordSync")
            {
                RaisePropertyChanged("WordSync");
            }
            else if (propertyName == "WordSyncStatus")
            {
                RaisePropertyChanged("WordSyncStatus");
            }
            else if (propertyName == "OutputSwap" ||
                     propertyName == "OutputSwapState")
            {
                RaisePropertyChanged("OutputChannelName");
            }
        }

        #endregion


        #region UI - Rx Status

        /// <summary>
        /// Updates the specified property of RX status.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        private void UpdateRxStatusProperties(string propertyName)
        {
            if (propertyName == "RFAlert")
            {
                RaisePropertyChanged("RFAlert");
            }
            else if (propertyName == "AFLevel")
            {
                RaisePropertyChanged("AFLevel");

                // With hold enabled the AF level does not move the meter; only the receiver's
                // AFPeakLevel branch below and the periodic reset do.
                if (AFPeakHoldInterval == 0) //AF Peak Hold = OFF Holding
                {
                    if (Math.Abs(AFPeakLevelForMeter) > Math.Abs(AFLevel))
                    {
                        AFPeakLevelForMeter = AFLevel;
                    }
                }
            }
            else if (propertyName == "AFPeakLevel") //AlertOnly
            {
                // The receiver peak is not re-announced as a property; it only pulls the held
                // meter value toward a smaller magnitude.
                if (Math.Abs(AFPeakLevelForMeter) > Math.Abs(AFPeakLevelOfRx))
                {
                    AFPeakLevelForMeter = AFPeakLevelOfRx;
                }
            }
            else if (propertyName == "DiversitySel")
            {
                RaisePropertyChanged("DiversitySel");
            }
            else if (propertyName == "RssiA")
            {
                RaisePropertyChanged("RssiA");
            }
            else if (propertyName == "RssiB")
            {
                RaisePropertyChanged("RssiB");
            }
            else if (propertyName == "RssiC")
            {
                RaisePropertyChanged("RssiC");
            }
            else if (propertyName == "RssiD")
            {
                RaisePropertyChanged("RssiD");
            }
            else if (propertyName == "QLLow")
            {
                RaisePropertyChanged("QLLow");
            }
            else if (propertyName == "AFPeakAlert")
            {
                RaisePropertyChanged("AFPeakAlert");
            }
            else if (propertyName == "EncryptionUnmatch")
            {
                // These flags raise nothing themselves. NextAFDisplayMode reads them on the next
                // blink tick to choose the AF display.
                IsAFEncryptionAlert = RxStatus.EncryptionUnmatch;
            }
            else if (propertyName == "CodecModeUnmatch")
            {
                IsAFCodecUnmatch = RxStatus.CodecModeUnmatch;
            }
            else if (propertyName == "AFOutput")
            {
                IsAFMuting = (RxStatus.AFOutput == AFOutput.Muting);
            }
            else if (propertyName == "AutoFreqChangeStatus")
            {
                RaisePropertyChanged("AutoFreqChangeStatus");
            }
        }

        #endregion


        #region UI - Metadata

        /// <summary>
        /// Updates the specified property of metadata.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        private void UpdateMetadataProperties(string propertyName)
        {
            // Metadata names mostly map one to one. IsPowerSourceExternal surfaces as
            // PowerSourceExternal, and InputLevelStatus surfaces as InputLevel.
            if (propertyName == "TransmitterName")
            {
                RaisePropertyChanged("TransmitterName");
            }
            else if (propertyName == "BatteryAlerm")
            {
                RaisePropertyChanged("BatteryAlerm");
            }
            else if (propertyName == "BatteryStatus")
            {
                RaisePropertyChanged("BatteryStatus");
            }
            else if (propertyName == "IsPowerSourceExternal")
            {
                RaisePropertyChanged("PowerSourceExternal");
            }
            else if (propertyName == "MetaSync")
            {
                // MetaSync affects the TX name display and the battery icon condition, so all
                // three are refreshed together.
                RaisePropertyChanged("MetaSyncAlive");

                RaisePropertyChanged("TransmitterName");

                UpdateBatteryShowStatus();
            }
            else if (propertyName == "BatteryDisplayMode")
            {
                RaisePropertyChanged("BatteryDisplayMode");
                if (BatteryDisplayMode == BatteryDisplayMode.RemainTime)
                {
                    RaisePropertyChanged("BatteryRemainTimeValue");
                }
            }
            else if (propertyName == "TimeHour" ||
                     propertyName == "TimeMinutes")
            {
                // Either half of the remaining time changes the packed value, but the view is only
                // told in RemainTime mode.
                if (BatteryDisplayMode == BatteryDisplayMode.RemainTime)
                {
                    RaisePropertyChanged("BatteryRemainTimeValue");
                }
            }
            else if (propertyName == "InputLevelStatus")
            {
                RaisePropertyChanged("InputLevel");
            }
        }

        #endregion


        #region Output Swap

        /// <summary>
        /// Transmitter sleep display string.
        /// </summary>
        private static readonly string TX_SLEEP = "SLEEP";
        
        /// <summary>
        /// Channel labels chosen by OutputChannelName.
        /// </summary>
        private static readonly string OUTPUT_CHANNEL_1 = "[OUT1]";
        private static readonly string OUTPUT_CHANNEL_2 = "[OUT2]";

        /// <summary>
        /// Output Channel Background Colors.
        /// </summary>
        private static readonly System.Windows.Media.Color RGB_TYPE1 = System.Windows.Media.Color.FromArgb(0xFF, 0xCB, 0x99, 0xFF); //RGB(203,153,255)
        private static readonly System.Windows.Media.Color RGB_TYPE2 = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xBF, 0x7A); //RGB(255,191,122)
        private static readonly System.Windows.Media.Color RGB_TYPE3 = System.Windows.Media.Color.FromArgb(0xFF, 0x8C, 0xFF, 0xD5); //RGB(140,255,213)
        private static readonly System.Windows.Media.Color RGB_TYPE4 = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xB3, 0xD1); //RGB(255,179,209)
        private static readonly System.Windows.Media.Color RGB_TYPE5 = System.Windows.Media.Color.FromArgb(0xFF, 0xA3, 0xE1, 0xFF); //RGB(163,225,255)
        private static readonly System.Windows.Media.Color RGB_TYPE6 = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xA8); //RGB(255,255,168)
        private static readonly System.Windows.Media.Color RGB_TYPE7 = System.Windows.Media.Color.FromArgb(0xFF, 0xAD, 0xB3, 0xFF); //RGB(173,179,255)
        private static readonly System.Windows.Media.Color RGB_TYPE8 = System.Windows.Media.Color.FromArgb(0xFF, 0xBF, 0xA8, 0x9F); //RGB(191,168,159)

        /// <summary>
        /// Output Channel Background Color table, indexed by output swap color type.
        /// </summary>
        private static readonly System.Windows.Media.Color[] OutputChannelBackgroundColorDef =
        {
            RGB_TYPE1,
            RGB_TYPE2,
            RGB_TYPE3,
            RGB_TYPE4,
            RGB_TYPE5,
            RGB_TYPE6,
            RGB_TYPE7,
            RGB_TYPE8
        };

        /// <summary>
        /// Gets a swap status of RF input channel.
        /// </summary>
        public OutputSwap OutputSwap
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    // Like the RX getters, the swap values fall back to Unknown or NoFunction
                    // while the channel is inactive.
                    return ReceiverStatus?.CommonStatus?.OutputSwap ?? OutputSwap.Unknown;
                }
                return OutputSwap.Unknown;
            }
        }

        /// <summary>
        /// Gets a output swap state.
        /// </summary>
        public OutputSwapState OutputSwapState
        {
            get
            {
                if (IsReceiverChannelActive())
                {
                    return ReceiverStatus?.CommonStatus?.OutputSwapState ?? OutputSwapState.NoFunction;
                }
                return OutputSwapState.NoFunction;
            }
        }

        /// <summary>
        /// Gets a output channel name
        /// </summary>
        public string OutputChannelName
        {
            get
            {
                string output_channel_name = "";

                // With a color type other than None, channel index 1 is labelled OUT1 and any
                // other index OUT2. With None the labels are reversed. This getter and the two
                // color getters dereference ReceiverChannel, so they require a channel to be set.
                if (GetOutputSwapColorType() != OutputSwapColorType.None)
                {
                    if (ReceiverChannel.ChannelIndex == 1)
                    {
                        output_channel_name = OUTPUT_CHANNEL_1;
                    }
                    else
                    {
                        output_channel_name = OUTPUT_CHANNEL_2;
                    }
                }
                else
                {
                    if (ReceiverChannel.ChannelIndex == 1)
                    {
                        output_channel_name = OUTPUT_CHANNEL_2;
                    }
                    else
                    {
                        output_channel_name = OUTPUT_CHANNEL_1;
                    }
                }
                return output_channel_name;
            }
        }

        /// <summary>
        /// Gets a output channel foreground color.
        /// </summary>
        public System.Windows.Media.Color OutputChannelForegroundColor
        {
            get
            {
                System.Windows.Media.Color forground_color = System.Windows.Media.Colors.Gainsboro;

                // Black text goes on a colored background; with no color type the text stays
                // Gainsboro on transparent.
                if (GetOutputSwapColorType() != OutputSwapColorType.None)
                {
                    forground_color = System.Windows.Media.Colors.Black;
                }
                else
                {
                    forground_color = System.Windows.Media.Colors.Gainsboro;
                }

                return forground_color;
            }
        }

        /// <summary>
        /// Gets a output channel background color.
        /// </summary>
        public System.Windows.Media.Color OutputChannelBackgroundColor
        {
            get
            {
                System.Windows.Media.Color background_color = System.Windows.Media.Colors.Transparent;
                OutputSwapColorType outputColor = GetOutputSwapColorType();

                if (outputColor != OutputSwapColorType.None)
                {
                    // Example: a color type whose int value is 2 picks the third entry, RGB_TYPE3.
                    background_color = OutputChannelBackgroundColorDef[(int)outputColor];
                }

                return background_color;
            }
        }

        /// <summary>
        /// Handles the output  swap color instance to be applied.
        /// </summary>
        /// <returns>Output Swap color type.</returns>
        private OutputSwapColorType GetOutputSwapColorType()
        {
            OutputSwapColorType outputColorType = OutputSwapColorType.None;

            // A channel without a receiver reports None, which selects the unswapped label and the
            // default colors.
            IReceiver receiver = ReceiverChannel.Receiver;
            if (receiver != null)
            {
                outputColorType = receiver.OutputSwapColorType;
            }

            return outputColorType;
        }

        /// <summary>
        /// Decides whether receivers channels is swapped or not.
        /// </summary>
        /// <returns>
        /// If true, Output Swap Alert.
        /// </returns>
        private bool IsSwappedOutputSwap()
        {
            // Reports a swap alert only when the channel is active, displayable, and the receiver
            // reports the Swap state.
            bool alert = false;

            if ((IsReceiverChannelActive() == true) && ReceiverChannel.IsDisplayable &&
                (OutputSwapState == OutputSwapState.Swap))
            {
                alert = true;
            }

            return alert;
        }

        #endregion


        #region Event handler

        /// <summary>
        /// Handles when a CommonStatus property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void CommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            bool isEventRaised = false;

            // Only these four names are queued; other CommonStatus changes are dropped here
            // without touching the UI.
            if (propertyName == "WordSync" ||
                propertyName == "WordSyncStatus" ||
                propertyName == "OutputSwap" ||
                propertyName == "OutputSwapState")
            {
                isEventRaised = true;
            }

            if (isEventRaised == false)
            {
                return;
            }

            // Shares the lock with UpdateProperties, so adding a name and deciding whether a pass
            // is pending happen atomically.
            lock (this)
            {
                DirtyPropertyNamesForCommonStatus.Add(propertyName);
                TryToInvokeUpdateProperties();
            }

        }

        /// <summary>
        /// Handles when a RxStatus property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void RxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            bool isEventRaised = false;

            // The whitelist must stay in step with UpdateRxStatusProperties. A name passed here
            // without a branch there is drained silently, and a branch with no entry here is never
            // reached.
            if (propertyName == "RFAlert" ||
                propertyName == "AFLevel" ||
                propertyName == "AFPeakLevel" ||
                propertyName == "DiversitySel" ||
                propertyName == "RssiA" ||
                propertyName == "RssiB" ||
                propertyName == "RssiC" ||
                propertyName == "RssiD" ||
                propertyName == "QLLow" ||
                propertyName == "AFPeakAlert" ||
                propertyName == "EncryptionUnmatch" ||
                propertyName == "CodecModeUnmatch" ||
                propertyName == "AFOutput" ||
                propertyName == "AutoFreqChangeStatus")
            {
                isEventRaised = true;
            }

            if (isEventRaised == false)
            {
                return;
            }

            lock (this)
            {
                DirtyPropertyNamesForRxStatus.Add(propertyName);
                TryToInvokeUpdateProperties();
            }
        }

        /// <summary>
        /// Handles when a RmStatus property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void RmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            String propertyName = e.PropertyName;
            bool isEventRaised = false;

            if (propertyName == "LinkQuality")
            {
                isEventRaised = true;
            }

            if (isEventRaised)
            {
                // Link quality bypasses the batched pass. CheckBeginInvokeOnUI runs the body at
                // once on the UI thread, and posts it to the dispatcher from any other thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (propertyName == "LinkQuality")
                    {
                        RaisePropertyChanged("LinkQuality");
                    }
                });
            }
        }

        /// <summary>
        /// Handles when a Metadata property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void Metadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            bool isEventRaised = false;

            // RFPowerMode and RFPowerInfo pass this filter but have no branch in
            // UpdateMetadataProperties, so they only trigger a pass. RFPower notifications come
            // from RFPowerInfo_PropertyChanged.
            if (propertyName == "TransmitterName" ||
                propertyName == "BatteryAlerm" ||
                propertyName == "BatteryStatus" ||
                propertyName == "IsPowerSourceExternal" ||
                propertyName == "RFPowerMode" ||
                propertyName == "RFPowerInfo" ||
                propertyName == "MetaSync" ||
                propertyName == "BatteryDisplayMode" ||
                propertyName == "TimeHour" ||
                propertyName == "TimeMinutes" ||
                propertyName == "InputLevelStatus")
            {
                isEventRaised = true;
            }

            if (isEventRaised == false)
            {
                return;
            }

            lock (this)
            {
                DirtyPropertyNamesForMetadata.Add(propertyName);
                TryToInvokeUpdateProperties();
            }
        }

        /// <summary>
        /// Handles when a construction property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Online mode is one of the three battery icon conditions. The blinking and AF logic
            // pick it up on the next trigger tick.
            if (e.PropertyName == "OnlineMode")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateBatteryShowStatus();
                });
            }
        }

        /// <summary>
        /// Handles when a OtherSetting property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void OtherSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AFPeakHoldSetting")
            {
                // Every instance observes the same setting and writes the same static value, so
                // the new hold mode applies to all meters.
                AFPeakHoldInterval = OtherSetting.AFPeakHoldSetting == 0 ? 2 : 0;
            }
        }

        /// <summary>
        /// Handles when a RFPower property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void RFPowerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The RF power property raises Value for any change, and the Mode read by RFPower
            // comes from that value.
            if (e.PropertyName == "Value")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged("RFPower");
                });
            }
        }

        /// <summary>
        /// Handles when a Receiver property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void Receiver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Alive feeds IsReceiverChannelActive, so every gated getter, the battery icon and the
            // output channel display are refreshed.
            if (e.PropertyName == "Alive")
            {
                UpdateBatteryShowStatus();
                
                OnRxStatusChanged();
                OnRmStatusChanged();

                RaisePropertyChanged("OutputChannelName");
                RaisePropertyChanged("OutputChannelForegroundColor");
                RaisePropertyChanged("OutputChannelBackgroundColor");
            }
            else if (e.PropertyName == "OutputSwapColorType")
            {

                // The color type selects both the label mapping and the colors, so all three
                // output channel properties are re-raised.
                RaisePropertyChanged("OutputChannelName");
                RaisePropertyChanged("OutputChannelForegroundColor");
                RaisePropertyChanged("OutputChannelBackgroundColor");
            }
        }

        /// <summary>
        /// Handles when a ReceiverChannel property is changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only observed for portable base units, where channel activity gates the same getters
            // that Alive does.
            if (e.PropertyName == "IsActive")
            {
                UpdateBatteryShowStatus();
                OnRxStatusChanged();
                OnRmStatusChanged();
            }
        }

        #endregion

        #region Blinking UI
        private bool isShowTxBatteryIcon;
        /// <summary>
        /// The word-sync and auto-frequency indicators, and the battery icon below, start visible
        /// until the first StateChanged tick decides.
        /// </summary>
        private bool _isWordSyncVisible = true;

        /// <summary>
        /// Gets or sets whether to blink the icon of the words synchronization indicator.
        /// </summary>
        public bool IsWordSyncVisible
        {
            get { return _isWordSyncVisible; }
            set
            {
                if (_isWordSyncVisible != value)
                {
                    _isWordSyncVisible = value;
                    RaisePropertyChanged("IsWordSyncVisible");
                }
            }
        }

        private bool _isAutoFreqChangeVisible = true;
        /// <summary>
        /// Gets or sets whether to blink the icon of the auto frequency change indicator.
        /// </summary>
        public bool IsAutoFreqChangeVisible
        {
            get { return _isAutoFreqChangeVisible; }
            set
            {
                if (_isAutoFreqChangeVisible != value)
                {
                    _isAutoFreqChangeVisible = value;
                    RaisePropertyChanged("IsAutoFreqChangeVisible");
                }
            }
        }

        private bool _isBatteryIconVisible = true;
        /// <summary>
        /// Gets or sets whether to blink the icon of the battery indicator.
        /// </summary>
        public bool IsBatteryIconVisible
        {
            get { return _isBatteryIconVisible; }
            set
            {
                if (_isBatteryIconVisible != value)
                {
                    _isBatteryIconVisible = value;
                    RaisePropertyChanged("IsBatteryIconVisible");
                }
            }
        }

        private bool _isBatteryValueTextVisible;
        /// <summary>
        /// Gets or sets whether to blink the text of the battery value indicator.
        /// </summary>
        public bool IsBatteryValueTextVisible
        {
            get { return _isBatteryValueTextVisible; }
            set
            {
                if (_isBatteryValueTextVisible != value)
                {
                    _isBatteryValueTextVisible = value;
                    RaisePropertyChanged("IsBatteryValueTextVisible");
                }
            }
        }

        private void statusSource_BlinkingTimerTicked(object sender, EventArgs e)
        {
        }
        #endregion //Blinking UI

        #region AF Peak Hold Meter
        private byte Last1AFLevel;
        private byte peakMaxCount;
        private static event EventHandler ResetAFPeakTimerTicked;
        /// <summary>
        /// Holds the absolute value of the default AF level until the first hold update.
        /// </summary>
        private int _afPeakLevel = Math.Abs(Defaults.AFLevel);
        public int AFPeakLevelForMeter
        {
            get
            {
                return this._afPeakLevel;
            }
            set
            {
                // Stores and compares absolute values, so -30 and 30 count as the same level and
                // raise no notification. Example: from 40, assigning -25 stores 25 and notifies.
                if (this._afPeakLevel != Math.Abs(value))
                {
                    this._afPeakLevel = Math.Abs(value);
                    RaisePropertyChanged("AFPeakLevelForMeter");
                }
            }
        }

        private DateTime _lastAFPeakResetTime;
        /// <summary>
        /// Handles the event for AF peak hold meter.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event data</param>
        private void statusSource_ResetAFPeakTimerTicked(object sender, EventArgs e)
        {
            // With metadata in sync, a receiver peak at or beyond the invalid magnitude parks the
            // meter at that magnitude. The meter is then refreshed from the receiver peak on the
            // next two ticks through IsNeedCheckAFPeakLevelOfRx. Without sync the meter is parked
            // outright.
            if (MetaSyncAlive)
            {
                if (Math.Abs(AFPeakLevelOfRx) >= Math.Abs(AFLevelConstants.InvalidValue))
                {
                    AFPeakLevelForMeter = Math.Abs(AFLevelConstants.InvalidValue);
                }
                IsNeedCheckAFPeakLevelOfRx = true;
            }
            else
            {
                AFPeakLevelForMeter = Math.Abs(AFLevelConstants.InvalidValue);
            }
        }

        /// <summary>
        /// Set by a reset or by ClearAFPeakHold. StateChanged then copies the receiver peak into
        /// the meter on two consecutive ticks and clears it.
        /// </summary>
        private bool IsNeedCheckAFPeakLevelOfRx;
        private int CheckAFPeakLevelOfRxCount { get; set; }

        /// <summary>
        /// Reset a AFPeak, Unlock IsNeedCheckAFPeakLevelOfRx.
        /// </summary>
        public void ClearAFPeakHold()
        {
            // The setter stores the absolute value, so the meter shows the magnitude of the
            // invalid level.
            AFPeakLevelForMeter = AFLevelConstants.InvalidValue;
            IsNeedCheckAFPeakLevelOfRx = true;
        }
        #endregion //AF Peak Hold Meter

        #region StatusMeter DisplayMode
        private bool _isAFMeterVisible;
        public bool IsAFMeterVisible
        {
            get { return _isAFMeterVisible; }
            set
            {
                if (_isAFMeterVisible != value)
                {
                    _isAFMeterVisible = value;
                    RaisePropertyChanged("IsAFMeterVisible");
                }
            }
        }

        private bool _isAFEncryptionAlertVisible;
        public bool IsAFEncryptionAlertVisible
        {
            get { return _isAFEncryptionAlertVisible; }
            set
            {
                if (_isAFEncryptionAlertVisible != value)
                {
                    _isAFEncryptionAlertVisible = value;
                    RaisePropertyChanged("IsAFEncryptionAlertVisible");
                }
            }
        }

        private bool _isAFCodecUnmatchVisible;
        public bool IsAFCodecUnmatchVisible
        {
            get { return _isAFCodecUnmatchVisible; }
            set
            {
                if (_isAFCodecUnmatchVisible != value)
                {
                    _isAFCodecUnmatchVisible = value;
                    RaisePropertyChanged("IsAFCodecUnmatchVisible");
                }
            }
        }

        private bool _isAFMutingVisible;
        public bool IsAFMutingVisible
        {
            get { return _isAFMutingVisible; }
            set
            {
                if (_isAFMutingVisible != value)
                {
                    _isAFMutingVisible = value;
                    RaisePropertyChanged("IsAFMutingVisible");
                }
            }
        }

        private bool _isAFFreeze;
        public bool IsAFFreeze
        {
            get { return _isAFFreeze; }
            set
            {
                if (_isAFFreeze != value)
                {
                    _isAFFreeze = value;
                    RaisePropertyChanged("IsAFFreeze");
                }
            }
        }

        /// <summary>
        /// AF Display mode.
        /// </summary>
        private enum AFDisplayMode
        {
            Normal,
            Blank,
            Muting,
            CodecUnmatch,
            EncryptionAlert
        }
        private bool IsAFEncryptionAlert { get; set; }
        private bool IsAFCodecUnmatch { get; set; }
        private bool IsAFMuting { get; set; }

        private AFDisplayMode CurrentAFDisplayMode { get; set; }
      

        /// <summary>
        /// Cycles through the active alerts one per tick, in priority order Muting, then
        /// CodecUnmatch, then EncryptionAlert, with a Blank tick after the last alert. Example with
        /// muting and codec mismatch: Normal, Muting, CodecUnmatch, Blank, Muting, and so on.
        /// Offline or inactive, and also Muting with no further alert, goes to Normal.
        /// </summary>
        private AFDisplayMode NextAFDisplayMode()
        {
            AFDisplayMode nextAFDisplayMode = AFDisplayMode.Normal;

            if (Configuration.OnlineMode && IsReceiverChannelActive())
            {
                switch (CurrentAFDisplayMode)
                {
                    case AFDisplayMode.Normal:
                    case AFDisplayMode.Blank:
                        if (IsAFMuting && Configuration.OnlineMode)
                            nextAFDisplayMode = AFDisplayMode.Muting;
                        else if (IsAFCodecUnmatch)
                            nextAFDisplayMode = AFDisplayMode.CodecUnmatch;
                        else if (IsAFEncryptionAlert)
                            nextAFDisplayMode = AFDisplayMode.EncryptionAlert;
                        break;
                    case AFDisplayMode.Muting:
                        if (IsAFCodecUnmatch)
                            nextAFDisplayMode = AFDisplayMode.CodecUnmatch;
                        else if (IsAFEncryptionAlert)
                            nextAFDisplayMode = AFDisplayMode.EncryptionAlert;
                        break;
                    case AFDisplayMode.CodecUnmatch:
                        if (IsAFEncryptionAlert)
                            nextAFDisplayMode = AFDisplayMode.EncryptionAlert;
                        else
                            nextAFDisplayMode = AFDisplayMode.Blank;
                        break;
                    case AFDisplayMode.EncryptionAlert:
                        nextAFDisplayMode = AFDisplayMode.Blank;
                        break;
                    default:
                        break;
                }
            }

            CurrentAFDisplayMode = nextAFDisplayMode;

            return nextAFDisplayMode;
        }
        #endregion //StatusMeter DisplayMode

        #region WordSync, AutoFreq - Blink on BaseUnit being offline,

        private bool IsBlinkingWordSync { get; set; }
        private bool IsOnceTurnedOnWordSync { get; set; }
        private bool IsForceTurnOnWordSync { get; set; }

        private bool IsBlinkingAutoFreq { get; set; }
        private bool IsOnceTurnedOnAutoFreq { get; set; }
        private bool IsForceTurnOnAutoFreq { get; set; }
        #endregion //WordSync, AutoFreq - Blink on BaseUnit being offline

        /// <summary>
        /// Called by the 500 ms trigger with an alternating visible value. Each indicator either
        /// follows visible to blink or is forced steady. Its hidden flags remember whether it was
        /// shown while active, so a channel that goes inactive keeps the indicator lit instead of
        /// blanking.
        /// </summary>
        void IBlinkingTriggerClient.StateChanged(bool visible)
        {
            //-------------------------------------------------------
            //WordSync Control
            if (!Configuration.OnlineMode)
            {
                IsWordSyncVisible = false;
                IsBlinkingWordSync = false;
                IsOnceTurnedOnWordSync = false;
                IsForceTurnOnWordSync = false;
            }
            else
            {
                // Blinks only for external word sync that is unlocked on an active channel.
                if (WordSync == WordSync.External && WordSyncStatus == WordSyncStatus.Unlock && IsReceiverChannelActive())
                {
                    IsWordSyncVisible = visible;
                    IsBlinkingWordSync = true;
                    IsForceTurnOnWordSync = false;
                }
                else if (IsReceiverChannelActive())
                {
                    IsWordSyncVisible = true;
                    IsOnceTurnedOnWordSync = true;
                    IsForceTurnOnWordSync = false;
                }
                else if (IsBlinkingWordSync || IsOnceTurnedOnWordSync)
                {
                    IsWordSyncVisible = true;
                    IsBlinkingWordSync = false;
                    IsOnceTurnedOnWordSync = false;
                    IsForceTurnOnWordSync = true;

                }
                else if (IsForceTurnOnWordSync)
                {
                    IsWordSyncVisible = true;
                }
                else
                {
                    // Reached only when the indicator was never shown since going inactive, so it
                    // stays hidden.
                    IsWordSyncVisible = false;
                    IsForceTurnOnWordSync = false;
                }
            }

            //-------------------------------------------------------
            //AutoFreqChange Control
            if (!Configuration.OnlineMode)
            {
                IsAutoFreqChangeVisible = false;
                IsBlinkingAutoFreq = false;
                IsOnceTurnedOnAutoFreq = false;
                IsForceTurnOnAutoFreq = false;
            }
            else
            {
                // Same state machine as word sync, with blinking triggered by a client-searching
                // auto frequency change on an active channel.
                if (AutoFreqChangeStatus == AutoFreqChangeStatus.ClientSearching && IsReceiverChannelActive())
                {
                    IsAutoFreqChangeVisible = visible;
                    IsBlinkingAutoFreq = true;
                    IsForceTurnOnAutoFreq = false;
                } 
                else if (IsReceiverChannelActive())
                {
                    IsAutoFreqChangeVisible = true;
                    IsOnceTurnedOnAutoFreq = true;
                    IsForceTurnOnAutoFreq = false;
                }
                else if (IsBlinkingAutoFreq || IsOnceTurnedOnAutoFreq)
                {
                    IsAutoFreqChangeVisible = true;
                    IsBlinkingAutoFreq = false;
                    IsOnceTurnedOnAutoFreq = false;
                    IsForceTurnOnAutoFreq = true;

                }
                else if (IsForceTurnOnAutoFreq)
                {
                    IsAutoFreqChangeVisible = true;
                }
                else
                {
                    IsAutoFreqChangeVisible = false;
                    IsForceTurnOnAutoFreq = false;
                }
            }

            //-------------------------------------------------------
            //Battery Control
            if (BatteryAlerm)
            {
                // A battery alarm makes the icon follow the blink phase; otherwise it stays
                // steadily visible.
                IsBatteryIconVisible = visible;
            }
            else
            {
                IsBatteryIconVisible = true;
            }

            //-------------------------------------------------------
            //AFMeter Control
            var next = NextAFDisplayMode();
            switch (next)
            {
                case AFDisplayMode.Normal:
                    IsAFMeterVisible = true;
                    IsAFEncryptionAlertVisible = false;
                    IsAFCodecUnmatchVisible = false;
                    IsAFMutingVisible = false;
                    IsAFFreeze = false;
                    break;
                case AFDisplayMode.Blank:
                    IsAFMeterVisible = false;
                    IsAFEncryptionAlertVisible = false;
                    IsAFCodecUnmatchVisible = false;
                    IsAFMutingVisible = false;
                    IsAFFreeze = true;
                    break;
                case AFDisplayMode.EncryptionAlert:
                    IsAFMeterVisible = false;
                    IsAFEncryptionAlertVisible = true;
                    IsAFCodecUnmatchVisible = false;
                    IsAFMutingVisible = false;
                    IsAFFreeze = true;
                    break;
                case AFDisplayMode.CodecUnmatch:
                    IsAFMeterVisible = false;
                    IsAFEncryptionAlertVisible = false;
                    IsAFCodecUnmatchVisible = true;
                    IsAFMutingVisible = false;
                    IsAFFreeze = true;
                    break;
                case AFDisplayMode.Muting:
                    IsAFMeterVisible = true;
                    IsAFEncryptionAlertVisible = false;
                    IsAFCodecUnmatchVisible = false;
                    IsAFMutingVisible = true;
                    IsAFFreeze = true;
                    break;
            }

            // Hold resets only run when hold is enabled. With a 2 s interval the reset fires on
            // the first tick more than 2 s after the last one. It raises the static event, so
            // every instance resets its meter, though only this instance's timestamp restarts.
            if (AFPeakHoldInterval != 0)
            {
                //AF Peak Hold meter
                DateTime currentDateTime = DateTime.Now;
                if (currentDateTime > _lastAFPeakResetTime.Add(new TimeSpan(0, 0, AFPeakHoldInterval)))
                {
                    ResetAFPeakTimerTicked?.Invoke(null, EventArgs.Empty);
                    _lastAFPeakResetTime = currentDateTime;
                }
            }

            if (IsNeedCheckAFPeakLevelOfRx)
            {
                // The raw receiver peak is assigned, and the setter converts it to a magnitude.
                // After the second copy the request clears and the counter restarts from 0.
                AFPeakLevelForMeter = AFPeakLevelOfRx;
                CheckAFPeakLevelOfRxCount++;
                if (CheckAFPeakLevelOfRxCount == 2)
                {
                    IsNeedCheckAFPeakLevelOfRx = false;
                    CheckAFPeakLevelOfRxCount = 0;
                }
            }

            //-------------------------------------------------------
            //TX Control

            BlinkCount++;
            // Only even calls update the name display. Every fourth call shows SLEEP when the TX
            // is asleep and online, and the other even calls show the name. Counts 2, 4, 6, 8 give
            // name, SLEEP, name, SLEEP, so each phase lasts two trigger calls.
            if ((BlinkCount % 2) == 0)
            {
                if ((BlinkCount % 4) == 0)
                {
                    //Sleep and Transmitter name are visible in turns.
                    if (ShouldBlinkTxNameAndSleep)
                    {
                        IsShowSleep = true;
                    }
                    else
                    {
                        IsShowSleep = false;
                    }
                }
                else
                {
                    IsShowSleep = false;
                }

                RaisePropertyChanged("TransmitterName");
                RaisePropertyChanged("TransmitterType");
            }

            // Band unmatch is polled on every tick through a receiver command.
            IsBandUnmatch = IsUnmatchedErrorOccurred();
        }


        /// <summary>
        /// Nothing needs releasing when the trigger finishes; Cleanup handles unregistration.
        /// </summary>
        void IBlinkingTriggerClient.Finished()
        {
        }

        /// <summary>
        /// Gets or sets whether to show "SLEEP".
        /// </summary>
        private bool IsShowSleep { get; set; }

        /// <summary>
        /// Gets the transmitter name for display on UI.
        /// </summary>
        public string TransmitterName
        {
            get
            {
                // A channel without a power-save property shows no name at all, not even SLEEP.
                if (PowerSaveProperty == null)
                {
                    return string.Empty;
                }

                if (IsShowSleep)
                {
                    return TX_SLEEP;
                }

                return TransmitterNameSource.ValueForDisplay;
            }
        }

        public TransmitterType TransmitterType
        {
            get
            {
                
                // Relies on TransmitterTypeSource having a selected item whenever the power-save
                // property exists, since both are set from the same channel.
                return (PowerSaveProperty == null) ?
                    TransmitterType.Unknown :
                    TransmitterTypeSource.SelectedItem.Value.Code;
            }
        }
        /// <summary>
        /// Used for band-unmatch logging.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Band Unmatch
        private bool isBandUnmatch = false;
        public bool IsBandUnmatch
        {
            get { return this.isBandUnmatch; }
            set
            {
                // Logging and the news message happen only on a real change. Building them reads
                // the channel, receiver, metadata and group/channel property, so all must be
                // present when the value flips.
                if (this.isBandUnmatch != value)
                {
                    this.isBandUnmatch = value;

                    //Band Unmatchなる場合、ログを記載
                    string receiverName = ReceiverChannel.Receiver.Name;
                    // The display is one-based: ChannelIndex 1 gives "CH-2".
                    string channel = string.Format("CH-{0}", ReceiverChannel.ChannelIndex + 1);
                    string alertText = string.Format("Band unmatch {0}", (isBandUnmatch ? "occurred" : "resolved"));
                    var groupAndChannel = ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
                    Log.InfoFormat(@"RX[{0}] NAME[{1}] INDEX[{2}] TX[{3}] FREQ[{4}] {5}",
                        ReceiverChannel.Receiver.Status.DeviceModel, receiverName, channel, ReceiverChannel.Status.Metadata.TransmitterType, groupAndChannel.Channel.Value.Frequency.ToDisplayString(), alertText);

                    // Publishes the change to the shared news messenger, with the alert text,
                    // receiver name and channel label.
                    Context.Instance.ModelLocator.GetInstance<INewsMessenger>().Send(new News(DateTime.Now, alertText, receiverName, channel));
                }
                // Raised on every assignment, including ones that leave the value unchanged, so
                // the view is told once per tick.
                RaisePropertyChanged("IsBandUnmatch");
            }
        }

        /// <summary>
        /// Checks if Unmatched error occurred or not.
        /// </summary>
        /// <returns>True if Unmatched error occurred, otherwise false.</returns>
        private bool IsUnmatchedErrorOccurred()
        {
            //false -> true --- NG/audio muted / staying in own channel / diversity action or search
            //true  -> true --- OK / audio muted / staying in own channel / diversity action or search
            //true  -> false -- OK / audio unmuted
            //false -> false --- Ok / audio muted / not staying in own channel

            bool bandUnmatchCurrentValue = IsBandUnmatch;
            // This local shadows the Configuration property and is fetched from the model locator
            // on each call.
            IConfiguration Configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
            IStatusViewerManager viewerManager = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();
            // Polls only when online, not editing frequencies, with an active channel and an RM
            // link. Otherwise the current value is returned unchanged.
            if (Configuration.OnlineMode && !viewerManager.FreqEditing && ReceiverChannel != null && IsReceiverChannelActive() && ReceiverChannel.Status.RmStatus.IsLink)
            {
                int slotNumber = ReceiverChannel.ChannelIndex;
                // The channel index is passed as the slot number, and a missing reply comes back
                // as null.
                GpChToTXStatusInfo? statusInfo = ReceiverChannel.Receiver.Command.get_GP_CH_TO_TX_STATUS(slotNumber);
                // Only a finished (Idle) status is evaluated. Any other status, or no reply at all, keeps the
                // previous state.
                if (statusInfo.HasValue && statusInfo.Value.Status == TXStatus.Idle)
                {
                    if (statusInfo?.Result != null)
                    {
                        switch (statusInfo?.Result)
                        {
                            // BandUnmatch sets the flag, and Complete clears it. GpUnmatch,
                            // ChUnmatch and RMDissconnect keep the previous value. Any other
                            // result also keeps it.
                            case GpChToTXResult.BandUnmatch:
                                bandUnmatchCurrentValue = true;
                                break;
                            case GpChToTXResult.GpUnmatch:
                            case GpChToTXResult.ChUnmatch:
                            case GpChToTXResult.RMDissconnect:
                                bandUnmatchCurrentValue = IsBandUnmatch;
                                break;
                            case GpChToTXResult.Complete:
                                bandUnmatchCurrentValue = false;
                                break;
                        }
                    }
                    else
                    {
                        // A reply with Idle status but no result is logged as a warning and leaves
                        // the flag unchanged.
                        Log.WarnFormat(@"GP_CH_TO_TX_STATUS({0}) INVALID RESULT[{1}]"
                            , slotNumber
                            , statusInfo?.Result
                            );
                    }
                }

                //「Band Unmatchを解除する条件」のログ
                Log.DebugFormat(@"GP_CH_TO_TX_STATUS({0}) STATUS[{1}] RESULT[{2}] IsBandUnmatch[{3}]"
                            , slotNumber
                            , statusInfo?.Status
                            , statusInfo?.Result
                            , IsBandUnmatch
                            );
            }

            return bandUnmatchCurrentValue;
        }

        #endregion
    }
}
