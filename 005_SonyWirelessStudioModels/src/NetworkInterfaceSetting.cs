using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a network interface setting.
    /// </summary>
    internal class NetworkInterfaceSetting : ObservableObject, Sony.WirelessStudio.ModelInterfaces.INetworkInterfaceSetting
    {
        #region Private Fields

        /// <summary>
        /// stores the current network interface information
        /// </summary>
        private NetworkInterfaceInfo _currentNetworkInterfaceInfo;

        /// <summary>
        /// stores a ISetting
        /// </summary>
        private Sony.WirelessStudio.ModelInterfaces.IConfiguration _configuration;

        /// <summary>
        /// stores a IDwlNc.
        /// </summary>
        private Sony.WirelessStudio.ModelInterfaces.IDwlNc _dwlNc;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NetworkInterfaceSetting class.
        /// </summary>
        /// <exception cref="InvalidOperationException">Any parameter is null.</exception>
        public NetworkInterfaceSetting() : this(ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IConfiguration>(),
                                                ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IDwlNc>()) { }

        private object _syncObject = new object();

        /// <summary>
        /// Initializes a new instance of the NetworkInterfaceSetting class.
        /// </summary>
        /// <param name="configuration">A configuration.</param>
        /// <param name="dwlNc">A .ini setting file.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configuration"/> or <paramref name="dwlNc"/> is null.</exception>
        public NetworkInterfaceSetting(Sony.WirelessStudio.ModelInterfaces.IConfiguration configuration, Sony.WirelessStudio.ModelInterfaces.IDwlNc dwlNc)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (dwlNc == null)
            {
                throw new ArgumentNullException("dwlNc");
            }

            this._configuration = configuration;
            this._dwlNc = dwlNc;
            // A weak subscription keeps the configuration from holding this object alive.
            PropertyChangedEventHelper.ObserveWeakly(configuration, new EventHandler<PropertyChangedEventArgs>(Configuration_PropertyChanged));
            InitializeCurrentNetworkInterfaceInfo();
        }

        /// <summary>
        /// Sets initial value to the current network interface information using the DWLNC
        /// </summary>
        private void InitializeCurrentNetworkInterfaceInfo()
        {
            // The stored ID and description are read once, at construction.
            string netifId = _dwlNc.General.NetworkInterfaceGUID;
            string netifDescription = _dwlNc.General.NetworkInterfaceDevice;

            // Corrects an inconsistent data.
            if (netifId == string.Empty && netifDescription != string.Empty)
            {
                // A description without an ID is dropped, so the saved state is either empty or
                // has an ID; an ID without a description is kept.
                netifDescription = string.Empty;
            }

            lock (this._syncObject)
            {
                _currentNetworkInterfaceInfo = new NetworkInterfaceInfo()
                {
                    Id = netifId,
                    Description = netifDescription
                };
            }
        }
        #endregion

        #region INetworkInterfaceSetting Members - Properties
        /// <summary>
        /// Gets or sets the current network interface information.
        /// </summary>
        public NetworkInterfaceInfo CurrentNetworkInterfaceInfo
        {
            get
            {
                lock (this._syncObject)
                {
                    // The reference is returned without a copy, so changes made to the returned
                    // object are not protected by the lock.
                    NetworkInterfaceInfo ret = _currentNetworkInterfaceInfo;
                    return ret;
                }
            }
            set
            {
                                // A new value stays in memory until Save writes it to the settings
                                // file; a null value makes Save throw.
                                lock (this._syncObject)
                {
                    _currentNetworkInterfaceInfo = value;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the network interface can be edited or not.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Editing is allowed only offline; Configuration_PropertyChanged raises
                // CanEdit when RunningMode changes.
                return _configuration.RunningMode == RunningMode.Offline;
            }
        }
        #endregion

        #region INetworkInterfaceSetting Members - Methods

        /// <summary>
        /// Gets the available network interfaces.
        /// </summary>
        /// <returns>
        /// The available network interfaces; an empty array if there isn't any available interface.
        /// </returns>
        NetworkInterface[] INetworkInterfaceSetting.GetAvailableNetworkInterfaces()
        {
            return Sort(NetworkInterfaceUtility.GetAvailableNetworkInterfaces()).ToArray();
        }

        /// <summary>
        /// Gets the preferred network interface.
        /// </summary>
        /// <returns>
        /// The preferred network interface; null if there isn't any preferred interface.
        /// </returns>
        public NetworkInterface GetPreferredNetworkInterface()
        {
            NetworkInterface[] netifs = NetworkInterfaceUtility.GetAvailableNetworkInterfaces().ToArray();
            string currentId = CurrentNetworkInterfaceInfo.Id;
            // The saved adapter is preferred when it is still available, whatever its sort
            // position.
            int index = netifs.FindIndex(x => x.Id == currentId);
            if(index != -1)
            {
                return netifs[index];
            }

            // Otherwise the first adapter by upper-case description is used, or null when none is
            // available.
            return Sort(netifs).FirstOrDefault();
        }

        /// <summary>
        /// Gets the IP addresses of a preferred network interface.
        /// </summary>
        /// <returns>
        /// The IP addresses of a preferred network interface; empty if there isn't any preferred interface.
        /// </returns>        
        public System.Collections.Generic.IEnumerable<System.Net.IPAddress> GetPreferredNetworkInterfaceIPAddresses()
        {
            NetworkInterface netif = GetPreferredNetworkInterface();

            if (netif == null)
            {
                return new IPAddress[0];
            }

            // The adapter list is fetched again by ID, so an adapter that goes away in between
            // yields no addresses.
            return GetNetworkInterfaceIPAddressesForId(netif.Id);
        }

        /// <summary>
        /// Save using the DWLNC
        /// </summary>
        public void Save()
        {
            lock (this._syncObject)
            {
                _dwlNc.General.NetworkInterfaceGUID = _currentNetworkInterfaceInfo.Id;
                _dwlNc.General.NetworkInterfaceDevice = _currentNetworkInterfaceInfo.Description;
                // The lock is held during the file save so the ID and description written always
                // belong to the same selection.
                _dwlNc.Save();
            }
        }
        #endregion

        #region Private Methodss
        /// <summary>
        /// Called when a property changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An object that contains the event data.</param>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RunningMode")
            {
                RaisePropertyChanged("CanEdit");
            }
        }

        /// <summary>
        /// Gets the network interface for a specified network interface identifier.
        /// </summary>
        /// <param name="id">The network interface identifier.</param>
        /// <returns>The network interface for a specified network interface identifier; null if
        /// the specified network interface was not found.</returns>
        private static NetworkInterface GetNetworkInterfaceForId(string id)
        {
            return NetworkInterfaceUtility.GetAvailableNetworkInterfaces().Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Gets the unicast ip addresses for a specified network interface indentifier.
        /// </summary>
        /// <param name="netifId">The network-interface identifier.</param>
        /// <returns>The unicast IP addresses; an empty array if the IP addresses could not be
        /// obtained.</returns>
        private static System.Collections.Generic.IEnumerable<System.Net.IPAddress> GetNetworkInterfaceIPAddressesForId(string netifId)
        {
            NetworkInterface netif = GetNetworkInterfaceForId(netifId);
            if (netif == null)
            {
                return new IPAddress[0];
            }
            return NetworkInterfaceUtility.GetAvailableUnicastIPAddresses(netif).Select(x => x.Address);
        }

        /// <summary>
        /// Sorts the specified network interface.
        /// </summary>
        /// <param name="netifs">A network interfaces.</param>
        /// <returns>The interfaces sorted by their upper-case description.</returns>
        private static System.Collections.Generic.IEnumerable<NetworkInterface> Sort(System.Collections.Generic.IEnumerable<NetworkInterface> netifs)
        {
            // ToUpper uses the current culture, and a null Description would throw here.
            return netifs.OrderBy(x => x.Description.ToUpper());
        }

        #endregion
    }
}
