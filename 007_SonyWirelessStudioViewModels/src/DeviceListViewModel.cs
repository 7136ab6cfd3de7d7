/*
 * Builds the device tree that the device list panel shows and turns user actions on that tree into
 * device operations and window requests. Three observable root collections (receivers with
 * portable base units, battery chargers, remote control units) are rebuilt from the device
 * repository whenever it raises an added, removed or replaced event, always on the UI thread.
 * Selection and highlight flags on the nodes are kept in step with the shared channel selection in
 * both directions. Mouse and multi-highlight handlers write into the channel selection, and
 * channel selection changes write back into the node flags. Commands read the current selection to
 * choose their target and often suspend the auto device connector around device work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Threading;
using System.IO;
using System.Reflection;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Exposes the device tree and its context-menu commands to the view; a caller must call
    /// Cleanup when done so that the repository and channel selection stop holding event references
    /// to this instance.
    /// </summary>
    public class DeviceListViewModel : ViewModelBase
    {
        /// <summary>
        /// Parameterless constructor for XAML and designer use; it resolves every dependency from
        /// the process-wide command repository and model locator singletons.
        /// </summary>
        public DeviceListViewModel() : this(CommandRepository.Instance, Context.Instance.ModelLocator)
        {
        }

        /// <summary>
        /// Resolves each model service from the given locator and forwards it to the full
        /// constructor, which rejects any that come back null.
        /// </summary>
        public DeviceListViewModel(
            ICommandRepository commandRepository, IServiceLocator modelLocator)
            : this(commandRepository,
            modelLocator.GetInstance<IDeviceRepository>(),
            modelLocator.GetInstance<IDeviceManager>(),
            modelLocator.GetInstance<IDeviceRegistrar>(),
            modelLocator.GetInstance<IChannelSelection>(),
            modelLocator.GetInstance<IConfiguration>(),
            modelLocator.GetInstance<IDeviceConnector>(),
            modelLocator.GetInstance<IDeviceSettingManager>())
        {
        }

        /// <summary>
        /// Main constructor: validates every dependency, stores it, then subscribes to repository
        /// and channel selection events. The subscriptions come last so that no handler can run
        /// before all properties are assigned.
        /// </summary>
        public DeviceListViewModel(
            ICommandRepository commandRepository,
            IDeviceRepository deviceRepository, IDeviceManager deviceManager,
            IDeviceRegistrar deviceRegistrar, IChannelSelection channelSelection,
            IConfiguration configuration, IDeviceConnector deviceConnector,
            IDeviceSettingManager deviceSettingManager)
        {
            if (commandRepository == null)
            {
                throw new ArgumentNullException("commandRepository");
            }

            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            if (deviceManager == null)
            {
                throw new ArgumentNullException("deviceManager");
            }

            if (deviceRegistrar == null)
            {
                throw new ArgumentNullException("deviceRegistrar");
            }

            if (channelSelection == null)
            {
                throw new ArgumentNullException("channelSelection");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (deviceConnector == null)
            {
                throw new ArgumentNullException("deviceConnector");
            }

            if (deviceSettingManager == null)
            {
                throw new ArgumentNullException("deviceSettingManager");
            }

            // The setting lock service is always taken from the global model locator, even when
            // the caller supplied its own locator to the other constructor.
            ISettingLockSetting settingLockSetting =
                Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
            if (settingLockSetting == null)
            {
                throw new ArgumentNullException("SettingLockSetting");
            }

            this.SearchDevicesCommand = commandRepository.SearchDevicesCommand;
            this.AddNewDeviceCommand = commandRepository.AddNewDeviceCommand;
            this.DeviceRepository = deviceRepository;
            this.DeviceManager = deviceManager;
            this.DeviceRegistrar = deviceRegistrar;
            this.ChannelSelection = channelSelection;
            this.Configuration = configuration;
            this.DeviceConnector = deviceConnector;
            this.DeviceSettingManager = deviceSettingManager;
            this.SettingLockSetting = settingLockSetting;

            // These four subscriptions are the only ones this instance makes, and Cleanup removes
            // exactly the same four.
            this.DeviceRepository.RootDeviceAdded += DeviceRepository_RootDeviceAdded;
            this.DeviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;
            this.DeviceRepository.DeviceReplaced += DeviceRepository_DeviceReplaced;
            this.ChannelSelection.Changed += ChannelSelection_Changed;
        }

        /// <summary>
        /// Detaches the event handlers added by the constructor; without this the long-lived
        /// repository and channel selection would keep this view model reachable. The node
        /// collections themselves are not cleaned up here.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            this.DeviceRepository.RootDeviceAdded -= DeviceRepository_RootDeviceAdded;
            this.DeviceRepository.DeviceRemoved -= DeviceRepository_DeviceRemoved;
            this.DeviceRepository.DeviceReplaced -= DeviceRepository_DeviceReplaced;
            this.ChannelSelection.Changed -= ChannelSelection_Changed;
        }

        #region Properties
        private IDeviceRepository DeviceRepository { get; }
        private IDeviceManager DeviceManager { get; }
        private IDeviceRegistrar DeviceRegistrar { get; }
        private IChannelSelection ChannelSelection { get; }
        private IConfiguration Configuration { get; }
        private IDeviceConnector DeviceConnector { get; }
        private IDeviceSettingManager DeviceSettingManager { get; }
        private ISettingLockSetting SettingLockSetting { get; }

        /// <summary>
        /// Backing store for the receiver tree; UpdateReceivers fills it with DWR roots first and
        /// then PB roots, so portable base units always come after plain receivers.
        /// </summary>
        private ObservableCollection<DeviceListNodeViewModel> receivers =
            new ObservableCollection<DeviceListNodeViewModel>();
        public IEnumerable<DeviceListNodeViewModel> Receivers
        {
            get { return this.receivers; }
        }

        /// <summary>
        /// Battery charger roots, rebuilt wholesale by UpdateBatteryChargers; exposed only as
        /// IEnumerable so the view cannot change it.
        /// </summary>
        private ObservableCollection<DeviceListNodeViewModel> batteryChargers =
            new ObservableCollection<DeviceListNodeViewModel>();
        public IEnumerable<DeviceListNodeViewModel> BatteryChargers
        {
            get { return this.batteryChargers; }
        }

        /// <summary>
        /// Remote control unit roots, rebuilt wholesale by UpdateRemoteControlUnits.
        /// </summary>
        private ObservableCollection<DeviceListNodeViewModel> remoteControlUnits =
            new ObservableCollection<DeviceListNodeViewModel>();
        public IEnumerable<DeviceListNodeViewModel> RemoteControlUnits
        {
            get { return this.remoteControlUnits; }
        }

        public ICommand SearchDevicesCommand { get; private set; }
        public ICommand AddNewDeviceCommand { get; private set; }

        /// <summary>
        /// Each read of this property builds a new RelayCommand, so the view gets a fresh instance
        /// per binding evaluation; the delete target is recomputed from the selection at both
        /// CanExecute and Execute time.
        /// </summary>
        public ICommand DeleteDeviceCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Delete a device");

                    // The list is materialised once so the background task works on a fixed
                    // snapshot even if the tree is rebuilt while deletion runs.
                    List<IDevice> devicesToDelete = this.FindDevicesToDelete().ToList();
                    if (devicesToDelete.Count == 0)
                    {
                        return;
                    }

                    // Clears the shared channel selection before anything is unregistered, so
                    // nothing that reacts to the selection keeps referring to a device that is
                    // about to disappear.
                    this.ChannelSelection.Clear();

                    OpenMessageBoxMessage errorMessage = null;
                    // The deletion runs as a background task; errorMessage is captured by the
                    // lambda and filled in by DeleteDevices through its ref parameter if a device
                    // turns out to be busy connecting.
                    var task = new ConvenientBackgroundTask<bool>();
                    task.Task += progress =>
                    {
                        IAutoDeviceConnector autoConnector =
                            Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                        try
                        {
                            // Automatic connecting is suspended for the whole batch and always
                            // resumed in the finally block, even if DeleteDevices throws.
                            autoConnector.RequestSuspend();
                            return DeleteDevices(devicesToDelete, progress, ref errorMessage);
                        }
                        finally
                        {
                            autoConnector.RequestResume();
                        }
                    };
                    task.Run();

                    string windowTitle = "Delete a device";
                    // Requests a progress window that is bound to the task and its progress
                    // source; ShouldWait is false and progress updates are requested
                    // synchronously.
                    new OpenProgressWindowMessage()
                        .Do(x =>
                            {
                                x.MessageText = "Now deleting...";
                            })
                        .Do(x => x.Title = windowTitle)
                        .Do(x => x.Task = task)
                        .Do(x => x.ProgressSource = task.ProgressSource)
                        .Do(x => x.WaitInfo.ShouldWait = false)
                        .Do(x => x.ShouldUpdateProgressSynchronously = true)
                        .Send();

                    // errorMessage is inspected only after the progress window message has been
                    // sent, and it gets the same caption as the progress window before it is
                    // shown.
                    OpenMessageBoxMessage t = errorMessage;
                    if (t != null)
                    {
                        t.Caption(windowTitle).Send();
                    }
                },
                () =>
                {
                    // Deletion is allowed only outside forced offline mode, only when
                    // FindDevicesToDelete yields at least one device, and only when the device
                    // manager agrees that every one of those devices can be unregistered; a single
                    // refusal disables the whole command.
                    if (Configuration.RunningMode ==
                        RunningMode.ForceOffline)
                    {
                        return false;
                    }

                    IList<IDevice> devicesToDelete = this.FindDevicesToDelete();
                    if (devicesToDelete.Count <= 0)
                    {
                        return false;
                    }

                    foreach (IDevice deviceToDelete in devicesToDelete)
                    {
                        if (!this.DeviceManager.CanUnregister(deviceToDelete))
                        {
                            return false;
                        }
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// Unlike the other command properties, this command is created once and cached in this
        /// field on first access.
        /// </summary>
        private ICommand deviceInformationCommand = null;
        public ICommand DeviceInformationCommand
        {
            get
            {
                this.deviceInformationCommand = this.deviceInformationCommand ?? new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Device information");

                    // Shows information only when the whole selection lies under exactly one root
                    // device; see FindDeviceToShowInformation.
                    IDevice deviceToShow = this.FindDeviceToShowInformation();
                    if (deviceToShow == null)
                    {
                        return;
                    }

                    Messenger.Default.Send(
                        new OpenDeviceInformationWindowMessage(deviceToShow),
                        OpenDeviceInformationWindowMessage.Token);

                    // After the information window request has been sent, the root collection of
                    // the shown device type is rebuilt. For battery chargers a sort message is
                    // also broadcast, and it is sent after the rebuild so that it runs against the
                    // new nodes.
                    if (deviceToShow.Type == DeviceType.BC)
                    {
                        this.UpdateBatteryChargers();

                        Messenger.Default.Send(
                            new SortBCDwxViewerMessage(),
                            SortBCDwxViewerMessage.Token);
                    }
                    else if (deviceToShow.Type == DeviceType.DWR
                        || deviceToShow.Type == DeviceType.PB)
                    {
                        this.UpdateReceivers();
                    }
                    else if (deviceToShow.Type == DeviceType.RMU)
                    {
                        this.UpdateRemoteControlUnits();
                    }
                },
                () =>
                {
                    return this.Configuration.RunningMode !=
                        RunningMode.ForceOffline &&
                        this.FindDeviceToShowInformation() != null;
                });

                return this.deviceInformationCommand;
            }
        }

        /// <summary>
        /// Delegates the work to the status viewer operator that the global locator resolves; when
        /// no operator is registered, the command does nothing and reports that it cannot execute.
        /// </summary>
        public ICommand AddToStatusViewerCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Add to Status Viewer");

                    IStatusViewerOperator operatorForSV =
                        Context.Instance.ModelLocator.GetInstance<IStatusViewerOperator>();
                    if (operatorForSV == null)
                    {
                        return;
                    }

                    // A false result means some selected channels were not registered, and the
                    // user is told to relocate channels in the status viewer; nothing is retried.
                    if (!operatorForSV.AddSelectedChannels())
                    {
                        var message = new OpenMessageBoxMessage(
                            "Wireless Studio was not able to register some receiver\nchannels to Status Viewer. To register all receiver channels,\nplease relocate the receiver channels in Status Viewer.",
                            "Wireless Studio",
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk,
                            MessageBoxResult.OK);
                        Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
                    }
                },
                () =>
                {
                    if (Configuration.RunningMode ==
                        RunningMode.ForceOffline)
                    {
                        return false;
                    }

                    IStatusViewerOperator operatorForSV =
                        Context.Instance.ModelLocator.GetInstance<IStatusViewerOperator>();
                    if (operatorForSV == null)
                    {
                        return false;
                    }

                    return operatorForSV.CanAddSelectedChannels();
                });
            }
        }

        /// <summary>
        /// Connects the single device chosen by FindDeviceToConnect through ConnectDeviceActivity,
        /// with automatic connecting suspended around the call.
        /// </summary>
        public ICommand ConnectCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Connect");

                    // Execute additionally requires online mode, while CanExecute relies only on
                    // the device connector's own check.
                    if (!this.Configuration.OnlineMode)
                    {
                        return;
                    }

                    IDevice deviceToConnect = this.FindDeviceToConnect();
                    if (deviceToConnect == null)
                    {
                        return;
                    }

                    IAutoDeviceConnector autoConnector =
                        Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    try
                    {
                        autoConnector.RequestSuspend();
                        ConnectDeviceActivity.Execute(deviceToConnect,
                            "Connect to a device");
                    }
                    finally
                    {
                        autoConnector.RequestResume();
                    }
                },
                () =>
                {
                    IDevice deviceToConnect = this.FindDeviceToConnect();
                    if (deviceToConnect == null)
                    {
                        return false;
                    }

                    return this.DeviceConnector.CanExecute(deviceToConnect);
                });
            }
        }

        /// <summary>
        /// Opens the property window for a DWR or PB root, along with the indexes of the selected
        /// channel and child receiver so the window can focus on them.
        /// </summary>
        public ICommand ShowPropertyCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Property Window");

                    // Both indexes start at -1, which means none is selected; the ref overload
                    // overwrites only the ones that apply to the device type.
                    int receiverChIndex = - 1;
                    int childReceiverIndex = -1;
                    IDevice deviceToShow =
                        this.FindDeviceToShowProperty(ref receiverChIndex, ref childReceiverIndex);
                    if (deviceToShow == null)
                    {
                        return;
                    }

                    Messenger.Default.Send(
                        new OpenPropertyWindowMessage(deviceToShow, receiverChIndex, childReceiverIndex),
                        OpenPropertyWindowMessage.Token);
                },
                () =>
                {
                    // CanExecute uses the parameterless overload, which accepts the same single
                    // DWR or PB root but skips the index search.
                    return this.Configuration.RunningMode !=
                        RunningMode.ForceOffline &&
                        this.FindDeviceToShowProperty() != null;
                });
            }
        }

        /// <summary>
        /// Builds a settings object from the selected receiver, channel or portable base unit and
        /// asks the view to open the save window with it.
        /// </summary>
        public ICommand SaveSingleSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Save Single Settings");

                    DeviceListNodeViewModel transmitterNode =
                        this.FindNodeToSaveOrLoadSingleSettings();
                    if (transmitterNode == null)
                    {
                        return;
                    }

                    // The node decides which model object is saved; a null result aborts silently.
                    object targetModel =
                        transmitterNode.ObjectToSaveOrLoadSingleSettings;
                    if (targetModel == null)
                    {
                        return;
                    }

                    IAutoDeviceConnector autoConnector =
                        Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    OpenMessageBoxMessage errorMessage = null;
                    try
                    {
                        autoConnector.RequestSuspend();

                        // If the auto connector is connecting to a device with the same IP
                        // address, the operation is refused with a retry message instead of
                        // reading settings from a device that is mid-connect.
                        if (SaveOrLoadSingleSettingsTargetDeviceIsConnecting(
                            targetModel, autoConnector))
                        {
                            errorMessage = new OpenMessageBoxMessage()
                                .MakeSimpleError()
                                .MessageText("This device is under connect with Wireless Studio.\nPlease wait for a while, and then retry.")
                                .Caption("Save Single Settings");
                        }
                        else
                        {
                            // MakeSettingsToSave returns null for any model that is not a
                            // receiver, channel or portable base unit, and in that case no window
                            // is opened.
                            object settingsToSave = this.MakeSettingsToSave(targetModel);
                            if (settingsToSave != null)
                            {
                                // Open the window.
                                Messenger.Default.Send(
                                    new OpenSaveSingleSettingsWindowMessage()
                                    {
                                        Settings = settingsToSave,
                                        TargetModel = targetModel,
                                    },
                                    OpenSaveSingleSettingsWindowMessage.Token);
                            }
                        }
                    }
                    finally
                    {
                        autoConnector.RequestResume();
                    }

                    // The error box is sent only after RequestResume has run, so automatic
                    // connecting is never left suspended while the user reads the message.
                    if (errorMessage != null)
                    {
                        errorMessage.Send();
                    }
                },
                () =>
                {
                    return this.Configuration.RunningMode !=
                        RunningMode.ForceOffline &&
                        this.FindNodeToSaveOrLoadSingleSettings() != null;
                });
            }
        }

        /// <summary>
        /// Same flow as saving, except that it also requires LoadSettingsActivity.CanExecute and
        /// then runs the file-dialog path in ExecuteLoadSingleSettings.
        /// </summary>
        public ICommand LoadSingleSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                {
                    LogOP.Info("@OPERATION Load Single Settings");

                    DeviceListNodeViewModel transmitterNode =
                        this.FindNodeToSaveOrLoadSingleSettings();
                    if (transmitterNode == null)
                    {
                        return;
                    }
                    if (!LoadSettingsActivity.CanExecute())
                    {
                        return;
                    }

                    object targetModel =
                        transmitterNode.ObjectToSaveOrLoadSingleSettings;
                    if (targetModel == null)
                    {
                        return;
                    }

                    IAutoDeviceConnector autoConnector =
                        Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    OpenMessageBoxMessage errorMessage = null;
                    try
                    {
                        autoConnector.RequestSuspend();

                        if (SaveOrLoadSingleSettingsTargetDeviceIsConnecting(
                            targetModel, autoConnector))
                        {
                            errorMessage = new OpenMessageBoxMessage()
                                .MakeSimpleError()
                                .MessageText("This device is under connect with Wireless Studio.\nPlease wait for a while, and then retry.")
                                .Caption("Load settings");
                        }
                        else
                        {
                            this.ExecuteLoadSingleSettings(targetModel);
                        }
                    }
                    finally
                    {
                        autoConnector.RequestResume();
                    }

                    if (errorMessage != null)
                    {
                        errorMessage.Send();
                    }
                },
                () =>
                {
                    if (Configuration.RunningMode ==
                        RunningMode.ForceOffline)
                    {
                        return false;
                    }

                    DeviceListNodeViewModel transmitterNode =
                        this.FindNodeToSaveOrLoadSingleSettings();
                    if (transmitterNode == null)
                    {
                        return false;
                    }

                    object targetModel = transmitterNode.ObjectToSaveOrLoadSingleSettings;
                    if (targetModel == null)
                    {
                        return false;
                    }

                    // Loading is refused when the target receiver, or the receiver that owns the
                    // target channel, is a spectrum scan target. A channel whose Receiver is null
                    // passes this check.
                    if (targetModel is IReceiver)
                    {
                        if ((targetModel as IReceiver).IsSpectrumScanTarget)
                        {
                            return false;
                        }
                    }
                    else if (targetModel is IReceiverChannel)
                    {
                        IReceiver targetReceiver =
                            (targetModel as IReceiverChannel).Receiver;
                        if ((targetReceiver != null) &&
                            (targetReceiver.IsSpectrumScanTarget))
                        {
                            return false;
                        }
                    }

                    // The setting lock blocks loading only when both the general lock and the
                    // load-settings lock are on; either flag on its own does not disable the
                    // command.
                    if ((this.SettingLockSetting.IsLocked) &&
                        (this.SettingLockSetting.IsLockedLoadsettings))
                    {
                        return false;
                    }

                    return true;
                });
            }
        }
        #region For Drag/Drop
        #region IDragDropHandler
        /// <summary>
        /// Data format tag that the drag/drop handler uses for items dragged out of this list; it
        /// is always the receiver channel format.
        /// </summary>
        public string DragDropDataFormat
        {
            get { return DragDropDataFormats.ReceiverChannel; }
        }

        /// <summary>
        /// Identifies this list as the drag source so a drop target can tell where the data came
        /// from.
        /// </summary>
        public string DragSourceName
        {
            get { return Constants.DragSources.DeviceList; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Walks every root in all three collections and collects each node, the roots included,
        /// whose IsSelected flag is set. The list is rebuilt on every read, and results are grouped
        /// by root in collection order.
        /// </summary>
        private IList<DeviceListNodeViewModel> SelectedNodes
        {
            get
            {
                var result = new List<DeviceListNodeViewModel>();

                var roots = new List<DeviceListNodeViewModel>();
                roots.AddRange(this.Receivers);
                roots.AddRange(this.BatteryChargers);
                roots.AddRange(this.RemoteControlUnits);

                result.AddRange(roots.SelectMany(
                    node => TreeNodeUtility.Find(
                        node, /* incudeSelf = */ true, n => n.IsSelected),
                        (node, selectedNode) => selectedNode));

                return result;
            }
        }

        /// <summary>
        /// Projects the selected nodes that represent whole devices onto their devices; channel
        /// nodes are skipped because they are not IsForDevice.
        /// </summary>
        private IList<IDevice> SelectedDevices
        {
            get
            {
                List<IDevice> result = new List<IDevice>();

                result.AddRange(from selectedNode in this.SelectedNodes
                                where (selectedNode.IsForDevice)
                                select selectedNode.Device);

                return result;
            }
        }

        /// <summary>
        /// Unlike SelectedNodes, this searches only the receiver roots, so highlighted battery
        /// chargers or remote control units are never included.
        /// </summary>
        private IList<DeviceListNodeViewModel> HilightedNodes
        {
            get
            {
                List<DeviceListNodeViewModel> result = new List<DeviceListNodeViewModel>();

                List<DeviceListNodeViewModel> roots = new List<DeviceListNodeViewModel>();
                roots.AddRange(this.Receivers);

                result.AddRange(roots.SelectMany(
                    node => TreeNodeUtility.Find(
                                node,
                                /* incudeSelf = */ true,
                                n => n.IsHighlighted),
                                (node, hilightedNode) => hilightedNode));

                return result;
            }
        }

        /// <summary>
        /// The devices behind highlighted device nodes; this is the starting list for
        /// FindDevicesToDelete, which adds its own items to it.
        /// </summary>
        private IList<IDevice> HilightedDevices
        {
            get
            {
                List<IDevice> result = new List<IDevice>();

                result.AddRange(from hilightedNode in this.HilightedNodes
                                where (hilightedNode.IsForDevice)
                                select hilightedNode.Device);

                return result;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Handles the root device added event.
        /// </summary>
        private void DeviceRepository_RootDeviceAdded(object sender, EventArgs e)
        {
            // Repository events may arrive on any thread; CheckBeginInvokeOnUI runs the rebuild
            // immediately if already on the UI thread and otherwise queues it there, because
            // ObservableCollection changes must happen on the dispatcher thread.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    // All three collections are rebuilt regardless of which device was added, so
                    // any existing node selection or highlight state is lost.
                    this.UpdateReceivers();
                    this.UpdateBatteryChargers();
                    this.UpdateRemoteControlUnits();
                });
        }

        /// <summary>
        /// Handles the device removed event.
        /// </summary>
        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            // A removal also rebuilds all three trees, which drops the removed device's node and
            // cleans up every old node.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.UpdateReceivers();
                    this.UpdateBatteryChargers();
                    this.UpdateRemoteControlUnits();
                });
        }

        /// <summary>
        /// Handles the device replaced event.
        /// </summary>
        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            // A replacement is handled exactly like add and remove: a full rebuild of the three
            // root collections on the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.UpdateReceivers();
                    this.UpdateBatteryChargers();
                    this.UpdateRemoteControlUnits();
                });
        }
        #endregion

        #region ChannelSelection events handler
        /// <summary>
        /// Handles the channel selection changed event.
        /// </summary>
        private void ChannelSelection_Changed(object sender, EventArgs e)
        {
            // Channel selection changes are marshalled to the UI thread because
            // OnChannelSelectionChanged sets node properties that the view binds to.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    this.OnChannelSelectionChanged();
                });
        }

        /// <summary>
        /// Called when [channel selection changed].
        /// </summary>
        private void OnChannelSelectionChanged()
        {
            // Recomputes node flags from the channel selection. Receiver and PB nodes are cleared,
            // and each channel node is both selected and highlighted exactly when its receiver and
            // channel index are in the selection. Battery charger and remote control unit trees
            // are not touched.
            foreach (DeviceListNodeViewModel node in Receivers)
            {
                if (node != null)
                {
                    // For a Portable Base Unit, check the channel status of 
                    // its Child Receivers.
                    if (node is DeviceListPBNodeViewModel)
                    {
                        (node as DeviceListPBNodeViewModel).IsSelected = false;
                        (node as DeviceListPBNodeViewModel).IsHighlighted = false;

                        // The cast in this foreach assumes every child of a PB node is a DWR node;
                        // a child of any other type would throw InvalidCastException.
                        foreach (DeviceListDWRNodeViewModel dwrNode in
                            (node as DeviceListPBNodeViewModel).Children)
                        {
                            if (dwrNode != null)
                            {
                                dwrNode.IsSelected = false;
                                dwrNode.IsHighlighted = false;

                                // The channel index passed to IsChannelSelected is the child's
                                // position under its receiver node, so child order must match the
                                // receiver's channel numbering; for example, the second child is
                                // queried as channel 1.
                                for (int chIndex = 0;
                                    chIndex < dwrNode.Children.Count();
                                    chIndex++)
                                {
                                    DeviceListDWRChannelNodeViewModel chNode =
                                        dwrNode.Children.ElementAt(chIndex)
                                        as DeviceListDWRChannelNodeViewModel;
                                    if (chNode != null)
                                    {
                                        bool isSelected = this.ChannelSelection.IsChannelSelected(
                                            dwrNode.Device as IReceiver, chIndex);

                                        chNode.IsSelected = isSelected;
                                        chNode.IsHighlighted = isSelected;
                                    }
                                }
                            }
                        }
                    }
                    else if (node is DeviceListDWRNodeViewModel)
                    {
                        node.IsSelected = false;
                        node.IsHighlighted = false;

                        for (int chIndex = 0;
                            chIndex < node.Children.Count();
                            chIndex++)
                        {
                            DeviceListDWRChannelNodeViewModel chNode =
                                node.Children.ElementAt(chIndex)
                                as DeviceListDWRChannelNodeViewModel;
                            if (chNode != null)
                            {
                                bool isSelected = this.ChannelSelection.IsChannelSelected(
                                    node.Device as IReceiver, chIndex);

                                chNode.IsSelected = isSelected;
                                chNode.IsHighlighted = isSelected;
                            }
                        }
                    }
                }
            }

            // Finds the channel node for the most recently added selection item, which may be
            // null, and broadcasts it so that the view can move its tree selection to that node.
            DeviceListDWRChannelNodeViewModel selected =
                this.FindSelectedChannelNode(this.ChannelSelection.GetLastAddedItem());
            Messenger.Default.Send(
                new ChangeDeviceNodeSelectionMessage(selected),
                ChangeDeviceNodeSelectionMessage.Token);
        }
        #endregion

        /// <summary>
        /// Mirrors a single mouse selection change into the channel selection. The Changed handler
        /// is detached for the duration so that these Add and Remove calls do not trigger
        /// OnChannelSelectionChanged, which would reset the flags being set here.
        /// </summary>
        public void OnSelectedItemChangedByMouseClick(object oldItem, object newItem)
        {
            this.ChannelSelection.Changed -= this.ChannelSelection_Changed;

            // With an old item, only that item's own entry is removed from the selection. With no
            // old item, the whole selection is cleared and IsSelected is reset three levels deep
            // in the receiver tree, that is root, child and grandchild.
            if (oldItem != null)
            {
                if (oldItem is DeviceListDWRChannelNodeViewModel)
                {
                    DeviceListDWRChannelNodeViewModel node
                        = oldItem as DeviceListDWRChannelNodeViewModel;
                    node.IsSelected = false;

                    // A channel node's receiver is taken from its parent node's device; if there
                    // is no parent, or its device is not a receiver, only the node flag changes.
                    IReceiver receiver = (node.Parent?.Device as IReceiver);
                    if (receiver != null)
                    {
                        this.ChannelSelection.Remove(receiver, node.ChannelIndex);
                    }
                }
                else if (oldItem is DeviceListDWRNodeViewModel)
                {
                    (oldItem as DeviceListDWRNodeViewModel).IsSelected = false;

                    IReceiver receiver = (oldItem as DeviceListDWRNodeViewModel).Device as IReceiver;
                    if (receiver != null)
                    {
                        this.ChannelSelection.Remove(receiver);
                    }
                }
                else if (oldItem is DeviceListPBNodeViewModel)
                {
                    (oldItem as DeviceListPBNodeViewModel).IsSelected = false;

                    DeviceListPBNodeViewModel node = oldItem as DeviceListPBNodeViewModel;
                    IPortableBaseUnit pb = node.Device as IPortableBaseUnit;
                    if (pb != null)
                    {
                        this.ChannelSelection.Remove(pb);
                    }

                    // Deselecting a PB also removes the highlight from its child receivers and
                    // their channels, which undoes the highlighting done when the PB was selected.
                    foreach (DeviceListNodeViewModel dwrc in node.Children)
                    {
                        dwrc.IsHighlighted = false;
                        foreach (DeviceListNodeViewModel ch in dwrc.Children)
                        {
                            ch.IsHighlighted = false;
                        }
                    }
                }
            }
            else
            {
                this.ChannelSelection.Clear();

                foreach (DeviceListNodeViewModel node in this.receivers)
                {
                    node.IsSelected = false;
                    foreach (DeviceListNodeViewModel node2 in node.Children)
                    {
                        node2.IsSelected = false;
                        foreach (DeviceListNodeViewModel node3 in node2.Children)
                        {
                            node3.IsSelected = false;
                        }
                    }
                }
            }

            if (newItem != null)
            {
                if (newItem is DeviceListDWRChannelNodeViewModel)
                {
                    DeviceListDWRChannelNodeViewModel node =
                        newItem as DeviceListDWRChannelNodeViewModel;
                    node.IsSelected = true;

                    IReceiver receiver = (node.Parent?.Device as IReceiver);
                    if (receiver != null)
                    {
                        // The third argument is true on this mouse-click path, whereas
                        // OnMultiNodeHilighted passes false for the same calls.
                        this.ChannelSelection.Add(receiver, node.ChannelIndex, true);
                    }
                }
                else if (newItem is DeviceListDWRNodeViewModel)
                {
                    DeviceListDWRNodeViewModel node = newItem as DeviceListDWRNodeViewModel;
                    node.IsSelected = true;

                    IReceiver receiver = node.Device as IReceiver;
                    if (receiver != null)
                    {
                        // Selecting a receiver always highlights its first channel node. If
                        // channel 1 of the receiver is displayable, the second node is highlighted
                        // too and the whole receiver is added; otherwise only channel 0 is added.
                        // This assumes the node has at least one child, and two when channel 1 is
                        // displayable.
                        node.Children.ElementAt(0).IsHighlighted = true;

                        if (receiver.ChannelAt(1).IsDisplayable)
                        {
                            node.Children.ElementAt(1).IsHighlighted = true;
                            this.ChannelSelection.Add(receiver, true);
                        }
                        else
                        {
                            this.ChannelSelection.Add(receiver, 0, true);
                        }
                    }
                }
                else if (newItem is DeviceListPBNodeViewModel)
                {
                    (newItem as DeviceListPBNodeViewModel).IsSelected = true;

                    DeviceListPBNodeViewModel node = newItem as DeviceListPBNodeViewModel;
                    IPortableBaseUnit pb = node.Device as IPortableBaseUnit;
                    if (pb != null)
                    {
                        this.ChannelSelection.Add(pb, true);
                    }

                    // Selecting a PB highlights every child receiver and every channel under it,
                    // and the whole PB is added to the channel selection.
                    foreach (DeviceListNodeViewModel dwrc in node.Children)
                    {
                        dwrc.IsHighlighted = true;
                        foreach (DeviceListNodeViewModel ch in dwrc.Children)
                        {
                            ch.IsHighlighted = true;
                        }
                    }
                }
            }

            // The handler is re-attached only here at the end, so no change event from the code
            // above reaches this instance.
            this.ChannelSelection.Changed += this.ChannelSelection_Changed;
        }

        /// <summary>
        /// Replaces the channel selection with the given highlighted nodes. The selection is
        /// cleared first and every node is added, so nodes missing from the list drop out of the
        /// selection.
        /// </summary>
        public void OnMultiNodeHilighted(List<DeviceListNodeViewModel> hilightedNodes)
        {
            this.ChannelSelection.Changed -= this.ChannelSelection_Changed;

            this.ChannelSelection.Clear();

            foreach (DeviceListNodeViewModel hilightedNode in hilightedNodes)
            {
                // Channel nodes add only their own index, and receiver nodes add the whole
                // receiver or only channel 0 under the same displayable-channel rule as the mouse
                // path. PB nodes add the whole PB but, unlike the mouse path, do not highlight its
                // children.
                if (hilightedNode is DeviceListDWRChannelNodeViewModel)
                {
                    DeviceListDWRChannelNodeViewModel node =
                        hilightedNode as DeviceListDWRChannelNodeViewModel;
                    node.IsHighlighted = true;

                    IReceiver receiver = (node.Parent?.Device as IReceiver);
                    if (receiver != null)
                    {
                        this.ChannelSelection.Add(receiver, node.ChannelIndex, false);
                    }
                }
                else if (hilightedNode is DeviceListDWRNodeViewModel)
                {
                    DeviceListDWRNodeViewModel node =
                        hilightedNode as DeviceListDWRNodeViewModel;
                    node.IsHighlighted = true;

                    IReceiver receiver = node.Device as IReceiver;
                    if (receiver != null)
                    {
                        node.Children.ElementAt(0).IsHighlighted = true;
                        if (receiver.ChannelAt(1).IsDisplayable)
                        {
                            node.Children.ElementAt(1).IsHighlighted = true;
                            this.ChannelSelection.Add(receiver, false);
                        }
                        else
                        {
                            this.ChannelSelection.Add(receiver, 0, false);
                        }
                    }
                }
                else if (hilightedNode is DeviceListPBNodeViewModel)
                {
                    (hilightedNode as DeviceListPBNodeViewModel).IsHighlighted = true;

                    IPortableBaseUnit pb
                        = (hilightedNode as DeviceListPBNodeViewModel).Device
                        as IPortableBaseUnit;
                    if (pb != null)
                    {
                        this.ChannelSelection.Add(pb, false);
                    }
                }
            }

            // The change event is raised once, explicitly, after all additions and while this
            // instance is still detached, so other listeners see a single final state and this
            // view model does not reprocess its own update.
            this.ChannelSelection.RaiseChangeEvent();
            this.ChannelSelection.Changed += this.ChannelSelection_Changed;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the device list node view model with the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The device list node view model.</returns>
        private DeviceListNodeViewModel CreateNode(IDevice device)
        {
            // Maps the device type to its node view model. Any type not listed here yields null,
            // which every caller treats as skip this device.
            DeviceListNodeViewModel node = null;
            switch (device.Type)
            {
                case DeviceType.DWR:
                    node = new DeviceListDWRNodeViewModel(
                        (device as IReceiver), this.ChannelSelection, this.Configuration);
                    break;
                case DeviceType.RMU:
                    node = new DeviceListRMUNodeViewModel(
                        (device as IRemoteControlUnit), this.ChannelSelection, this.Configuration);
                    break;
                case DeviceType.PB:
                    node = new DeviceListPBNodeViewModel(
                        (device as IPortableBaseUnit), this.ChannelSelection, this.Configuration);
                    break;
                case DeviceType.BC:
                    node = new DeviceListBCNodeViewModel(
                        (device as IBatteryCharger), this.ChannelSelection, this.Configuration);
                    break;
            }

            if (node != null)
            {
                // Initialize is called only after construction, and callers rely on the node
                // coming back already initialized.
                node.Initialize();
            }

            return node;
        }

        /// <summary>
        /// Updates the receivers.
        /// </summary>
        private void UpdateReceivers()
        {
            // Old nodes are cleaned up before the collection is cleared so that each discarded
            // node can release what it holds; the clear then raises a single Reset notification.
            foreach (DeviceListNodeViewModel node in this.receivers)
            {
                node.Cleanup();
            }
            this.receivers.Clear();

            // Root DWRs are added before root PBs; OnChannelSelectionChanged and
            // FindSelectedChannelNode walk the collection in this order.
            foreach (IDevice device in this.DeviceRepository
                .FindRootDevices(DeviceType.DWR))
            {
                DeviceListNodeViewModel node = CreateNode(device);
                if (node != null)
                {
                    this.receivers.Add(node);
                }
            }

            foreach (IDevice device in this.DeviceRepository
                .FindRootDevices(DeviceType.PB))
            {
                DeviceListNodeViewModel node = CreateNode(device);
                if (node != null)
                {
                    this.receivers.Add(node);
                }
            }
        }

        /// <summary>
        /// Updates the battery chargers.
        /// </summary>
        private void UpdateBatteryChargers()
        {
            // Same rebuild pattern as UpdateReceivers, restricted to battery charger roots.
            foreach (DeviceListNodeViewModel node in this.batteryChargers)
            {
                node.Cleanup();
            }
            this.batteryChargers.Clear();

            foreach (IDevice device in this.DeviceRepository
                .FindRootDevices(DeviceType.BC))
            {
                DeviceListNodeViewModel node = CreateNode(device);
                if (node != null)
                {
                    this.batteryChargers.Add(node);
                }
            }
        }

        /// <summary>
        /// Updates the remote control units.
        /// </summary>
        private void UpdateRemoteControlUnits()
        {
            // Same rebuild pattern, restricted to remote control unit roots.
            foreach (DeviceListNodeViewModel node in this.remoteControlUnits)
            {
                node.Cleanup();
            }
            this.remoteControlUnits.Clear();

            foreach (IDevice device in this.DeviceRepository
                .FindRootDevices(DeviceType.RMU))
            {
                DeviceListNodeViewModel node = CreateNode(device);
                if (node != null)
                {
                    this.remoteControlUnits.Add(node);
                }
            }
        }

        /// <summary>
        /// Finds the devices to be deleted.
        /// </summary>
        /// <returns>
        /// The devices to be deleted.
        /// </returns>
        private IList<IDevice> FindDevicesToDelete()
        {
            // Merges highlighted and selected devices without duplicates, so a device that is both
            // highlighted and selected is listed once.
            IList<IDevice> highlightedDevices = this.HilightedDevices;
            foreach (IDevice selectedDevice in this.SelectedDevices)
            {
                if (!highlightedDevices.Contains(selectedDevice))
                {
                    highlightedDevices.Add(selectedDevice);
                }
            }

            // Despite its name, this list collects devices whose parent is also in the merged
            // list, and they are removed afterwards. For example, a PB and one of its child
            // receivers both chosen leaves only the PB. Collecting first and removing afterwards
            // avoids changing the list while iterating over it.
            var devicesToDelete = new List<IDevice>();
            foreach (IDevice device in highlightedDevices)
            {
                if (highlightedDevices.Contains(device.Parent))
                {
                    devicesToDelete.Add(device);
                }
            }
            foreach (IDevice device in devicesToDelete)
            {
                highlightedDevices.Remove(device);
            }

            // In online mode, a single device that is alive and not running a connect task makes
            // the result empty, which both disables the delete command and makes Execute return
            // early.
            if (this.Configuration.RunningMode == RunningMode.Online)
            {
                foreach (IDevice deviceToDelete in highlightedDevices)
                {
                    if ((deviceToDelete.Alive) &&
                        (!deviceToDelete.DeviceStatus.IsRunningConnectTask))
                    {
                        return new List<IDevice>();
                    }
                }
            }

            return highlightedDevices;
        }

        /// <summary>
        /// Finds the device to show information.
        /// </summary>
        private IDevice FindDeviceToShowInformation()
        {
            // Maps each selected node to its tree root and removes duplicates; selecting two
            // channels of the same receiver therefore gives one root, while channels of two
            // different receivers give two roots and no result.
            IEnumerable<DeviceListNodeViewModel> rootNodes =
                this.SelectedNodes
                    .Select(selectedNode =>
                        new { node = selectedNode, rootNode = TreeNodeUtility.GetRoot(selectedNode) })
                    .Select(c => c.rootNode)
                    .Distinct();
            if (rootNodes.Count() != 1)
            {
                return null;
            }

            return rootNodes.First().Device;
        }

        /// <summary>
        /// Finds the device to show property.
        /// </summary>
        private IDevice FindDeviceToShowProperty()
        {
            // Same single-root rule as FindDeviceToShowInformation, but only DWR and PB roots
            // qualify; for any other root type, null is returned.
            IEnumerable<DeviceListNodeViewModel> rootNodes =
                this.SelectedNodes
                    .Select(selectedNode =>
                        new { node = selectedNode, rootNode = TreeNodeUtility.GetRoot(selectedNode) })
                    .Select(c => c.rootNode)
                    .Distinct();
            if (rootNodes.Count() != 1)
            {
                return null;
            }

            IDevice device = rootNodes.First().Device;
            if (device.Type == DeviceType.DWR ||
                device.Type == DeviceType.PB)
            {
                return device;
            }

            return null;
        }

        /// <summary>
        /// Finds the device to show property and receiver indexes.
        /// </summary>
        private IDevice FindDeviceToShowProperty(
            ref int receiverChIndex, ref int childReceiverIndex)
        {
            // Like the parameterless overload, this requires exactly one distinct root; zero roots
            // and several roots both give null.
            IEnumerable<DeviceListNodeViewModel> rootNodes =
                this.SelectedNodes
                    .Select(selectedNode =>
                        new { node = selectedNode, rootNode = TreeNodeUtility.GetRoot(selectedNode) })
                    .Select(c => c.rootNode)
                    .Distinct();

            if (rootNodes.Count() == 0)
            {
                return null;
            }
            if (rootNodes.Count() > 1)
            {
                return null;
            }

            DeviceListNodeViewModel rootNode = rootNodes.First();
            IDevice device = rootNodes.First().Device;

            if (device.Type == DeviceType.DWR)
            {
                // For a DWR root, receiverChIndex becomes the position of the first selected child
                // channel node, or stays -1. childReceiverIndex is left as the caller set it.
                receiverChIndex = -1;

                // When Children is null, the comparison with a null int? is false, so the loop
                // body never runs.
                for (int i = 0; i < rootNode.Children?.Count(); i++)
                {
                    DeviceListNodeViewModel childNode = rootNode.Children.ElementAt(i);
                    if ((childNode != null) && (childNode.IsSelected))
                    {
                        receiverChIndex = i;
                        break;
                    }
                }
            }
            else if (device.Type == DeviceType.PB)
            {
                childReceiverIndex = -1;
                receiverChIndex = -1;

                IPortableBaseUnit portableBaseUnit = device as IPortableBaseUnit;

                // PB pass one: find the first selected child receiver node and map it to its slot
                // by searching the PB's ReceiverAt(0..NumberOfChannels-1) for the same object. The
                // slot number, not the node position, becomes childReceiverIndex.
                for (int i = 0; i < rootNode.Children?.Count(); i++)
                {
                    DeviceListNodeViewModel childReceiver = rootNode.Children.ElementAt(i);
                    if ((childReceiver != null) && (childReceiver.IsSelected))
                    {
                        for (int j = 0; j < portableBaseUnit.NumberOfChannels; j++)
                        {
                            IReceiver receiver = portableBaseUnit.ReceiverAt(j);
                            if ((receiver != null) &&
                                (receiver == childReceiver.Device))
                            {
                                childReceiverIndex = j;
                                break;
                            }
                        }
                    }

                    if (childReceiverIndex >= 0)
                    {
                        break;
                    }
                }

                // PB pass two, used only when no child receiver itself is selected: take the first
                // child receiver that has a selected channel node. For example, if channel 1 under
                // the receiver in PB slot 2 is selected, the result is receiverChIndex = 1 and
                // childReceiverIndex = 2.
                if (childReceiverIndex == -1)
                {
                    for (int i = 0; i < rootNode.Children?.Count(); i++)
                    {
                        DeviceListNodeViewModel childReceiver = rootNode.Children.ElementAt(i);
                        if (childReceiver != null)
                        {
                            for (int j = 0; j < childReceiver.Children?.Count(); j++)
                            {
                                DeviceListNodeViewModel childChannelNode =
                                    childReceiver.Children.ElementAt(j);
                                if ((childChannelNode != null) &&
                                    (childChannelNode.IsSelected))
                                {
                                    receiverChIndex = j;
                                    break;
                                }
                            }

                            // Once a channel has been found, receiverChIndex stays non-negative,
                            // so if the receiver cannot be matched to a PB slot, the loop goes on
                            // to later child receivers still holding that value.
                            if (receiverChIndex >= 0)
                            {
                                for (int j = 0; j < portableBaseUnit.NumberOfChannels; j++)
                                {
                                    IReceiver receiver = portableBaseUnit.ReceiverAt(j);
                                    if ((receiver != null) &&
                                        (receiver == childReceiver.Device))
                                    {
                                        childReceiverIndex = j;
                                        break;
                                    }
                                }
                            }
                        }

                        if (childReceiverIndex != -1)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Any root other than DWR or PB leaves both indexes untouched and gives no device.
                return null;
            }

            return device;
        }

        /// <summary>
        /// Finds a device selected to connect.
        /// </summary>
        /// <returns>A device found.</returns>
        private IDevice FindDeviceToConnect()
        {
            // Channel nodes stand for their parent device, so selecting a channel targets its
            // receiver. The list may contain the same device more than once.
            List<IDevice> targetDevices = new List<IDevice>();

            foreach (DeviceListNodeViewModel selectedNode in this.SelectedNodes)
            {
                if (selectedNode.IsForDevice)
                {
                    targetDevices.Add(selectedNode.Device);
                }
                else
                {
                    DeviceListNodeViewModel parentNode = selectedNode.Parent;
                    if ((parentNode != null) && (parentNode.IsForDevice))
                    {
                        targetDevices.Add(parentNode.Device);
                    }
                }
            }

            // The connector narrows the candidates to those it can act on, and the command is
            // enabled only when exactly one remains.
            IEnumerable<IDevice> connectableDevices =
                this.DeviceConnector.GetTargetDevices(targetDevices);
            if (connectableDevices.Count() != 1)
            {
                return null;
            }

            return connectableDevices.ElementAt(0);
        }

        /// <summary>
        /// Finds the node to save or load single settings.
        /// </summary>
        private DeviceListNodeViewModel FindNodeToSaveOrLoadSingleSettings()
        {
            // Only the first selected node is considered, which is the first match in root order
            // given by SelectedNodes.
            IList<DeviceListNodeViewModel> selectedNodes = this.SelectedNodes;
            if ((selectedNodes == null) || (selectedNodes.Count <= 0))
            {
                return null;
            }

            DeviceListNodeViewModel transmitterNode = selectedNodes[0];
            IDevice device = transmitterNode.Device;
            // Nodes with a device must be DWR or PB; a node whose Device is null passes through
            // unchanged, and its ObjectToSaveOrLoadSingleSettings decides the target.
            if (device != null)
            {
                switch (device.Type)
                {
                    case DeviceType.DWR:
                    case DeviceType.PB:
                        break;
                    default:
                        return null;
                }
            }

            return transmitterNode;
        }

        /// <summary>
        /// Finds the selected channel node.
        /// </summary>
        private DeviceListDWRChannelNodeViewModel
            FindSelectedChannelNode(IChannelSelectionItem channelSelectionItem)
        {
            // Returns the channel node matching the selection item by searching DWR roots directly
            // and PB roots through their child receivers; the first match wins, and null means no
            // node corresponds to the item.
            if (channelSelectionItem == null)
            {
                return null;
            }

            for (int dwrIndex = 0; dwrIndex < Receivers.Count(); dwrIndex++)
            {
                DeviceListNodeViewModel node = Receivers.ElementAt(dwrIndex);

                if (node is DeviceListDWRNodeViewModel)
                {
                    IReceiver receiver = node.Device as IReceiver;
                    if (receiver != null)
                    {
                        for (int chIndex = 0;
                            chIndex < node.Children.Count();
                            chIndex++)
                        {
                            // The channel index checked is the child node's position, matching the
                            // convention used in OnChannelSelectionChanged.
                            if (channelSelectionItem.IsForSameReceiverChannelAs(
                                receiver, chIndex))
                            {
                                return node.Children.ElementAt(chIndex)
                                    as DeviceListDWRChannelNodeViewModel;
                            }
                        }
                    }
                }
                else if (node is DeviceListPBNodeViewModel)
                {
                    foreach (DeviceListNodeViewModel childReceiverNode in node.Children)
                    {
                        IReceiver childReceiver = childReceiverNode.Device as IReceiver;
                        if (childReceiver != null)
                        {
                            for (int chIndex = 0;
                                chIndex < childReceiverNode.Children.Count();
                                chIndex++)
                            {
                                if (channelSelectionItem.IsForSameReceiverChannelAs(
                                    childReceiver, chIndex))
                                {
                                    return childReceiverNode.Children.ElementAt(chIndex)
                                        as DeviceListDWRChannelNodeViewModel;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes devices.
        /// </summary>
        /// <param name="devicesToDelete">
        /// Specifies what to delete.
        /// </param>
        /// <param name="progressControl">
        /// Specifies an object for progress.
        /// </param>
        /// <param name="errorMessage">
        /// Receives an error message when a device could not be deleted.
        /// If this is set, you should show this message.
        /// </param>
        /// <returns>
        /// Always true.
        /// </returns>
        private static bool DeleteDevices(
            IReadOnlyList<IDevice> devicesToDelete, IProgressControl progressControl,
            ref OpenMessageBoxMessage errorMessage)
        {
            // Runs on the background task thread, so it is static and resolves its services from
            // the global locator rather than through instance state.
            var deviceManager = Context.Instance.ModelLocator.GetInstance<IDeviceManager>();
            var deviceRepository = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>();
            var channelSelection = Context.Instance.ModelLocator.GetInstance<IChannelSelection>();
            var autoConnector = Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
            var devConf = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();

            progressControl.Progress = 0;

            // The caller never passes an empty list, so devicesToDelete[0] below always exists.
            int deviceCount = (int)devicesToDelete.Count;

            int waitTime = 0;
            int waitTimeStep = 0;
            // The inter-device wait is used only when the first device is a DWR or PB and at least
            // one DWR exists in the repository. The starting value grows with the DWR count: with
            // the literals 50 and 10 and 3 DWRs, the wait is 50 + 10 * (3 - 1) = 70 ms. Both
            // values are passed through the developer configuration's GetInt, and its return is
            // what is used.
            int numberOfDwr = deviceRepository.FindDevices(
                x => x.Type == DeviceType.DWR).Count();
            if ((devicesToDelete[0].Type == DeviceType.DWR) ||
                (devicesToDelete[0].Type == DeviceType.PB))
            {
                if (numberOfDwr > 0)
                {
                    int waitTimeMin = 50;
                    waitTimeMin = devConf.GetInt("General", "DeleteDeviceWaitMin", waitTimeMin);

                    waitTimeStep = 10;
                    waitTimeStep = devConf.GetInt("General", "DeleteDeviceWaitStep", waitTimeStep);

                    waitTime = waitTimeMin + (waitTimeStep * (numberOfDwr - 1));
                }
            }
            DateTime t4 = DateTime.Now;

            try
            {
                // Disabling the channel selection during the batch is undone in the finally block,
                // so it is re-enabled even if an unregister call throws.
                channelSelection.IsEnabled = false;

                bool idleHasBeenWaited = false;
                int t = numberOfDwr;
                for (int i = 0; i < deviceCount; i++)
                {
                    // Before each device after the first, the method sleeps and then shrinks the
                    // wait by one step for every DWR that vanished since the last count. For
                    // example, with 3 DWRs falling to 2, 70 ms becomes 60 ms. Once the wait
                    // reaches zero or below, sleeping stops for the rest of the batch.
                    if((i > 0 ) && (waitTime > 0))
                    {
                        Thread.Sleep(waitTime);
                        int t1 = deviceRepository.FindDevices(
                            x => x.Type == DeviceType.DWR).Count();
                        waitTime = waitTime - (waitTimeStep * (t - t1));
                        t = t1;
                    }

                    if (i > 0)
                    {
                        // Waiting for the auto connector to go idle happens only once, before the
                        // second device, and never before the first.
                        if (!idleHasBeenWaited)
                        {
                            autoConnector.WaitForIdle();

                            idleHasBeenWaited = true;
                        }
                    }

                    // If the device is busy connecting, the batch stops at that device: later
                    // devices are not attempted, and the caller shows the error message.
                    if (IsBlockedByConnectTask(deviceManager.UnregisterDevice(devicesToDelete[i])))
                    {
                        errorMessage = new OpenMessageBoxMessage()
                            .MakeSimpleError()
                            .MessageText("This device is under connect with Wireless Studio.\nPlease wait for a while, and then retry.");

                        break;
                    }

                    // Progress is reported as a fraction of devices handled; for example, after
                    // the 2nd of 4 devices it is 0.5. It is forced to 1.0 at the end even when the
                    // loop broke early.
                    progressControl.Progress = (double)(i + 1) / (double)deviceCount;
                }
            }
            finally
            {
                channelSelection.IsEnabled = true;
            }

            // The elapsed time of the whole deletion loop, including the sleeps, is written to the
            // debug log.
            DateTime t5 = DateTime.Now;
            Log.DebugFormat("Elapsed = {0}", t5 - t4);

            progressControl.Progress = 1.0;

            return true;
        }

        /// <summary>
        /// Determines if this operation is blocked by connect task.
        /// </summary>
        /// <param name="result"> The submitted task result. This cannot be null. </param>
        /// <returns> True if this operation is blocked by connect task. </returns>
        private static bool IsBlockedByConnectTask(ITaskResult result)
        {
            // check task result error
            IError busyError = result.Errors.FindError(
                CommonError.Domain, 4);
            // Only a busy error whose additional info is an IBusyErrorDetail with reason
            // ConnectingDevice counts as blocking; any other error, or no error, returns false and
            // the loop continues.
            if (busyError != null)
            {
                // A busy error caused by connecting task
                var busyErrorDetail = busyError.AdditionalInfo
                    as IBusyErrorDetail;
                if ((busyErrorDetail != null) &&
                    (busyErrorDetail.Reason == BusyErrorReasonType.ConnectingDevice))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes the settings to save.
        /// </summary>
        private object MakeSettingsToSave(object targetModel)
        {
            // The settings type is chosen by the runtime type of the model in the order receiver,
            // channel, portable base unit; any other model gives null.
            if (targetModel is IReceiver)
            {
                return this.DeviceSettingManager.MakeReceiverSettings(targetModel as IReceiver);
            }
            else if (targetModel is IReceiverChannel)
            {
                return this.DeviceSettingManager.MakeTransmitterSettings(targetModel as IReceiverChannel);
            }
            else if (targetModel is IPortableBaseUnit)
            {
                return this.DeviceSettingManager.MakePortableBaseUnitSettings(targetModel as IPortableBaseUnit);
            }

            return null;
        }

        /// <summary>
        /// Makes the settings to load.
        /// </summary>
        private object MakeSettingsToLoad(object targetModel, string filePath)
        {
            // Chooses the file reader by the same type order as MakeSettingsToSave; what a failed
            // read returns is up to the setting manager, and a null result makes
            // ExecuteLoadSingleSettings stop.
            if (targetModel is IReceiver)
            {
                return this.DeviceSettingManager.ReadReceiverSettingsFromFile(filePath);
            }
            else if (targetModel is IReceiverChannel)
            {
                return this.DeviceSettingManager.ReadTransmitterSettingsFromFile(filePath);
            }
            else if (targetModel is IPortableBaseUnit)
            {
                return this.DeviceSettingManager.ReadPortableBaseUnitSettingsFromFile(filePath);
            }

            return null;
        }

        /// <summary>
        /// Receiver portabilities equal.
        /// </summary>
        private static bool ReceiverPortabilitiesEqual(IReceiver receiver, IReceiverSettings receiverSettings)
        {
            // True when the settings' device model and the receiver's model are both portable or
            // both not portable, in effect an equality test on that one property.
            return (((receiverSettings.DeviceModel.IsForPortableReceiver()) &&
                (receiver.Model.IsForPortableReceiver())) ||
                ((!receiverSettings.DeviceModel.IsForPortableReceiver()) &&
                (!receiver.Model.IsForPortableReceiver())));
        }

        #region About Load/Save single settings
        /// <summary>
        /// Gets the file filter for load single settings.
        /// </summary>
        private static string GetFileFilterForLoadSingleSettings(object targetModel)
        {
            // Builds a file dialog filter of label|pattern pairs. Receivers accept two extensions,
            // listed as two separate filter entries, while channels and portable base units accept
            // one each; any other model gets an empty filter.
            string prefix = "Single Setting file";

            if (targetModel is IReceiver)
            {
                return string.Format(
                    "{0} (*.sdwr2)|*.sdwr2|{0} (*.sdwr)|*.sdwr",
                    prefix);
            }
            else if (targetModel is IReceiverChannel)
            {
                return string.Format(
                    "{0} (*.sdwt)|*.sdwt",
                    prefix);
            }
            else if (targetModel is IPortableBaseUnit)
            {
                return string.Format(
                    "{0} (*.spb)|*.spb",
                    prefix);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the device for single settings target model.
        /// </summary>
        private static IDevice GetDeviceForSingleSettingsTargetModel(object model)
        {
            // Reduces a single-settings target to the device whose address is compared: a channel
            // maps to its owning receiver, and a receiver or PB maps to itself.
            if (model is IReceiver)
            {
                return model as IReceiver;
            }
            else if (model is IReceiverChannel)
            {
                return (model as IReceiverChannel).Receiver;
            }
            else if (model is IPortableBaseUnit)
            {
                return model as IPortableBaseUnit;
            }

            return null;
        }

        /// <summary>
        /// Determines whether [save or load single settings target device is connecting] [the specified target model].
        /// </summary>
        private static bool SaveOrLoadSingleSettingsTargetDeviceIsConnecting(
            object targetModel, IAutoDeviceConnector autoConnector)
        {
            // Compares by IP address, so a different device object with the same address also
            // counts as connecting; if nothing is connecting, the result is false.
            var target = GetDeviceForSingleSettingsTargetModel(targetModel);
            IDevice connectingDevice = autoConnector.ConnectingDevice;
            return ((connectingDevice != null) &&
                connectingDevice.IPAddress.Equals(target.IPAddress));
        }

        /// <summary>
        /// Executes the load single settings.
        /// </summary>
        private void ExecuteLoadSingleSettings(object targetModel)
        {
            // The dialog request is sent synchronously through the messenger, and the receiving
            // view is expected to fill in FileName before Send returns.
            var message = new OpenOpenFileDialogMessage();
            message.Title = "Open a setting file";
            message.InitialDirectory = this.Configuration.SettingFileDirectoryPath;
            message.Filter = GetFileFilterForLoadSingleSettings(targetModel);
            message.Multiselect = false;

            Messenger.Default.Send(message, OpenOpenFileDialogMessage.Token);

            string fileName = message.FileName;
            // An empty or null FileName is how cancelling the dialog shows up here, and nothing
            // further happens.
            if (string.IsNullOrEmpty(fileName))
            {
                // User selected Cancel.
                return;
            }

            object s = MakeSettingsToLoad(targetModel, fileName);
            if (s == null)
            {
                return;
            }
            else
            {
                // A receiver settings file is rejected with an error box when its portability
                // differs from the selected receiver's; channel and PB settings skip this check.
                if ((targetModel is IReceiver) &&
                    (s is IReceiverSettings) &&
                    (!ReceiverPortabilitiesEqual(targetModel as IReceiver, s as IReceiverSettings)))
                {
                    new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "This file is not supported for your selected receiver.")
                        .Do(x => x.Caption = "Load Single Settings")
                        .Do(x => x.Image = MessageBoxImage.Hand).Send();

                    return;
                }
                else
                {
                    // Only the bare file name, without its directory, is passed to the load
                    // window, together with the target and the parsed settings.
                    Messenger.Default.Send(
                        new OpenLoadSingleSettingsWindowMessage(
                        targetModel, s, Path.GetFileName(fileName)),
                        OpenLoadSingleSettingsWindowMessage.Token);
                }
            }
        }
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// General diagnostic logger for this type, used here for the deletion timing.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
