/*
 * Backs the network configuration page. It keeps local copies of the router on/off choice, the
 * chosen network interface and an editable working state of IP address ranges, and writes them to
 * the three injected setting models only when the commit methods run. The constructor reads the
 * models, fills the interface list and builds the range rows, and the UI then changes selections
 * through the properties. PrepareCommit checks the entries and shows one error message at the
 * first problem. Commit then writes the router choice, and writes the interface and the ranges
 * only while the router is on.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Messaging;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using GalaSoft.MvvmLight.CommandWpf;

namespace Sony.WirelessStudio.ViewModels
{
    public class DWXNetworkConfigurationSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Local copies of the router flags; they start from the router model and go back to it
        /// only through CommitRouterEdit.
        /// </summary>
        bool _routerAvailable;
        bool _routerEditable;
        /// <summary>
        /// Interface chosen on this page; it is compared with NetworkInterfaceInfo.Empty to tell
        /// whether any interface is set yet.
        /// </summary>
        NetworkInterfaceInfo _currentNetworkInterfaceInfo;
        IRouterSetting _routerSetting;
        INetworkInterfaceSetting _netifSetting;
        IIPAddressRangeSettings _iprangeSetting;
        /// <summary>
        /// Working copy of the ranges made by CreateCurrentState; the rows and the add and delete
        /// commands all edit this same object.
        /// </summary>
        IIPAddressRangeSettingState _iprangeSettingState;
        /// <summary>
        /// Interfaces from the last UpdateNetworkInterfaces call, kept in the same order as
        /// NetworkInterfaces, so a list position is also an index into this array.
        /// </summary>
        NetworkInterface[] _netifs;

        /// <summary>
        /// Resolves the three setting models through the model locator and passes them to the main
        /// constructor.
        /// </summary>
        public DWXNetworkConfigurationSettingViewModel()
            : this(
                Context.Instance.ModelLocator.GetInstance<IRouterSetting>(),
                Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>(),
                Context.Instance.ModelLocator.GetInstance<IIPAddressRangeSettings>())
        {
        }

        public DWXNetworkConfigurationSettingViewModel(
            IRouterSetting routerSetting,
            INetworkInterfaceSetting netifSetting,
            IIPAddressRangeSettings iprangeSetting)
        {
            _routerSetting = routerSetting;
            _netifSetting = netifSetting;
            _iprangeSetting = iprangeSetting;

            _routerAvailable = routerSetting.Available;
            // Sets the field directly, so OnSelectedRouterIndexChanged does not run during
            // construction; index 1 means router on and 0 means off.
            _selectedRouterIndex = _routerAvailable ? 1 : 0;
            _routerEditable = routerSetting.IsEditable;

            NetworkInterfaces = new ObservableCollection<string>();
            // Must run before the index lookup below, which searches the _netifs array that this
            // call fills.
            UpdateNetworkInterfaces(false);

            // Initialize properties
            _currentNetworkInterfaceInfo = netifSetting.CurrentNetworkInterfaceInfo;
            // Finds the stored interface among the current interfaces by Id; the field is set
            // directly, so the setter's interface change does not run.
            _selectedNetworkInterfaceIndex =
                _netifs.FindIndex(x => x.Id == _currentNetworkInterfaceInfo.Id);
            // Acts only when the router is on and no interface is stored yet; it then picks the
            // preferred interface and shows no error if there is none.
            UpdateNetworkInterfaceWhenInitialized();

            // Edits go into a working state that is applied only when CommitIPAddressRangeEdit
            // runs. Items of types not offered here (battery outside creator mode) stay in it unshown.
            _iprangeSettingState = _iprangeSetting.CreateCurrentState();
            IPAddressRanges = new ObservableCollection<IPAddressRangeSetting>();
            foreach (var item in _iprangeSettingState.Items.Where(x => _iprangeSettingState.GetAvailableDeviceTypes().Contains(x.DeviceType)))
            {
                // Each row wraps a state item together with the state, so edits made in a row go
                // to the working state.
                IPAddressRanges.Add(new IPAddressRangeSetting(item, _iprangeSettingState));
            }

            // Both commands get the same row collection and the same state, so adding or deleting
            // changes the visible list and the working state together.
            IPAddressRangeAddCommand =
                new IPAddressRangeAddCommand(IPAddressRanges, _iprangeSettingState);
            IPAddressRangeDeleteCommand =
                new IPAddressRangeDeleteCommand(IPAddressRanges, _iprangeSettingState);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the router is available or not.
        /// </summary>
        public bool RouterAvailable
        {
            get { return _routerAvailable; }
            set
            {
                // Equal values return early, so PropertyChanged fires only on a real change.
                if (_routerAvailable == value)
                {
                    return;
                }

                _routerAvailable = value;
                RaisePropertyChanged(nameof(RouterAvailable));
            }
        }

        int _selectedRouterIndex = -1;

        /// <summary>
        /// Gets or sets a value indicating the index of selected router.
        /// </summary>
        public int SelectedRouterIndex
        {
            get { return _selectedRouterIndex; }
            set
            {
                // No change notification is raised for the index itself; its effect shows through
                // RouterAvailable and SelectedNetworkInterface.
                if (_selectedRouterIndex == value)
                {
                    return;
                }

                _selectedRouterIndex = value;
                OnSelectedRouterIndexChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the router setting is editable or not.
        /// </summary>
        public bool RouterEditable
        {
            get { return _routerEditable; }
            set
            {
                if (_routerEditable == value)
                {
                    return;
                }

                _routerEditable = value;
                RaisePropertyChanged(nameof(RouterEditable));
            }
        }

        /// <summary>
        /// Invoked when <see cref="SelectedRouterIndex"/> has been changed.
        /// </summary>
        private void OnSelectedRouterIndexChanged()
        {
            // Only index 1 turns the router on; 0 or any other value turns it off. Example:
            // choosing 1 while no interface is set makes the next step pick the preferred
            // interface.
            RouterAvailable = _selectedRouterIndex == 1;
            UpdateNetworkInterfaceWhenSelectedRouterChanged();
        }

        /// <summary>
        /// Gets the list of network interface names.
        /// </summary>
        public ObservableCollection<string> NetworkInterfaces { get; }

        int _selectedNetworkInterfaceIndex = -1;

        /// <summary>
        /// Gets or sets the index of selected network interface.
        /// </summary>
        public int SelectedNetworkInterfaceIndex
        {
            get { return _selectedNetworkInterfaceIndex; }
            set
            {
                if (_selectedNetworkInterfaceIndex == value)
                {
                    return;
                }

                _selectedNetworkInterfaceIndex = value;
                // An out-of-range value, such as -1, or 3 when there are three interfaces, is
                // stored but leaves the chosen interface as it was.
                if (0 <= _selectedNetworkInterfaceIndex && _selectedNetworkInterfaceIndex < _netifs.Length)
                {
                    // Wraps the interface at the same position in _netifs, which matches the list
                    // entry the user picked.
                    CurrentNetworkInterfaceInfo = new NetworkInterfaceInfo(_netifs[_selectedNetworkInterfaceIndex]);
                }
            }
        }

        /// <summary>
        /// Gets the name of selected network interface.
        /// </summary>
        public string SelectedNetworkInterface
        {
            // Updates in the view when CurrentNetworkInterfaceInfo raises a change under this
            // property's name.
            get { return _currentNetworkInterfaceInfo.Description; }
        }

        /// <summary>
        /// Gets or sets the selected network interface.
        /// </summary>
        NetworkInterfaceInfo CurrentNetworkInterfaceInfo
        {
            get { return _currentNetworkInterfaceInfo; }
            set
            {
                // Uses the equality of NetworkInterfaceInfo; an equal value raises nothing.
                if (_currentNetworkInterfaceInfo == value)
                {
                    return;
                }

                _currentNetworkInterfaceInfo = value;
                RaisePropertyChanged(nameof(SelectedNetworkInterface));
            }
        }

        /// <summary>
        /// Update the list of network interfaces
        /// </summary>
        /// <param name="shouldShowMessageIfNoNICs">If true shows the dialog when no NICs detected.</param>
        public void UpdateNetworkInterfaces(bool shouldShowMessageIfNoNICs)
        {
            // Clears and refills both the displayed names and _netifs from one call result, so the
            // two keep the same order.
            NetworkInterfaces.Clear();
            _netifs = _netifSetting.GetAvailableNetworkInterfaces().ToArray();
            foreach (var item in _netifs)
            {
                NetworkInterfaces.Add(item.Description);
            }
            // The error message is shown only when the caller asks for it and no interface was
            // found; the constructor passes false.
            if (shouldShowMessageIfNoNICs && NetworkInterfaces.Count == 0)
            {
                NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
            }
        }

        /// <summary>
        /// Runs after the router choice changes, and acts only when the router is now on and no
        /// interface is set yet.
        /// </summary>
        void UpdateNetworkInterfaceWhenSelectedRouterChanged()
        {
            if (!_routerAvailable)
            {
                return;
            }

            if (_currentNetworkInterfaceInfo != NetworkInterfaceInfo.Empty)
            {
                return;
            }

            var preferredNetif = _netifSetting.GetPreferredNetworkInterface();
            if (preferredNetif != null)
            {
                CurrentNetworkInterfaceInfo = new NetworkInterfaceInfo(preferredNetif);
            }
            else
            {
                // When there is no preferred interface, the error message is queued on the UI
                // dispatcher instead of being shown inside the property setter.
                DispatcherHelper.RunAsync(() =>
                {
                    NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
                });
            }
        }

        /// <summary>
        /// Works like the router-change variant but shows nothing when there is no preferred
        /// interface; it is called from the constructor.
        /// </summary>
        void UpdateNetworkInterfaceWhenInitialized()
        {
            if (!_routerAvailable)
            {
                return;
            }

            if (_currentNetworkInterfaceInfo != NetworkInterfaceInfo.Empty)
            {
                return;
            }

            var preferredNetif = _netifSetting.GetPreferredNetworkInterface();
            if (preferredNetif != null)
            {
                CurrentNetworkInterfaceInfo = new NetworkInterfaceInfo(preferredNetif);
            }
        }

        /// <summary>
        /// With the router on, the chosen interface itself must be available; with the router off,
        /// it is enough that any available interface exists.
        /// </summary>
        bool CanCommitNetworkInterface()
        {
            if (RouterAvailable)
            {
                if (!NetworkInterfaceUtility.NetworkInterfaceIsAvailable(_currentNetworkInterfaceInfo))
                {
                    return false;
                }
            }
            else
            {
                if (!NetworkInterfaceUtility.SomeAvailableNetworkInterfacesExists(_netifSetting))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the IP Address Ranges.
        /// </summary>
        public ObservableCollection<IPAddressRangeSetting> IPAddressRanges { get; }

        int _selectedIPAddressRangeIndex = -1;

        /// <summary>
        /// Gets or sets the index of selected IP Address Range.
        /// </summary>
        public int SelectedIPAddressRangeIndex
        {
            get { return _selectedIPAddressRangeIndex; }
            set
            {
                if (_selectedIPAddressRangeIndex == value)
                {
                    return;
                }

                _selectedIPAddressRangeIndex = value;

                // Forwards the row index to the delete command's SelectedIndex; no change
                // notification is raised here.
                IPAddressRangeDeleteCommand.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets the command to add an IP address range.
        /// </summary>
        public IPAddressRangeAddCommand IPAddressRangeAddCommand { get; }

        /// <summary>
        /// Gets the command to delete an IP address range.
        /// </summary>
        public IPAddressRangeDeleteCommand IPAddressRangeDeleteCommand { get; }




        #region Commit

        /// <summary>
        /// Validate settings.
        /// </summary>
        /// <returns>true, if all settings are valid; otherwise, false.</returns>
        public bool PrepareCommit()
        {
            // The checks run in this order and stop at the first failure, each showing one
            // message: the interface first, then, with the router on, an empty range list, then
            // any row whose Range is the empty string.
            if (!CanCommitNetworkInterface())
            {
                NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
                return false;
            }

            if (RouterAvailable)
            {
                if (IPAddressRanges.Count == 0)
                {
                    IPAddressRangeUtility.ShowErrorMessageAboutIPAddressRangeEmpty(true);
                    return false;
                }

                var noRange =
                    IPAddressRanges.FirstOrDefault(r => r.Range == string.Empty);
                if (noRange != null)
                {
                    new OpenMessageBoxMessage()
                        .MakeSimpleError()
                        .MessageText("Please input IP addresses, e.g. 192.168.0.11-192.168.0.20.")
                        .Send();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Commit edit.
        /// </summary>
        public void Commit()
        {
            // The router choice is written first, and is saved only when it differs from the
            // model.
            CommitRouterEdit();

            // NICs and IP Address Ranges are only meaningful when the router is available.
            if (RouterAvailable)
            {
                CommitNetworkInterfaceEdit();
                CommitIPAddressRangeEdit();
            }
        }

        /// <summary>
        /// Commit the <see cref="RouterAvailable"/> edit.
        /// </summary>
        public void CommitRouterEdit()
        {
            if (_routerSetting.Available != RouterAvailable)
            {
                _routerSetting.Available = RouterAvailable;
                _routerSetting.Save();
            }
        }

        /// <summary>
        /// Commit the <see cref="CurrentNetworkInterfaceInfo"/> edit.
        /// </summary>
        public void CommitNetworkInterfaceEdit()
        {
            // Saves only when the chosen interface differs from the model's current one.
            if (_currentNetworkInterfaceInfo != _netifSetting.CurrentNetworkInterfaceInfo)
            {
                _netifSetting.CurrentNetworkInterfaceInfo = _currentNetworkInterfaceInfo;
                _netifSetting.Save();
            }
        }

        /// <summary>
        /// Commit edit on <see cref="IPAddressRanges"/>.
        /// </summary>
        public void CommitIPAddressRangeEdit()
        {
            // Passes the whole working state to the range model, including items that no row
            // shows.
            _iprangeSetting.Commit(_iprangeSettingState);
        }

        #endregion
    }
}
