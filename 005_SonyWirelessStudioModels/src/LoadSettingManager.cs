/*
 * Builds load-settings schemes and starts LoadSettingsTask runs on them. A scheme is a tree of
 * items for the receiver (DWR) and portable base unit (PB) root devices in the repository, with
 * receiver channels as leaf items. The manager also remembers which receiver and channel items
 * were left disabled, keyed by receiver IP address. RetainSchemeState records that choice,
 * ApplyRetainedSchemeState puts it back on a freshly built scheme, and SaveToProject and
 * LoadFromProject move it to and from a project's load-setting shortcut. Removing a device from
 * the repository drops its entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingManager : ObservableObject, ILoadSettingManager
    {
        #region Fields

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One entry per receiver IP, each with a flag for the receiver itself (slot -1) and one
        /// per channel. The public retain, apply and clear methods lock on this list.
        /// </summary>
        private List<LoadSettingRXSchemeItemState> _rxSchemeItemStates;

        /// <summary>
        /// Backing int for Mode, so it can go through Interlocked. It starts as the
        /// LoadSettingsMode value 1.
        /// </summary>
        private int _modeAsInt = 1;
        #endregion

        #region Constructors

        /// <summary>
        /// Resolves both dependencies from ServiceLocator.
        /// </summary>
        public LoadSettingManager() :
            this(ServiceLocator.GetInstance<IDeviceRepository>(),
                ServiceLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// Both arguments are required. WeakEventManager is used for DeviceRemoved so the
        /// repository's event does not keep this manager alive.
        /// </summary>
        public LoadSettingManager(IDeviceRepository deviceRepository, IConfiguration configuration)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            DeviceRepository = deviceRepository;
            Configuration = configuration;

            _rxSchemeItemStates = new List<LoadSettingRXSchemeItemState>();

            // ロードセッティング可能なデバイスが取り除かれた場合、その状態情報も取り除く
            WeakEventManager<IDeviceRepository, DeviceRelatedEventArgs>.AddHandler(DeviceRepository, "DeviceRemoved", DeviceRepository_DeviceRemoved);
        }

        #endregion

        #region Private Properties

        private IDeviceRepository DeviceRepository
        {
            get;
        }

        private IConfiguration Configuration
        {
            get;
        }

        #endregion

        #region Public Properties

        public LoadSettingsMode Mode
        {
            get
            {
                // CompareExchange with 0 and 0 works as an atomic read: it only writes 0 when the
                // field is already 0, so the stored value never changes.
                return (LoadSettingsMode)(Interlocked.CompareExchange(ref _modeAsInt, 0, 0));
            }
            set
            {
                int newValue = (int)value;
                // CompareExchange returns the value held before the call, so an event is raised
                // only when that differs from the new value. For example, going from 1 to 2
                // returns 1 and raises Mode, while setting 2 again returns 2 and raises nothing.
                if (newValue != Interlocked.CompareExchange(ref _modeAsInt, newValue, _modeAsInt))
                {
                    RaisePropertyChanged("Mode");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Covers every root device. withTransmitters only sets whether the channel items start
        /// enabled.
        /// </summary>
        public ILoadSettingsScheme CreateLoadSettingsScheme(bool withTransmitters)
        {
            return CreateLoadSettingsScheme(DeviceRepository.RootDevices, withTransmitters);
        }

        /// <summary>
        /// Builds the full scheme, disables every item, then enables only the item whose target IP
        /// equals the receiver's and attaches the given settings. Throws InvalidOperationException
        /// when no item matches.
        /// </summary>
        public ILoadSettingsScheme CreateLoadSingleSettingsScheme(IReceiver receiver, IReceiverSettings receiverSettings)
        {
            var rootScheme = CreateLoadSettingsScheme(false);
            DisableAllSchemeItem(rootScheme.Items);
            var item = FindSchemeItem(rootScheme.Items, receiver) as LoadSettingsSchemeItem;
            if (item == null)
            {
                throw new InvalidOperationException("Load settings scheme item not found");
            }
            item.IsEnabled = true;
            item.DeviceSettings = receiverSettings;
            return rootScheme;
        }

        /// <summary>
        /// Same as the receiver overload, except the channel item is found through its parent
        /// receiver item and its ChannelIndex.
        /// </summary>
        public ILoadSettingsScheme CreateLoadSingleSettingsScheme(IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings)
        {
            var rootScheme = CreateLoadSettingsScheme(false);
            DisableAllSchemeItem(rootScheme.Items);
            var item = FindSchemeItem(rootScheme.Items, receiverChannel) as LoadSettingsSchemeItem;
            if (item == null)
            {
                throw new InvalidOperationException("Load settings scheme item not found");
            }
            item.IsEnabled = true;
            item.DeviceSettings = transmitterSettings;
            return rootScheme;
        }

        /// <summary>
        /// Same pattern as the other single-settings overloads, matching the unit's item by IP
        /// address.
        /// </summary>
        public ILoadSettingsScheme CreateLoadSingleSettingsScheme(IPortableBaseUnit portableBaseUnit, IPortableBaseUnitSettings pbSettings)
        {
            var rootScheme = CreateLoadSettingsScheme(false);
            DisableAllSchemeItem(rootScheme.Items);
            var item = FindSchemeItem(rootScheme.Items, portableBaseUnit) as LoadSettingsSchemeItem;
            if (item == null)
            {
                throw new InvalidOperationException("Load settings scheme item not found");
            }
            item.IsEnabled = true;
            item.DeviceSettings = pbSettings;
            return rootScheme;
        }

        /// <summary>
        /// Only allowed offline. Every DWR or PB root device produces an item, so the result is
        /// true whenever at least one such device exists.
        /// </summary>
        public bool CanExecuteLoadSettings()
        {
            if (Configuration.RunningMode != RunningMode.Offline)
            {
                return false;
            }

            var scheme = CreateLoadSettingsScheme(true);
            return (scheme.Items.Count() > 0);
        }

        public IAbortableTask<ITaskResult> ExecuteLoadSettings(ILoadSettingsScheme scheme, bool singleLoadSettings)
        {
            var task = new LoadSettingsTask(scheme, singleLoadSettings);
            task.ExecuteAsync();
            return task;
        }

        /// <summary>
        /// The list is cleared first, so afterwards it reflects only this scheme. Receivers whose
        /// items are all enabled get no entry, and any entry created here starts with all flags
        /// true before the disabled ones are set false.
        /// </summary>
        public void RetainSchemeState(ILoadSettingsScheme scheme)
        {
            if (scheme == null)
            {
                throw new ArgumentNullException("scheme");
            }

            lock (_rxSchemeItemStates)
            {
                _rxSchemeItemStates.Clear();

                // 無効アイテムの状態を取り出して保持する

                foreach (var itemScheme in scheme.Items)
                {
                    RetainSchemeState(itemScheme);
                }
            }
        }

        /// <summary>
        /// Items with no retained entry keep whatever IsEnabled they already have.
        /// </summary>
        public void ApplyRetainedSchemeState(ILoadSettingsScheme scheme)
        {
            if (scheme == null)
            {
                throw new ArgumentNullException("scheme");
            }

            lock (_rxSchemeItemStates)
            {
                // 無効アイテムの状態を更新する

                foreach (var itemScheme in scheme.Items)
                {
                    ApplyRetainedSchemeState(itemScheme);
                }
            }
        }

        public void ClearRetainedSchemeState()
        {
            lock (_rxSchemeItemStates)
            {
                _rxSchemeItemStates.Clear();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Devices that are neither DWR nor PB yield null and are left out of the scheme.
        /// </summary>
        private static ILoadSettingsScheme CreateLoadSettingsScheme(IEnumerable<IDevice> devices, bool withTransmitters)
        {
            var schemeItems = new List<LoadSettingsSchemeItem>();
            foreach (var device in devices)
            {
                var schemeItem = CreateLoadSettingsSchemeItem(device, withTransmitters);
                if (schemeItem != null)
                {
                    schemeItems.Add(schemeItem);
                }
            }

            return new LoadSettingsScheme(schemeItems);
        }

        private static LoadSettingsSchemeItem CreateLoadSettingsSchemeItem(IDevice device, bool withTransmitters)
        {
            switch (device.Type)
            {
                case DeviceType.DWR:
                    return CreateLoadSettingsSchemeItem(device as IReceiver, withTransmitters);
                case DeviceType.PB:
                    return CreateLoadSettingsSchemeItem(device as IPortableBaseUnit, withTransmitters);
            }
            return null;
        }

        /// <summary>
        /// The receiver item carries the receiver's IP and index -1. Children are added only for
        /// displayable channels, so a child's position can differ from its ChannelIndex when a
        /// channel is hidden.
        /// </summary>
        private static LoadSettingsSchemeItem CreateLoadSettingsSchemeItem(IReceiver receiver, bool withTransmitters)
        {
            var children = new List<LoadSettingsSchemeItem>();
            int numberOfChannels = receiver.NumberOfChannels;
            for (int index = 0; index < numberOfChannels; ++index)
            {
                var receiverChannel = receiver.ChannelAt(index);
                if (receiverChannel.IsDisplayable)
                {
                    children.Add(CreateLoadSettingsSchemeItem(receiverChannel, withTransmitters));
                }
            }

            var targetInfo = new LoadSettingsTargetInfo(
                LoadSettingsTargetType.RX, receiver.IPAddress, -1);
            return new LoadSettingsSchemeItem(receiver.Name, targetInfo, children) { };
        }

        /// <summary>
        /// Each receiver held by the unit gets its own RX item, giving a PB, then RX, then TX tree.
        /// Empty slots are skipped.
        /// </summary>
        private static LoadSettingsSchemeItem CreateLoadSettingsSchemeItem(IPortableBaseUnit portableBaseUnit, bool withTransmitters)
        {
            var children = new List<LoadSettingsSchemeItem>();
            int numberOfChannels = portableBaseUnit.NumberOfChannels;
            for (int index = 0; index < numberOfChannels; ++index)
            {
                var receiver = portableBaseUnit.ReceiverAt(index);
                if (receiver != null)
                {
                    children.Add(CreateLoadSettingsSchemeItem(receiver, withTransmitters));
                }
            }

            var targetInfo = new LoadSettingsTargetInfo(
                LoadSettingsTargetType.PB, portableBaseUnit.IPAddress, -1);
            return new LoadSettingsSchemeItem(portableBaseUnit.Name, targetInfo, children) { };
        }

        /// <summary>
        /// Channel items carry no IP address, only the channel index. They start enabled only when
        /// withTransmitters is true.
        /// </summary>
        private static LoadSettingsSchemeItem CreateLoadSettingsSchemeItem(IReceiverChannel receiverChannel, bool withTransmitters)
        {
            var targetInfo = new LoadSettingsTargetInfo(
                LoadSettingsTargetType.TX, null, receiverChannel.ChannelIndex);
            return new LoadSettingsSchemeItem(receiverChannel.Name, targetInfo) { IsEnabled = withTransmitters };
        }

        #region SaveToProject/LoadFromProject Methods

        /// <summary>
        /// Throws ArgumentException unless given DWL2MiscData. It writes the mode, then one row per
        /// DWR device in the repository. A receiver with no retained entry is saved with all three
        /// flags true.
        /// </summary>
        public void SaveToProject(object obj)
        {
            if (!(obj is DWL2MiscData))
            {
                throw new ArgumentException("Invalid type", "obj");
            }

            var shortcut = (obj as DWL2MiscData).COMMON.LoadSettingShortcut;
            shortcut.Load_setting_mode = (int)this.Mode;

            var receivers = DeviceRepository.FindDevices(x => x.Type == DeviceType.DWR);
            foreach (var receiver in receivers)
            {
                var dwrEnabled = true;
                var ch1Enabled = true;
                var ch2Enabled = true;
                var rxSchemeItemState = FindRXSchemeItemState(receiver.IPAddress);
                if (rxSchemeItemState != null)
                {
                    dwrEnabled = rxSchemeItemState.GetEnabled(-1);
                    ch1Enabled = rxSchemeItemState.GetEnabled(0);
                    ch2Enabled = rxSchemeItemState.GetEnabled(1);
                }
                shortcut.AddData(receiver.IPAddress.ToString(), dwrEnabled, ch1Enabled, ch2Enabled);
            }
        }

        /// <summary>
        /// An invalid mode is logged and the current Mode is kept. Retained state is replaced with
        /// the shortcut's rows, and a row whose IP does not parse is logged and skipped. The flags
        /// are stored in receiver, channel 0, channel 1 order.
        /// </summary>
        public void LoadFromProject(object obj)
        {
            if (!(obj is DWL2MiscData))
            {
                throw new ArgumentException("Invalid type", "obj");
            }

            var shortcut = (obj as DWL2MiscData).COMMON.LoadSettingShortcut;
            var mode = (LoadSettingsMode)(shortcut.Load_setting_mode);
            if (mode.IsValid())
            {
                this.Mode = mode;
            }
            else
            {
                Log.Error(string.Format("Invalid mode: {0}", mode));
            }

            _rxSchemeItemStates.Clear();
            int size = shortcut.CountData;
            for (int i = 0; i < size; ++i)
            {
                var data = shortcut.GetAtData(i);
                System.Net.IPAddress ipAddress;
                if (!System.Net.IPAddress.TryParse(data.IPAddressOfDWR, out ipAddress))
                {
                    Log.Error("Parsing IP address failed: " + data.IPAddressOfDWR);
                    continue;
                }
                var rxSchemeItemState = new LoadSettingRXSchemeItemState(ipAddress);
                rxSchemeItemState.SetEnabled(-1, data.DWR_Check);
                rxSchemeItemState.SetEnabled(0, data.CH1_Check);
                rxSchemeItemState.SetEnabled(1, data.CH2_Check);
                _rxSchemeItemStates.Add(rxSchemeItemState);
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Walks the tree depth first. A disabled RX item clears slot -1 of its own entry. A
        /// disabled TX item clears the slot given by its position among its parent receiver's
        /// children. Enabled items record nothing, but their children are still visited. A
        /// top-level PB item is neither RX nor TX and only passes its children down.
        /// </summary>
        private void RetainSchemeState(ILoadSettingsSchemeItem schemeItem, ILoadSettingsSchemeItem parentItem = null, int index = -1)
        {
            if (!schemeItem.IsEnabled)
            {
                if (IsForRX(schemeItem))
                {
                    var rxSchemeItemState = FindRXSchemeItemState(schemeItem);
                    if (rxSchemeItemState == null)
                    {
                        rxSchemeItemState = AddRXSchemeItemState(schemeItem);
                    }
                    rxSchemeItemState.SetEnabled(-1, false);
                }
                else if (IsForTX(schemeItem))
                {
                    var rxSchemeItemState = FindRXSchemeItemState(parentItem);
                    if (rxSchemeItemState == null)
                    {
                        rxSchemeItemState = AddRXSchemeItemState(parentItem);
                    }
                    rxSchemeItemState.SetEnabled(index, false);
                }
            }

            int childIndex = 0;
            foreach (var childItemScheme in schemeItem.ChildItems)
            {
                RetainSchemeState(childItemScheme, schemeItem, childIndex);
                ++childIndex;
            }
        }

        /// <summary>
        /// Mirrors RetainSchemeState using the same parent-and-position addressing. An item whose
        /// receiver has no entry keeps its current IsEnabled.
        /// </summary>
        private void ApplyRetainedSchemeState(ILoadSettingsSchemeItem schemeItem, ILoadSettingsSchemeItem parentItem = null, int index = -1)
        {
            if (IsForRX(schemeItem))
            {
                var rxSchemeItemState = FindRXSchemeItemState(schemeItem);
                if (rxSchemeItemState != null)
                {
                    schemeItem.IsEnabled = rxSchemeItemState.GetEnabled(-1);
                }
            }
            else if (IsForTX(schemeItem))
            {
                var rxSchemeItemState = FindRXSchemeItemState(parentItem);
                if (rxSchemeItemState != null)
                {
                    schemeItem.IsEnabled = rxSchemeItemState.GetEnabled(index);
                }
            }

            int childIndex = 0;
            foreach (var childItemScheme in schemeItem.ChildItems)
            {
                ApplyRetainedSchemeState(childItemScheme, schemeItem, childIndex);
                ++childIndex;
            }
        }

        /// <summary>
        /// Any item that is not a LoadSettingsSchemeItem, including null, throws ArgumentException.
        /// </summary>
        private static bool IsForRX(ILoadSettingsSchemeItem schemeItem)
        {
            var lsSchemeItem = schemeItem as LoadSettingsSchemeItem;
            if (lsSchemeItem == null)
            {
                throw new ArgumentException(string.Format("Invalid scheme item: {0}", schemeItem));
            }
            return lsSchemeItem.TargetInfo.TargetType == LoadSettingsTargetType.RX;
        }

        private static bool IsForTX(ILoadSettingsSchemeItem schemeItem)
        {
            var lsSchemeItem = schemeItem as LoadSettingsSchemeItem;
            if (lsSchemeItem == null)
            {
                throw new ArgumentException(string.Format("Invalid scheme item: {0}", schemeItem));
            }
            return lsSchemeItem.TargetInfo.TargetType == LoadSettingsTargetType.TX;
        }

        /// <summary>
        /// Non-RX items return null. Matching is by IPAddress.Equals on the item's target address.
        /// </summary>
        private LoadSettingRXSchemeItemState FindRXSchemeItemState(ILoadSettingsSchemeItem schemeItem)
        {
            if (!IsForRX(schemeItem))
            {
                return null;
            }
            var lsSchemeItem = schemeItem as LoadSettingsSchemeItem;
            return FindRXSchemeItemState(lsSchemeItem.TargetInfo.DeviceIPAddress);
        }

        private LoadSettingRXSchemeItemState FindRXSchemeItemState(System.Net.IPAddress addr)
        {
            return _rxSchemeItemStates.Find(x => x.IPAddress.Equals(addr));
        }

        /// <summary>
        /// Reuses an existing entry for the same IP, so repeated calls never add duplicates.
        /// </summary>
        private LoadSettingRXSchemeItemState AddRXSchemeItemState(ILoadSettingsSchemeItem schemeItem)
        {
            if (!IsForRX(schemeItem))
            {
                return null;
            }
            var lsSchemeItem = schemeItem as LoadSettingsSchemeItem;
            return AddRXSchemeItemState(lsSchemeItem.TargetInfo.DeviceIPAddress);
        }

        private LoadSettingRXSchemeItemState AddRXSchemeItemState(System.Net.IPAddress addr)
        {
            var found = _rxSchemeItemStates.Find(x => x.IPAddress.Equals(addr));
            if (found != null)
            {
                return found;
            }

            var newState = new LoadSettingRXSchemeItemState(addr);
            _rxSchemeItemStates.Add(newState);
            return newState;
        }

        /// <summary>
        /// Removes only the first entry whose IP equals the removed device's address.
        /// </summary>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            int index = _rxSchemeItemStates.FindIndex(x => x.IPAddress.Equals(e.Device.IPAddress));
            if (index != -1)
            {
                _rxSchemeItemStates.RemoveAt(index);
            }
        }

        /// <summary>
        /// Pre-order depth-first search that returns the first item whose target IP equals the
        /// device's. Channel items have no IP, so they are never matched directly.
        /// </summary>
        private static ILoadSettingsSchemeItem FindSchemeItem(IEnumerable<ILoadSettingsSchemeItem> schemeItems, IDevice device)
        {
            foreach (var schemeItem in schemeItems)
            {
                var lsSchemeItem = schemeItem as LoadSettingsSchemeItem;
                if ((lsSchemeItem.TargetInfo.DeviceIPAddress != null) &&
                    (lsSchemeItem.TargetInfo.DeviceIPAddress.Equals(device.IPAddress)))
                {
                    return lsSchemeItem;
                }
                var found = FindSchemeItem(lsSchemeItem.ChildItems, device);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the child at position ChannelIndex under the receiver's item. It returns null
        /// when the channel has no receiver, the receiver has no item, or there are too few
        /// children; for example, ChannelIndex 1 with two children gives the second child.
        /// </summary>
        private static ILoadSettingsSchemeItem FindSchemeItem(IEnumerable<ILoadSettingsSchemeItem> schemeItems, IReceiverChannel receiverChannel)
        {
            var receiver = receiverChannel.Receiver;
            if (receiver == null)
            {
                return null;
            }

            var receiverItem = FindSchemeItem(schemeItems, receiver);
            if (receiverItem == null)
            {
                return null;
            }

            if (receiverItem.ChildItems.Count() <= receiverChannel.ChannelIndex)
            {
                return null;
            }
            return receiverItem.ChildItems.ElementAt(receiverChannel.ChannelIndex);
        }

        /// <summary>
        /// Recurses through the whole tree, so nested receivers and channels under a PB item are
        /// disabled too.
        /// </summary>
        private static void DisableAllSchemeItem(IEnumerable<ILoadSettingsSchemeItem> schemeItems)
        {
            foreach (var schemeItem in schemeItems)
            {
                schemeItem.IsEnabled = false;
                DisableAllSchemeItem(schemeItem.ChildItems);
            }
        }

        #endregion

        #endregion
    }
}
