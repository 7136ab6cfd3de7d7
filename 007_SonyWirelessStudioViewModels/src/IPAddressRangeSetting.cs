using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Represents the setting of an IP range.
    /// </summary>
    public class IPAddressRangeSetting : ViewModelBase, INotifyValidationError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeSetting"/>,
        /// with the specified IP address range item and the state.
        /// </summary>
        /// <param name="rangeItem">A wrapped IP range item.</param>
        /// <param name="state">The state of the IP address range.</param>
        public IPAddressRangeSetting(IIPAddressRangeItem rangeItem, IIPAddressRangeSettingState state)
        {
            if (rangeItem == null) throw new ArgumentNullException(nameof(rangeItem));
            if (state == null) throw new ArgumentNullException(nameof(state));

            // The type names are cached in a static field on first construction, so every later
            // instance shows the list from the first state passed in, even if another state would
            // report different types.
            if (_types == null)
            {
                InitializeTypes(state);
            }

            _ipAddressRangeItem = rangeItem;
            _state = state;

            // Sets the initial value to update the UI.
            _selectedTypeIndex = GetDeviceTypeIndex(_ipAddressRangeItem.DeviceType);
            // An index the list does not cover, or -1 for an unmapped type, leaves the row with no
            // selection until a type is picked.
            if (Types.Length <= _selectedTypeIndex)
            {
                _selectedTypeIndex = -1;
            }

            var range = _ipAddressRangeItem.Range;

            // An empty range shows as an empty box rather than the empty range's text form.
            _range = range == IPAddressRange.Empty ? string.Empty : range.ToString();
        }

        private static string[] _types;

        /// <summary>
        /// Gets the types to display.
        /// </summary>
        public string[] Types
        {
            get
            {
                return _types;
            }
        }

        private IIPAddressRangeItem _ipAddressRangeItem;
        private IIPAddressRangeSettingState _state;

        private int _selectedTypeIndex = -1;
        /// <summary>
        /// Gets or sets the selected type index.
        /// </summary>
        public int SelectedTypeIndex
        {
            get
            {
                return _selectedTypeIndex;
            }
            set
            {
                // When no type is selected, refuse setting
                if (value == -1) return;

                // The index maps to a type through the fixed 0 to 3 table below, not through the
                // position in Types, so the two must stay in the same order.
                var nextType = GetDeviceTypeFromIndex(value);

                // When the state refuses the change, the old index is kept and the message box
                // explains why.
                if (_state.CanChangeDeviceType(_ipAddressRangeItem, nextType))
                {
                    _state.ChangeDeviceType(_ipAddressRangeItem, nextType);
                    _selectedTypeIndex = value;
                }
                else
                {
                    new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "\"IP range\" for this \"Type\" is not able to be added any more, please edit or delete it.")
                        .Do(x => x.Image = MessageBoxImage.Hand)
                        .Send();
                }

                // Raised in both branches so a rejected selection in the view snaps back to the
                // stored index.
                RaisePropertyChanged(nameof(SelectedTypeIndex));
            }
        }

        /// <summary>
        /// Gets a device type mapped to a specified index.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>A device type.</returns>
        public static DeviceType GetDeviceTypeFromIndex(int index)
        {
            // Keep in step with GetDeviceTypeIndex; any index outside 0 to 3 gives Unknown.
            switch (index)
            {
                case 0: return DeviceType.DWR;
                case 1: return DeviceType.RMU;
                case 2: return DeviceType.BC;
                case 3: return DeviceType.PB;
                default: return DeviceType.Unknown;
            }
        }

        /// <summary>
        /// Gets index mapped to a specified type.
        /// </summary>
        /// <param name="type">A device type.</param>
        /// <returns>An index.</returns>
        public static int GetDeviceTypeIndex(DeviceType type)
        {
            // Inverse of GetDeviceTypeFromIndex; types outside the table give -1, meaning no
            // selection.
            switch (type)
            {
                case DeviceType.DWR: return 0;
                case DeviceType.RMU: return 1;
                case DeviceType.BC: return 2;
                case DeviceType.PB: return 3;
                default: return -1;
            }
        }

        private static void InitializeTypes(IIPAddressRangeSettingState state)
        {
            if (_types == null)
            {
                _types = state.GetAvailableDeviceTypes()
                    .Select(type => DeviceTypeUtility.ToDisplayString(type) ?? string.Empty)
                    .ToArray();
            }
        }

        private string _range = string.Empty;
        /// <summary>
        /// Gets or sets the IP address range.
        /// </summary>
        public string Range
        {
            get
            {
                return _range;
            }
            set
            {
                // Skips validation and the error box when the text is unchanged.
                if (_range == value) return;

                if (_ipAddressRangeItem.TryUpdateRageWithString(value))
                {
                    // The text is rebuilt from the parsed range, so the box shows the formatted
                    // form of what was stored rather than the raw input.
                    _range = _ipAddressRangeItem.Range.ToString();
                }
                else
                {
                    string message =
                        @"Wireless Studio detected errors, please confirm if the input data in ""IP range"" is as follows."
                        + Environment.NewLine + @" - The format of IP address is correct."
                        + Environment.NewLine + @" - The 1st field of IP address is 1 to 223."
                        + Environment.NewLine + @" - The 4th field of IP address is 1 to 254."
                        + Environment.NewLine + @" - The 1st to 3rd fields of the start IP address is the same as the 1st to 3rd fields of the end IP address."
                        + Environment.NewLine + @" - The 4th field of end IP address is larger than the 4th field of start IP address."
                        ;
                    new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = message)
                        .Do(x => x.Image = MessageBoxImage.Hand)
                        .Send();
                    // Raised after the message box so listeners can react to the rejected input;
                    // the stored text stays at the last valid value.
                    ErrorOccurred?.Invoke(this, EventArgs.Empty);
                }

                // Raised on failure too, so the view drops the invalid text and shows the stored
                // value again.
                RaisePropertyChanged(nameof(Range));
            }
        }

        /// <summary>
        /// Gets the associated object.
        /// </summary>
        public IIPAddressRangeItem AssociatedObject
        {
            get
            {
                return _ipAddressRangeItem;
            }
        }

        /// <summary>
        /// Occurs when an error is occurred.
        /// </summary>
        public event EventHandler ErrorOccurred;
    }

    /// <summary>
    /// Represents commands for adding IP addresses.
    /// </summary>
    public class IPAddressRangeAddCommand : CommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeAddCommand"/> class.
        /// </summary>
        /// <param name="ipAddressRanges">A collection of wrapped IP addresses to view-only.</param>
        /// <param name="state">A state of the IP address.</param>
        public IPAddressRangeAddCommand(ObservableCollection<IPAddressRangeSetting> ipAddressRanges, IIPAddressRangeSettingState state)
        {
            if (ipAddressRanges == null) throw new ArgumentNullException(nameof(ipAddressRanges));
            if (state == null) throw new ArgumentNullException(nameof(state));

            _ipAddressRanges = ipAddressRanges;
            _state = state;

            // Initial value
            _canExecute = _state.CanAddItem();

            // Observed weakly so the collection does not keep this command alive; Cleanup removes
            // the handler.
            CollectionChangedEventHelper.ObserveWeakly(_ipAddressRanges, IPAddressRanges_CollectionChanged);
        }

        /// <summary>
        /// Cleans up the current object.
        /// </summary>
        public override void Cleanup()
        {
            CollectionChangedEventHelper.UnobserveWeakly(_ipAddressRanges, IPAddressRanges_CollectionChanged);
            base.Cleanup();
        }

        private ObservableCollection<IPAddressRangeSetting> _ipAddressRanges;
        private IIPAddressRangeSettingState _state;

        private bool _canExecute;
        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="parameter">This value not used.</param>
        /// <returns><c>true</c> to enable the command; otherwise <c>false</c> to disable.</returns>
        public override bool CanExecute(object parameter)
        {
            return _canExecute;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">This value isn't used.</param>
        public override void Execute(object parameter)
        {
            if (!_canExecute) return;

            // The state creates the item first and the wrapper is added after, so the collection
            // and the state hold the same items.
            var item = _state.AddItem();
            _ipAddressRanges.Add(new IPAddressRangeSetting(item, _state));

            // After an add the state may refuse more items, which disables the command.
            UpdateCanExecute();
        }

        private void UpdateCanExecute()
        {
            bool canExecute = _state.CanAddItem();

            if (_canExecute != canExecute)
            {
                _canExecute = canExecute;
                RaiseCanExecuteChanged();
            }
        }

        private void IPAddressRanges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only shrinking changes can free room for another item; Add and Replace are left
                // to Execute.
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    UpdateCanExecute();
                    break;
            }
        }
    }

    /// <summary>
    /// Represents commands for deleting IP addresses.
    /// </summary>
    public class IPAddressRangeDeleteCommand : CommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeDeleteCommand"/> class.
        /// </summary>
        /// <param name="ipAddressRanges">A collection of wrapped IP addresses to view-only.</param>
        /// <param name="state">A state of the IP address.</param>
        public IPAddressRangeDeleteCommand(ObservableCollection<IPAddressRangeSetting> ipAddressRanges, IIPAddressRangeSettingState state)
        {
            if (ipAddressRanges == null) throw new ArgumentNullException(nameof(ipAddressRanges));
            if (state == null) throw new ArgumentNullException(nameof(state));

            _ipAddressRanges = ipAddressRanges;
            _state = state;
        }

        private ObservableCollection<IPAddressRangeSetting> _ipAddressRanges;
        private IIPAddressRangeSettingState _state;

        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="parameter">This value not used.</param>
        /// <returns><c>true</c> to enable the command; otherwise <c>false</c> to disable.</returns>
        public override bool CanExecute(object parameter)
        {
            // Also false when the index is past the end after rows were removed.
            return 0 <= _selectedIndex && _selectedIndex < _ipAddressRanges.Count;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">This value isn't used.</param>
        public override void Execute(object parameter)
        {
            if (0 <= _selectedIndex && _selectedIndex < _ipAddressRanges.Count)
            {
                var item = _ipAddressRanges[_selectedIndex].AssociatedObject;
                
                // Removed from the state before the collection, while the index still points at
                // the same row.
                _state.RemoveItem(item);
                _ipAddressRanges.RemoveAt(_selectedIndex);
            }
        }

        private int _selectedIndex = -1;

        /// <summary>
        /// Gets or sets the selected index.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                if (_selectedIndex == value) return;

                var oldIndex = _selectedIndex;

                _selectedIndex = value;

                // CanExecuteChanged is raised only when the selection crosses to or from -1;
                // moving between two rows leaves the enabled state as it was.
                if ((oldIndex == -1 && value != -1)
                    || (oldIndex != -1 && value == -1))
                {
                    // Update command state (enabled or disabled)
                    RaiseCanExecuteChanged();
                }
            }
        }
    }
}
