/*
 * Exposes a transmitter low-cut-filter setting as selectable items, with text entry, up/down
 * commands and a selected index for binding. Typed text accepts "OFF" or a number with an optional
 * "Hz" suffix and is snapped to the nearest available item. Choosing an item through the public
 * index writes its value to the device. Device-driven changes only move the index and refresh the
 * Value and ValueForEdit text. Items are built in the base constructor, since building them needs
 * no field of this class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Pairs a filter value with display text fixed when the item is built.
    /// </summary>
    public class LcfSourceItem : ItemsSourceItemBase<ushort>
    {
        private string stringValue;

        public LcfSourceItem(ushort value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }

    public class LcfSource : DevicePropertyItemsSourceBase<ushort, LcfSourceItem>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Value of the no-function and no-data placeholder items, so they never equal a real
        /// device value.
        /// </summary>
        private static readonly ushort InvalidValue = 0xFFFF;

        public LcfSource(ISelectableDeviceProperty<ushort> deviceProperty)
            : base(deviceProperty, true)
        {
        }
        /// <summary>
        /// Looks up the filter property on the channel and builds the items immediately.
        /// </summary>
        public LcfSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(TXPropertyIDs.Lcf) as ISelectableDeviceProperty<ushort>, true)
        {
        }



        public string Value
        {
            get { 
                // Returns the selected label, or an empty string when nothing is selected.
                var item = this.SelectedItem;
                if(item == null)
                {
                    return string.Empty;
                }

                return item.StringValue;
            }

            set
            {
                // MessageText holds the raw input, then the normalized one. "OFF" becomes "0", and
                // "150Hz" becomes "150". A leading "Hz" is not removed.
                this.MessageText = value;
                if (value == "OFF")
                {
                    value = "0";
                    this.MessageText = value;
                }
                else if (value.LastIndexOf("Hz") > 0)
                {
                    value = value.Remove(value.LastIndexOf("Hz"));
                    this.MessageText = value;
                }
                ushort newValue = InvalidValue;
                // Parsing as ushort rejects negatives, values above 65535 and other text, which
                // leaves the selection unchanged.
                if (ushort.TryParse(value, out newValue))
                {
                    // Treats Items as sorted ascending and picks the nearest item. With 0, 80,
                    // 120, an input of 100 stops at 120 and compares 20 with 20; the tie selects
                    // 120. Input above every item selects the last item.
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
                    this.SelectedIndex = Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// The edit text is the selected label without a trailing "Hz". Setting it goes through the
        /// same parsing as Value.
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
                if(item.StringValue.LastIndexOf("Hz") > 0)
                {
                    return item.StringValue.Remove(item.StringValue.LastIndexOf("Hz"));
                }

                return item.StringValue;
            } 
            set
            {
                if (value == "OFF")
                {
                    value = "0";
                }
                Value = value;
            }
        }

        public string MessageText { get; set; }

        public ICommand UpCommand
        {
            get
            {
                // Each get returns a new command that moves one item up and stops at the last
                // item. From -1, it moves to index 0.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION LcfSource/Up");
                    var newIndex = this.SelectedIndex + 1;
                    if (newIndex < this.Items.Count)
                    {
                        this.SelectedIndex = newIndex;
                    }

                });
            }
        }

        public ICommand DownCommand
        {
            get
            {
                // Moves one item down and stops at index 0.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION LcfSource/Down");
                    var newIndex = this.SelectedIndex - 1;
                    if (0 <= newIndex && newIndex < this.Items.Count)
                    {
                        this.SelectedIndex = newIndex;
                    }

                });
            }
        }

        protected override void UpdateItems()
        {
            base.UpdateItems();

            // これをやらないと、AvailableValue変更後に、LCFの値がリセットされてしまう。
            RaisePropertyChanged("Value");
        } 

        protected override LcfSourceItem CreateItemFor(ushort value)
        {
            return new LcfSourceItem(value, LcfUtility.ToDisplayString(value));
        }

        protected override LcfSourceItem CreateItemForNoFunction()
        {
            return new LcfSourceItem(InvalidValue, CommonConstants.NoFunction);
        }

        protected override LcfSourceItem CreateItemForNoData()
        {
            return new LcfSourceItem(InvalidValue, CommonConstants.NoData);
        }

        protected override ushort ValueFor(LcfSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(LcfSourceItem item, ushort value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// After the base writes the chosen value to the device, both text properties are
        /// refreshed.
        /// </summary>
        protected override void OnUISelectionChanged()
        {
            base.OnUISelectionChanged();

            this.RaisePropertyChanged("Value");
            this.RaisePropertyChanged("ValueForEdit");
        }

        /// <summary>
        /// Refreshes the text after a device-driven selection change, which writes nothing back.
        /// </summary>
        protected override void OnInternalSelectionChanged()
        {
            base.OnInternalSelectionChanged();

            this.RaisePropertyChanged("Value");
            this.RaisePropertyChanged("ValueForEdit");
        }
    }
}
