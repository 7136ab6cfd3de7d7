/*
 * Holds the receiver choices for one demod band: the receivers that can scan it, a string list
 * shown to the user, and a selected index into that string list. The first string is always a
 * placeholder ("No Receiver" when the list is empty, otherwise "Do not scan"), so string index n
 * stands for receiver n - 1, and an index of 0 or less means no receiver. Name changes on the
 * receivers are observed weakly and copied into the string list on the UI thread, and Cleanup
 * removes those observers. Selection is disabled while a scan runs or when there are no receivers.
 */
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Receiver name collection data that is displayed on the demod band.
    /// </summary>
    public class BandAndReceiversItemSource : ObservableObject, GalaSoft.MvvmLight.ICleanup
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private List<IReceiver> scannableReceivers;
        private bool isScanning;
        /// <summary>
        /// Index into ReceiverNameItems, not into scannableReceivers: 0 is the placeholder, so
        /// receiver i sits at index i + 1.
        /// </summary>
        private int selectedReceiverIndex;


        /// <summary>
        /// Constructor
        /// </summary>
        public BandAndReceiversItemSource(ITargetBandItem targetBandItem, List<IReceiver> scannableReceivers)
        {
            if (targetBandItem == null)
            {
                throw new ArgumentNullException("targetBandItem");
            }
            if (scannableReceivers == null)
            {
                throw new ArgumentNullException("scannableReceivers");
            }

            // Created before ScannableReceivers is assigned, because that setter clears and
            // refills this collection.
            this.ReceiverNameItems = new ObservableCollection<string>();
            this.TargetBandItem = targetBandItem;
            this.BandName = targetBandItem.BandNameRange;
            this.ScannableReceivers = scannableReceivers;
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Cleanup()
        {
            foreach (var each in this.scannableReceivers)
            {
                PropertyChangedEventHelper.UnobserveWeakly(each, ReceiverName_PropertyChanged);
            }
        }

        public ITargetBandItem TargetBandItem { get; }

        /// <summary>
        /// List of receivers that can receive the band.
        /// </summary>
        public List<IReceiver> ScannableReceivers
        {
            get { return this.scannableReceivers; }
            private set
            {
                // Assigning the same list reference does nothing, so no observer is added twice.
                if (this.scannableReceivers == value)
                {
                    return;
                }
                if (this.scannableReceivers != null)
                {
                    // Handlers on the old list are removed before the new list is observed.
                    foreach (var disposable in this.scannableReceivers)
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(disposable, ReceiverName_PropertyChanged);
                    }
                }
                this.ReceiverNameItems.Clear();
                this.scannableReceivers = value;
                // Example: an empty list gives ["No Receiver"]; receivers A and B give ["Do not
                // scan", A, B], so index 1 selects A.
                if (this.scannableReceivers.Count == 0)
                {
                    this.ReceiverNameItems.Add("No Receiver");
                }
                else
                {
                    this.ReceiverNameItems.Add("Do not scan");
                    foreach (var receiver in this.scannableReceivers)
                    {
                        this.ReceiverNameItems.Add(receiver.Name);
                        // Observes the receiver's name property, not the receiver itself, so
                        // ReceiverName_PropertyChanged gets that property as its sender.
                        PropertyChangedEventHelper.ObserveWeakly(receiver.GetProperty(RXPropertyIDs.ReceiverName), ReceiverName_PropertyChanged);
                    }
                }
                RaisePropertyChanged(nameof(IsEnabled));
                RaisePropertyChanged(nameof(ReceiverNameItems));
            }
        }

        /// <summary>
        /// Whether scanning is in progress or not.
        /// </summary>
        public bool IsScanning
        {
            get { return this.isScanning; }
            set
            {
                if (this.isScanning == value)
                {
                    return;
                }
                this.isScanning = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Receiver currently selected as a scanning target.
        /// </summary>
        public IReceiver SelectedScannableReceiver
        {
            get
            {
                // Skips the placeholder: SelectedReceiverIndex 2 gives ScannableReceivers[1],
                // while 0 or -1 gives null, and so does an index past the end.
                var index = this.SelectedReceiverIndex - 1;
                if (0 > index || index >= ScannableReceivers.Count)
                {
                    return null;
                }
                return ScannableReceivers[index];
            }
        }

        public string BandName { get; }

        public ObservableCollection<string> ReceiverNameItems { get; set; }

        /// <summary>
        /// Whether selection of receiver is enabled.
        /// </summary>
        public bool IsEnabled
        {
            // True only when there is at least one receiver and no scan is running; both the
            // IsScanning setter and the ScannableReceivers setter raise a change for this
            // property.
            get { return this.scannableReceivers.Count > 0 && !this.IsScanning; }
        }

        /// <summary>
        /// index selected receiver as a scanning target.
        /// </summary>
        public int SelectedReceiverIndex
        {
            get { return this.selectedReceiverIndex; }
            set
            {
                if (this.selectedReceiverIndex == value)
                {
                    return;
                }
                this.selectedReceiverIndex = value;
                RaisePropertyChanged(nameof(SelectedReceiverIndex));
            }
        }

        /// <summary>
        /// Get the receiver object corresponding to current SelectedIndex.
        /// </summary>
        public IReceiver GetReceiverToScan()
        {
            // Only the lower bound is checked here; an index beyond the list makes the indexer
            // throw, unlike SelectedScannableReceiver, which returns null.
            if (ScannableReceivers.Count == 0 || SelectedReceiverIndex <= 0)
            {
                return null;
            }
            return ScannableReceivers[SelectedReceiverIndex - 1];
        }

        /// <summary>
        /// Select the specified receiver.
        /// </summary>
        /// <param name="receiver">The receiver to be selected.</param>
        public bool SelectReceiver(IReceiver receiver)
        {
            // Matches by IP address, so a different object for the same device is still found; the
            // result is shifted by one to allow for the placeholder.
            var index = ScannableReceivers.FindIndex(x => x.IPAddress.Equals(receiver.IPAddress));
            if (index != -1)
            {
                SelectedReceiverIndex = index + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates ScannableReceivers.
        /// </summary>
        /// <param name="scannableReceivers">New ScannableReceivers.</param>
        public void UpdateScannableReceivers(IEnumerable<IReceiver> scannableReceivers)
        {
            // Going through -1 first makes the later assignment of 0 a real change, so
            // PropertyChanged fires even if the index was already 0 before the items were rebuilt.
            SelectedReceiverIndex = -1;
            ScannableReceivers = new List<IReceiver>(scannableReceivers);
            SelectedReceiverIndex = 0;
        }

        private void ReceiverName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DisplayName changes update the list; other property changes are ignored.
            if (e.PropertyName == "DisplayName")
            {
                var nameProperty = sender as IDeviceNameProperty;
                // The lookup and the list update are queued onto the UI thread, and
                // ScannableReceivers is read at the moment the update runs.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    for (int i = 0; i < ScannableReceivers.Count; ++i)
                    {
                        // Finds the receiver whose current Name equals the new display name, then
                        // replaces its entry at i + 1 if the shown text differs.
                        if (ScannableReceivers[i].Name == nameProperty.DisplayName)
                        {
                            if (ReceiverNameItems[i + 1] != ScannableReceivers[i].Name)
                            {
                                // Selection is moved to the placeholder while the entry is
                                // replaced, then set back to the index it had before.
                                var selectedIndex = this.SelectedReceiverIndex;
                                SelectedReceiverIndex = 0;
                                ReceiverNameItems[i + 1] = ScannableReceivers[i].Name;
                                RaisePropertyChanged(nameof(ReceiverNameItems));
                                SelectedReceiverIndex = selectedIndex;
                            }
                            // Stops at the first match, so with duplicate names only the first
                            // entry is refreshed.
                            break;
                        }
                    }
                });
            }
        }
    }
}
