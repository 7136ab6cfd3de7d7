/*
 * Holds the settings for an analyzer spectrum scan and the list of receiver and band pairs that
 * will do the scanning. The scalar settings live in int fields that are read and written with
 * Interlocked, and each setter raises PropertyChanged when the value it replaced differs from the
 * new one. The pair list is guarded by locking the instance inside its property, and each receiver
 * in it is observed so that an "Alive" change is forwarded as ReceiversAliveStatusChanged.
 * ReflectCPATargetBandCheckState brings the list in line with a set of checked band codes, using
 * GetReceiverToScan and GetReceiverModelPriority to pick a receiver for each new band, and raises
 * ReceiverToScanChanged when it changed anything.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;

    /// <summary>
    /// SpectrumScanParameterForAnalyzer class
    /// </summary>
    internal class SpectrumScanParameterForAnalyzer : ObservableObject, ISpectrumScanParameterForAnalyzer
    {
        #region Private Fields

        /// <summary>
        /// Settings are stored as int because Interlocked works on int here; bools are kept as 0 or
        /// 1, and the byte and enum settings are cast on the way in and out.
        /// </summary>
        private int _frequencyInterval;
        private int _isContinuous;
        private int _repeatCount;
        private int _isPeakHoldOn;
        private int _scanPriority;
        /// <summary>
        /// Every receiver in this list is observed for PropertyChanged while its pair is in the
        /// list, and unobserved when the pair leaves.
        /// </summary>
        private List<Tuple<IReceiver, BandCode>> scanReceiverAndBandPairs;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SpectrumScanParameterForAnalyzer class
        /// </summary>
        public SpectrumScanParameterForAnalyzer()
        {
            // Services are resolved once here, so they must be registered with ServiceLocator
            // before an instance is created.
            this.DeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
            this.Configuration = ServiceLocator.GetInstance<IConfiguration>();

            // Target bands are looked up for the location configured at construction and copied
            // into a list, so a later change of location is not seen by this instance.
            var targetBandDatabase = ServiceLocator.GetInstance<ITargetBandDatabase>();
            var bandItems = targetBandDatabase.Lookup(this.Configuration.Location);
            this.AllTargetBands = bandItems.ToList();

            // The field is non-null before Reset runs; Reset then replaces it through the property
            // setter.
            this.scanReceiverAndBandPairs = new List<Tuple<IReceiver, BandCode>>();

            // Reset goes through the setters, so fields still at their zero default raise
            // PropertyChanged, for example FrequencyInterval going from 0 to 125.
            Reset();
        }

        #endregion

        #region Private Properties

        private IDeviceRepository DeviceRepository { get; }
        private IConfiguration Configuration { get; }
        private List<ITargetBandItem> AllTargetBands { get; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value of FrequencyInterval
        /// </summary>
        public byte FrequencyInterval
        {
            get
            {
                // Comparing with 0 and writing 0 acts as an atomic read: a write happens only when
                // the field already holds 0, so the value never changes.
                return (byte)Interlocked.CompareExchange(ref this._frequencyInterval, 0, 0);
            }

            set
            {
                // The exchange writes the new value if the field still equals the value read just
                // before, and returns the prior value; for example a field of 125 set to 250
                // returns 125, which differs, so a notification is raised.
                var previous = (byte)Interlocked.CompareExchange(ref this._frequencyInterval, value, this._frequencyInterval);
                if (value != previous)
                {
                    RaisePropertyChanged("FrequencyInterval");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of IsContinuous
        /// </summary>
        public bool IsContinuous
        {
            get
            {
                // Any nonzero stored value reads as true.
                return Interlocked.CompareExchange(ref this._isContinuous, 0, 0) != 0;
            }

            set
            {
                var desired = (value == true) ? 1 : 0;
                // The exchange returns the old 0 or 1; setting true when the field already holds 1
                // returns 1 and raises nothing.
                var actual = Interlocked.CompareExchange(ref this._isContinuous, desired, this._isContinuous);
                if (desired != actual)
                {
                    RaisePropertyChanged("IsContinuous");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of RepeatCount
        /// </summary>
        public byte RepeatCount
        {
            get
            {
                return (byte)Interlocked.CompareExchange(ref this._repeatCount, 0, 0);
            }

            set
            {
                // As with FrequencyInterval, the byte is widened to int for the exchange and the
                // returned prior value is compared to decide on notification.
                var previous = (byte)Interlocked.CompareExchange(ref this._repeatCount, value, this._repeatCount);
                if (value != previous)
                {
                    RaisePropertyChanged("RepeatCount");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of IsPeakHoldOn
        /// </summary>
        public bool IsPeakHoldOn
        {
            get
            {
                return Interlocked.CompareExchange(ref this._isPeakHoldOn, 0, 0) != 0;
            }

            set
            {
                var desired = (value == true) ? 1 : 0;
                var actual = Interlocked.CompareExchange(ref this._isPeakHoldOn, desired, this._isPeakHoldOn);
                if (desired != actual)
                {
                    RaisePropertyChanged("IsPeakHoldOn");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of ScanPriority
        /// </summary>
        public ScanPriorityType ScanPriority
        {
            get
            {
                // The enum is stored as its int value and read back through a byte cast.
                return (ScanPriorityType)(byte)Interlocked.CompareExchange(ref this._scanPriority, 0, 0);
            }

            set
            {
                var previous = (ScanPriorityType)(byte)Interlocked.CompareExchange(ref this._scanPriority, (int)value, this._scanPriority);
                if (value != previous)
                {
                    RaisePropertyChanged("ScanPriority");
                }
            }
        }

        #endregion

        #region ISpectrumScanParameterForAnalyzer Members

        /// <summary>
        /// Occurs when ReceiversAliveStatus changed.
        /// </summary>
        public event EventHandler ReceiversAliveStatusChanged;

        /// <summary>
        /// Occurs when ReceiverToScan changed.
        /// </summary>
        public event EventHandler ReceiverToScanChanged;

        /// <summary>
        /// Gets or sets a collection of IScanReceiverInfo.
        /// </summary>
        public List<Tuple<IReceiver, BandCode>> ScanReceiverAndBandPairs
        {
            get
            {
                lock (this)
                {
                    // Callers get a copy, so editing the returned list does not change the stored
                    // one; changes go through the setter or ReflectCPATargetBandCheckState.
                    return Enumerable.ToList(this.scanReceiverAndBandPairs);
                }
            }

            set
            {
                lock (this)
                {
                    // This is a reference comparison: assigning the same list instance again does
                    // nothing, even if its contents were changed.
                    if (this.scanReceiverAndBandPairs != value)
                    {
                        if (this.scanReceiverAndBandPairs != null)
                        {
                            foreach (Tuple<IReceiver, BandCode> scanReceiverAndBandPair in this.scanReceiverAndBandPairs)
                            {
                                // Old receivers are unobserved before the swap so they stop
                                // forwarding Alive changes to this instance.
                                PropertyChangedEventHelper.Unobserve(scanReceiverAndBandPair.Item1, ScanReceiver_PropertyChanged);
                            }
                        }

                        // The given list itself is stored, not a copy, so the caller keeps a
                        // reference to the live list.
                        this.scanReceiverAndBandPairs = value;

                        if (this.scanReceiverAndBandPairs != null)
                        {
                            foreach (Tuple<IReceiver, BandCode> scanReceiverAndBandPair in this.scanReceiverAndBandPairs)
                            {
                                PropertyChangedEventHelper.Observe(scanReceiverAndBandPair.Item1, ScanReceiver_PropertyChanged);
                            }
                        }

                        RaisePropertyChanged("ScanReceiverAndBandPairs");
                    }
                }
            }
        }

        private void ScanReceiver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Received the change notification of IDevice
            if (e.PropertyName == "Alive")
            {
                // Only changes to "Alive" are forwarded; every other receiver property change is
                // ignored.
                this.ReceiversAliveStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reflect changes in TargetBandList setting of the CPA
        /// </summary>
        /// <param name="checkedTargetBandCodeList">checked TargetBands</param>
        public void ReflectCPATargetBandCheckState(List<BandCode> checkedTargetBandCodeList)
        {
            // Set by any removal or addition, so the change event is raised at most once per call.
            bool isChanged = false;

            // Removals are collected first because removing from a List while enumerating it with
            // foreach throws InvalidOperationException.
            var removeTargetBands = new List<Tuple<IReceiver, BandCode>>();

            // The list is edited in place without taking the lock; receivers added or removed here
            // are observed or unobserved for Alive changes.
            foreach (Tuple<IReceiver, BandCode> scanReceiverAndBandPair in this.scanReceiverAndBandPairs)
            {
                BandCode targetBandCodeCheckedList = scanReceiverAndBandPair.Item2;
                bool isExistTargetBandCodeCheckedList = false;
                foreach (BandCode targetBandCode in checkedTargetBandCodeList)
                {
                    if (targetBandCodeCheckedList == targetBandCode)
                    {
                        isExistTargetBandCodeCheckedList = true;
                        break;
                    }
                }

                // A pair whose band is not in the checked list is removed, whatever receiver it
                // uses.
                if (isExistTargetBandCodeCheckedList == false)
                {
                    removeTargetBands.Add(scanReceiverAndBandPair);
                    isChanged = true;
                }
            }

            foreach (Tuple<IReceiver, BandCode> removeTargetBand in removeTargetBands)
            {
                this.scanReceiverAndBandPairs.Remove(removeTargetBand);
                PropertyChangedEventHelper.Unobserve(removeTargetBand.Item1, ScanReceiver_PropertyChanged);
            }

            // Second pass adds a pair for each checked band that has none yet; for example pairs
            // for bands A and B with checked bands B and C end with B kept, A removed and C added
            // if a receiver is found.
            foreach (BandCode targetBandCode in checkedTargetBandCodeList)
            {
                bool chk = false;
                foreach (Tuple<IReceiver, BandCode> scanReceiverAndBandPair in this.scanReceiverAndBandPairs)
                {
                    if (targetBandCode == scanReceiverAndBandPair.Item2)
                    {
                        chk = true;
                        break;
                    }
                }

                if (chk == false)
                {
                    // When no receiver matches, the band stays without a pair and this band does
                    // not set isChanged.
                    IReceiver receiver = GetReceiverToScan(targetBandCode);
                    if (receiver != null)
                    {
                        Tuple<IReceiver, BandCode> scanReceiver = new Tuple<IReceiver, BandCode>(receiver, targetBandCode);
                        this.scanReceiverAndBandPairs.Add(scanReceiver);
                        PropertyChangedEventHelper.Observe(receiver, ScanReceiver_PropertyChanged);
                        isChanged = true;
                    }
                }
            }

            if (isChanged)
            {
                // Raised after both passes, once for the whole call.
                this.ReceiverToScanChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private IReceiver GetReceiverToScan(BandCode bandCode)
        {
            // Only DWR devices are candidates, and in online mode only those that are alive.
            IEnumerable<IDevice> receivers = this.DeviceRepository.FindDevices(d => d.Type == DeviceType.DWR);
            if (this.Configuration.OnlineMode)
            {
                receivers = receivers.Where(r => r.Alive);
            }

            var rxList = new List<IReceiver>();
            foreach (IDevice rx in receivers)
            {
                rxList.Add(rx as IReceiver);
            }

            // This query is deferred, so it is run again for each receiver in the loop below.
            var targetBands = this.AllTargetBands.Where(tb => tb.BandCode == (int)bandCode);
            IReceiver wantedReceiver = null;

            foreach (IReceiver receiver in rxList)
            {
                // Receivers without a Destination property of this type cannot be matched and are
                // skipped.
                var destinationProperty = receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
                if (destinationProperty != null)
                {
                    DestinationCode destinationCode = destinationProperty.Value.Code;
                    foreach (var tb in targetBands)
                    {
                        // A receiver fits the band when its destination code equals the SimukeCode
                        // of one of the band's target band items.
                        if ((int)destinationCode == tb.SimukeCode)
                        {
                            // The first fitting receiver is kept; a later one replaces it only
                            // with a lower priority number, for example an R01D (2) found first is
                            // replaced by an R03D (0), which an R02D (1) then does not replace.
                            // The break leaves only the band loop, so later receivers are still
                            // checked.
                            if (wantedReceiver == null)
                            {
                                wantedReceiver = receiver;
                                break;
                            }
                            else if (GetReceiverModelPriority(receiver) < GetReceiverModelPriority(wantedReceiver))
                            {
                                wantedReceiver = receiver;
                                break;
                            }
                        }
                    }
                }
            }

            // Null when no receiver fits the band.
            return wantedReceiver;
        }

        private int GetReceiverModelPriority(IReceiver receiver)
        {
            // Models that scan faster rank first; unknown models rank after every listed model, for
            // example a P01DN (4) is preferred over an unknown model (5).
            const int unknownPriority = 5;
            switch (receiver.Model)
            {
                case DeviceModel.DWR_R03D:
                    return 0;

                case DeviceModel.DWR_R02D:
                    return 1;

                case DeviceModel.DWR_R01D:
                    return 2;

                case DeviceModel.DWR_R02DN:
                    return 3;

                case DeviceModel.DWR_P01DN:
                    return 4;

                default:
                    return unknownPriority;
            }
        }

        /// <summary>
        /// Remove Scan Receivers And BandCodes
        /// </summary>
        public void RemoveAllScanReceiverAndBandPairs()
        {
            // Assigning through the property unobserves the receivers of the cleared list.
            this.ScanReceiverAndBandPairs = new List<Tuple<IReceiver, BandCode>>();
        }

        /// <summary>
        /// Reset parameter values
        /// </summary>
        public void Reset()
        {
            // Defaults: interval 125, multiple-receiver priority, a single non-continuous pass
            // with peak hold on.
            this.FrequencyInterval = 125;
            this.ScanPriority = ScanPriorityType.MultipleReceiver;
            this.IsContinuous = false;
            this.RepeatCount = 1;
            this.IsPeakHoldOn = true;
            // Clearing through the setter unobserves the receivers of the previous list.
            this.ScanReceiverAndBandPairs = new List<Tuple<IReceiver, BandCode>>();
        }

        #endregion
    }
}
