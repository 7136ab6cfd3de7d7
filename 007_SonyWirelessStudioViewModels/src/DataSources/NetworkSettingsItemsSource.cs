/*
 * Holds a read-only snapshot of one device's network settings for display. The values are copied
 * at construction from the device and, for a receiver or battery charger, from its common status.
 * Setters are public but getters private, so only the derived string properties can be read, and
 * none of them raise change notifications. Each string property chooses its text by device type.
 * DWR devices get real receiver and Dante values, and other types get a fixed "NO FUNCTION" or "NO
 * DATA" text, while the IP address is shown for four types.
 */
using System.Net;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class NetworkSettingsItemsSource : ViewModelBase
    {
        /// <summary>
        /// Both other constructors chain here through this(device), so type, model, address and
        /// name are set before their own fields.
        /// </summary>
        public NetworkSettingsItemsSource(IDevice device)
        {
            this.DeviceType = device.Type;
            this.DeviceModel = device.Model;
            this.IPAddress = device.IPAddress;
            NameString = device.Name;
        }

        /// <summary>
        /// Receiver overload: the Dante main settings come from the status's Dante values and the
        /// sub settings from its redundant values.
        /// </summary>
        public NetworkSettingsItemsSource(IDevice device, IReceiverCommonStatus commonStatus) : this(device)
        {
            this.NetworkMode = commonStatus.NetworkMode;
            this.IPMode = commonStatus.RXIPMode;
            this.SubnetMask = commonStatus.RXSubnetMask;
            this.DanteMainIPMode = commonStatus.DanteIPMode;
            this.DanteMainIPAddress = commonStatus.DanteIPAddress;
            this.DanteMainSubnetMask = commonStatus.DanteSubnetMask;
            this.DanteSubIPMode = commonStatus.RedundantIPMode;
            this.DanteSubIPAddress = commonStatus.RedundantIPAddress;
            this.DanteSubSubnetMask = commonStatus.RedundantSubnetMask;
        }

        /// <summary>
        /// Battery charger overload: the subnet mask arrives here already as a string, unlike the
        /// receiver's IPAddress mask.
        /// </summary>
        public NetworkSettingsItemsSource(IDevice device, IBatteryChargerCommonStatus commonStatus) : this(device)
        {
            this.BCSubnetMask = commonStatus.SubnetMask;
        }

        /// <summary>
        /// Drives every type-based choice in the string properties below.
        /// </summary>
        public DeviceType DeviceType { private get; set; }

        public DeviceModel DeviceModel { private get; set; }

        public string TypeString
        {
            get
            {
                return this.DeviceModel.ToDisplayName();
            }
        }

        public string NameString { private get; set; }

		public IPAddress IPAddress { private get; set; }

        public string IPAddressString
        {
            get
            {
                // Only RMU, BC, DWR and PB devices show their address; any other type gets an
                // empty string.
                if(this.DeviceType == DeviceType.RMU          || 
                   this.DeviceType == DeviceType.BC  || 
                   this.DeviceType == DeviceType.DWR             || 
                   this.DeviceType == DeviceType.PB)
                {
                    return this.IPAddress.ToString();
                }
                return string.Empty;
            }
        }

        public IPAddress SubnetMask { private get; set; }

        public string BCSubnetMask { private get; set; }

        /// <summary>
        /// DWR formats the receiver's IPAddress mask, and BC returns its stored string as is, which
        /// is null when only the single-argument constructor was used; every other type shows "NO
        /// DATA".
        /// </summary>
        public string SubnetMaskString
        {
            get
            {
                if(this.DeviceType == DeviceType.DWR)
                {
                    return this.SubnetMask.ToString();
                }
                else if (this.DeviceType == DeviceType.BC)
                {
                    return this.BCSubnetMask;
                }
                return "NO DATA";
            }
        }

        public NetworkMode NetworkMode { private get; set; }

        public string NetworkModeString
        {
            get
            {
                // This and the properties below return a real value only for a DWR device.
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.NetworkMode.ToDisplayName();
                }
                return "NO FUNCTION";
            }
        }

        public IPMode IPMode { private get; set; }

        public string IPModeString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.IPMode.ToDisplayName();
                }
                return "NO FUNCTION";
            }
        }

        public IPMode DanteMainIPMode { private get; set; }

        /// <summary>
        /// Uses the enum's ToString rather than ToDisplayName, so it shows the member name and not
        /// the display text that IPModeString uses.
        /// </summary>
        public string DanteMainIPModeString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteMainIPMode.ToString();
                }
                return "NO FUNCTION";
            }
        }

        public IPAddress DanteMainIPAddress { private get; set; }

        /// <summary>
        /// Each Dante address and mask string formats the stored IPAddress with ToString, which
        /// gives dotted text for IPv4.
        /// </summary>
        public string DanteMainIPAddressString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteMainIPAddress.ToString();
                }
                return "NO FUNCTION";
            }
        }

        public IPAddress DanteMainSubnetMask { private get; set; }

        public string DanteMainSubnetMaskString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteMainSubnetMask.ToString();
                }
                return "NO FUNCTION";
            }
        }
        public IPMode DanteSubIPMode { private get; set; }

        /// <summary>
        /// Like the main Dante mode, this is formatted with ToString.
        /// </summary>
        public string DanteSubIPModeString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteSubIPMode.ToString();
                }
                return "NO FUNCTION";
            }
        }

        public IPAddress DanteSubIPAddress { private get; set; }

        public string DanteSubIPAddressString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteSubIPAddress.ToString();
                }
                return "NO FUNCTION";
            }
        }

        public IPAddress DanteSubSubnetMask { private get; set; }

        public string DanteSubSubnetMaskString
        {
            get
            {
                if (this.DeviceType == DeviceType.DWR)
                {
                    return this.DanteSubSubnetMask.ToString();
                }
                return "NO FUNCTION";
            }
        }
    }
}
