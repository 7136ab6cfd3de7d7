/*
 * Keeps a primary and a secondary Dante network interface chosen per adapter, loading the pair
 * from saved general settings on construction and writing it back on Commit. The constructor
 * fetches the controller and settings service first because GetInitialNetworkInterfaces sizes its
 * array from MaxNumberOfNetworkInterfaces and reads _dwlNc. When nothing is saved, the pair comes
 * from the sorted list that GetAvailableNetworkInterfaces builds, which always ends with the None
 * entry. GetError checks both chosen interfaces against that same list, and Commit persists them
 * and makes them the preferred pair.
 */
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Represents an object that helps to deal with IndividualDanteNetworkInterfaceSetting.
    /// </summary>
    internal sealed class IndividualDanteNetworkInterfaceSetting : DanteNetworkInterfaceSettingBase
    {
        /// <summary>
        /// Represents an instance of IDanteController.
        /// </summary>
        private readonly IDanteController _danteController;

        /// <summary>
        /// Represents an instance of IDwlNc.
        /// </summary>
        private ModelInterfaces.IDwlNc _dwlNc;

        /// <summary>
        /// Initializes a new instance of the IndividualDanteNetworkInterfaceSetting class.
        /// </summary>
        public IndividualDanteNetworkInterfaceSetting()
        {
            _danteController = ServiceLocator.GetInstance<IDanteController>();
            MaxNumberOfNetworkInterfaces = _danteController.GetMaxNumberOfNetworkInterfaces();

            _dwlNc = ServiceLocator.GetInstance<ModelInterfaces.IDwlNc>();
            NetworkInterfaces = GetInitialNetworkInterfaces();
            // ToArray gives the preferred pair its own array, so later replacing entries in
            // NetworkInterfaces leaves the preferred pair unchanged.
            PreferedNetworkInterfaces = NetworkInterfaces.ToArray();

            // check if the number of network interfaces is valid 
            if (NetworkInterfaces.Length != MaxNumberOfNetworkInterfaces)
            {
                throw new System.Exception("Invalid number of network interfaces");
            }
        }

        /// <summary>
        /// Gets the initial network interfaces.
        /// </summary>
        private DanteNetworkInterface[] GetInitialNetworkInterfaces()
        {
            DanteNetworkInterface[] netifs = new DanteNetworkInterface[MaxNumberOfNetworkInterfaces];
            // A controller reporting no interfaces gets an empty array back and the saved settings
            // are not read.
            if (netifs.Length == 0)
            {
                return netifs;
            }

            string id0 = _dwlNc.General.NetworkInterfaceDeviceforDantePrimary;
            string id1 = _dwlNc.General.NetworkInterfaceGUIDforDantePrimary;
            string id2 = _dwlNc.General.NetworkInterfaceDeviceforDanteSecondary;
            string id3 = _dwlNc.General.NetworkInterfaceGUIDforDanteSecondary;

            // Only the two device strings decide whether anything was saved; the GUID strings are
            // not checked here.
            if (id0 == string.Empty && id2 == string.Empty)
            {
                // none of the network adapters has been saved.

                DanteNetworkInterface[] availableNetifs = GetAvailableNetworkInterfaces();

                // The available list always ends with None, so it has at least one entry. With no
                // adapters it is just None and both slots get None; with one adapter it is the
                // adapter then None, so primary is the adapter and secondary is None.
                netifs[0] = availableNetifs[0];
                if (availableNetifs.Length == 1)
                {
                    netifs[1] = availableNetifs[0];
                }
                else
                {
                    netifs[1] = availableNetifs[1];
                }
            }
            else
            {
                // at least one of the network adapters has been saved.
                if (id0 == "None")
                {
                    netifs[0] = DanteNetworkInterface.None;
                }
                else
                {
                    // Any other value, including an empty string when only the secondary was
                    // saved, is turned into an interface from the saved GUID and device strings.
                    netifs[0] = new DanteNetworkInterface(id1, id0);
                }

                if (id2 == "None")
                {
                    netifs[1] = DanteNetworkInterface.None;
                }
                else
                {
                    netifs[1] = new DanteNetworkInterface(id3, id2);
                }
            }

            return netifs;
        }

        /// <summary>
        /// Gets the mode for the individual IP configuration.
        /// </summary>
        public override ModelInterfaces.DanteNetworkInterfaceSettingType Type
        {
            get { return ModelInterfaces.DanteNetworkInterfaceSettingType.Individual; }
        }

        /// <summary>
        /// Gets the available network interfaces.
        /// </summary>
        protected override DanteNetworkInterface[] GetAvailableNetworkInterfaces()
        {
            // Adapters are ordered by upper-cased description, so the list order ignores letter
            // case.
            System.Net.NetworkInformation.NetworkInterface[] netifs =
                Sort(Utilities.NetworkInterfaceUtility.GetAvailableNetworkInterfaces()).ToArray();
            // One extra slot is reserved so None is always the last choice after the real
            // adapters.
            int makeNone = 1;
            int n = netifs.Length;
            DanteNetworkInterface[] converted = new DanteNetworkInterface[n + makeNone];
            for (int i = 0; i < n; ++i)
            {
                converted[i] = new DanteNetworkInterface(netifs[i]);
            }

            converted[n] = DanteNetworkInterface.None;

            return converted;
        }

        /// <summary>
        /// Gets the error information of the current settings.
        /// </summary>
        public override ModelInterfaces.DanteNetworkInterfaceSettingErrorReason GetError()
        {
            DanteNetworkInterface[] netifs = NetworkInterfaces;
            DanteNetworkInterface[] availableNetifs = GetAvailableNetworkInterfaces();
            // Both selected IDs must still appear in the current list, None included; a saved
            // adapter that is no longer present yields NonExistentInterface.
            if (availableNetifs.FindIndex(x => x.Id == netifs[0].Id) == -1 ||
                availableNetifs.FindIndex(x => x.Id == netifs[1].Id) == -1)
            {
                return ModelInterfaces.DanteNetworkInterfaceSettingErrorReason.NonExistentInterface;
            }

            return ModelInterfaces.DanteNetworkInterfaceSettingErrorReason.NoError;
        }

        /// <summary>
        /// Commits the current state.
        /// </summary>
        public override void Commit()
        {
            DanteNetworkInterface[] netifs = NetworkInterfaces;
            _dwlNc.General.NetworkInterfaceDeviceforDantePrimary = netifs[0].Description;
            _dwlNc.General.NetworkInterfaceGUIDforDantePrimary = netifs[0].Id;
            _dwlNc.General.NetworkInterfaceDeviceforDanteSecondary = netifs[1].Description;
            _dwlNc.General.NetworkInterfaceGUIDforDanteSecondary = netifs[1].Id;

            // Preferred interfaces are updated only after Save returns, so an exception from Save
            // leaves the previous preferred pair.
            _dwlNc.Save();

            PreferedNetworkInterfaces = netifs;
        }

        /// <summary>
        /// Sorts the specified network interfaces.
        /// </summary>
        private static IEnumerable<System.Net.NetworkInformation.NetworkInterface> Sort(
            IEnumerable<System.Net.NetworkInformation.NetworkInterface> netifs)
        {
            return netifs.OrderBy(x => x.Description.ToUpper());
        }

    }
}
