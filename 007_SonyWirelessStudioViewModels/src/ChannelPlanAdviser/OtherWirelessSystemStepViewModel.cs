using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Step view model for entering other wireless system frequencies. The list is kept sorted
    /// ascending with no duplicates, and every change is written in kHz to the data manager and in
    /// MHz to the graph data.
    /// </summary>
    public class OtherWirelessSystemStepViewModel : StepViewModel
    {
        #region Field

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Operation logger.
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        private bool singleFrequencyChecked;
        private bool multiFrequencyChecked;
        private string singleFrequency;
        private string multiFrequencyFrom;
        private string multiFrequencyTo;
        private string multiFrequencyInterval;

        /// <summary>
        /// Selected index in other wireless system frequencies list.
        /// </summary>
        private int selectedIndex = -1;

        #endregion

        /// <summary>
        /// Initializes a new instance of the OtherWirelessSystemStepViewModel class.
        /// </summary>
        public OtherWirelessSystemStepViewModel(CPACommonData data, ICPADataManager cpaDataManager, ICPAGraphData cpaGraphData)
            : base(data, cpaDataManager)
        {
            this.CPAGraphData = cpaGraphData;

            // The step can be selected only in advanced mode; OnDataPropertyChanged keeps this in
            // step later on.
            this.IsSelectable = this.CPACommonData.AdvancedMode;
            this.OtherWirelessSystemFreqRowItems = new ObservableCollection<OtherWirelessSystemFreqRowItem>();
            this.singleFrequencyChecked = true;

            // Stored frequencies are integer kHz; the rows hold MHz values.
            foreach (int freqKHz in this.CPADataManager.GetOtherWirelessDeviceFrequencies())
            {
                var freqMHz = FrequencyUtility.ConvertToMHz(freqKHz);
                this.OtherWirelessSystemFreqRowItems.Add(new OtherWirelessSystemFreqRowItem(freqMHz));
            }

            // This only refreshes the graph; unlike OnChangedFrequencyCollection it writes nothing
            // back to the data manager and leaves ShouldAffectAvailableChannels alone.
            this.UpdateGraphData();
        }

        /// <summary>
        /// Loaded CPA file this method call.
        /// </summary>
        public override void OnLoadedCPAFile()
        {
            this.Complete = this.CPADataManager.GetProgressStatusStep4();
            this.OtherWirelessSystemFreqRowItems.Clear();

            // The stored list is copied before it is enumerated, so the enumeration does not run
            // directly over the collection the data manager returned.
            foreach (int freqKHz in new List<int>(this.CPADataManager.GetOtherWirelessDeviceFrequencies()))
            {
                var freqMHz = FrequencyUtility.ConvertToMHz(freqKHz);
                this.OtherWirelessSystemFreqRowItems.Add(new OtherWirelessSystemFreqRowItem(freqMHz));
            }

            // The loaded list is written back and the available channels are marked for
            // recalculation.
            this.OnChangedFrequencyCollection();
        }

        #region properties

        /// <summary>
        /// Gets other wireless system frequency row items.
        /// </summary>
        public ObservableCollection<OtherWirelessSystemFreqRowItem> OtherWirelessSystemFreqRowItems { get; }

        /// <summary>
        /// Gets or sets an object value that can be undenstood completed step or not.
        /// </summary>
        public override bool Complete
        {
            get
            {
                return base.Complete;
            }

            set
            {
                // The progress flag is saved to the data manager before the base value changes, so
                // the stored flag always follows this property.
                this.CPADataManager.SetProgressStatusStep4(value);
                base.Complete = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of selected item in other wireless system frequencies list.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value that can be understood checked single frequency or not.
        /// </summary>
        public bool SingleFrequencyChecked
        {
            get
            {
                return this.singleFrequencyChecked;
            }

            set
            {
                if (this.singleFrequencyChecked != value)
                {
                    this.singleFrequencyChecked = value;
                    this.RaisePropertyChanged("SingleFrequencyChecked");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value that can be understood checked multi frequency or not.
        /// </summary>
        public bool MultiFrequencyChecked
        {
            get
            {
                return this.multiFrequencyChecked;
            }

            set
            {
                if (this.multiFrequencyChecked != value)
                {
                    this.multiFrequencyChecked = value;
                    this.RaisePropertyChanged("MultiFrequencyChecked");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value of single frequency.
        /// </summary>
        public string SingleFrequency
        {
            get
            {
                return this.singleFrequency;
            }

            set
            {
                if (this.singleFrequency != value)
                {
                    this.singleFrequency = value;
                    this.RaisePropertyChanged("SingleFrequency");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value of start multi frequency.
        /// </summary>
        public string MultiFrequencyFrom
        {
            get
            {
                return this.multiFrequencyFrom;
            }

            set
            {
                if (this.multiFrequencyFrom != value)
                {
                    this.multiFrequencyFrom = value;
                    this.RaisePropertyChanged("MultiFrequencyFrom");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value of end multi frequency.
        /// </summary>
        public string MultiFrequencyTo
        {
            get
            {
                return this.multiFrequencyTo;
            }

            set
            {
                if (this.multiFrequencyTo != value)
                {
                    this.multiFrequencyTo = value;
                    this.RaisePropertyChanged("MultiFrequencyTo");
                }
            }
        }

        /// <summary>
        /// Gets or sets a property value of interval multi frequency.
        /// </summary>
        public string MultiFrequencyInterval
        {
            get
            {
                return this.multiFrequencyInterval;
            }

            set
            {
                if (this.multiFrequencyInterval != value)
                {
                    this.multiFrequencyInterval = value;
                    this.RaisePropertyChanged("MultiFrequencyInterval");
                }
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Gets the command when add button is clicked.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/OtherWirelessSystemStep/Add");
                        if (this.SingleFrequencyChecked)
                        {
                            this.OnAddedSingleFrequency();
                        }
                        else
                        {
                            this.OnAddedMultiFrequency();
                        }
                    },
                    () =>
                    {
                        return true;
                    });
            }
        }

        /// <summary>
        /// Gets the CPA graph data.
        /// </summary>
        private ICPAGraphData CPAGraphData { get; }

        /// <summary>
        /// Gets the command when remove button is clicked.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/OtherWirelessSystemStep/Remove");
                        // An index of -1 (nothing selected) or an out-of-range index does nothing.
                        if (0 <= this.selectedIndex && this.selectedIndex < this.OtherWirelessSystemFreqRowItems.Count)
                        {
                            var targetIndex = this.selectedIndex;

                            this.OtherWirelessSystemFreqRowItems.RemoveAt(this.selectedIndex);
                            this.OnChangedFrequencyCollection();

                            // The selection stays on the same position, or moves to the new last
                            // row when the last row was removed; when the list becomes empty, 0 -
                            // 1 gives -1, meaning no selection.
                            if (targetIndex < this.OtherWirelessSystemFreqRowItems.Count)
                            {
                                this.SelectedIndex = targetIndex;
                            }
                            else if (targetIndex == this.OtherWirelessSystemFreqRowItems.Count)
                            {
                                this.SelectedIndex = targetIndex - 1;
                            }
                        }
                    },
                    () =>
                    {
                        return true;
                    });
            }
        }

        /// <summary>
        /// Gets the command when remove all button is clicked.
        /// </summary>
        public ICommand RemoveAllCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/OtherWirelessSystemStep/RemoveAll");
                        this.OtherWirelessSystemFreqRowItems.Clear();
                        this.OnChangedFrequencyCollection();
                    },
                    () =>
                    {
                        return true;
                    });
            }
        }

        #endregion

        /// <summary>
        /// Called when PropertyChanged event has been fired from CPACommonData.
        /// </summary>
        /// <param name="propertyName">Changed property name.</param>
        protected override void OnDataPropertyChanged(string propertyName)
        {
            if (propertyName == "AdvancedMode")
            {
                this.IsSelectable = this.CPACommonData.AdvancedMode;
            }
        }

        /// <summary>
        /// Called when detect single frequency add button event.
        /// </summary>
        private void OnAddedSingleFrequency()
        {
            bool isValid = true;
            double freq = 0;

            // Input that does not parse, including an empty box, is reported as missing.
            if (!this.SingleFrequency.TryParseDouble(out freq))
            {
                this.ShowInputFrequencyErrorMessageBox("Please enter frequency.");

                isValid = false;
            }
            else if (!this.Is25khzMagnification(freq))
            {
                this.ShowInputFrequencyErrorMessageBox("Please enter frequency in step of 0.025MHz.");

                isValid = false;
            }
            else if (!this.IsInSelectEnableTVChannelFreqRange(freq))
            {
                this.ShowInputFrequencyErrorMessageBox("Entered frequency is out of range.");

                isValid = false;
            }

            if (isValid)
            {
                this.AddFrequencyToList(freq);
                this.OnChangedFrequencyCollection();
            }
            else
            {
                // On any validation failure the list is left unchanged and focus returns to the
                // single-frequency box.
                this.SendSetFocusMessage("SINGLE");
            }
        }

        /// <summary>
        /// Called when detect multi frequency add button event.
        /// </summary>
        private void OnAddedMultiFrequency()
        {
            bool isValidFrom = false;
            bool isValidTo = false;
            bool isValidInterval = false;
            double freqFrom = double.NaN;
            double freqTo = double.NaN;
            double freqInterval = double.NaN;

            // All three boxes are parsed first so that the errors below can be reported in a fixed
            // order: start, end, interval.
            isValidFrom = this.MultiFrequencyFrom.TryParseDouble(out freqFrom);
            isValidTo = this.MultiFrequencyTo.TryParseDouble(out freqTo);
            isValidInterval = this.MultiFrequencyInterval.TryParseDouble(out freqInterval);

            if (!isValidFrom)
            {
                this.ShowInputFrequencyErrorMessageBox("Please enter start frequency.");
            }
            else if (!isValidTo)
            {
                this.ShowInputFrequencyErrorMessageBox("Please enter end frequency.");
            }
            else if (!isValidInterval)
            {
                this.ShowInputFrequencyErrorMessageBox("Please enter interval frequency.");
            }
            else
            {
                isValidFrom = this.Is25khzMagnification(freqFrom);
                isValidTo = this.Is25khzMagnification(freqTo);
                // A zero interval is rejected because the number of steps below is divided by the
                // interval.
                if (freqInterval != 0)
                {
                    isValidInterval = this.Is25khzMagnification(freqInterval);
                }
                else
                {
                    // zero interval is not allowed.
                    isValidInterval = false;
                }

                // Only one message box is shown even when several values are off the 25 kHz grid;
                // the focus below goes to the first bad box.
                if (!isValidFrom || !isValidTo || !isValidInterval)
                {
                    this.ShowInputFrequencyErrorMessageBox("Please enter frequency in step of 0.025MHz.");
                }
            }

            // Move the focus to the problematic areas.
            if (!isValidFrom) { this.SendSetFocusMessage("MULTI_FROM"); return; }
            if (!isValidTo) { this.SendSetFocusMessage("MULTI_TO"); return; }
            if (!isValidInterval) { this.SendSetFocusMessage("MULTI_INTERVAL"); return; }

            // The "To" frequency must not be below "From"; when they are equal, only the start
            // frequency is added.
            if (FrequencyUtility.IsHigherThan(freqFrom, freqTo))
            {
                this.ShowInputFrequencyErrorMessageBox("Please input \"To\" frequency higher than \"From\" frequency.");
                return;
            }

            // Calculating list of frequencies to add.
            var addFreqList = new List<double>();
            addFreqList.Add(freqFrom);
            int freqIntervalStep = 0;
            if (!FrequencyUtility.IsEqual(freqFrom, freqTo))
            {
                // The difference is divided as integer kHz, so the range is cut short at the last
                // full interval. For example, 470.000 to 470.100 with a 0.030 interval gives 100 /
                // 30 = 3 steps, so 470.090 is the last value added.
                freqIntervalStep = (FrequencyUtility.ConvertToKHz(freqTo) - FrequencyUtility.ConvertToKHz(freqFrom))
                    / FrequencyUtility.ConvertToKHz(freqInterval);
            }

            for (int i = 1; i <= freqIntervalStep; ++i)
            {
                // The values are added in MHz as doubles, so small rounding errors are possible;
                // AddFrequencyToList compares them through FrequencyUtility.IsEqual.
                addFreqList.Add(freqFrom + (freqInterval * i));
            }

            // To be add the created frequency list.
            bool outOfRange = false;
            foreach (double freq in addFreqList)
            {
                // Values outside the range are skipped one by one; the values that are in range
                // are still added.
                if (this.IsInSelectEnableTVChannelFreqRange(freq))
                {
                    this.AddFrequencyToList(freq);
                }
                else
                {
                    outOfRange = true;
                }
            }

            if (outOfRange)
            {
                this.ShowInputFrequencyErrorMessageBox("Some of frequency are out of range.");
            }

            // Application state updates.
            this.OnChangedFrequencyCollection();
        }

        /// <summary>
        /// Evaluate whether the value of the frequency must be multiplied by either 25kHz.
        /// </summary>
        /// <param name="value">Frequency in MHz unit.</param>
        /// <returns>If value means be a 25kHz multiple, the true. If otherwise, the false is returned.</returns>
        private bool Is25khzMagnification(double value)
        {
            // The value is checked on the integer kHz grid; for example 470.025 MHz is 470025 kHz,
            // which divides by 25 evenly.
            return FrequencyUtility.ConvertToKHz(value) % 25 == 0;
        }

        /// <summary>
        /// Evaluate whether the frequency is within the select enable frequency range.
        /// </summary>
        /// <param name="value">Frequency in MHz unit.</param>
        /// <returns>When value is select enable frequency range on the TV channel, the true. If otherwise, the false is returned.</returns>
        private bool IsInSelectEnableTVChannelFreqRange(double value)
        {
            foreach (var tvChannel in this.CPACommonData.AllTVChannels)
            {
                // A frequency is accepted if it falls inside any TV channel that can be selected.
                if (tvChannel.SelectEnable && FrequencyUtility.IsInRange(value, tvChannel.StartFrequency, tvChannel.EndFrequency))
                {
                    return true;
                }
            }

            // The upper end of the last channel is also accepted, whether or not that channel can
            // be selected.
            if (this.CPACommonData.AllTVChannels.Count > 0)
            {
                // Not from this.CPACommonData.AvailableTVChannels, please continue using the this.CPACommonData.AllTVChannels.
                TVChannelItem lastTVChannel = this.CPACommonData.AllTVChannels.Last();
                if (FrequencyUtility.IsEqual(value, lastTVChannel.EndFrequency))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Send "show message box" messages when the frequency analysis error.
        /// </summary>
        /// <param name="errMessageText">Error message tips.</param>
        public void ShowInputFrequencyErrorMessageBox(string errMessageText)
        {
            var msg = new OpenMessageBoxMessage(
                    errMessageText,
                    "Input Frequency",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK);
            Messenger.Default.Send(msg, OpenMessageBoxMessage.Token);
        }

        /// <summary>
        /// To add frequency to the frequencies list of other wireless system.
        /// </summary>
        /// <param name="value">Frequency in MHz unit.</param>
        private void AddFrequencyToList(double value)
        {
            int index = -1;
            for (int i = 0; i < this.OtherWirelessSystemFreqRowItems.Count; i++)
            {
                OtherWirelessSystemFreqRowItem item = this.OtherWirelessSystemFreqRowItems[i];
                // A duplicate is ignored without a message, so adding a range that overlaps the
                // existing list only adds the new values.
                if (FrequencyUtility.IsEqual(value, item.FrequencyValue))
                {
                    // already added.
                    return;
                }
                else if (FrequencyUtility.IsLowerThan(value, item.FrequencyValue))
                {
                    // The new value is inserted before the first larger row, so the list stays in
                    // ascending order.
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                this.OtherWirelessSystemFreqRowItems.Add(new OtherWirelessSystemFreqRowItem(value));
            }
            else
            {
                this.OtherWirelessSystemFreqRowItems.Insert(index, new OtherWirelessSystemFreqRowItem(value));
            }
        }

        /// <summary>
        /// Sends a focus message.
        /// </summary>
        /// <param name="target">A focus target.</param>
        private void SendSetFocusMessage(string target)
        {
            var msg = new SetOtherWirelessSystemStepViewFocusMessage(target);
            Messenger.Default.Send(msg, SetOtherWirelessSystemStepViewFocusMessage.Token);
        }

        private void OnChangedFrequencyCollection()
        {
            var freqKHzList = new List<int>();

            // The graph list is rebuilt from the rows, so both lists keep the same order and
            // contents.
            this.CPAGraphData.OtherWirelessSystemFrequencies.Clear();
            foreach (var item in this.OtherWirelessSystemFreqRowItems)
            {
                freqKHzList.Add(FrequencyUtility.ConvertToKHz(item.FrequencyValue));

                this.CPAGraphData.OtherWirelessSystemFrequencies.Add(item.FrequencyValue);
            }

            // The data manager is given the whole list in kHz, replacing what it held before.
            this.CPADataManager.SetOtherWirelessDeviceFrequencies(freqKHzList);
            this.CPAGraphData.OnOtherWirelessSystemFrequenciesChanged();

            // Any change to the list marks the available channels for recalculation.
            this.CPACommonData.ShouldAffectAvailableChannels = true;
        }

        /// <summary>
        /// Called when the settings are reverted lately.
        /// </summary>
        public override void RevertEdit()
        {
            // The base revert runs first; the input fields and the list are then reset, and the
            // empty list is written back through OnChangedFrequencyCollection.
            base.RevertEdit();  // revert commit

            this.SingleFrequencyChecked = true;
            this.MultiFrequencyChecked = false;
            this.SingleFrequency = string.Empty;
            this.MultiFrequencyFrom = string.Empty;
            this.MultiFrequencyTo = string.Empty;
            this.MultiFrequencyInterval = string.Empty;
            this.OtherWirelessSystemFreqRowItems.Clear();

            this.OnChangedFrequencyCollection();
        }

        /// <summary>
        /// Updates graph data.
        /// </summary>
        private void UpdateGraphData()
        {
            this.CPAGraphData.OtherWirelessSystemFrequencies.Clear();

            foreach (OtherWirelessSystemFreqRowItem item in this.OtherWirelessSystemFreqRowItems)
            {
                this.CPAGraphData.OtherWirelessSystemFrequencies.Add(item.FrequencyValue);
            }
        }

        /// <summary>
        /// Other Wireless System Freq Row Item.
        /// </summary>
        public class OtherWirelessSystemFreqRowItem : ObservableObject
        {
            private string frequencyString;

            private double frequencyValue = double.NaN;

            public OtherWirelessSystemFreqRowItem(double value)
            {
                this.FrequencyValue = value;
            }

            /// <summary>
            /// Gets the FrequencyString.
            /// </summary>
            public string FrequencyString => this.frequencyString;

            /// <summary>
            /// Gets and sets the FrequencyValue.
            /// </summary>
            public double FrequencyValue
            {
                get
                {
                    return this.frequencyValue;
                }

                set
                {
                    // FrequencyString is refreshed only when the value changes, so it always
                    // matches FrequencyValue.
                    if (this.frequencyValue != value)
                    {
                        this.frequencyValue = value;
                        // The starting value is NaN, and NaN never compares equal to anything, so
                        // the first assignment always sets the display string.
                        this.frequencyString = FrequencyUtility.ToDisplayString(value);
                        this.RaisePropertyChanged(nameof(this.FrequencyString));
                    }
                }
            }
        }
    }
}
