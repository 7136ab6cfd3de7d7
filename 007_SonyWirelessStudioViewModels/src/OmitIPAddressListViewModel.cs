/*
 * Keeps an observable list of omitted IP addresses in step with a repository, for binding in the
 * UI. The constructor copies the repository's addresses into the collection once. Add, edit and
 * delete update the repository first and then apply the same change to the collection. The
 * conflict and registered-device checks pass straight to the repository, and null input is ignored
 * or answered with false.
 */
namespace Sony.WirelessStudio.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Net;
    using Sony.WirelessStudio.ModelInterfaces;

    public class OmitIPAddressListViewModel
    {
        private IPAddress selectedIPAddress;


        /// <summary>
        /// Gets the repository from the shared model locator, so Context.Instance must be set up
        /// before this constructor runs.
        /// </summary>
        public OmitIPAddressListViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<IOmittedIPAddressRepository>())
        {
        }


        public OmitIPAddressListViewModel(IOmittedIPAddressRepository omittedIPAddressRepository)
        {
            if (omittedIPAddressRepository == null) throw new ArgumentNullException("omittedIPAddressRepository");

            this.OmittedIPAddressRepository = omittedIPAddressRepository;

            // The collection is a one-time snapshot; changes made to the repository outside this
            // class do not appear in it.
            this.OmittedIPAddresses = new ObservableCollection<IPAddress>();

            foreach (var item in this.OmittedIPAddressRepository.OmittedIPAddresses)
            {
                this.OmittedIPAddresses.Add(item);
            }
        }


        ~OmitIPAddressListViewModel()
        {
        }


        private IOmittedIPAddressRepository OmittedIPAddressRepository
        {
            get;
        }


        public ObservableCollection<IPAddress> OmittedIPAddresses { get; }


        public IPAddress SelectedIPAddress
        {
            get
            {
                return this.selectedIPAddress;
            }
            set
            {
                this.selectedIPAddress = value;
            }
        }


        public void AddOmittedIPAddress(IPAddress ipAddress)
        {
            if (ipAddress == null) return;

            this.OmittedIPAddressRepository.AddOmittedIPAddress(ipAddress);
            // If the repository call throws, the collection is left unchanged.
            this.OmittedIPAddresses.Add(ipAddress);
        }


        public void EditOmittedIPAddress(IPAddress fromIpAddress, IPAddress toIpAddress)
        {
            if (fromIpAddress == null || toIpAddress == null) return;

            this.OmittedIPAddressRepository.EditOmittedIPAddress(fromIpAddress, toIpAddress);

            // IndexOf compares by IPAddress equality, so an equal but separate instance still
            // matches; if no match is found, only the repository is edited.
            var pos = this.OmittedIPAddresses.IndexOf(fromIpAddress);
            if (pos >= 0)
            {
                // Replacing by index keeps the entry's position and raises a single Replace
                // notification.
                this.OmittedIPAddresses[pos] = toIpAddress;
            }
        }


        public void DeleteOmittedIPAddress(IPAddress ipAddress)
        {
            if (ipAddress == null) return;

            this.OmittedIPAddressRepository.RemoveOmittedIPAddress(ipAddress);
            // Only the first equal entry is removed; if none matches, nothing happens.
            this.OmittedIPAddresses.Remove(ipAddress);
        }


        /**
         * 指定されたアドレスが現在の除外アドレスリストと矛盾するかどうかを判定する。
         */
        public bool ConflictsIPAddress(IPAddress ipAddress)
        {
            if (ipAddress == null) return false;

            return this.OmittedIPAddressRepository.ConflictsIPAddress(ipAddress);
        }


        /**
         * 指定されたアドレスが登録デバイスに存在するかどうか判定する。
         * 存在する場合はTrueを、そうでない場合はFalseを返す。
         */
        public bool CheckIPAddressExistsInRegisteredDevices(IPAddress ipAddress)
        {
            if (ipAddress == null) return false;

            return this.OmittedIPAddressRepository.CheckIPAddressExistsInRegisteredDevices(ipAddress);
        }
    }
}
