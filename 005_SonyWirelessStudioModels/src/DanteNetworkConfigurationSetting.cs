/*
 * Checks, saves and applies the Dante network interface setup, in one of two modes: Individual or
 * Shared. GetNetworkInterfaceSetting creates one edit object per mode on first request and keeps
 * it until Commit or RevertEdit drops both. GetError first reconciles the edit with the adapters
 * that still exist. It then rejects duplicate or same-subnet interfaces and finally asks the edit
 * for its own error. Commit saves the mode flag through IDwlNc and pushes the chosen interfaces to
 * IDanteController. Controller events keep Enabled in step with the Dante system status and
 * re-apply interfaces when that status or the shared settings change.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;

namespace Sony.WirelessStudio.Models
{
    internal class DanteNetworkConfigurationSetting : IDanteNetworkConfigurationSetting
    {
        /// <summary>
        /// Source of the Dante system status and its change events, and the target for the applied
        /// interface list.
        /// </summary>
        private readonly IDanteController _danteController;
        /// <summary>
        /// Holds the persisted UseSharedDanteInterface flag; Save() writes it out.
        /// </summary>
        private readonly IDwlNc _dwlnc;

        /// <summary>
        /// The mode is stored as an int (0 Individual, 1 Shared) so it can be read and written
        /// through Interlocked. The constructor replaces this initial value.
        /// </summary>
        private int _settingTypeAsInt = ToInt(DanteNetworkInterfaceSettingType.Individual);
        /// <summary>
        /// Edit objects created lazily by GetNetworkInterfaceSetting and guarded by _sync. Null
        /// means no edit is pending for that mode.
        /// </summary>
        private IndividualDanteNetworkInterfaceSetting _individualNetifSetting;
        private SharedDanteNetworkInterfaceSetting _sharedNetifSetting;

        /// <summary>
        /// 1 when the Dante system status is Available, else 0; read and written through
        /// Interlocked.
        /// </summary>
        private int _enabledAsInt;
        private readonly object _sync = new object();

        public DanteNetworkConfigurationSetting()
        {
            _danteController = ServiceLocator.GetInstance<IDanteController>();
            _dwlnc = ServiceLocator.GetInstance<IDwlNc>();

            // The saved flag picks the starting mode: true gives 1 (Shared), false gives 0
            // (Individual).
            _settingTypeAsInt = _dwlnc.General.UseSharedDanteInterface ? 1 : 0;
            UpdateEnabled();

            // Weak handlers let the controller raise events without holding this object alive;
            // Cleanup removes them again.
            WeakEventManager<Sony.WirelessStudio.ModelInterfaces.IDanteController, GenericEventArgs<DanteSystemStatus>>
                .AddHandler(_danteController, "DanteSystemStatusChanged", DanteController_DanteSystemStatusChanged);
            WeakEventManager<IDanteController, EventArgs>
                .AddHandler(_danteController, "SharedNetworkInterfaceSettingsChanged", DanteController_SharedNetworkInterfaceSettingsChanged);
        }

        public void Cleanup()
        {
            WeakEventManager<Sony.WirelessStudio.ModelInterfaces.IDanteController, GenericEventArgs<DanteSystemStatus>>
                .RemoveHandler(_danteController, "DanteSystemStatusChanged", DanteController_DanteSystemStatusChanged);
            WeakEventManager<IDanteController, EventArgs>
                .RemoveHandler(_danteController, "SharedNetworkInterfaceSettingsChanged", DanteController_SharedNetworkInterfaceSettingsChanged);

            // Lets each pending edit release its own resources, such as a running auto-reconcile
            // timer.
            lock (_sync)
            {
                _individualNetifSetting?.Cleanup();
                _sharedNetifSetting?.Cleanup();
            }
        }

        public bool Enabled
        {
            get
            {
                // CompareExchange with equal comparand and value is an atomic read that never
                // changes the field.
                return (Interlocked.CompareExchange(ref _enabledAsInt, 0, 0) != 0);
            }
            set
            {
                int newValue = (value ? 1 : 0);
                // CompareExchange returns the previous value, so EnabledChanged fires only on a
                // real change. For example, setting true while the field holds 1 raises nothing.
                if (Interlocked.CompareExchange(ref _enabledAsInt, newValue, _enabledAsInt) != newValue)
                {
                    EnabledChanged?.Invoke(this, new GenericEventArgs<bool>(value));
                }
            }
        }

        private void UpdateEnabled()
        {
            Enabled = (_danteController.DanteSystemStatus == DanteSystemStatus.Available);
        }

        public DanteNetworkInterfaceSettingType NetworkInterfaceSettingType
        {
            get
            {
                // Atomic read of the stored int, mapped back to the enum; a value other than 0 or
                // 1 throws.
                return ToDanteNetworkInterfaceSettingType(Interlocked.CompareExchange(ref _settingTypeAsInt, 0, 0));
            }
            set
            {
                int newValue = ToInt(value);
                Interlocked.CompareExchange(ref _settingTypeAsInt, newValue, _settingTypeAsInt);
            }
        }

        /// <summary>
        /// Returns the same cached edit object on each call for a mode until Commit or RevertEdit
        /// clears the cache, so UI edits build up in one place.
        /// </summary>
        public Sony.WirelessStudio.ModelInterfaces.IDanteNetworkInterfaceSetting GetNetworkInterfaceSetting(DanteNetworkInterfaceSettingType type)
        {
            lock (_sync)
            {
                switch (type)
                {
                    case DanteNetworkInterfaceSettingType.Individual:
                        if (_individualNetifSetting == null)
                        {
                            _individualNetifSetting = new IndividualDanteNetworkInterfaceSetting();
                        }
                        return _individualNetifSetting;
                    case DanteNetworkInterfaceSettingType.Shared:
                        if (_sharedNetifSetting == null)
                        {
                            _sharedNetifSetting = new SharedDanteNetworkInterfaceSetting();
                        }
                        return _sharedNetifSetting;
                    default:
                        throw new ArgumentException("Invalid DanteNetworkInterfaceSettingType", "type");
                }
            }
        }

        public bool CanCommit(Sony.WirelessStudio.ModelInterfaces.IDanteNetworkInterfaceSetting netifSetting, out DanteNetworkInterfaceSettingErrorReason reason)
        {
            // The argument must also implement this namespace's IDanteNetworkInterfaceSetting,
            // which carries ReconcileNetworkInterfaces and Commit.
            if (!(netifSetting is IDanteNetworkInterfaceSetting))
            {
                throw new ArgumentException("Invalid type of Dante network interface setting", "netifSetting");
            }

            reason = GetError(netifSetting as IDanteNetworkInterfaceSetting);
            return (reason == DanteNetworkInterfaceSettingErrorReason.NoError);
        }

        public void Commit(Sony.WirelessStudio.ModelInterfaces.IDanteNetworkInterfaceSetting netifSetting)
        {
            if (!(netifSetting is IDanteNetworkInterfaceSetting))
            {
                throw new ArgumentException("Invalid type of Dante network interface setting", "netifSetting");
            }

            // While the Dante system is not Available, the commit is dropped silently: nothing is
            // saved or applied.
            if (!Enabled)
            {
                return;
            }

            IDanteNetworkInterfaceSetting danteNetifSetting = netifSetting as IDanteNetworkInterfaceSetting;

            // DWL/NCT/DNT settings are updated only when Commit() is called.
            NetworkInterfaceSettingType = danteNetifSetting.Type;
            _dwlnc.General.UseSharedDanteInterface = (danteNetifSetting.Type == DanteNetworkInterfaceSettingType.Shared);
            _dwlnc.Save();

            danteNetifSetting.Commit();

            // Works because the base class hands out a DanteNetworkInterface[] under the
            // INetworkInterface[] type.
            DanteNetworkInterface[] netifs = danteNetifSetting.NetworkInterfaces as DanteNetworkInterface[];
            _danteController.SetNetworkInterfaces(netifs);

            // Discarding the edits makes the next GetNetworkInterfaceSetting build fresh objects
            // from the committed state.
            lock (_sync)
            {
                // Discard IDanteNetworkInterfaceSetting instances after Commit().
                _individualNetifSetting = null;
                _sharedNetifSetting = null;
            }
        }

        public void RevertEdit()
        {
            lock (_sync)
            {
                // Both edits are dropped without calling Cleanup on them.
                _individualNetifSetting = null;
                _sharedNetifSetting = null;
            }
        }

        /// <summary>
        /// This checks the setting for the active mode, creating it if needed. It reports NoError
        /// whenever the system is not enabled.
        /// </summary>
        public DanteNetworkInterfaceSettingErrorReason GetError()
        {
            if (!Enabled)
            {
                return DanteNetworkInterfaceSettingErrorReason.NoError;
            }

            // Uses the cached edit for the current mode, so uncommitted changes are what get
            // checked.
            return GetError(GetNetworkInterfaceSetting(NetworkInterfaceSettingType) as IDanteNetworkInterfaceSetting);
        }

        public DanteNetworkInterfaceSettingErrorReason GetError(IDanteNetworkInterfaceSetting netifSetting)
        {
            if (!Enabled)
            {
                return DanteNetworkInterfaceSettingErrorReason.NoError;
            }

            // Reconciling first swaps removed adapters for None, so the checks below see only
            // interfaces that still exist.
            netifSetting.ReconcileNetworkInterfaces();

            // The shared-subnet check includes the duplicate-id check, so picking the same
            // interface twice is also reported as SameSubnet.
            if (NetworkInterfacesHaveIPAddressesInSameSubnet(netifSetting.NetworkInterfaces))
            {
                return DanteNetworkInterfaceSettingErrorReason.SameSubnet;
            }

            // The setting's own rules are checked only after the cross-interface subnet check
            // passes.
            return netifSetting.GetError();
        }

        public event EventHandler<GenericEventArgs<bool>> EnabledChanged;

        public void TryApplyNetworkInterfaces()
        {
            TryApplyNetworkInterfaces(_danteController.DanteSystemStatus);
        }

        private void TryApplyNetworkInterfaces(DanteSystemStatus danteSystemStatus)
        {
            if (danteSystemStatus != DanteSystemStatus.Available)
            {
                return;
            }

            DanteNetworkInterface[] netifs = GetCurrentNetworkInterfaces();
            // An empty array means the current setting has an error, so the controller keeps its
            // present interfaces.
            if (netifs.Length > 0)
            {
                _danteController.SetNetworkInterfaces(netifs);
            }
        }

        private void DanteController_DanteSystemStatusChanged(object sender, GenericEventArgs<DanteSystemStatus> e)
        {
            // Enabled is refreshed before applying because GetError skips every check while
            // Enabled is false.
            UpdateEnabled();
            TryApplyNetworkInterfaces(e.Content);
        }

        private void DanteController_SharedNetworkInterfaceSettingsChanged(object sender, EventArgs e)
        {
            // In Individual mode the shared list is ignored. In Shared mode the controller's list
            // is applied directly, without running GetError.
            if (NetworkInterfaceSettingType == DanteNetworkInterfaceSettingType.Shared)
            {
                _danteController.SetNetworkInterfaces(_danteController.GetSharedNetworkInterfaces());
            }
        }

        private static int ToInt(DanteNetworkInterfaceSettingType type)
        {
            switch (type)
            {
                case DanteNetworkInterfaceSettingType.Individual:
                    return 0;
                case DanteNetworkInterfaceSettingType.Shared:
                    return 1;
                default:
                    // Unknown values map to -1, which the getter's reverse mapping rejects.
                    return -1;
            }
        }

        private static DanteNetworkInterfaceSettingType ToDanteNetworkInterfaceSettingType(int intValue)
        {
            switch (intValue)
            {
                case 0:
                    return DanteNetworkInterfaceSettingType.Individual;
                case 1:
                    return DanteNetworkInterfaceSettingType.Shared;
                default:
                    throw new ArgumentException("Invalid int value for DanteNetworkInterfaceSettingType", "intValue");
            }
        }

        private DanteNetworkInterface[] GetCurrentNetworkInterfaces()
        {
            // Used by TryApplyNetworkInterfaces. It checks the current mode's edit, creating one
            // if none is cached, and returns its interfaces only when there is no error.
            IDanteNetworkInterfaceSetting netifSetting = GetNetworkInterfaceSetting(NetworkInterfaceSettingType) as IDanteNetworkInterfaceSetting;
            if (GetError(netifSetting) == DanteNetworkInterfaceSettingErrorReason.NoError)
            {
                INetworkInterface[] netifs = netifSetting.NetworkInterfaces;
                if (netifs is DanteNetworkInterface[])
                {
                    return netifs as DanteNetworkInterface[];
                }

                throw new Exception("Invalid type of dante network interface");
            }

            return new DanteNetworkInterface[0];
        }

        private static bool NetworkInterfacesHaveIPAddressesInSameSubnet(INetworkInterface[] netifs)
        {
            // The array must really be a DanteNetworkInterface[], not just typed as
            // INetworkInterface[].
            DanteNetworkInterface[] danteNetifs = netifs as DanteNetworkInterface[];
            if (!(netifs is DanteNetworkInterface[]))
            {
                throw new ArgumentException("Invalid type of network interface", "netifs");
            }

            return NetworkInterfacesHaveIPAddressesInSameSubnet(danteNetifs);
        }

        private static bool NetworkInterfacesHaveIPAddressesInSameSubnet(DanteNetworkInterface[] netifs)
        {
            return NetworkInterfacesHaveIPAddressesInSameSubnet(netifs.Select(x => x.Id).ToArray());
        }

        /// <summary>
        /// Returns true if any id repeats, or if two listed adapters share a network address. An
        /// empty array returns false without querying the adapters.
        /// </summary>
        private static bool NetworkInterfacesHaveIPAddressesInSameSubnet(string[] netifIds)
        {
            // Check for duplicated netif Id(s).
            List<string> occupiedNetifIds = null;
            foreach (string netifId in netifIds)
            {
                if (occupiedNetifIds == null)
                {
                    occupiedNetifIds = new List<string>();
                }

                // Ids compare as ordinal strings. For example, ["a","b","a"] returns true on the
                // third entry before any address is looked up.
                if (occupiedNetifIds.Contains(netifId))
                {
                    return true;
                }
                occupiedNetifIds.Add(netifId);
            }

            // Check for conflicted IP addresses
            List<IPAddress[]> occupiedAddrsInSubnet = null;

            System.Net.NetworkInformation.NetworkInterface[] availableNetifs = null;
            foreach (string netifId in netifIds)
            {
                if (availableNetifs == null)
                {
                    // The OS adapter list is fetched once, only when at least one id is present.
                    availableNetifs = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                }
                System.Net.NetworkInformation.NetworkInterface netif = availableNetifs.Find(x => x.Id == netifId);
                // Ids with no matching OS adapter are skipped and never conflict.
                if (netif != null)
                {
                    // Each usable unicast address is reduced to a network address using its IPv4
                    // mask. Distinct() below then keeps one entry per subnet for this adapter.
                    var unicastAddrs = NetworkInterfaceUtility.GetAvailableUnicastIPAddresses(netif)
                        .Select(unicastIPAddr => new
                        {
                            unicastIPAddr,
                            networkAddr = IPAddressUtility.GetNetworkAddress(unicastIPAddr.Address, unicastIPAddr.IPv4Mask)
                        });
                    IPAddress[] networkAddrs = unicastAddrs.Select(a => a.networkAddr).Distinct().ToArray();
                    if (networkAddrs.Length > 0)
                    {
                        if (occupiedAddrsInSubnet != null &&
                            occupiedAddrsInSubnet.Exists(knownAddrs => IPAddressesConflict(knownAddrs, networkAddrs)))
                        {
                            return true;
                        }
                        if (occupiedAddrsInSubnet == null)
                        {
                            occupiedAddrsInSubnet = new List<IPAddress[]>();
                        }
                        // An adapter with no usable addresses is never recorded, so it cannot
                        // conflict with a later one.
                        occupiedAddrsInSubnet.Add(networkAddrs);
                    }
                }
            }

            return false;
        }

        private static bool IPAddressesConflict(IPAddress[] a1, IPAddress[] a2)
        {
            // True when the arrays share at least one address; IPAddress.Equals compares address
            // values.
            return a1.Exists(x1 => a2.Exists(x2 => x1.Equals(x2)));
        }
    }
}
