/*
 * Keeps an in-memory list of IP addresses to leave out, with add, edit, remove and clear
 * operations that lock on the instance and raise Changed only after the lock is released. Edit,
 * remove and clear raise Changed only when the list actually changed, while add always raises it.
 * Lookups compare addresses with IPAddress.Equals, and a separate check asks the injected device
 * repository whether any registered device already uses a given address. The mutators reject null,
 * but the two query methods simply answer false for it.
 */
using System;
using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    public class OmittedIPAddressRepository : IOmittedIPAddressRepository
    {
        /// <summary>
        /// The device repository is required because CheckIPAddressExistsInRegisteredDevices
        /// delegates to it; the omitted list starts empty.
        /// </summary>
        public OmittedIPAddressRepository(IDeviceRepository deviceRepository)
        {
            if (deviceRepository == null) throw new ArgumentNullException("deviceRepository");

            DeviceRepository = deviceRepository;
            OmittedIPAddresses = new List<System.Net.IPAddress>();
        }

        private List<System.Net.IPAddress> OmittedIPAddresses { get; }

        private IDeviceRepository DeviceRepository { get; set; }

        IEnumerable<System.Net.IPAddress> IOmittedIPAddressRepository.OmittedIPAddresses
        {
            get
            {
                // A copy of the list is returned, so enumerating after the lock is released is
                // unaffected by concurrent changes.
                lock (this)
                    return new List<System.Net.IPAddress>(OmittedIPAddresses);
            }
        }

        void IOmittedIPAddressRepository.AddOmittedIPAddress(System.Net.IPAddress ipAddress)
        {
            if (ipAddress == null) throw new ArgumentNullException("ipAddress");

            // Duplicates are not filtered, so the same address can be added twice; Changed is
            // raised after the lock is left, so handlers that call back into this repository do
            // not run while it is held.
            lock (this)
            {
                Log.InfoFormat("{0}", ipAddress);
                OmittedIPAddresses.Add(ipAddress);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        bool IOmittedIPAddressRepository.ConflictsIPAddress(System.Net.IPAddress ipAddress)
        {
            if (ipAddress == null) { return false; }

            lock (this)
            {
                return OmittedIPAddresses.Exists(delegate (System.Net.IPAddress omittedIPAddress) { return ipAddress.Equals(omittedIPAddress); });
            }
        }

        bool IOmittedIPAddressRepository.CheckIPAddressExistsInRegisteredDevices(System.Net.IPAddress ipAddress)
        {
            if (ipAddress == null) { return false; }

            lock (this)
            {
                // True when FindFirstDevice returns any registered device whose IPAddress equals
                // the given one.
                return DeviceRepository.FindFirstDevice(d => d.IPAddress.Equals(ipAddress)) != null;
            }
        }

        void IOmittedIPAddressRepository.RemoveOmittedIPAddress(System.Net.IPAddress ipAddress)
        {
            if (ipAddress == null) throw new ArgumentNullException("ipAddress");

            bool isChanged = false;
            lock (this)
            {
                // List.Remove drops only the first equal entry, so if the address was added twice
                // one copy remains and Changed still fires once.
                if (OmittedIPAddresses.Exists(delegate (System.Net.IPAddress omittedIPAddress) { return ipAddress.Equals(omittedIPAddress); }))
                {
                    Log.InfoFormat("{0}", ipAddress);
                    OmittedIPAddresses.Remove(ipAddress);
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        void IOmittedIPAddressRepository.EditOmittedIPAddress(System.Net.IPAddress fromIpAddress, System.Net.IPAddress toIpAddress)
        {
            if (fromIpAddress == null || toIpAddress == null) throw new ArgumentNullException("ipAddress");
            // An edit to the same address returns before taking the lock and raises no Changed.
            if (fromIpAddress.Equals(toIpAddress)) return;

            bool isChanged = false;
            lock (this)
            {
                // IndexOf finds the first equal entry, which is overwritten in place so its
                // position in the list is kept; an unknown fromIpAddress changes nothing and
                // raises no event.
                int omittedIndex = OmittedIPAddresses.IndexOf(fromIpAddress);
                if (omittedIndex >= 0)
                {
                    Log.InfoFormat("From={0} To={1}", fromIpAddress, toIpAddress);
                    OmittedIPAddresses[omittedIndex] = toIpAddress;
                    isChanged = true;
                }
            }

            if (isChanged)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        void IOmittedIPAddressRepository.RemoveAllOmittedIPAddresses()
        {
            bool isChanged = false;
            lock (this)
            {
                // Count is read before Clear, so clearing an already empty list raises no Changed.
                isChanged = OmittedIPAddresses.Count > 0;
                OmittedIPAddresses.Clear();
            }
            if (isChanged) { Changed?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler Changed;

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
