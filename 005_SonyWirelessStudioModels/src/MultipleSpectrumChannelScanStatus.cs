/*
 * Tracks a multi-band spectrum channel scan: a stop flag, a scan counter that notifies observers
 * on change, and a list of per-band results. Scan code calls UpdateScanResult with each new
 * result, which either appends it or replaces the stored result for the same Band. Each addition
 * or replacement raises the matching event. Readers enumerate SingleScanResults. All state is
 * guarded by locking on the instance itself.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides the status of a multiple spectrum channel scan.
    /// </summary>
    internal class MultipleSpectrumChannelScanStatus : ObservableObject, IMultipleSpectrumChannelScanStatus
    {
        #region Private Fields
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing field for StopRequested; it is read and written only under the instance lock.
        /// </summary>
        private bool stopRequested;
        private int scanTimes;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the MultipleSpectrumChannelScanStatus class.
        /// </summary>
        public MultipleSpectrumChannelScanStatus()
        {
            this.ScanResults = new List<ISpectrumChannelScanResult>();
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Holds at most one result per Band value, kept in the order each band first arrived,
        /// because UpdateScanResult replaces matching entries in place.
        /// </summary>
        private List<ISpectrumChannelScanResult> ScanResults { get; }
        #endregion

        #region IMultipleSpectrumChannelScanStatus Members
        /// <summary>
        /// Unlike ScanTimes, changing this flag raises no PropertyChanged, so code that needs it
        /// must read it.
        /// </summary>
        public bool StopRequested
        {
            get
            {
                lock (this)
                {
                    return this.stopRequested;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.stopRequested != value)
                    {
                        this.stopRequested = value;
                    }
                }
            }
        }

        public int ScanTimes {
            get
            {
                lock(this)
                {
                    return this.scanTimes;
                }
            }
            set
            {
                bool raisePropertyChanged = false;
                // The flag is set under the lock, but PropertyChanged is raised after the lock is
                // released. Assigning the current value raises nothing.
                lock (this)
                {
                    if(this.scanTimes != value)
                    {
                        this.scanTimes = value;
                        raisePropertyChanged = true;
                    }
                }
                if(raisePropertyChanged)
                {
                    this.RaisePropertyChanged("ScanTimes");
                }
            }
        }

        /// <summary>
        /// The wrapper holds a snapshot of the internal list taken under the lock, so enumerating it
        /// while UpdateScanResult runs on another thread is safe.
        /// </summary>
        public IEnumerable<ISpectrumChannelScanResult> SingleScanResults
        {
            get
            {
                lock (this)
                {
                    return new ReadOnlyCollection<ISpectrumChannelScanResult>(new List<ISpectrumChannelScanResult>(this.ScanResults));
                }
            }
        }
        /// <summary>
        /// Raised from UpdateScanResult when a band without a stored result is added.
        /// </summary>
        public event EventHandler<GenericEventArgs<ISpectrumChannelScanResult>> SingleScanResultAdded;
        /// <summary>
        /// Raised from UpdateScanResult when a stored result for the same Band is replaced.
        /// </summary>
        public event EventHandler<GenericEventArgs<ISpectrumChannelScanResult>> SingleScanResultUpdated;

        public void UpdateScanResult(ISpectrumChannelScanResult scanResult)
        {
            if (scanResult == null)
            {
                throw new ArgumentNullException("scanResult");
            }

            lock (this)
            {
                // Bands are matched with the == operator on Band. A result whose Band matches no
                // stored entry gives -1 and takes the add branch.
                int index = ScanResults.FindIndex(x => (x.Band == scanResult.Band));
                if (index == -1)
                {
                    // New result
                    this.ScanResults.Add(scanResult);
                    // Both events are raised synchronously while the instance lock is still held.
                    // A handler on the same thread can still read SingleScanResults, because the
                    // lock is reentrant.
                    this.SingleScanResultAdded?.Invoke(this, new GenericEventArgs<ISpectrumChannelScanResult>(scanResult));
                }
                else
                {
                    // Merge result
                    this.ScanResults.RemoveAt(index);
                    // Inserting at the removed index keeps the position. For example, with bands
                    // A, B, C stored, a new result for B replaces index 1 and the order stays A,
                    // B, C.
                    this.ScanResults.Insert(index, scanResult);
                    this.SingleScanResultUpdated?.Invoke(this, new GenericEventArgs<ISpectrumChannelScanResult>(scanResult));
                }
            }
        }
        #endregion
    }
}
