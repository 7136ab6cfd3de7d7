/*
 * Backs the main window of Wireless Studio. It holds the project title, running mode,
 * detail/simple display mode and panel visibility that the window binds to, plus the commands
 * behind the menus. The constructor checks and stores the injected services, builds the long-lived
 * commands and subscribes to change notifications. Those notifications are mostly marshalled to
 * the UI thread and re-raised as bound properties. Most commands either open a window by sending a
 * Messenger message with its token, or run an activity such as saving, loading settings or
 * changing the running mode. The commands that read device data suspend automatic device
 * connection while they run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;


#region Using Directives

#endregion

namespace Sony.WirelessStudio.ViewModels
{
    using Sony.WirelessStudio.ViewModels.Commands;
    using Sony.WirelessStudio.Toolkit;

    /// <summary>
    /// Provides a view model for the main window.
    /// </summary>
    public class MainViewModel
        : ViewModelBase
    {
        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>
        /// <param name="appVersion">The application version.</param>
        /// <param name="appDetailedVersion">The detailed version of the application.</param>
        public MainViewModel(String appVersion, String appDetailedVersion)
            : this(appVersion,
                   appDetailedVersion,
                   Context.Instance.ModelLocator.GetInstance<IConfiguration>(),
                   Context.Instance.ModelLocator.GetInstance<IProjectManager>(),
                   Context.Instance.ModelLocator.GetInstance<IProjectRepository>(),
                   Context.Instance.ModelLocator.GetInstance<IDwlNc>(),
                   Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>(),
                   Context.Instance.ModelLocator.GetInstance<IDisplaySettings>(),
                   Context.Instance.ModelLocator.GetInstance<IRunningModeChanger>(),
                   Context.Instance.ModelLocator.GetInstance<IDeviceSettingManager>(),
                   Context.Instance.ModelLocator.GetInstance<ILoadSettingManager>(),
                   Context.Instance.ModelLocator.GetInstance<ISpectrumChannelScanManager>(),
                   Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>(),
                   Context.Instance.ModelLocator.GetInstance<ISpectrumScanParameterForAnalyzer>())
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>
        /// <param name="appVersion">The application version.</param>
        /// <param name="appDetailedVersion">The detailed version of the application.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="projectManager">The project manager.</param>
        /// <param name="projectRepository">The project repository.</param>
        /// <param name="dwlNc">The DWL and NC information manager.</param>
        /// <param name="settingLock">The setting lock.</param>
        /// <param name="displaySettings">The display settings.</param>
        /// <param name="runningModeChanger">The running mode changer.</param>
        /// <param name="deviceSettingManager">The manager of the device settings.</param>
        /// <param name="loadSettingManager">The load setting manager.</param>
        /// <param name="spectrumChannelScanManager">The spectrum channel scan manager.</param>
        /// <param name="statusViewerManager">The status viewer manager.</param>
        /// <param name="spectrumScanParameterForAnalyzer">Manager of spectrum scan parameter for the spectrum analyzer.</param>
        public MainViewModel(String appVersion, String appDetailedVersion,
                             IConfiguration configuration, IProjectManager projectManager, IProjectRepository projectRepository,
                             IDwlNc dwlNc, ISettingLockSetting settingLock, IDisplaySettings displaySettings, IRunningModeChanger runningModeChanger,
                             IDeviceSettingManager deviceSettingManager, ILoadSettingManager loadSettingManager,
                             ISpectrumChannelScanManager spectrumChannelScanManager,
                             IStatusViewerManager statusViewerManager, ISpectrumScanParameterForAnalyzer spectrumScanParameterForAnalyzer)
        {
            // Every argument is required. The first null found throws ArgumentNullException naming
            // that parameter, before anything is stored or subscribed, so a failed construction
            // leaves no handler attached to any service.
            if (appVersion == null)
            {
                throw new ArgumentNullException("appVersion");
            }
            if (appDetailedVersion == null)
            {
                throw new ArgumentNullException("appDetailedVersion");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (projectManager == null)
            {
                throw new ArgumentNullException("projectManager");
            }
            if (projectRepository == null)
            {
                throw new ArgumentNullException("projectRepository");
            }
            if (dwlNc == null)
            {
                throw new ArgumentNullException("dwlNc");
            }
            if (settingLock == null)
            {
                throw new ArgumentNullException("settingLock");
            }
            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }
            if (runningModeChanger == null)
            {
                throw new ArgumentNullException("runningModeChanger");
            }
            if (deviceSettingManager == null)
            {
                throw new ArgumentNullException("deviceSettingManager");
            }
            if (loadSettingManager == null)
            {
                throw new ArgumentNullException("loadSettingManager");
            }
            if (spectrumChannelScanManager == null)
            {
                throw new ArgumentNullException("spectrumChannelScanManager");
            }
            if (statusViewerManager == null)
            {
                throw new ArgumentNullException("statusViewerManager");
            }
            if (spectrumScanParameterForAnalyzer == null)
            {
                throw new ArgumentNullException("spectrumScanParameterForAnalyzer");
            }

            this.ApplicationVersion = appVersion;
            this.ApplicationDetailedVersion = appDetailedVersion;

            // These services are stored once and never replaced. The canExecute lambdas read them
            // whenever WPF re-queries command state, so they must stay valid for the life of this
            // instance.
            this.Configuration = configuration;
            this.ProjectManager = projectManager;
            this.ProjectRepository = projectRepository;
            this.DwlNc = dwlNc;
            this.SettingLockSetting = settingLock;
            this.DisplaySettings = displaySettings;
            this.RunningModeChanger = runningModeChanger;
            this.DeviceSettingManager = deviceSettingManager;
            this.LoadSettingManager = loadSettingManager;
            this.SpectrumChannelScanManager = spectrumChannelScanManager;
            this.StatusViewerManager = statusViewerManager;
            this.SpectrumScanParameterForAnalyzer = spectrumScanParameterForAnalyzer;

            // Unlike the services above, these two are resolved from the model locator even when
            // the injecting constructor is used, so a caller of that constructor cannot supply
            // them.
            this.RouterSetting = Context.Instance.ModelLocator.GetInstance<IRouterSetting>();
            this.NetworkInterfaceSetting = Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>();

            // Create commands.
            this.LoadSettingsOfAllDevicesCommand = this.CreateLoadSettingsOfAllDevicesCommand();
            // The three load-settings variants are built once and kept. LoadSettingsCommand picks
            // one of them by the current mode and forwards both CanExecute and Execute to it.
            this.LoadSettingsOfAllDevicesAndTransmittersCommand = this.CreateLoadSettingsOfAllDevicesAndTransmittersCommand();
            this.LoadSettingsOfSelectedDevicesAndTransmittersCommand = this.CreateLoadSettingsOfSelectedDevicesAndTransmittersCommand();
            // These commands are taken from the command repository rather than built here, so
            // their behaviour and enabled state are defined there.
            this.SearchDevicesCommand = CommandRepository.Instance.SearchDevicesCommand;
            this.AddNewDeviceCommand = CommandRepository.Instance.AddNewDeviceCommand;
            this.OmitIPAddressListCommand = CommandRepository.Instance.OmitIPAddressListCommand;
            this.SettingLockCommand = CommandRepository.Instance.SettingLockCommand;
            this.DisplaySettingsCommand = CommandRepository.Instance.DisplaySettingsCommand;
            this.RegionSettingCommand = CommandRepository.Instance.RegionSettingCommand;
            this.LinkToMessageLogCommand = CommandRepository.Instance.LinkToMessageLogCommand;
            // The file and frequency-edit commands are created once here. Other commands, such as
            // PairingWizardCommand, are properties that build a new RelayCommand on every read.
            this.NewCommand = this.CreateNewCommand();
            this.OpenCommand = this.CreateOpenCommand();
            this.SaveCommand = this.CreateSaveCommand();
            this.SaveAsCommand = this.CreateSaveAsCommand();
            this.FreqEditCommand = this.CreateFreqEditCommand();
            this.FreqEditUpCommand = this.CreateFreqEditUpCommand();
            this.FreqEditDownCommand = this.CreateFreqEditDownCommand();

            // Load-settings starts enabled; only the setter below changes it afterwards, and it
            // raises a change only when the value differs.
            this.LoadSettingsEnabled = true;

            // Subscribe to property changed events.
            PropertyChangedEventHelper.Observe(this.Configuration, this.Configuration_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ProjectRepository, this.ProjectRepository_PropertyChanged);
            // The scan manager handler reacts to any property change and recomputes
            // IsSpectrumChannelScanning from RunningTask. ChannelPlanAdviserCommand depends on
            // that flag.
            PropertyChangedEventHelper.Observe(this.SpectrumChannelScanManager, this.ScanManager_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.LoadSettingManager, this.LoadSettingManager_PropertyChanged);

            // A Lock value of exactly 1 turns the setting lock on; any other value turns it off.
            // The SettingLockViewModel is created only in the locked case, so in the other case
            // that property stays null.
            if (this.DwlNc.General.Lock == 1)
            {
                this.SettingLockSetting.IsLocked = true;
                this.SettingLockViewModel = new SettingLockViewModel(settingLock);
            }
            else
            {
                this.SettingLockSetting.IsLocked = false;
            }

            // This item changes depending on the model (dwl.General.Location).
            if (this.DwlNc.General.Location == Location.Japan)
            {
                // These combo labels are fixed at construction from the location stored in DwlNc.
                // The LoadAll…HeaderString properties instead re-read Configuration.Location on
                // every access.
                this.ItemStringAllDevices = "All PBs and RXs";
                this.ItemStringAllDevicesAndTXs = "All PBs, RXs and TXs";
                this.ItemStringSelectDevicesAndTXs = "Select PBs, RXs and TXs";
            }
            else
            {
                this.ItemStringAllDevices = "All RXs";
                this.ItemStringAllDevicesAndTXs = "All RXs and TXs";
                this.ItemStringSelectDevicesAndTXs = "Select RXs and TXs";
            }

            // The auto-connect status model is created last and released in Cleanup.
            this.AutoConnectStatus = new AutoConnectStatusViewModel();
        }

        /// <summary>
        /// Called once the docking layout has loaded. It switches to the simple display only when
        /// the saved MainDisplay is Simple. A saved Detail display leaves the initial state,
        /// detailMode true and isStatusDetailShown true, unchanged.
        /// </summary>
        public void OnAvalonDockLoaded()
        {
            if (this.DwlNc.General.MainDisplay == MainDisplay.Simple)
            {
                // Display the simple mode.
                this.simpleMode = true;
                // The backing field is set directly so the SimpleMode setter does not run. That
                // setter would write MainDisplay back, send ChangeMainDisplayModeMessage and save
                // DwlNc, none of which is needed when only restoring the saved state.
                this.RaisePropertyChanged("SimpleMode");

                // Trace: DetailMode goes from true to false, raises DetailMode and sets SimpleMode
                // = true, which finds simpleMode already true and returns. The Detail branch is
                // skipped because the new value is false, so nothing is saved or sent. The status
                // viewer and status detail are then matched by hand.
                this.DetailMode = false;
                this.StatusViewerManager.CurrentMainDisplay = MainDisplay.Simple;
                this.IsStatusDetailShown = false;
            }
        }
        #endregion

        #region Public Properties
        #region Version and copy rights
        /// <summary>
        /// Get-only and assigned once in the constructor. Read only when the version window is
        /// opened.
        /// </summary>
        private String ApplicationVersion { get; }

        private String ApplicationDetailedVersion { get; }

        /// <summary>
        /// Gets or sets the version and copyright information.
        /// </summary>
        /// <value>The version and copyright information to display.</value>
        public String Copyright { get; set; }
        #endregion
        #region Titles
        /// <summary>
        /// Fixed base of the window title. Title appends the project file name to it when one
        /// exists.
        /// </summary>
        private String TitleBase
        {
            get { return "Wireless Studio"; }
        }
        #endregion
        #region Managers

        /// <summary>
        /// The service properties below are get-only and set once in the constructor, so each keeps
        /// the same instance for the object's lifetime.
        /// </summary>
        private IConfiguration Configuration { get; }

        private IProjectManager ProjectManager { get; }

        private IProjectRepository ProjectRepository { get; }

        private IDwlNc DwlNc { get; }

        private ISettingLockSetting SettingLockSetting { get; }

        private IDisplaySettings DisplaySettings { get; }

        private IRunningModeChanger RunningModeChanger { get; }

        private IDeviceSettingManager DeviceSettingManager { get; }

        private ILoadSettingManager LoadSettingManager { get; }

        private ISpectrumChannelScanManager SpectrumChannelScanManager { get; }

        /// <summary>
        /// Starts false. It is written only by ScanManager_PropertyChanged, so it stays false until
        /// the scan manager raises its first change. ChannelPlanAdviserCommand reads it to refuse
        /// opening while a scan task runs.
        /// </summary>
        private Boolean IsSpectrumChannelScanning { get; set; }

        private IStatusViewerManager StatusViewerManager { get; }

        private ISpectrumScanParameterForAnalyzer SpectrumScanParameterForAnalyzer { get; }

        private IRouterSetting RouterSetting { get; }
        private INetworkInterfaceSetting NetworkInterfaceSetting { get; }

        /// <summary>
        /// Null unless DwlNc reported Lock == 1 during construction.
        /// </summary>
        private SettingLockViewModel SettingLockViewModel { get; }
        #endregion

        /// <summary>
        /// Gets or sets the current project.
        /// </summary>
        /// <value>The current project.</value>
        private IProject currentProject;
        /// <summary>
        /// Mirrors ProjectRepository.CurrentProject. It is assigned from
        /// ProjectRepository_PropertyChanged on the UI thread, not set by the commands directly.
        /// </summary>
        private IProject CurrentProject
        {
            get
            {
                return this.currentProject;
            }
            set
            {
                // Assigning the project already held does nothing, so no duplicate subscription is
                // made and no change is raised.
                if (this.currentProject != value)
                {
                    // The old project is detached before the field is replaced, so its
                    // AssociatedFilePath changes stop refreshing the title. The new one is then
                    // attached so its file-path changes do.
                    PropertyChangedEventHelper.Unobserve(this.currentProject, this.CurrentProject_PropertyChanged);
                    this.currentProject = value;
                    PropertyChangedEventHelper.Observe(this.currentProject, this.CurrentProject_PropertyChanged);
                    this.RaisePropertyChanged("CurrentProject");
                    // Raises Title, because the title is derived from the current project's file
                    // path.
                    this.OnCurrentProjectChanged();
                }
            }
        }
        /// <summary>
        /// Removes all object references from the current instance.
        /// </summary>
        public override void Cleanup()
        {
            // Detaches the handlers from the current project, project repository and configuration
            // so those longer-lived objects stop calling back into this view model.
            PropertyChangedEventHelper.Unobserve(this.CurrentProject, this.CurrentProject_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ProjectRepository, this.ProjectRepository_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.Configuration, this.Configuration_PropertyChanged);

            // The auto-connect status model is cleaned up before the base class clears its own
            // registrations.
            this.AutoConnectStatus.Cleanup();

            base.Cleanup();
        }

        /// <summary>
        /// Gets the window title.
        /// </summary>
        /// <value>The window title.</value>
        public String Title
        {
            get
            {
                // The null-conditional chain yields null when there is no project or no associated
                // file, giving the bare base title. For example, a project saved as …\stage.dwl3
                // gives "Wireless Studio - stage.dwl3".
                String filePath = this.CurrentProject?.AssociatedFileInfo?.FilePath;

                return filePath != null
                    ? TitleBase + " - " + Path.GetFileName(filePath)
                    : TitleBase;
            }
        }

        /// <summary>
        /// Gets or sets the new command.
        /// </summary>
        /// <value>The new command.</value>
        public ICommand NewCommand { get; set; }

        /// <summary>
        /// Flow: offer to save the current project, clear the analyzer and channel-plan data, then
        /// create the new project and wait for that task to finish.
        /// </summary>
        private ICommand CreateNewCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    // LogOP is the operation logger. Each user action is recorded with an
                    // "@OPERATION" entry before anything else runs.
                    LogOP.Info("@OPERATION New");
                    Boolean resultOfSave;

                    // A false return stops the command before any data is cleared, so the open
                    // project and its analyzer data are kept intact.
                    if (SaveProjectActivity.SaveCurrentProjectIfNecessary(out resultOfSave) == false)
                    {
                        return;
                    }

                    // Stale channel-plan, recommended GP/CH and spectrum-analyzer data are cleared
                    // before the new project exists, so none of it carries over.
                    this.InitializeDataForNewFile();

                    // Create a new project.
                    var task = this.ProjectManager.CreateNewProject();
                    // The command waits for project creation to finish before it checks the result
                    // code.
                    task.WaitUntilDone();
                    // A failure is only logged. The data cleared above stays cleared, and the
                    // project repository decides what the current project is.
                    if (task.Result.ResultCode == TaskResultCode.Error)
                    {
                        Log.Error("Failed to create new project");
                    }
                },
                canExecute: () =>
                {
                    // ForceOffline disables New regardless of the project manager; otherwise the
                    // manager's CanCreateNewProject decides.
                    return (this.Configuration.RunningMode == RunningMode.ForceOffline)
                        ? false
                        : this.ProjectManager.CanCreateNewProject;
                });
        }

        /// <summary>
        /// Gets or sets the open command.
        /// </summary>
        /// <value>The open command.</value>
        public ICommand OpenCommand { get; set; }

        /// <summary>
        /// Flow: ask for a file first, then offer to save the current project, clear analyzer data
        /// and load. Cancelling the file dialog therefore never triggers the save prompt or clears
        /// anything.
        /// </summary>
        private ICommand CreateOpenCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION Open");
                    // Open a dialog box.
                    var message =
                        new OpenOpenFileDialogMessage()
                        .Do(x => x.Title = "Open a setting file")
                        .Do(x => x.Filter = "Wireless Studio Setting file (*.dwl3)|*.dwl3|Wireless Studio Setting file (*.dwl2)|*.dwl2|Wireless Studio Setting file (*.dwl)|*.dwl|All Files (*.*)|*.*")
                        .Do(x => x.InitialDirectory = this.Configuration.InitialProjectDirectoryPath)
                        .Do(x => x.CreateInitialDirectoryIfNotExist = true)
                        .Send();

                    // A false dialog result means the user cancelled, and the command returns
                    // before touching the current project.
                    if (message.Result == false)
                    {
                        return;
                    }

                    Boolean resultOfSave;

                    if (SaveProjectActivity.SaveCurrentProjectIfNecessary(out resultOfSave) == false)
                    {
                        return;
                    }

                    // Data is cleared only after the save prompt succeeds, so loading the chosen
                    // file starts from empty analyzer and channel-plan state.
                    this.InitializeDataForNewFile();

                    // Load the project.
                    LoadProjectActivity.Execute(dwlFilePath: message.FileName);
                },
                canExecute: () =>
                {
                    // Same rule as New: ForceOffline disables opening; otherwise the project
                    // manager decides.
                    return (this.Configuration.RunningMode == RunningMode.ForceOffline)
                        ? false
                        : this.ProjectManager.CanLoadProjectFromFile;
                });
        }

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Saves through SaveProjectActivity. The out flag reports whether anything was actually
        /// written.
        /// </summary>
        private ICommand CreateSaveCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION Save");
                    Boolean anyFileOperationPerformed = false;

                    // Save the project.
                    SaveProjectActivity.ExecuteSave(out anyFileOperationPerformed);
                    // The title is refreshed only when a file operation happened, because only
                    // then can the associated file name have changed.
                    if (anyFileOperationPerformed)
                    {
                        this.RaisePropertyChanged("Title");
                    }
                },
                canExecute: () =>
                {
                    // Enablement is delegated entirely to SaveProjectActivity.
                    return SaveProjectActivity.CanExecuteSave();
                });
        }

        /// <summary>
        /// Gets or sets the save as command.
        /// </summary>
        /// <value>The save as command.</value>
        public ICommand SaveAsCommand { get; set; }

        /// <summary>
        /// Same pattern as Save, but through ExecuteSaveAs, which may give the project a new file
        /// and therefore a new title.
        /// </summary>
        private ICommand CreateSaveAsCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION Save As");
                    Boolean anyFileOperationPerformed = false;

                    // Execute "Save As".
                    SaveProjectActivity.ExecuteSaveAs(out anyFileOperationPerformed);
                    // Title is re-raised only after a real file operation. A cancelled Save As
                    // leaves the title as it was.
                    if (anyFileOperationPerformed)
                    {
                        this.RaisePropertyChanged("Title");
                    }
                },
                canExecute: () =>
                {
                    return SaveProjectActivity.CanExecuteSaveAs();
                });
        }

        /// <summary>
        /// Gets the load settings of all devices command.
        /// </summary>
        /// <value>The load settings of all devices command.</value>
        public ICommand LoadSettingsOfAllDevicesCommand { get; }

        /// <summary>
        /// Loads settings from all devices without transmitters. The load-setting manager builds
        /// the scheme only after the user confirms.
        /// </summary>
        private ICommand CreateLoadSettingsOfAllDevicesCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION All Base unit's and All Receiver's settings");
                    // The activity is checked again inside execute, because state may have changed
                    // since WPF last queried canExecute. Confirm(false) shows the all-devices
                    // confirmation, not the selected-devices one.
                    if (LoadSettingsActivity.CanExecute() == false)
                    {
                        return;
                    }
                    if (LoadSettingsActivity.Confirm(false) == false)
                    {
                        return;
                    }

                    // withTransmitters false leaves transmitters out of the scheme; the command
                    // below differs only in passing true.
                    LoadSettingsActivity.Execute
                        (scheme: this.LoadSettingManager.CreateLoadSettingsScheme(withTransmitters: false));
                },
                canExecute: () =>
                {
                    return this.LoadSettingManager.CanExecuteLoadSettings();
                });
        }

        /// <summary>
        /// Gets the load settings of all devices and transmitters command.
        /// </summary>
        /// <value>The load settings of all devices and transmitters command.</value>
        public ICommand LoadSettingsOfAllDevicesAndTransmittersCommand { get; }

        /// <summary>
        /// Identical to the all-devices command except that the scheme includes transmitters.
        /// </summary>
        private ICommand CreateLoadSettingsOfAllDevicesAndTransmittersCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION All Base unit's, All Receiver's and All Transmitter's settings");

                    // The same two gates as the all-devices command apply: the activity must still
                    // be runnable and the user must confirm.
                    if (LoadSettingsActivity.CanExecute() == false)
                    {
                        return;
                    }
                    if (LoadSettingsActivity.Confirm(false) == false)
                    {
                        return;
                    }

                    // withTransmitters true adds transmitters to the scheme that
                    // LoadSettingsActivity executes.
                    LoadSettingsActivity.Execute
                        (scheme: this.LoadSettingManager.CreateLoadSettingsScheme(withTransmitters: true));
                },
                canExecute: () =>
                {
                    return this.LoadSettingManager.CanExecuteLoadSettings();
                });
        }

        /// <summary>
        /// Gets the load settings of selected devices and transmitters command.
        /// </summary>
        /// <value>The load settings of selected devices and transmitters command.</value>
        public ICommand LoadSettingsOfSelectedDevicesAndTransmittersCommand { get; }

        /// <summary>
        /// Lets the user pick targets. It builds a scheme with transmitters, preselects the choices
        /// retained from the last run, shows the selection window, confirms, then retains the new
        /// choices and loads.
        /// </summary>
        private ICommand CreateLoadSettingsOfSelectedDevicesAndTransmittersCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION Select Base unit's, Receiver's and Transmitter's settings");

                    // After this check, the scheme is built and the retained state is applied
                    // before the window opens, so the dialog shows the previous selection rather
                    // than defaults.
                    if (LoadSettingsActivity.CanExecute() == false)
                    {
                        return;
                    }

                    // Retrieve the connected devices that can be configured.
                    var scheme = this.LoadSettingManager.CreateLoadSettingsScheme(withTransmitters: true);

                    // Apply the retained scheme state.
                    this.LoadSettingManager.ApplyRetainedSchemeState(scheme);

                    // Open the dialog to select the retrieved connected devices.
                    var message =
                        new OpenLoadSettingsSelectTargetWindowMessage()
                        .Do(x => x.Scheme = scheme)
                        .Send();

                    // Exit if the cancel button was clicked.
                    if (message.UserAction != CommonUserAction.OK)
                    {
                        // Any result other than OK, including closing the window, exits without
                        // retaining the edited selection.
                        return;
                    }

                    // Confirm loading of settings.
                    if (LoadSettingsActivity.Confirm(forSelectedDevices: true) == false)
                    {
                        // Declining the confirmation also exits before RetainSchemeState, so only
                        // a selection that was actually used is remembered for next time.
                        return;
                    }

                    // Retain the state of the scheme for the next time.
                    this.LoadSettingManager.RetainSchemeState(scheme);

                    // Load the settings.
                    LoadSettingsActivity.Execute
                        (scheme: scheme);
                },
                canExecute: () =>
                {
                    // All three variants share the load-setting manager's CanExecuteLoadSettings
                    // as their enablement rule.
                    return this.LoadSettingManager.CanExecuteLoadSettings();
                });
        }

        /// <summary>
        /// Gets the load-settings command.
        /// </summary>
        /// <value>The load-settings command.</value>
        public ICommand LoadSettingsCommand
        {
            // A new RelayCommand is built on every read. Both delegates dispatch on
            // LoadSettingManager.Mode, which the load-settings combo changes through
            // SelectedIndexOfLoadSettingsType.
            get
            {
                return new RelayCommand(
                    execute: () =>
                    {
                        // Execute forwards to the variant for the current mode only if that
                        // variant can run. A mode matching no case does nothing.
                        switch (this.LoadSettingManager.Mode)
                        {
                            case LoadSettingsMode.AllDevices:
                                if (this.LoadSettingsOfAllDevicesCommand.CanExecute(null))
                                {
                                    this.LoadSettingsOfAllDevicesCommand.Execute(null);
                                }
                                break;

                            case LoadSettingsMode.AllDevicesAndTransmitters:
                                if (this.LoadSettingsOfAllDevicesAndTransmittersCommand.CanExecute(null))
                                {
                                    this.LoadSettingsOfAllDevicesAndTransmittersCommand.Execute(null);
                                }
                                break;

                            case LoadSettingsMode.SelectedDevicesAndTransmitters:
                                if (this.LoadSettingsOfSelectedDevicesAndTransmittersCommand.CanExecute(null))
                                {
                                    this.LoadSettingsOfSelectedDevicesAndTransmittersCommand.Execute(null);
                                }
                                break;
                        }
                    },
                    canExecute: () =>
                    {
                        // Loading is blocked only when the lock is on and load-settings is one of
                        // the locked items. As a side effect, canExecute also writes
                        // IsEnabledLoadsettings so bound elements follow the command state.
                        if (this.SettingLockSetting.IsLocked && this.SettingLockSetting.IsLockedLoadsettings)
                        {
                            this.IsEnabledLoadsettings = false;
                            return false;
                        }
                        else
                        {
                            switch (this.LoadSettingManager.Mode)
                            {
                                case LoadSettingsMode.AllDevices:
                                    // Each case copies the chosen variant's CanExecute into
                                    // IsEnabledLoadsettings and returns it. For example, in
                                    // AllDevices mode with a runnable load, both become true.
                                    this.IsEnabledLoadsettings = this.LoadSettingsOfAllDevicesCommand.CanExecute(null);
                                    return this.IsEnabledLoadsettings;

                                case LoadSettingsMode.AllDevicesAndTransmitters:
                                    this.IsEnabledLoadsettings = this.LoadSettingsOfAllDevicesAndTransmittersCommand.CanExecute(null);
                                    return this.IsEnabledLoadsettings;

                                case LoadSettingsMode.SelectedDevicesAndTransmitters:
                                    this.IsEnabledLoadsettings = this.LoadSettingsOfSelectedDevicesAndTransmittersCommand.CanExecute(null);
                                    return this.IsEnabledLoadsettings;
                            }

                            // A mode outside the three cases disables loading and clears
                            // IsEnabledLoadsettings.
                            this.IsEnabledLoadsettings = false;
                            return false;
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Gets the search devices command.
        /// </summary>
        /// <value>The search devices command.</value>
        public ICommand SearchDevicesCommand { get; private set; }

        /// <summary>
        /// Gets the add new device command.
        /// </summary>
        /// <value>The add new device command.</value>
        public ICommand AddNewDeviceCommand { get; private set; }

        /// <summary>
        /// Gets the omit ip address list command.
        /// </summary>
        /// <value>The omit ip address list command.</value>
        public ICommand OmitIPAddressListCommand { get; private set; }

        /// <summary>
        /// Gets the setting lock command.
        /// </summary>
        /// <value>The setting lock command.</value>
        public ICommand SettingLockCommand { get; private set; }

        /// <summary>
        /// Gets the pairing wizard command.
        /// </summary>
        /// <value>The pairing wizard command.</value>
        public ICommand PairingWizardCommand
        {
            // A new command is built on each read. Execute only sends the open-wizard message; the
            // receiver of that token opens the window.
            get
            {
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Pairing wizard");
                    Messenger.Default.Send<OpenPairingWizardMessage>(new OpenPairingWizardMessage(), OpenPairingWizardMessage.Token);
                }, canExecute: () =>
                {
                    // Requires online mode. When the lock is on, the wizard must not be among the
                    // locked items: either IsLocked false or IsLockedPairingWizard false enables
                    // it.
                    return (this.Configuration.OnlineMode &&
                            (this.SettingLockSetting.IsLocked == false ||
                                this.SettingLockSetting.IsLockedPairingWizard == false));
                });
            }
        }

        /// <summary>
        /// Gets the channel plan adviser command.
        /// </summary>
        /// <value>The channel plan adviser command.</value>
        public ICommand ChannelPlanAdviserCommand
        {
            get
            {
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Channel plan adviser");
                    Messenger.Default.Send<OpenChannelPlanAdviserMessage>(new OpenChannelPlanAdviserMessage(), OpenChannelPlanAdviserMessage.Token);
                }, canExecute: () =>
                {
                    // Unlike the pairing wizard, this also works in plain Offline; only
                    // ForceOffline is excluded. It is also refused while a spectrum scan task
                    // exists, and when the adviser is locked.
                    return (this.Configuration.RunningMode != RunningMode.ForceOffline &&
                            this.IsSpectrumChannelScanning == false &&
                            (this.SettingLockSetting.IsLocked == false ||
                                this.SettingLockSetting.IsLockedChannelPlanAdviser == false));
                });
            }
        }

        /// <summary>
        /// Gets the receiver channel label setting command.
        /// </summary>
        /// <value>The receiver channel label setting command.</value>
        public ICommand ReceiverChannelLabelSettingCommand
        {
            get
            {
                // No canExecute delegate is given, so the RelayCommand is always enabled.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Receiver CH Label settings");
                    var message = new OpenReceiverChannelLabelSettingWindowMessage();
                    Messenger.Default.Send<OpenReceiverChannelLabelSettingWindowMessage>(message, OpenReceiverChannelLabelSettingWindowMessage.Token);
                });
            }
        }

        /// <summary>
        /// Gets the gp ch display setting command.
        /// </summary>
        /// <value>The gp ch display setting command.</value>
        public ICommand GpChDisplaySettingCommand
        {
            get
            {
                // The canExecute that returns true behaves the same as omitting it: the command is
                // always enabled.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION GP/CH display setting");
                    Messenger.Default.Send<OpenGpChDisplaySettingWindowMessage>(new OpenGpChDisplaySettingWindowMessage(), OpenGpChDisplaySettingWindowMessage.Token);
                },
                canExecute: () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Gets the display settings command.
        /// </summary>
        /// <value>The display settings command.</value>
        public ICommand DisplaySettingsCommand { get; private set; }

        /// <summary>
        /// Gets the other setting command.
        /// </summary>
        /// <value>The other setting command.</value>
        public ICommand OtherSettingCommand
        {
            get
            {
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Other settings");
                    Messenger.Default.Send<OpenOtherSettingWindowMessage>(new OpenOtherSettingWindowMessage(), OpenOtherSettingWindowMessage.Token);
                },
                canExecute: () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Gets the Network settings command.
        /// </summary>
        /// <value>The Network settings command.</value>
        public ICommand NetworkSettingsCommand
        {
            get
            {
                // Reads network settings from every device and then opens the settings window,
                // with automatic device connection paused the whole time.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Network settings");

                    var autoDeviceConnector = Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    try
                    {
                        // Suspending and then waiting for idle means the auto connector has
                        // finished its current work before this command connects to devices
                        // itself.
                        autoDeviceConnector.RequestSuspend();
                        autoDeviceConnector.WaitForIdle();

                        // Show the progress window and connect to Device.
                        this.ConnectToDeviceWithProgress(title: "Network settings",
                                                         messageText: "Now getting network settings...");


                        // Open the window.
                        Messenger.Default.Send<OpenNetworkSettingsWindowMessage>(new OpenNetworkSettingsWindowMessage(), OpenNetworkSettingsWindowMessage.Token);
                    }
                    finally
                    {
                        // Resume sits in finally, so automatic connection restarts even if
                        // connecting or opening the window throws.
                        autoDeviceConnector.RequestResume();
                    }
                },
                canExecute: () =>
                {
                    // Available only online, since it talks to devices.
                    return this.Configuration.OnlineMode;
                });
            }
        }

        public ICommand NetworkInterfaceSettingCommand
        {
            // A new NetworkConfigurationSettingCommand instance is returned on every read; its
            // behaviour is defined in that class.
            get { return new NetworkConfigurationSettingCommand(); }
        }

        /// <summary>
        /// Gets the startup setting command.
        /// </summary>
        /// <value>The startup setting command.</value>
        public ICommand StartupSettingCommand
        {

            get
            {
                // Always enabled. It only sends the message that opens the startup-settings
                // window.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Startup settings");
                    Messenger.Default.Send<OpenStartupSettingWindowMessage>(new OpenStartupSettingWindowMessage(), OpenStartupSettingWindowMessage.Token);
                },
                canExecute: () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Gets the region setting command.
        /// </summary>
        /// <value>The region setting command.</value>
        public ICommand RegionSettingCommand { get; private set; }

        /// <summary>
        /// Gets the link to message log command.
        /// </summary>
        /// <value>The link to message log command.</value>
        public ICommand LinkToMessageLogCommand { get; private set; }

        /// <summary>
        /// Gets the system version information command.
        /// </summary>
        /// <value>The system version information command.</value>
        public ICommand SystemVersionInformationCommand
        {
            get
            {
                // Same pattern as NetworkSettingsCommand: pause auto-connect, connect to all
                // devices with progress, open the window, and resume in finally.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION System version information");
                    var autoDeviceConnector = Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();
                    try
                    {
                        autoDeviceConnector.RequestSuspend();
                        // Waiting for idle after the suspend request keeps the auto connector and
                        // this command from using devices at the same time.
                        autoDeviceConnector.WaitForIdle();

                        // Show the progress window and connect to Device.
                        this.ConnectToDeviceWithProgress(title: "System version information",
                                                         messageText: "Now getting system version information...");

                        // Open the window.
                        Messenger.Default.Send<OpenSystemVersionInformationWindowMessage>(new OpenSystemVersionInformationWindowMessage(), OpenSystemVersionInformationWindowMessage.Token);
                    }
                    finally
                    {
                        // Resume always runs, including when the connection or window step throws.
                        autoDeviceConnector.RequestResume();
                    }
                },
                canExecute: () =>
                {
                    return this.Configuration.OnlineMode;
                });
            }
        }

        /// <summary>
        /// Gets the version information command.
        /// </summary>
        /// <value>The version information command.</value>
        public ICommand VersionInformationCommand
        {
            get
            {
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Version information");
                    Messenger.Default.Send<OpenVersionInformationWindowMessage>(
                        new OpenVersionInformationWindowMessage(this.ApplicationVersion,
                                                                this.ApplicationDetailedVersion,
                                                                this.Copyright),
                        OpenVersionInformationWindowMessage.Token);
                });
            }
        }

        /// <summary>
        /// Gets the online command.
        /// </summary>
        /// <value>The online mode command.</value>
        public ICommand OnlineCommand
        {
            get
            {
                // Only Offline moves to Online. When already Online, or in ForceOffline, the mode
                // is left alone and OnlineMode/OfflineMode are re-raised so toggled menu items
                // snap back to the actual mode.
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Online");
                    if (this.Configuration.RunningMode == RunningMode.Offline)
                    {
                        this.ChangeRunningMode(RunningMode.Online);
                    }
                    else
                    {
                        this.RaisePropertyChanged("OnlineMode");
                        this.RaisePropertyChanged("OfflineMode");
                    }
                });
            }
        }

        /// <summary>
        /// Gets the offline command.
        /// </summary>
        /// <value>The offline mode command.</value>
        public ICommand OfflineCommand
        {
            get
            {
                return new RelayCommand(execute: () =>
                {
                    LogOP.Info("@OPERATION Offline");
                    // Only Online moves to Offline. In Offline or ForceOffline the command just
                    // re-raises both flags so bound check states match the configuration again.
                    if (this.Configuration.RunningMode == RunningMode.Online)
                    {
                        this.ChangeRunningMode(RunningMode.Offline);
                    }
                    else
                    {
                        this.RaisePropertyChanged("OnlineMode");
                        this.RaisePropertyChanged("OfflineMode");
                    }
                });
            }
        }

        /// <summary>
        /// Gets the switch child view visible command.
        /// </summary>
        /// <value>The switch child view visible command.</value>
        public ICommand SwitchChildViewVisibleCommand
        {
            get
            {
                // The parameter is matched exactly, case included. An unknown string does nothing,
                // and ?.Invoke skips an event with no subscribers. The window's handlers do the
                // actual showing or hiding.
                return new RelayCommand<string>((string paramString) =>
                {
                    switch (paramString)
                    {
                        case "DeviceList":
                            this.DeviceListVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "MessageLog":
                            this.MessageLogVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "PropertyList":
                            this.PropertyListVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "ChartGrapher":
                            this.RFChartGrapherVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "ChartAnalyzer":
                            this.RFChartAnalyzerVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "SpectrumAnalyzer":
                            this.SpectrumAnalyzerVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                        case "DWXViewer":
                            this.BCDWXViewerVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Gets the switch status view visible command.
        /// </summary>
        /// <value>The switch status view visible command.</value>
        public ICommand SwitchStatusViewVisibleCommand
        {
            get
            {
                return new RelayCommand<string>((string paramString) =>
                {
                    switch (paramString)
                    {
                        case "StatusDetail":
                            // The flag is toggled first and the new value is sent with the
                            // message, so receivers see the state after the switch.
                            this.IsStatusDetailShown = !this.IsStatusDetailShown;
                            Messenger.Default.Send<SwitchStatusDetailVisibleMessage>(new SwitchStatusDetailVisibleMessage(this.IsStatusDetailShown), SwitchStatusDetailVisibleMessage.Token);
                            break;
                        case "StatusSimple":
                            this.StatusViewerSimpleVisibleChanged?.Invoke(this, EventArgs.Empty);
                            break;
                    }
                },
                (String paramString) =>
                {
                    // Enabled only in detail mode, whatever the parameter, so "StatusSimple" is
                    // also disabled while the simple display is active.
                    return this.DetailMode;
                });
            }
        }
        #endregion

        #region Bound Properties

        /// <summary>
        /// Combo labels for the three load-settings modes, fixed in the constructor by the location
        /// in DwlNc.
        /// </summary>
        public String ItemStringAllDevices { get; }

        public String ItemStringAllDevicesAndTXs { get; }

        public String ItemStringSelectDevicesAndTXs { get; }

        /// <summary>
        /// Gets or sets the index selected in ComboBox.
        /// </summary>
        public Int32 SelectedIndexOfLoadSettingsType
        {
            get
            {
                // The combo index is the enum value minus one. An invalid mode maps to index 0.
                // For example, a mode whose value is 2 shows as index 1.
                var mode = this.LoadSettingManager.Mode;
                return mode.IsValid() ? (int)mode - 1 : 0;
            }
            set
            {
                // The reverse mapping is applied with no range check, so a combo index of −1 (no
                // selection) becomes enum value 0. Change notification comes from
                // LoadSettingManager_PropertyChanged when Mode changes, not from this setter.
                this.LoadSettingManager.Mode = (LoadSettingsMode)(value + 1);
            }
        }

        private Boolean loadSettingsEnabled;

        /// <summary>
        /// Raises a change only when the value really differs.
        /// </summary>
        public Boolean LoadSettingsEnabled
        {
            get { return this.loadSettingsEnabled; }
            set
            {
                if (this.loadSettingsEnabled != value)
                {
                    this.loadSettingsEnabled = value;
                    this.RaisePropertyChanged("LoadSettingsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the online mode is on.
        /// </summary>
        /// <value><c>true</c> if this instance is online mode is on; otherwise, <c>false</c>.</value>
        public Boolean OnlineMode
        {
            get
            {
                // True only for Online. ForceOffline and Offline both read as false.
                return (this.Configuration.RunningMode == RunningMode.Online);
            }
            set
            {
                // The check compares against Configuration.OnlineMode. Setting the value the
                // configuration already has does nothing, so no dialogs or background tasks start.
                if (this.Configuration.OnlineMode == value)
                {
                    return;
                }
                // ForceOffline cannot be left through this setter; the request is silently
                // ignored.
                if (this.Configuration.RunningMode == RunningMode.ForceOffline)
                {
                    return;
                }

                // The switch may be cancelled inside ChangeRunningMode, which then re-raises
                // OnlineMode and OfflineMode so the bound control returns to the real state.
                this.ChangeRunningMode(value ? RunningMode.Online : RunningMode.Offline);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the offline mode is on.
        /// </summary>
        /// <value><c>true</c> if this instance is offline mode is on; otherwise, <c>false</c>.</value>
        public Boolean OfflineMode
        {
            get
            {
                // True for both Offline and ForceOffline, so it is not always the plain negation
                // of a stored offline flag.
                return !(this.Configuration.RunningMode == RunningMode.Online);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the detail mode is on.
        /// </summary>
        /// <value><c>true</c> if this instance is in detail mode; otherwise, <c>false</c>.</value>
        private Boolean detailMode = true;

        /// <summary>
        /// DetailMode and SimpleMode are kept opposite. Each setter sets the other, and the
        /// equality guard ends the back-and-forth after one step.
        /// </summary>
        public Boolean DetailMode
        {
            get
            {
                return this.detailMode;
            }

            set
            {
                if (this.detailMode != value)
                {
                    this.detailMode = value;
                    this.RaisePropertyChanged("DetailMode");

                    // Trace from false to true: detailMode becomes true and SimpleMode is set to
                    // false. Its setter writes false, then sets DetailMode = true, which is
                    // already true and returns. SimpleMode skips its branch because its value is
                    // false.
                    this.SimpleMode = !this.detailMode;

                    // Only the side that becomes true updates MainDisplay, notifies the status
                    // viewer and saves DwlNc. So one switch writes the setting file exactly once.
                    if (this.detailMode)
                    {
                        // Notify display of Detail.
                        this.DwlNc.General.MainDisplay = MainDisplay.Detail;
                        // The message tells listeners of the token to switch layout. The status
                        // viewer is updated directly as well.
                        Messenger.Default.Send<ChangeMainDisplayModeMessage>(new ChangeMainDisplayModeMessage(MainDisplay.Detail), ChangeMainDisplayModeMessage.Token);
                        this.StatusViewerManager.CurrentMainDisplay = MainDisplay.Detail;

                        this.IsStatusDetailShown = true;

                        this.DwlNc.Save();
                    }
                }
            }
        }

        private Boolean simpleMode;

        /// <summary>
        /// Mirror of DetailMode. Setting it true makes DetailMode false through the guarded round
        /// trip, and this setter's branch performs the single save.
        /// </summary>
        public Boolean SimpleMode
        {
            get
            {
                return this.simpleMode;
            }
            set
            {
                if (this.simpleMode != value)
                {
                    this.simpleMode = value;
                    this.RaisePropertyChanged("SimpleMode");

                    this.DetailMode = !this.simpleMode;

                    // Switching to simple also hides the status detail. Switching back to detail
                    // shows it again.
                    if (this.simpleMode)
                    {
                        // Notify display of Simple.
                        this.DwlNc.General.MainDisplay = MainDisplay.Simple;
                        Messenger.Default.Send<ChangeMainDisplayModeMessage>(new ChangeMainDisplayModeMessage(MainDisplay.Simple), ChangeMainDisplayModeMessage.Token);
                        this.StatusViewerManager.CurrentMainDisplay = MainDisplay.Simple;

                        this.IsStatusDetailShown = false;

                        this.DwlNc.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether device settings are visible.
        /// </summary>
        /// <value><c>true</c> if the device settings are visible; otherwise, <c>false</c>.</value>
        private Boolean isDeviceListVisible;

        /// <summary>
        /// This and the visibility flags below share one pattern: store the value and raise a
        /// change only when it differs, so re-assigning the same value causes no binding update.
        /// </summary>
        public Boolean IsDeviceListVisible
        {
            get { return this.isDeviceListVisible; }
            set
            {
                if (this.isDeviceListVisible != value)
                {
                    this.isDeviceListVisible = value;
                    this.RaisePropertyChanged("IsDeviceListVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether device Status is visible.
        /// </summary>
        private Boolean isStatusDetailShown = true;

        /// <summary>
        /// Starts true. It is toggled by SwitchStatusViewVisibleCommand, set false by the simple
        /// display and true by the detail display or by restoring the default layout.
        /// </summary>
        public Boolean IsStatusDetailShown
        {
            get { return this.isStatusDetailShown; }
            set
            {
                if (this.isStatusDetailShown != value)
                {
                    this.isStatusDetailShown = value;
                    this.RaisePropertyChanged("IsStatusDetailShown");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether message log is visible.
        /// </summary>
        private Boolean isMessageLogVisible;

        /// <summary>
        /// Plain bound flag for the message-log panel. Nothing in this class writes it apart from
        /// the view binding.
        /// </summary>
        public Boolean IsMessageLogVisible
        {
            get { return this.isMessageLogVisible; }
            set
            {
                if (this.isMessageLogVisible != value)
                {
                    this.isMessageLogVisible = value;
                    this.RaisePropertyChanged("IsMessageLogVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether property list is visible.
        /// </summary>
        private Boolean isPropertyListVisible;

        /// <summary>
        /// Plain bound flag for the property-list panel, with change notification only on a real
        /// change.
        /// </summary>
        public Boolean IsPropertyListVisible
        {
            get { return this.isPropertyListVisible; }
            set
            {
                if (this.isPropertyListVisible != value)
                {
                    this.isPropertyListVisible = value;
                    this.RaisePropertyChanged("IsPropertyListVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RF chart grapher is visible.
        /// </summary>
        private Boolean isRFChartGrapherVisible;

        /// <summary>
        /// Plain bound flag for the RF chart grapher panel.
        /// </summary>
        public Boolean IsRFChartGrapherVisible
        {
            get { return this.isRFChartGrapherVisible; }
            set
            {
                if (this.isRFChartGrapherVisible != value)
                {
                    this.isRFChartGrapherVisible = value;
                    this.RaisePropertyChanged("IsRFChartGrapherVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RF chart analyzer is visible.
        /// </summary>
        private Boolean isRFChartAnalyzerVisible;

        /// <summary>
        /// Plain bound flag for the RF chart analyzer panel.
        /// </summary>
        public Boolean IsRFChartAnalyzerVisible
        {
            get { return this.isRFChartAnalyzerVisible; }
            set
            {
                if (this.isRFChartAnalyzerVisible != value)
                {
                    this.isRFChartAnalyzerVisible = value;
                    this.RaisePropertyChanged("IsRFChartAnalyzerVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether spectrum analyzer is visible.
        /// </summary>
        private Boolean isSpectrumAnalyzerVisible;

        /// <summary>
        /// Plain bound flag for the spectrum analyzer panel.
        /// </summary>
        public Boolean IsSpectrumAnalyzerVisible
        {
            get { return this.isSpectrumAnalyzerVisible; }
            set
            {
                if (this.isSpectrumAnalyzerVisible != value)
                {
                    this.isSpectrumAnalyzerVisible = value;
                    this.RaisePropertyChanged("IsSpectrumAnalyzerVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether status(simple) is visible.
        /// </summary>
        private Boolean isSimpleStatusViewerVisible;

        /// <summary>
        /// Plain bound flag for the simple status viewer.
        /// </summary>
        public Boolean IsSimpleStatusViewerVisible
        {
            get { return this.isSimpleStatusViewerVisible; }
            set
            {
                if (this.isSimpleStatusViewerVisible != value)
                {
                    this.isSimpleStatusViewerVisible = value;
                    this.RaisePropertyChanged("IsSimpleStatusViewerVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether DWX viewer is visible.
        /// </summary>
        private Boolean isBCDWXViewerVisible;

        /// <summary>
        /// Plain bound flag for the DWX viewer panel.
        /// </summary>
        public Boolean IsBCDWXViewerVisible
        {
            get { return this.isBCDWXViewerVisible; }
            set
            {
                if (this.isBCDWXViewerVisible != value)
                {
                    this.isBCDWXViewerVisible = value;
                    this.RaisePropertyChanged("IsBCDWXViewerVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable loading of settings.
        /// </summary>
        private Boolean isEnabledLoadsettings;

        /// <summary>
        /// Besides the binding, it is written by the canExecute of LoadSettingsCommand each time
        /// WPF queries that command.
        /// </summary>
        public Boolean IsEnabledLoadsettings
        {
            get { return this.isEnabledLoadsettings; }
            set
            {
                if (this.isEnabledLoadsettings != value)
                {
                    this.isEnabledLoadsettings = value;
                    this.RaisePropertyChanged("IsEnabledLoadsettings");
                }
            }
        }

        /// <summary>
        /// Gets the string to be displayed in the automatic settings load menu of Device.
        /// </summary>
        public String LoadAllDevicesSettingsHeaderString
        {
            get
            {
                // Re-evaluated on every read from Configuration.Location. Japan gets the base-unit
                // wording; every other location gets the receiver-only wording.
                return (this.Configuration.Location == Location.Japan)
                    ? "All Base unit's and All Receiver's settings"
                    : "All Receiver's settings";
            }
        }

        /// <summary>
        /// Gets the string to be displayed in the automatic settings load menu of Device and Transmitter.
        /// </summary>
        public String LoadAllDevicesAndTxSettingsHeaderString
        {
            get
            {
                // Same location rule, for the menu item that includes transmitters.
                return (this.Configuration.Location == Location.Japan)
                    ? "All Base unit's, All Receiver's and All Transmitter's settings"
                    : "All Receiver's and All Transmitter's settings";
            }
        }

        /// <summary>
        /// Gets the string to be displayed in the automatic settings load menu of selected Device and Transmitter.
        /// </summary>
        public String LoadSelectedDevicesAndTxSettingsHeaderString
        {
            get
            {
                // Same location rule, for the menu item that opens the device selection window.
                return (this.Configuration.Location == Location.Japan)
                    ? "Select Base unit's, Receiver's and Transmitter's settings"
                    : "Select Receiver's and Transmitter's settings";
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Invoked when the current project has been changed.
        /// </summary>
        private void OnCurrentProjectChanged()
        {
            // Raised whenever the project object changes; CurrentProject_PropertyChanged covers a
            // change of the file path within one project.
            this.RaisePropertyChanged("Title");
        }

        #endregion

        /// <summary>
        /// Will be executed when the default layout is restored by the user.
        /// </summary>
        public void OnDefaultLayoutExecuted()
        {
            // Restoring the default layout always shows the status detail, and it also returns the
            // window to detail mode if it was in simple mode.
            this.IsStatusDetailShown = true;

            if (this.DetailMode == false)
            {
                // The fields are set directly, bypassing both setters, so no
                // ChangeMainDisplayModeMessage is sent. MainDisplay and the status viewer are
                // updated here by hand and saved once. When already in detail mode, nothing is
                // written.
                this.detailMode = true;
                this.RaisePropertyChanged("DetailMode");
                this.simpleMode = false;
                this.RaisePropertyChanged("SimpleMode");

                this.DwlNc.General.MainDisplay = MainDisplay.Detail;
                this.StatusViewerManager.CurrentMainDisplay = MainDisplay.Detail;
                this.DwlNc.Save();
            }

        }

        /// <summary>
        /// Gets the position and size of the main window from the configuration information.
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="left">Left</param>
        /// <param name="top">Top</param>
        public void GetWindowParametersFromIni(ref Int32 width, ref Int32 height, ref Int32 left, ref Int32 top)
        {
            // The incoming ref values are ignored and overwritten with the frame size and position
            // stored in DwlNc.
            width = this.DwlNc.WindowStatus.FrameWidth;
            height = this.DwlNc.WindowStatus.FrameHeight;
            left = this.DwlNc.WindowStatus.FrameLeft;
            top = this.DwlNc.WindowStatus.FrameTop;
        }

        /// <summary>
        /// Stores the position and size of the window of the configuration file.
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="left">Left</param>
        /// <param name="top">Top</param>
        public void SetWindowParametersToIni(Int32 width, Int32 height, Int32 left, Int32 top)
        {

            // All four values are stored, then DwlNc is saved immediately. Each call therefore
            // writes the settings file.
            this.DwlNc.WindowStatus.FrameWidth = width;
            this.DwlNc.WindowStatus.FrameHeight = height;
            this.DwlNc.WindowStatus.FrameLeft = left;
            this.DwlNc.WindowStatus.FrameTop = top;

            this.DwlNc.Save();
        }

        /// <summary>
        /// Gets the auto-connect status view-model.
        /// </summary>
        public AutoConnectStatusViewModel AutoConnectStatus { get; }

        #region Events

        /// <summary>
        /// Instructs the window to change the visibility of the device settings.
        /// </summary>
        public event EventHandler DeviceListVisibleChanged;

        /// <summary>
        /// Instructs the window to change the visibility of the log messages.
        /// </summary>
        public event EventHandler MessageLogVisibleChanged;

        /// <summary>
        /// Instructs the window to change the visibility of the properties list.
        /// </summary>
        public event EventHandler PropertyListVisibleChanged;

        /// <summary>
        /// Instructs the window to modify the RF chart grapher.
        /// </summary>
        public event EventHandler RFChartGrapherVisibleChanged;

        /// <summary>
        /// Instructs the window to modify the RF chart analyzer.
        /// </summary>
        public event EventHandler RFChartAnalyzerVisibleChanged;

        /// <summary>
        /// Instructs the window to modify the spectrum analyzer.
        /// </summary>
        public event EventHandler SpectrumAnalyzerVisibleChanged;

        /// <summary>
        /// Instructs the window to modify the status viewer (simple mode).
        /// </summary>
        public event EventHandler StatusViewerSimpleVisibleChanged;

        /// <summary>
        /// Instructs the window to modify the DWX viewer.
        /// </summary>
        public event EventHandler BCDWXViewerVisibleChanged;
        #endregion

        #region Event Handlers

        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The configuration may raise changes off the UI thread. Re-raising is queued to the
            // dispatcher unless the call is already on it.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // A RunningMode change refreshes both mode flags, since OfflineMode is derived
                // from the same value.
                if (e.PropertyName == "RunningMode")
                {
                    this.RaisePropertyChanged("OnlineMode");
                    this.RaisePropertyChanged("OfflineMode");
                }
            });
        }

        private void ProjectRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only the CurrentProject property matters. Assigning it through the setter moves
                // the title subscription to the new project.
                if (e.PropertyName == "CurrentProject")
                {
                    this.CurrentProject = this.ProjectRepository.CurrentProject;
                }
            });
        }

        private void CurrentProject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // A new associated file path, for example after Save As, only changes the title.
                if (e.PropertyName == "AssociatedFilePath")
                {
                    this.RaisePropertyChanged("Title");
                }
            });
        }
        private void ScanManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on whatever thread raised the event and reacts to every property name. The flag
            // is true while RunningTask is non-null.
            if (this.SpectrumChannelScanManager.RunningTask == null)
            {
                this.IsSpectrumChannelScanning = false;
            }
            else
            {
                this.IsSpectrumChannelScanning = true;
            }
        }

        private void LoadSettingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Mode changes are forwarded, re-raised on the UI thread as the combo's selected
            // index.
            if (e.PropertyName == "Mode")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.RaisePropertyChanged("SelectedIndexOfLoadSettingsType");
                });
            }
        }

        private void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises IsEnabledLoadsettings when the lock flag changes; the value itself is
            // recomputed by LoadSettingsCommand's canExecute.
            if (e.PropertyName == "IsLocked")
            {
                this.RaisePropertyChanged("IsEnabledLoadsettings");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Going Offline runs the switch in a background task behind a progress window. Going
        /// Online first offers to save changed PB configurations and checks whether Online is
        /// allowed. Any other mode value is passed straight to the mode changer.
        /// </summary>
        private void ChangeRunningMode(RunningMode runningMode)
        {
            if (runningMode == RunningMode.Offline)
            {
                Boolean shouldAbortScanning = false;
                // Only a running spectrum scan triggers the question, because going Offline
                // changes the receivers' frequency settings.
                if (this.SpectrumChannelScanManager.IsExecuting)
                {
                    var choice =
                        new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "There are scanning receivers. If you change to Offline\nmode, receivers frequency setting are changed.\nDo you want to Offline mode?")
                        .Do(x => x.Caption = "Spectrum Analyzer")
                        .Do(x => x.Image = MessageBoxImage.Question)
                        .Do(x => x.Button = MessageBoxButton.YesNo)
                        .Send();
                    // Any answer but Yes cancels. The mode flags are re-raised so the toggled menu
                    // item returns to Online.
                    if (choice.Result != MessageBoxResult.Yes)
                    {
                        this.RaisePropertyChanged("OnlineMode");
                        this.RaisePropertyChanged("OfflineMode");

                        return;
                    }

                    // The abort is deferred to the background task, so it happens on the same
                    // worker just before the mode change.
                    shouldAbortScanning = true;
                }

                var task
                    = new ConvenientBackgroundTask<Boolean>()
                        .Do(x => x.Task += (progress) =>
                        {
                            // The lambda captures shouldAbortScanning. The scan is aborted first,
                            // then the mode changes, both off the UI thread, with an indeterminate
                            // progress bar.
                            progress.IsIndeterminate = true;
                            if (shouldAbortScanning)
                            {
                                this.SpectrumChannelScanManager.Abort();
                            }
                            this.RunningModeChanger.Execute(runningMode);
                            return true;
                        });
                // The task is started before the progress window is requested, and the window is
                // given the task and its progress source to follow.
                task.Run();
                new OpenProgressWindowMessage()
                    .Do(x => x.MessageText = "Now changing to Offline mode...")
                    .Do(x => x.Title = "Change to Offline mode")
                    .Do(x => x.Task = task)
                    .Do(x => x.ProgressSource = task.ProgressSource)
                    .Send();
                // The early return keeps the final Execute call from running a second time; the
                // Offline switch happens only inside the task.
                return;
            }
            else if (RunningMode.Online == runningMode)
            {
                Boolean canceled = false;

                // The save prompt comes first. When the user cancels it, the Online check is
                // skipped.
                this.InquiryToSaveWhenPBConfigurationChanged(canceled: ref canceled);
                if (canceled == false)
                {
                    // Confirm the PB configuration.
                    if (RunningModeUtility.CheckIfRunningModeCanBeChangedToOnline() == false)
                    {
                        // A failed PB configuration check counts as a cancel, taking the same
                        // re-raise-and-return path as a cancelled save.
                        canceled = true;
                    }
                }
                if (canceled)
                {
                    // Re-raising both flags makes bindings that were toggled to Online revert to
                    // the unchanged mode.
                    this.RaisePropertyChanged("OnlineMode");
                    this.RaisePropertyChanged("OfflineMode");
                    return;
                }
            }
            // Reached for Online after both checks pass, and directly for any mode other than
            // Offline and Online. It runs synchronously on the calling thread.
            this.RunningModeChanger.Execute(runningMode);
        }

        /// <summary>
        /// Sets canceled only when the user backs out. A clean PB configuration, or a project that
        /// cannot be saved as, skips the prompt and leaves canceled false.
        /// </summary>
        private void InquiryToSaveWhenPBConfigurationChanged(ref Boolean canceled)
        {
            canceled = false;

            var pbConfigManager = Context.Instance.ModelLocator.GetInstance<IPBConfigurationManager>();

            // The prompt appears only when PB configurations are dirty and Save As is currently
            // possible.
            if (pbConfigManager.IsDirty() && SaveProjectActivity.CanExecuteSaveAs())
            {
                var result =
                    new OpenSaveConfirmationWindowMessage()
                    .Do(x => x.Title = "Wireless Studio")
                    .Do(x => x.MessageText = "PBs' configurations have been changed. If you change\nto Online mode, these configurations may be lost.\nDo you want to save to dwl3 file?")
                    .Send();

                switch (result.UserAction)
                {
                    case SaveConfirmationUserAction.Save:
                        Boolean anyFileOperationPerformed;
                        // Saving goes through Save As. If that returns false, the switch to Online
                        // is cancelled rather than risking loss of the configurations.
                        if (SaveProjectActivity.ExecuteSaveAs(out anyFileOperationPerformed) == false)
                        {
                            canceled = true;
                        }
                        break;

                    case SaveConfirmationUserAction.DontSave:
                        // "Don't save" proceeds to Online and accepts losing the changed
                        // configurations.
                        break;

                    default:
                        // Any other action, such as closing the window, is treated as cancel.
                        canceled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Connects all Device.
        /// </summary>
        /// <param name="title">Window title</param>
        /// <param name="messageText">Text displayed on the progress screen</param>
        private void ConnectToDeviceWithProgress(String title, String messageText)
        {
            // Connects to every device in the repository, shows a progress window while the
            // connection task runs, and then reports the task's errors.
            var deviceConnector = Context.Instance.ModelLocator.GetInstance<IDeviceConnector>();
            // The predicate accepts every device, so the connector is given the whole repository.
            var devices = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>().FindDevices((d) => true);
            var task = deviceConnector.Execute(devices);
            // A null task means the connector started nothing: no progress window is shown and no
            // errors are reported.
            if (task != null)
            {
                new OpenProgressWindowMessage()
                    .Do(x => x.Title = title)
                    .Do(x => x.MessageText = messageText)
                    .Do(x => x.Task = task)
                    .Do(x => x.ProgressSource = task.Status)
                    .Send();
                // The task's collected errors are passed on to DeviceErrorUtility, so failures
                // surface after the progress window rather than aborting the caller.
                DeviceErrorUtility.RespondErrors(task.Result.Errors);
            }
        }

        /// <summary>
        /// Initializes data for new file.
        /// </summary>
        private void InitializeDataForNewFile()
        {
            // Initialize CPA data.
            var cpaDataManager = Context.Instance.ModelLocator.GetInstance<ICPADataManager>();
            // Clears the channel-plan data and the file name shown in its window title, so a new
            // or opened project starts without the previous plan.
            cpaDataManager.ClearCPAData();
            cpaDataManager.CPAFileNameForWindowTitle = null;

            // Initialize Recommended GP/CH and Gp/Ch display on a Spectrum Analyzer.
            Context.Instance.ModelLocator.GetInstance<IRecommendedGpChManager>().ClearRecommendedGpCh();
            // Recommended GP/CH values are dropped and the spectrum analyzer's GP/CH overlay is
            // reset to show all GP/CH.
            Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>().DisplayType = GpChDisplayType.AllGpCh;

            // The spectrum analyzer is told to refresh its channel-plan data, which was just
            // cleared, before its own data is initialized.
            Messenger.Default.Send<UpdateCPADataOfSpectrumAnalyzerMessage>(new UpdateCPADataOfSpectrumAnalyzerMessage(), UpdateCPADataOfSpectrumAnalyzerMessage.Token);

            // Initialize Spectrum Analyzer data.
            Messenger.Default.Send<InitializeSpectrumAnalyzerDataMessage>(new InitializeSpectrumAnalyzerDataMessage(), InitializeSpectrumAnalyzerDataMessage.Token);
            // Finally, every receiver-and-band pair registered for scanning is removed from the
            // analyzer's scan parameters.
            this.SpectrumScanParameterForAnalyzer.RemoveAllScanReceiverAndBandPairs();
        }

        /// <summary>
        /// Gets the frequency edit command.
        /// </summary>
        /// <value>The FreqEdit command.</value>
        public ICommand FreqEditCommand { get; private set; }

        /// <summary>
        /// Execute only raises FreqEditing on the status viewer manager; the viewer handles the
        /// editing itself.
        /// </summary>
        private ICommand CreateFreqEditCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION FreqEditCommand");
                    this.StatusViewerManager.FreqEditing = true;
                },
                canExecute: () =>
                {
                    // All four gates must pass: online mode, detail display, not fully locked, and
                    // frequency shown in the status viewer.
                    if (this.Configuration.OnlineMode == false)
                    {
                        return false;
                    }
                    if (this.DetailMode == false)
                    {
                        return false;
                    }
                    // Editing is refused only when the lock is on and both the band/receiver and
                    // GP/CH items are locked. Locking just one of them still allows it.
                    if (this.SettingLockSetting.IsLocked && this.SettingLockSetting.IsLockedBandReceiver && this.SettingLockSetting.IsLockedGP_CH)
                    {
                        return false;
                    }

                    // With the frequency column hidden in the status viewer settings, there is
                    // nothing to edit.
                    if (this.DisplaySettings.StatusViewerFrequency == false)
                    {
                        return false;
                    }
                    return true;
                });
        }

        /// <summary>
        /// Gets the frequency increment command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand FreqEditUpCommand { get; private set; }

        private ICommand CreateFreqEditUpCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION FreqEditUpCommand");
                    // No canExecute is given, so this is always enabled. It only raises the up
                    // flag; the status viewer manager acts on it.
                    this.StatusViewerManager.FreqEditUpFlag = true;
                });
        }

        /// <summary>
        /// Gets the frequency decrement command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand FreqEditDownCommand { get; private set; }

        private ICommand CreateFreqEditDownCommand()
        {
            return new RelayCommand(
                execute: () =>
                {
                    LogOP.Info("@OPERATION FreqEditDownCommand");
                    // Always enabled, like the up command. It only raises the down flag for the
                    // status viewer manager.
                    this.StatusViewerManager.FreqEditDownFlag = true;
                });
        }

        /// <summary>
        /// Ends frequency editing when it is active but the user has not entered the frequency
        /// list. While the list is entered, the editing state is left alone.
        /// </summary>
        public void FreqEditCheck()
        {
            if (this.StatusViewerManager.FreqEditing && !this.StatusViewerManager.IsFreqListEntered)
            {
                this.StatusViewerManager.FreqEditing = false;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// GetCurrentMethod in a static initializer runs inside the type initializer, so
        /// DeclaringType is MainViewModel. Log receives errors such as a failed project creation.
        /// </summary>
        private static readonly log4net.ILog Log = Sony.WirelessStudio.ViewModels.Utilities.LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = Sony.WirelessStudio.ViewModels.Utilities.LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
