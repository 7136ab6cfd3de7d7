/*
 * Exposes a transmitter attenuation setting as a list of selectable items, with text entry,
 * up/down commands and a selected index for binding. Item labels depend on the shared ATT display
 * mode, so a change of that mode rebuilds the list on the UI thread. Typed text is stripped of a
 * "dB" suffix, sign-checked against the mode and snapped to the nearest item. Choosing an item
 * through the public index writes its value to the device, while device-driven changes only move
 * the index and raise notifications. A "nonsense" status reported by the device replaces the list
 * with a single "---" item.
 */
#region Using Directives
using System;
using System.Reflection;
using System.Windows.Input;
using System.ComponentModel;

using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using log4net;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;
#endregion

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Pairs an integer attenuation value with display text fixed when the item is built, so the
    /// whole list must be rebuilt whenever the display mode changes.
    /// </summary>
    public class AttSourceItem : ItemsSourceItemBase<int>
    {
        private string stringValue;

        public AttSourceItem(int value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }

    public class AttSource : DevicePropertyItemsSourceBase<int, AttSourceItem>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IOtherSetting _otherSetting;

        /// <summary>
        /// Value given to the placeholder items (no function, no data, "---"), so they never equal
        /// a real device value.
        /// </summary>
        private static readonly int InvalidValue = -1;

        public AttSource(IReceiverChannel receiverChannel)
        : this(receiverChannel.GetProperty(TXPropertyIDs.AttStatus) as ISelectableDeviceProperty<int>, Models.Get<IOtherSetting>())
        {
        }

        /// <summary>
        /// Passes false to the base so the list is not built before _otherSetting is assigned.
        /// CreateItemFor reads the display mode from that field.
        /// </summary>
        public AttSource(ISelectableDeviceProperty<int> deviceProperty, IOtherSetting otherSetting)
            : base(deviceProperty, false)
        {
            _otherSetting = otherSetting ?? throw new ArgumentNullException("otherSetting");
            _otherSetting.ObserveWeakly(OtherSetting_PropertyChanged);

            // The list is built only after _otherSetting has been assigned and subscribed to.
            UpdateItems();
        }

        public override void Cleanup()
        {
            // Drops the weak subscription before base cleanup so no later mode change rebuilds the
            // items of a disposed source.
            _otherSetting.UnobserveWeakly(OtherSetting_PropertyChanged);

            base.Cleanup();
        }

        public string Value
        {
            get
            {
                // Returns the selected item's label, or an empty string when nothing is selected
                // (index -1 or out of range).
                var item = this.SelectedItem;
                if (item == null)
                {
                    return string.Empty;
                }

                return item.StringValue;
            }
            set
            {
                // MessageText first holds the raw input, then the input with the unit removed.
                this.MessageText = value;
                // "dB" is removed only when it does not start the text. "12dB" becomes "12", but
                // "dB" alone stays unchanged and then fails to parse.
                if (value.LastIndexOf("dB") > 0)
                {
                    value = value.Remove(value.LastIndexOf("dB"));
                    this.MessageText = value;
                }
                int newValue = InvalidValue;
                // Unparsable text returns early and leaves the selection as it was.
                if (!int.TryParse(value, out newValue))
                {
                    return;
                }

                // In ATT mode, negative input is rejected. In Gain mode, positive input is
                // rejected and the sign is dropped, so "-6" selects the item whose value is 6. Any
                // other mode ignores the input.
                switch (_otherSetting.ATTDisplayMode)
                {
                    case ATTDisplayMode.ATT:
                        if (newValue < 0)
                        {
                            return;
                        }
                        break;
                    case ATTDisplayMode.Gain:
                        if (newValue > 0)
                        {
                            return;
                        }
                        newValue = Math.Abs(newValue);
                        break;
                    default:
                        return;
                }

                // Treats Items as sorted ascending and picks the closest item. With values 0, 6,
                // 12, 18, an input of 8 stops at 12 (index 2) and compares 8-6=2 with 12-8=4, so
                // index 1 is selected. On a tie, the higher item wins.
                var tmp = 0;
                foreach (var source in this.Items)
                {
                    if (newValue == source.Value)
                    {
                        this.SelectedIndex = tmp;
                        return;
                    }
                    else if (newValue < source.Value && tmp > 0)
                    {
                        int left = tmp - 1;
                        int right = tmp;

                        int leftBoundaryDiff = newValue - this.Items[left].Value;
                        int rightBoundaryDiff = this.Items[right].Value - newValue;
                        this.SelectedIndex = leftBoundaryDiff < rightBoundaryDiff ? left : right;

                        return;
                    }
                    tmp++;
                }
                // Input above every item selects the last item. With an empty list, this sets the
                // index to -1.
                this.SelectedIndex = Items.Count - 1;
            }
        }

        /// <summary>
        /// Same label as Value but with a trailing "dB" removed for the edit box. Setting it goes
        /// through the same parsing as Value.
        /// </summary>
        public string ValueForEdit
        {
            get
            {
                var item = this.SelectedItem;
                if (item == null)
                {
                    return string.Empty;
                }
                if (item.StringValue.LastIndexOf("dB") > 0)
                {
                    return item.StringValue.Remove(item.StringValue.LastIndexOf("dB"));
                }

                return item.StringValue;
            }
            set
            {
                Value = value;
            }
        }

        public string MessageText { get; set; }

        public ICommand UpCommand
        {
            get
            {
                // Each get returns a new command. In Gain mode, a typed gain of -N maps to item
                // value N (see the Value setter), so raising the gain moves to a lower index.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION AttSource/Up");
                    switch (_otherSetting.ATTDisplayMode)
                    {
                        case ATTDisplayMode.ATT:
                            IncreaseValue();
                            break;
                        case ATTDisplayMode.Gain:
                            DecreaseValue();
                            break;
                    }
                });
            }
        }

        public ICommand DownCommand
        {
            get
            {
                // Mirror of UpCommand: in Gain mode, lowering the gain moves to a higher index.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION AttSource/Down");
                    switch (_otherSetting.ATTDisplayMode)
                    {
                        case ATTDisplayMode.ATT:
                            DecreaseValue();
                            break;
                        case ATTDisplayMode.Gain:
                            IncreaseValue();
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Moves one item up and stops at the last item. From index -1, it moves to index 0.
        /// </summary>
        private void IncreaseValue()
        {
            var newIndex = this.SelectedIndex + 1;
            if (newIndex < this.Items.Count)
            {
                this.SelectedIndex = newIndex;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Moves one item down and stops at index 0. From index -1, nothing happens.
        /// </summary>
        private void DecreaseValue()
        {
            var newIndex = this.SelectedIndex - 1;
            if (0 <= newIndex && newIndex < this.Items.Count)
            {
                this.SelectedIndex = newIndex;
                RaisePropertyChanged("Value");
            }
        }

        private bool IsNonsense
        {
            get
            {
                return (this.DeviceProperty as IAttStatusProperty).IsNonsense;
            }
        }

        /// <summary>
        /// The "---" item replaces the list only when the device has data and function but reports
        /// nonsense. Otherwise the base decides between no function, no data and the real values.
        /// </summary>
        protected override void UpdateItems()
        {
            if (IsNonsense && !DeviceProperty.IsNoData && !DeviceProperty.IsNoFunction)
            {
                UpdateItemsWithSingleItem(this.CreateItemForNonsense());
            }
            else
            {
                base.UpdateItems();
            }

            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// Adds the nonsense state, so UpdateSelectedIndex selects index 0 (the "---" item) instead
        /// of searching for the device value.
        /// </summary>
        protected override bool IsAvailable
        {
            get { return !DeviceProperty.IsNoFunction && !DeviceProperty.IsNoData && !IsNonsense; }
        }

        protected override void OnDevicePropertyPropertyChanged(string propertyName)
        {
            base.OnDevicePropertyPropertyChanged(propertyName);
            // A change in the nonsense flag switches between the "---" list and the real list.
            if (propertyName == "IsNonsense")
            {
               this.UpdateItems();
            }
        }

        protected override AttSourceItem CreateItemFor(int value)
        {
            // The label is computed from the display mode at build time.
            return new AttSourceItem(value, TxAttUtility.ToDisplayString(value, _otherSetting.ATTDisplayMode));
        }

        protected override AttSourceItem CreateItemForNoFunction()
        {
            return new AttSourceItem(InvalidValue, CommonConstants.NoFunction);
        }

        protected override AttSourceItem CreateItemForNoData()
        {
            return new AttSourceItem(InvalidValue, CommonConstants.NoData);
        }

        protected override int ValueFor(AttSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(AttSourceItem item, int value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// The base has already written the selected value to the device when the text properties
        /// are raised.
        /// </summary>
        protected override void OnUISelectionChanged()
        {
            base.OnUISelectionChanged();
            RaisePropertyChanged("Value");
            RaisePropertyChanged("ValueForEdit");
        }

        /// <summary>
        /// Refreshes the text after a device-driven selection change, which writes nothing back.
        /// </summary>
        protected override void OnInternalSelectionChanged()
        {
            base.OnInternalSelectionChanged();
            RaisePropertyChanged("Value");
            RaisePropertyChanged("ValueForEdit");
        }

        private AttSourceItem CreateItemForNonsense()
        {
            return new AttSourceItem(InvalidValue, "---");
        }

        private void OtherSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ATTDisplayMode")
            {
                // Runs the rebuild on the UI thread because Items is bound by the view, whichever
                // thread raised the mode change.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateItems();
                });
            }
        }
    }
}
