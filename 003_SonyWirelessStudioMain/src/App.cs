/*
 * Runs the startup and shutdown of a WPF application. OnStartup works out the message-log root,
 * builds the model service locator and the log directory, then holds a named mutex so only one
 * instance runs unless the developer configuration allows more. It then starts the engine, sets
 * global contexts and may show a modal startup-settings dialog, whose type depends on whether an
 * existing DWL file was passed on the command line. StartupSecondHalf starts updaters, watchers
 * and the main window while a splash window runs on its own STA thread, and it sets
 * IsLaunchSucceeded last. OnExit tears down services only when that flag is set, and almost every
 * helper needs ModelLocator to have been set first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Threading;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Main.Debugging;
using Sony.WirelessStudio.Main.Utilities;

using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Services;

using Sony.WirelessStudio.Views;
using GalsaVo;

// log4net reads its configuration (the "FileAppender" writing App.log) from the program's .config file.
[assembly: log4net.Config.XmlConfigurator]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SonyWirelessStudio.Tests")]
// The program's version: AppVersionInfo reads the file's product version, which the compiler takes from it.
[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]


namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        // Log for Debug/Trace
        static readonly log4net.ILog Log = LogUtility.GetLogger(typeof(App));
        // Log for OP
        static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(typeof(App));

        /// <summary>
        /// Named system mutex held for the process lifetime when multiple processes are not
        /// allowed. It is null when that check is skipped or when acquiring failed. It is released
        /// and closed in OnExit after a successful launch, or when the startup dialog is cancelled.
        /// </summary>
        private static Mutex Mutex;

        private static string CompanyName { get { return "Sony"; } }
        private static string ProductName { get { return "WirelessStudio"; } }
        /// <summary>
        /// Shown both on the splash window and on the main view model.
        /// </summary>
        public string Copyright { get { return "Copyright 2010-2025 Sony Corporation"; } }

        private static string ExecutingAssemblyPath { get { return Assembly.GetExecutingAssembly().Location; } }
        private static string AppDirectoryPath { get { return Directory.GetParent(ExecutingAssemblyPath).FullName; } }
        /// <summary>
        /// Built by concatenation with the platform separator: the local application data folder,
        /// then the company folder, then the product folder. Log and debug paths hang off this
        /// folder.
        /// </summary>
        private static string AppDataDirectoryPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + CompanyName + Path.DirectorySeparatorChar + ProductName; } }
        /// <summary>
        /// SpecialFolder.Personal is the user's Documents folder, so setting files and message logs
        /// default to a user-visible place.
        /// </summary>
        private static string AppDocumentsDirectoryPath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Wireless Studio"); } }

        private static string DefaultLogDirectoryPath { get { return AppDataDirectoryPath + Path.DirectorySeparatorChar + "Logs"; } }
        /// <summary>
        /// Assigned only by InitializeLogDirectoryPath during OnStartup. EngineLogFilePath,
        /// CreateLogDirectory and the log4net redirection all read it afterwards, so they must not
        /// run before that call.
        /// </summary>
        private string LogDirectoryPath { get; set; }

        private string settingFileDirectoryPath;
        /// <summary>
        /// Computed on first read from the Documents path plus "Setting_File" and cached. The same
        /// value feeds both the configuration's setting-file directory and its initial project
        /// directory.
        /// </summary>
        private string SettingFileDirectoryPath
        {
            get
            {
                if (settingFileDirectoryPath == null)
                {
                    settingFileDirectoryPath = Path.Combine(AppDocumentsDirectoryPath, "Setting_File");
                }
                return settingFileDirectoryPath;
            }
        }

        private static string AppLogFileName { get { return "App.log"; } }
        private static string EngineLogFileName { get { return "Engine.log"; } }

        private string EngineLogFilePath { get { return LogDirectoryPath + Path.DirectorySeparatorChar + EngineLogFileName; } }

        private static string DebugDirectoryPath { get { return Path.Combine(AppDataDirectoryPath,"Debug"); } }


        private static string ChannelPlanDatabaseDirectoryPath { get { return Path.Combine(AppDirectoryPath, "chp"); } }

        private static string DefaultMessageLogRootDirectoryPath { get { return Path.Combine(AppDocumentsDirectoryPath, "MSG_LOG"); } }
        /// <summary>
        /// Static so the static initializer can set it before any model exists. OnStartup calls
        /// InitializeMessageLogRootDirectoryPath first, because InitializeModelManager passes this
        /// root, and the dated folder derived from it, into ModelManager.
        /// </summary>
        private static string MessageLogRootDirectoryPath { get; set; }

        private string messageLogDirectoryPath;
        /// <summary>
        /// Cached on first read, which happens in InitializeModelManager. The dated folder name is
        /// therefore fixed at startup. The RF chart default save folder and InitializeMessageLog
        /// reuse that same folder even if the date changes while the program runs.
        /// </summary>
        private string MessageLogDirectoryPath
        {
            get
            {
                if (messageLogDirectoryPath == null)
                {
                    messageLogDirectoryPath = MakeMessageLogDirectoryPath(MessageLogRootDirectoryPath);
                }
                return messageLogDirectoryPath;
            }
        }

        private static string DeviceConfigDirectoryPath{ get { return Path.Combine(AppDirectoryPath, "DeviceConfig"); } }

        private static string OdwFileName { get { return "Online_DWT_Table.odw"; } }


        
        #region Model/View Model

        // Model
        private ModelManager ModelManager { get; set; }
        /// <summary>
        /// Service locator owned by ModelManager. Nearly every method here resolves services
        /// through it, so InitializeModelLocator must run before them.
        /// </summary>
        private IServiceLocator ModelLocator { get; set; }
        // View Model
        private ServiceLocator ViewModelLocator { get; set; }
        private MessageRecipient MessageRecipient { get; set; }
        private DeviceStatusUpdater DeviceStatusUpdater { get; set; }
        private ReceiverChannelCatalogUpdater ReceiverChannelCatalogUpdater { get; set; }
        private ProjectInfoChangeWatcher ProjectInfoChangeWatcher { get; set; }
        private RunningModeChangerEventRecipient RunningModeChangerEventRecipient { get; set; }
        private RFChartGrapherManagerEventRecipient RFChartGrapherManagerEventRecipient { get; set; }
        private DanteControllerEventRecipient DanteControllerEventRecipient { get; set; }

        /// <summary>
        /// Set to true only as the last step of StartupSecondHalf. An exit after an early return
        /// (second instance, cancelled startup dialog or an exception) therefore skips the OnExit
        /// teardown of services that were never started.
        /// </summary>
        private bool IsLaunchSucceeded { get; set; }

        #endregion

        #region Multi Process
        /// <summary>
        /// Evaluated on every read, not cached. It is true only when the developer configuration is
        /// enabled and General/AllowsMultiProcesses reads true; otherwise the single-instance mutex
        /// applies.
        /// </summary>
        private bool AllowsMultiProcesses
        {
            get
            {
                var developerConfiguration = ModelLocator.GetInstance<IDeveloperConfiguration>();
                if (developerConfiguration.IsEnabled && developerConfiguration.GetBool("General", "AllowsMultiProcesses", false))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Ensures InitializeMessageLog runs at most once per session. It is set either when a DWL
        /// startup mode goes online, or on the first configuration change seen in online mode.
        /// OnExit sends the output-folder message only when it is set.
        /// </summary>
        private bool IsMessageLogInitialized { get; set; }

        /// Initialize LogDirectoryPath and logSettingFilePath.
        /// Reflect them to log4net if the LogDirectoryPath is custom-specified.
        private void InitializeLogDirectoryPath()
        {
            // Resolution example. LogDirectory "sub" gives DefaultLogDirectoryPath\sub, and a
            // rooted value such as D:\logs is used as is. A missing or empty value, or a disabled
            // developer configuration, keeps the default.
            string logDirectoryPath = DefaultLogDirectoryPath;
            var developerConfiguration = ModelLocator.GetInstance<IDeveloperConfiguration>();
            if (developerConfiguration.IsEnabled)
            {
                var logDirectory = developerConfiguration.GetString("General", "LogDirectory", null);
                if (!string.IsNullOrEmpty(logDirectory))
                {
                    if (Path.IsPathRooted(logDirectory))
                    {
                        logDirectoryPath = logDirectory;
                    }
                    else
                    {
                        logDirectoryPath = Path.Combine(DefaultLogDirectoryPath, logDirectory);
                    }
                }
                // Create subdirectory to avoid log file lock when multi process running.
                if (AllowsMultiProcesses)
                {
                    // The suffix is the current local time as yyyyMMdd-HHmmss, giving each process
                    // its own folder. A null result aborts OnStartup through the exception below.
                    var newDirPath = DirectoryUtility.CreateNewDirectoryWithSuffix(logDirectoryPath, DateTime.Now.ToString("yyyyMMdd-HHmmss"));
                    if (newDirPath != null)
                    {
                        logDirectoryPath = newDirPath;
                    }
                    else
                    {
                        throw new Exception("Creating unique log directory failed.");
                    }
                }
            }

            LogDirectoryPath = logDirectoryPath;

            // When the chosen path equals the default, the log4net FileAppender is left exactly as
            // the .config file set it up.
            if (LogDirectoryPath != DefaultLogDirectoryPath)
            {
                // Reflect the LogDirectoryPath to log4net
                ChangeLogDirectoryOfLog4Net();
            }
        }

        private void ChangeLogDirectoryOfLog4Net()
        {
            // Change the LogDirectory
            var repository = (log4net.Repository.Hierarchy.Hierarchy)Log.Logger.Repository;
            // Looks up the appender named "FileAppender" on the root logger and keeps only its
            // file name (for example App.log). It moves that file into LogDirectoryPath.
            // ActivateOptions is what makes log4net reopen the file at the new location.
            var fileAppender = repository.Root.GetAppender("FileAppender") as log4net.Appender.FileAppender;
            var fileName = fileAppender.File;
            fileAppender.File = Path.Combine(LogDirectoryPath, Path.GetFileName(fileName));
            fileAppender.ActivateOptions();
        }

        private void CreateLogDirectory()
        {
            // CreateDirectory succeeds silently when the folder already exists. The Exists check
            // turns any other outcome into an exception that ends OnStartup before the engine
            // tries to log there.
            var directoryInfo = Directory.CreateDirectory(LogDirectoryPath);
            if (!directoryInfo.Exists)
            {
                throw new Exception();
            }
        }


        #region Settings
        private void InitializeEngine()
        {
            var engine = ModelLocator.GetInstance<IEngine>();
            // The engine logger is started before Initialize, and a false return from either call
            // throws. Initialize receives the location from the DWL-NC general settings, the
            // DeviceConfig folder and the polling settings built by
            // MakeDevicePollingConfiguration.
            if (!engine.StartLogger(EngineLogFilePath, 2))
            {
                throw new Exception("Failed to engine bridge start logger");
            }

            var dwlDc = ModelLocator.GetInstance<IDwlNc>();
            if (!engine.Initialize(dwlDc.General.Location, DeviceConfigDirectoryPath, MakeDevicePollingConfiguration(dwlDc)))
            {
                throw new Exception("Failed to initialize engine bridge");
            }
        }

        private void UninitializeEngine()
        {
            // Reverses InitializeEngine: uninitialize first, then stop the logger. The
            // null-conditional calls skip either step when the locator yields no engine.
            ModelLocator.GetInstance<IEngine>()?.Uninitialize();
            ModelLocator.GetInstance<IEngine>()?.EndLogger();
        }
        #endregion


        private void StartDeviceStatusUpdater()
        {
            // Start methods of this shape return early if an instance already exists, so a
            // repeated call does not create a second updater.
            if (DeviceStatusUpdater != null) return;
            DeviceStatusUpdater = new DeviceStatusUpdater(
                ModelLocator.GetInstance<IEngine>(),
                ModelLocator.GetInstance<IDeviceRepository>(),
                ModelLocator.GetInstance<IConfiguration>());
        }

        /// <summary>
        /// Stop methods call Cleanup and then clear the property, so a later Start builds a fresh
        /// instance. Calling Stop when nothing was started does nothing.
        /// </summary>
        private void StopDeviceStatusUpdater()
        {
            DeviceStatusUpdater?.Cleanup();
            DeviceStatusUpdater = null;
        }

        private void StartReceiverChannelCatalogUpdater()
        {
            ReceiverChannelCatalogUpdater = new ReceiverChannelCatalogUpdater(
                ModelLocator.GetInstance<IReceiverChannelCatalog>(),
                ModelLocator.GetInstance<IDeviceRepository>());
        }

        private void StopReceiverChannelCatalogUpdater()
        {
            ReceiverChannelCatalogUpdater?.Cleanup();
            ReceiverChannelCatalogUpdater = null;
        }


        private void StartProjectInfoChangeWatcher()
        {
            if (ProjectInfoChangeWatcher != null) return;
            ProjectInfoChangeWatcher = new ProjectInfoChangeWatcher(
                ModelLocator.GetInstance<IProjectRepository>(),
                ModelLocator.GetInstance<IDeviceRepository>(),
                ModelLocator.GetInstance<IStatusViewerManager>(),
                ModelLocator.GetInstance<IOmittedIPAddressRepository>());
        }

        private void StopProjectInfoChangeWatcher()
        {
            ProjectInfoChangeWatcher?.Cleanup();
            ProjectInfoChangeWatcher = null;
        }


        private void StartRunningModeChangerEventRecipient()
        {
            if (RunningModeChangerEventRecipient != null) return;
            RunningModeChangerEventRecipient = new RunningModeChangerEventRecipient();
        }

        private void StopRunningModeChangerEventRecipient()
        {
            RunningModeChangerEventRecipient?.Cleanup();
            RunningModeChangerEventRecipient = null;
        }


        private void InitializeRFChartGrapherManagerEventRecipient()
        {
            if (RFChartGrapherManagerEventRecipient != null) return;

            RFChartGrapherManagerEventRecipient = new RFChartGrapherManagerEventRecipient();
        }

        private void UninitializeRFChartGrapherManagerEventRecipient()
        {
            RFChartGrapherManagerEventRecipient?.Cleanup();
            RFChartGrapherManagerEventRecipient = null;
        }


        private void InitializeRunningMode()
        {
            // Every launch puts both the engine and the configuration's RunningMode into Offline
            // before any startup activity runs.
            ModelLocator.GetInstance<IEngine>().Offline();
            ModelLocator.GetInstance<IConfiguration>().RunningMode = RunningMode.Offline;
        }


        private void InitializeChannelPlanDataInBackground()
        {
            var channelPlanDataManager = ModelLocator.GetInstance<IChannelPlanDataManager>();
            // The task is started and discarded. StartupSecondHalf continues without waiting, so
            // the data may still be loading when the main window appears, and exceptions thrown
            // inside Initialize are not observed here.
            _ = Task.Factory.StartNew(() =>
            {
                channelPlanDataManager.Initialize();
            });
        }

        private void InitializeCPAFormatDataInBackground()
        {
            var CPAFormatDataProvider = ModelLocator.GetInstance<ICPAFormatDataProvider>();
            _ = Task.Factory.StartNew(() =>
            {
                CPAFormatDataProvider.Initialize();
            });
        }


        #region Message Log
        /// <summary>
        /// Reads Developer.ini beside the executable with its own DeveloperConfiguration instance,
        /// because it runs before ModelManager and its locator exist. Unlike the log directory, the
        /// configured value is used as given, rooted or not. An empty value falls back to the
        /// Documents MSG_LOG default.
        /// </summary>
        private static void InitializeMessageLogRootDirectoryPath()
        {
            var messageLogRootDirectory = DefaultMessageLogRootDirectoryPath;
            var developerConfiguration = new Models.DeveloperConfiguration(Path.Combine(AppDirectoryPath, "Developer.ini"));
            if (developerConfiguration.IsEnabled)
            {
                var messageLogDirectory = developerConfiguration.GetString("General", "MessageLogDirectory", messageLogRootDirectory);
                if (!string.IsNullOrEmpty(messageLogDirectory))
                {
                    messageLogRootDirectory = messageLogDirectory;
                }
            }
            MessageLogRootDirectoryPath = messageLogRootDirectory;
        }

        private void InitializeMessageLog()
        {
            var engine = ModelLocator.GetInstance<IEngine>();
            // Hands the engine the root folder, this session's dated folder and the file name
            // MessageLog.csv.
            engine.InitializeMessageLog(MessageLogRootDirectoryPath, MessageLogDirectoryPath, "MessageLog.csv");
        }

        /// <summary>
        /// For a date string D, the result is root\D if that folder does not exist, otherwise the
        /// first missing one of root\D_2, root\D_3 and so on. The method only tests for existence
        /// and creates nothing.
        /// </summary>
        private static string MakeMessageLogDirectoryPath(string rootDirectory)
        {
            var dateString = DateTime.Now.ToString("yyyyMMdd");
            string path = Path.Combine(rootDirectory, dateString);
            if (Directory.Exists(path))
            {
                uint n = 2;
                while (true)
                {
                    var directoryName = string.Format("{0}_{1}", dateString, n);
                    path = Path.Combine(rootDirectory, directoryName);
                    if (!Directory.Exists(path)) break;
                    ++n;
                }
            }
            return path;
        }
        #endregion


        #region Project
        private void InitializeProject(string dwlFilePath)
        {
            if (dwlFilePath != null)
            {
                ViewModels.Activities.LoadProjectActivity.Execute(dwlFilePath);
            }
            else
            {
                var projectManager = ModelLocator.GetInstance<IProjectManager>();
                projectManager.CreateNewProject();
            }
        }
        #endregion

        #region RFChartGrapherSaveSetting

        private void InitializeRFChartGrapherDefaultAutoSaveFolder()
        {
            var saveSetting = ModelLocator.GetInstance<IRFChartGrapherSaveSetting>();
            // The RF chart grapher's default auto-save folder is this session's dated message-log
            // folder.
            saveSetting.DefaultSaveFolder = MessageLogDirectoryPath;
        }

        private void AdjustRFChartGrapherAutoSaveFolder()
        {
            var saveSetting = ModelLocator.GetInstance<IRFChartGrapherSaveSetting>();
            // Runs after the default is set. A custom folder that is enabled but no longer exists
            // on disk is turned off and cleared, so saving falls back to the default folder.
            if (saveSetting.CustomSaveFolderEnabled)
            {
                if (!Directory.Exists(saveSetting.CustomSaveFolder))
                {
                    // Use Default save folder
                    saveSetting.CustomSaveFolderEnabled = false;
                    saveSetting.CustomSaveFolder = string.Empty;
                }
            }
        }

        #endregion

        #region Configuration

        #region InitializeConfiguration

        private void InitializeSettingFileDirectoryPath()
        {
            var configuration = ModelLocator.GetInstance<Models.Configuration>();
            // Resolved as the concrete Models.Configuration to set its SettingFileDirectoryPath.
            // InitializeProjectConfiguration sets InitialProjectDirectoryPath on the same type to
            // the same folder.
            configuration.SettingFileDirectoryPath = SettingFileDirectoryPath;
        }

        private void InitializeProjectConfiguration()
        {
            var configuration = ModelLocator.GetInstance<Models.Configuration>();
            configuration.InitialProjectDirectoryPath = SettingFileDirectoryPath;
        }
        #endregion

        #endregion

        #region AutoDeviceConnector

        private void InitializeAutoDeviceConnector()
        {
            // Instantiate to activate
            var connector = ModelLocator.GetInstance<IAutoDeviceConnector>();
        }

        private void UninitializeAutoDeviceConnector()
        {
            // Resolves the connector through the locator again and hands it to CleanupUtility
            // during OnExit.
            var connector = ModelLocator.GetInstance<IAutoDeviceConnector>();
            CleanupUtility.Cleanup(connector);
        }


        #region RandomDeviceStatusUpdater

        private RandomDeviceStatusUpdater RandomDeviceStatusUpdater { get; set; }

        private void StartRandomDeviceStatusUpdater()
        {
            if (RandomDeviceStatusUpdater != null) return;
            RandomDeviceStatusUpdater = new RandomDeviceStatusUpdater(
                ModelLocator.GetInstance<IDeviceRepository>(),
                Application.Current.Dispatcher);
        }

        private void StopRandomDeviceStatusUpdater()
        {
            RandomDeviceStatusUpdater?.Cleanup();
            RandomDeviceStatusUpdater = null;
        }
        #endregion

        #region XmlDeviceStatusUpdater

        private XmlDeviceStatusUpdater XmlDeviceStatusUpdater { get; set; }

        private void StartXmlDeviceStatusUpdater()
        {
            if (XmlDeviceStatusUpdater != null) return;
            // The same folder as DebugDirectoryPath\Devices, built by concatenation. It is created
            // first, then the updater is constructed with the application dispatcher and started.
            var filePath = AppDataDirectoryPath + Path.DirectorySeparatorChar + "Debug" + Path.DirectorySeparatorChar + "Devices";
            Directory.CreateDirectory(filePath);
            XmlDeviceStatusUpdater = new XmlDeviceStatusUpdater(filePath, Dispatcher);
            XmlDeviceStatusUpdater.Start();
        }

        private void StopXmlDeviceStatusUpdater()
        {
            // Stop runs before Cleanup, and both are skipped when the updater was never started.
            XmlDeviceStatusUpdater?.Stop();
            XmlDeviceStatusUpdater?.Cleanup();
            XmlDeviceStatusUpdater = null;
        }

        #endregion
        #endregion

        #region DebugCommandManager
        /// <summary>
        /// Non-null only when Developer.ini is enabled; it is created in StartDebuggingFacilities
        /// over the Debug folder.
        /// </summary>
        private CommandManager DebugCommandManager { get; set; }

        /// <summary>
        /// An enabled Developer.ini starts the debugging commands (the pipe and the Debug\cmd file) and
        /// the XML status files; StatusViewer/StatusMeterDemo also feeds the receivers random demo status.
        /// </summary>
        private void StartDebuggingFacilities()
        {
            var developerConfiguration = ModelLocator.GetInstance<IDeveloperConfiguration>();
            // This demo flag is checked on its own, without testing IsEnabled here, unlike the XML
            // updater and command manager below.
            if (developerConfiguration.GetBool("StatusViewer", "StatusMeterDemo", false))
            {
                StartRandomDeviceStatusUpdater();
            }
            if (developerConfiguration.IsEnabled)
            {
                StartXmlDeviceStatusUpdater();
                DebugCommandManager = new CommandManager(ModelLocator.GetInstance<IDeviceRepository>(), DebugDirectoryPath);
            }
        }
        #endregion

        #region Event Handlers

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // This must be set before InitializeLogDirectoryPath()
            // because developerConfiguration.GetString() is not called yet.
            IsLaunchSucceeded = false;
            // Must precede InitializeModelManager, which passes the message-log root and the dated
            // folder derived from it into ModelManager.
            InitializeMessageLogRootDirectoryPath();
            // MVVM Light
            DispatcherHelper.Initialize();

            // Version
            var version = new AppVersionInfo();
            // ModelManager and then ModelLocator must exist before InitializeLogDirectoryPath,
            // which resolves the developer configuration through the locator.
            InitializeModelManager(version);
            InitializeModelLocator();

            // Directory & Files
            InitializeLogDirectoryPath();

            if (e.Args.Length > 0)
            {
                LogOP.InfoFormat("@OPERATION Args: {0}", e.Args);
            }
            else
            {
                LogOP.Info("@OPERATION");
            }

            Log.InfoFormat("Version = " + version.Version);

            #region Multi Process
            // The mutex is created unowned and tested with WaitOne(0), which returns at once. A
            // second instance closes its handle, requests Shutdown and returns, leaving
            // IsLaunchSucceeded false so OnExit skips teardown.
            if (!AllowsMultiProcesses)
            {
                Mutex = new Mutex(false, "WirelessStudio Mutex");
                // Make sure the app instance is single
                if (!Mutex.WaitOne(0, false))
                {
                    Mutex.Close();
                    Mutex = null;
                    Shutdown();
                    return;
                }
            }
            #endregion

            Log.InfoFormat("Location = {0}", ModelLocator.GetInstance<IConfiguration>().Location);

            InitializeViewModelLocator();

            // The log folder is created before InitializeEngine starts the engine logger writing
            // Engine.log into it.
            CreateLogDirectory();
            InitializeEngine();

            ModelLocator.GetInstance<IDanteControllerSetup>().Startup(LogDirectoryPath);
            
            // Global singletons are set before any window or view model is built, because those
            // are created right after and may read them.
            Context.Instance = new AppContext(ModelLocator, ViewModelLocator);
            CommandRepository.Instance = new AppCommandRepository(ModelLocator);
            MessageRecipient = new MessageRecipient(ModelLocator);

            // The main window is constructed now but not shown. If the startup dialog is cancelled
            // it is closed unused.
            var mainWindow = new MainWindow();

            var dwlDc     = ModelLocator.GetInstance<IDwlNc>(); 
            var dwlFilePath = GetDwlFilePath(e.Args);
            // Only an argument with a DWL extension that also exists on disk selects the DWL path.
            // Anything else, including a missing file, falls back to the EXE startup path.
            var isValidDwl = dwlFilePath != null && File.Exists(dwlFilePath);

            Window startupWindow = null;
            if (isValidDwl)
            {
                // A stored flag of 0 shows the startup-settings dialog. Any other value skips it,
                // and the stored StartupDWL or StartupEXE mode is used directly below.
                if (dwlDc.General.FlgStartupDWL == 0)
                {
                    startupWindow = new StartupSettingFromDwlWindow();
                    startupWindow.DataContext = new StartupSettingFromDwlViewModel(dwlDc);
                }
            }
            else
            {
                if (dwlDc.General.FlgStartupEXE == 0)
                {
                    startupWindow = new StartupSettingFromExeWindow();
                    startupWindow.DataContext = new StartupSettingFromExeViewModel((dwlDc.General.StartupEXE == 0), dwlDc);
                }
            }

            if (startupWindow != null)
            {
                // InvokeAsync queues Activate on the UI dispatcher, so it runs once ShowDialog's
                // modal message loop is pumping and the dialog has been shown.
                this.Dispatcher.InvokeAsync(() =>
                {
                    startupWindow.Activate();
                });
                startupWindow.ShowDialog();

                // A DialogResult of false or null counts as cancelled. The main window is closed
                // and the mutex released, and the rest of startup is skipped with
                // IsLaunchSucceeded still false.
                if (startupWindow.DialogResult != true)
                {
                    mainWindow.Close();

                    Mutex?.ReleaseMutex();
                    Mutex?.Close();
                    return;
                }
            }

            // The splash thread starts only after the dialog. StartupSecondHalf blocks in
            // WaitForSplashPreparation until the splash window exists.
            StartSplashThread();

            if (isValidDwl)
            {
                // The stored integers from the DWL-NC general settings are cast straight to the
                // startup-mode enums.
                StartupSecondHalfFromDwl(e.Args, mainWindow, (StartupModeFromDWL)dwlDc.General.StartupDWL, dwlFilePath);
            }
            else
            {
                StartupSecondHalfFromExe(e.Args, mainWindow, (StartupModeFromEXE)dwlDc.General.StartupEXE);
            }

            var dante = ModelLocator.GetInstance<IDanteController>();
            // Dante facility checks start only when the controller reports the system as
            // Available. Applying network interfaces below is tried in either case.
            if (dante.DanteSystemStatus == DanteSystemStatus.Available)
            {
                ModelLocator.GetInstance<IDanteControllerSetup>().StartCheckingDanteFacilities();
            }

            ModelLocator.GetInstance<Models.IDanteNetworkConfigurationSetting>().TryApplyNetworkInterfaces();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (IsLaunchSucceeded)
            {
                // The exit message is sent before anything is stopped. The remaining steps run
                // roughly in reverse of startup, ending with the engine and then the mutex.
                Messenger.Default.Send(new AppExitingMessage(), AppExitingMessage.Token);
                UninitializeAutoDeviceConnector();
                ModelLocator.GetInstance<DateDirectoryUpdater>().Stop();
                StopXmlDeviceStatusUpdater();
                StopRandomDeviceStatusUpdater();
                if (IsMessageLogInitialized)
                {
                    // The message carries the engine's current message-log output folder and is
                    // sent only if the message log was ever initialized.
                    var message = new OutputSettingListMessage(ModelLocator.GetInstance<IEngine>().CurrentMessageLogOutputFolder);
                    Messenger.Default.Send(message, OutputSettingListMessage.Token);
                }
                ModelLocator.GetInstance<IRFChartGrapherManager>().TerminateCapture();
                ModelLocator.GetInstance<PBConfigurationChangeWatcher>().Stop();
                // Never null here, because StartupSecondHalf creates it just before setting
                // IsLaunchSucceeded.
                DanteControllerEventRecipient.Cleanup();
                UninitializeRFChartGrapherManagerEventRecipient();
                StopRunningModeChangerEventRecipient();
                StopDeviceStatusUpdater();
                StopProjectInfoChangeWatcher();
                StopReceiverChannelCatalogUpdater();
                ModelLocator.GetInstance<DanteAlertUpdater>().Cleanup();
                ModelLocator.GetInstance<IDanteControllerSetup>().Cleanup();
                UninitializeEngine();

                #region Unlocked Mutex
                Mutex?.ReleaseMutex();
                Mutex?.Close();
                #endregion
            }
            // Checked even when the launch did not succeed. Process.Start runs the application's
            // own executable again, and after a successful launch the mutex has already been
            // released above.
            if (RegionSettingViewModel.ShouldRestartApp)
            {
                Process.Start(ResourceAssembly.Location);
            }

            LogOP.Info("@OPERATION");
            base.OnExit(e);
        }

        #region Activate/Deactivate
        protected override void OnActivated(EventArgs e)
        {
            Log.Info("");
            base.OnActivated(e);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            Log.Info("");
            base.OnDeactivated(e);
        }
        #endregion

        #endregion

        private void StartupSecondHalfFromExe(string[] args, MainWindow mainWindow, StartupModeFromEXE startupModeFromEXE)
        {
            // The common second half runs first, then the EXE startup activity applies the chosen
            // mode.
            StartupSecondHalf(args, mainWindow);
            ViewModels.Activities.StartupActivity.StartupFromExe(startupModeFromEXE);
        }

        private void StartupSecondHalfFromDwl(string[] args, MainWindow mainWindow, StartupModeFromDWL startupModeFromDWL, string dwlFilePath)
        {
            StartupSecondHalf(args, mainWindow);
            // The message log starts here only for the two modes that go online. For other modes,
            // Configuration_PropertyChanged starts it later, when online mode is first observed.
            if (startupModeFromDWL == StartupModeFromDWL.LoadSettingsAndOnline || startupModeFromDWL == StartupModeFromDWL.LoadSettingsWithTXAndOnline)
            {
                // MessageLog
                InitializeMessageLog();
                IsMessageLogInitialized = true;
            }
            ViewModels.Activities.StartupActivity.StartupFromDwl(startupModeFromDWL, dwlFilePath);
        }

        private void StartupSecondHalf(string[] args, MainWindow mainWindow)
        {
            #region Configuration
            // Order matters below: paths and offline mode are set first, data loads start in the
            // background, and device configuration managers load. The RF chart default folder is
            // set before it is adjusted, then updaters and watchers start, and only then does the
            // splash progress and the window appear.
            InitializeSettingFileDirectoryPath();
            #endregion
            InitializeRunningMode();
            InitializeChannelPlanDataInBackground();
            InitializeCPAFormatDataInBackground();

            // Receiver and transmitter managers read from the DeviceConfig folder beside the
            // executable, while the ODW table is passed as a bare file name.
            ModelLocator.GetInstance<ReceiverConfigurationManager>().Load(DeviceConfigDirectoryPath);
            ModelLocator.GetInstance<IOnlineTransmitterTypeNameManager>().Load(OdwFileName);
            ModelLocator.GetInstance<TransmitterConfigurationManager>().Load(DeviceConfigDirectoryPath);

            InitializeRFChartGrapherDefaultAutoSaveFolder();
            AdjustRFChartGrapherAutoSaveFolder();
            InitializeProjectConfiguration();

            StartReceiverChannelCatalogUpdater();
            StartProjectInfoChangeWatcher();
            StartDeviceStatusUpdater();
            StartRunningModeChangerEventRecipient();
            InitializeRFChartGrapherManagerEventRecipient();
            ModelLocator.GetInstance<PBConfigurationChangeWatcher>().Start();
            StartDebuggingFacilities();
            ModelLocator.GetInstance<DateDirectoryUpdater>().Start();
            InitializeAutoDeviceConnector();
            ModelLocator.GetInstance<DanteAlertUpdater>().Initialize();

            // Blocks this thread until the splash thread has created its window, so the step texts
            // below have a window to update.
            WaitForSplashPreparation();

            SetSplashStepText("1/3");

            #region View/ViewModel
            mainWindow.Initialize();

            // mainWindow data binding
            var versionInfo = new AppVersionInfo();
            var viewModel = new MainViewModel(versionInfo.SimpleVersion, versionInfo.Version);
            viewModel.Copyright = this.Copyright;
            mainWindow.DataContext = viewModel;
            // Three save checks run in order, and the first one that cancels ends the handler and
            // keeps the window open. They are the RF chart analyzer contents, then the RF chart
            // grapher contents, then the current project through its out parameter.
            mainWindow.Closing += (s, e) =>
            {
                e.Cancel = !RFChartAnalyzerActivity.SaveAllContentsIfDirty();
                if (e.Cancel)
                {
                    return;
                }
                e.Cancel = !RFChartGrapherActivity.SaveAllContentsOnApplicationExit();
                if (e.Cancel)
                {
                    return;
                }
                bool isCanceled = false;
                SaveProjectActivity.SaveCurrentProjectIfNecessary(out isCanceled);
                e.Cancel = isCanceled;
            };

            SetSplashStepText("2/3");
            mainWindow.Show();
            #endregion

            SetSplashStepText("3/3");

            mainWindow.Activate();
            // The splash window closes only after the main window has been shown and activated.
            ShutdownSplashThread();

            if (ModelLocator.GetInstance<IDeveloperConfiguration>().IsEnabled)
            {
                // Runs after the main window is shown, because the plug-in's menu item is added to
                // that window's "mainMenu".
                LoadDeveloperPluginIfExists(ModelLocator);
            }

            // Kept in a field because Configuration_PropertyChanged reads OnlineMode from it.
            Configuration = ModelLocator.GetInstance<IConfiguration>();
            Configuration.ObserveWeakly(Configuration_PropertyChanged);

            DanteControllerEventRecipient = new DanteControllerEventRecipient();
            DanteControllerEventRecipient.CheckDanteEngineState();

            // This is the last step, so any exception earlier in startup leaves the flag false.
            IsLaunchSucceeded = true;
        }

        private static string GetDwlFilePath(string[] appArgs)
        {
            // Returns the first argument whose extension is a DWL one; for example, ["-x",
            // "a.DWL2"] gives "a.DWL2". An argument on which Path.GetExtension throws
            // ArgumentException is skipped rather than failing startup.
            foreach (string arg in appArgs)
            {
                try
                {
                    if (IsDwlFileExtension(Path.GetExtension(arg)))
                    {
                        return arg;
                    }
                }
                catch (ArgumentException)
                {
                    // nop
                }
            }

            return null;
        }

        private static bool IsDwlFileExtension(string extension)
        {
            // The comparison ignores case, so ".DWL3" matches while ".dwlx" and a null or empty
            // extension do not.
            foreach (string targetExt in new string[] {".dwl", ".dwl2", ".dwl3"})
            {
                if (string.Compare(extension, targetExt, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private static ServiceLocator CreateViewModelLocator(IServiceLocator modelLocator)
        {
            ServiceLocator viewModelLocator = new ServiceLocator();
            RegisterViewModels(viewModelLocator, modelLocator);
            return viewModelLocator;
        }

        /// <summary>
        /// Registers factories, not instances. IBlinkingTrigger is registered twice under interval
        /// keys (500 and 1000 passed to the constructor), and IRFChartSyncControlsDataManager twice
        /// under the Grapher and Analyzer keys. Those two must be resolved with a key.
        /// </summary>
        private static void RegisterViewModels(ServiceLocator viewModelLocator, IServiceLocator modelLocator)
        {
            viewModelLocator.Register<ViewModels.DataSources.IDevicePropertyTitleSourceProvider>(
                () => { return new ViewModels.DataSources.DevicePropertyTitleSourceProvider(); });
            viewModelLocator.Register<ViewModels.DataSources.IChannelPlanSourceProvider>(
                () => { return new ViewModels.DataSources.ChannelPlanSourceManager(); });
            viewModelLocator.Register<ViewModels.Utilities.IBlinkingTrigger>(
                () => { return new ViewModels.Utilities.BlinkingTrigger(500); },
                ViewModels.Constants.BlinkingInterval._500msec);
            viewModelLocator.Register<ViewModels.Utilities.IBlinkingTrigger>(
                () => { return new ViewModels.Utilities.BlinkingTrigger(1000); },
                ViewModels.Constants.BlinkingInterval._1000msec);
            viewModelLocator.Register<ViewModels.DataSources.IRFChartSyncControlsDataManager>(
                () => { return new ViewModels.DataSources.RFChartSyncControlsDataManager(); }, 
                ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher);
            viewModelLocator.Register<ViewModels.DataSources.IRFChartSyncControlsDataManager>(
                () => { return new ViewModels.DataSources.RFChartSyncControlsDataManager(); }, 
                ModelInterfaces.Constants.RFChartIdentificationKeys.Analyzer);
            viewModelLocator.Register<IReceiverChannelDataSourceProvider>(
                () => { return new ReceiverChannelDataSourceManager(); });
        }


        #region Model/ViewModel

        private void InitializeModelManager(AppVersionInfo appVerInfo)
        {
            // The DWL-NC file is looked up in the application's base directory. Reading
            // MessageLogDirectoryPath below is what first computes and caches the dated
            // message-log folder.
            string dwlNcModelPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DwlNc.DefaultFileName);
            
            ModelManager = new ModelManager(
                appVerInfo.Version, 
                dwlNcModelPath,
                AppDirectoryPath,
                MessageLogRootDirectoryPath,
                MessageLogDirectoryPath);
        }

        private void InitializeModelLocator()
        {
            ModelLocator = ModelManager.ServiceLocator;
        }

        private void InitializeViewModelLocator()
        {
            ViewModelLocator = CreateViewModelLocator(ModelLocator);
        }


        private static object MakeDevicePollingConfiguration(IDwlNc dwlDc)
        {
            // DWR timeout, status interval and retry count come from the DWL-NC network settings,
            // and so does the PB status interval. The PB timeout and both RMU values are fixed in
            // code, and the result is returned as object for engine.Initialize.
            PollingConfig config = new PollingConfig();
            config.DWR.Timeout                  = dwlDc.Network.Timeout;
            config.DWR.StatusPollingInterval    = dwlDc.Network.StatusInterval;
            config.DWR.RetryCount               = dwlDc.Network.Retry;
            config.PB.Timeout                   = 500;
            config.PB.StatusPollingInterval     = dwlDc.Network.StatusIntervalforPB;
            config.RMU.Timeout                  = 2500;
            config.RMU.StatusPollingInterval    = 3000;
            // Disable sending DiscoveryRequest
            config.DWR.BasicInfoPollingInterval = int.MaxValue;
            config.RMU.BasicInfoPollingInterval = int.MaxValue;
            config.PB.BasicInfoPollingInterval  = int.MaxValue;
            config.BC.BasicInfoPollingInterval  = int.MaxValue;
            return config;
        }

        private void Configuration_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to any property change without checking which property changed. The first
            // change seen while OnlineMode is true initializes the message log, and every later
            // change is ignored.
            if (Configuration.OnlineMode && !IsMessageLogInitialized)
            {
                InitializeMessageLog();
                IsMessageLogInitialized = true;
            }
        }

        #endregion

        #region Developer Plug-in
        /// <summary>
        /// Loads the developer assembly by reflection if the file exists and creates its PluginRoot
        /// with a parameterless constructor. It calls Initialize with the locator, then adds a
        /// non-null result of GetRootMenuItem to the main menu. Any exception along the way is only
        /// logged as a warning, so startup continues without the plug-in.
        /// </summary>
        private static void LoadDeveloperPluginIfExists(IServiceLocator serviceLocator)
        {
            try
            {
                string dllPath = Path.Combine(AppDirectoryPath, "Sony.WirelessStudio.Developer.dll");

                if (!File.Exists(dllPath)) return;

                Type pluginRootType = Assembly.LoadFrom(dllPath).GetType("Sony.WirelessStudio.Developer.PluginRoot");
                object pluginRoot = Activator.CreateInstance(pluginRootType);

                pluginRootType.GetMethod("Initialize").Invoke(pluginRoot, new object[] { serviceLocator });

                var window = Current.MainWindow;
                var menuItem = pluginRootType.GetMethod("GetRootMenuItem").Invoke(pluginRoot, null);
                if (menuItem != null)
                {
                    ((Menu)window.FindName("mainMenu")).Items.Add(menuItem);
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex.ToString());
            }
        }
        #endregion

        #region Splash

        /// <summary>
        /// Shared between the UI thread and the splash thread, and every read or write of it is
        /// done under lock(this).
        /// </summary>
        private SplashWindow _splashWindow;

        private void StartSplashThread()
        {
            Thread thread = new Thread(new ThreadStart(SplashThreadProc));
            // A WPF window needs an STA thread. Marking it as a background thread keeps it from
            // holding the process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void SplashThreadProc()
        {
            SplashWindow window;
            lock (this)
            {
                // An existing splash window makes the method return, so at most one splash is
                // created. The version text is the full version when developer configuration is
                // enabled and the simple one otherwise.
                if (_splashWindow != null)
                {
                    return;
                }
                var devConfig = ModelLocator.GetInstance<IDeveloperConfiguration>();
                var appVersion = new AppVersionInfo();
                var version = devConfig.IsEnabled ? appVersion.Version : appVersion.SimpleVersion;
                _splashWindow = new SplashWindow(version, Copyright);
                window = _splashWindow;
            }
            window.ProgressStepText = "0/3";
            window.Show();
            // Runs the splash thread's own dispatcher loop until ShutdownSplashThread calls
            // InvokeShutdown on it.
            Dispatcher.Run();
        }
        
        private void ShutdownSplashThread()
        {
            InvokeActionInSplashThread(
                delegate (SplashWindow progressWindow)
                {
                    // Runs on the splash thread: the window is closed, then its dispatcher is shut
                    // down, which ends Dispatcher.Run in SplashThreadProc and lets the thread
                    // finish.
                    progressWindow.Close();
                    progressWindow.Dispatcher.InvokeShutdown();
                }
            );

            // Cleared after the synchronous Invoke returns, so later step-text calls find no
            // window and do nothing.
            lock (this)
            {
                _splashWindow = null;
            }
        }
        
        private void InvokeActionInSplashThread(Action<SplashWindow> func)
        {
            SplashWindow window;
            lock (this)
            {
                // Only the reference is read under the lock. The synchronous Dispatcher.Invoke
                // happens outside it, so the caller does not hold the lock while waiting on the
                // splash thread, which takes the same lock itself. A null window makes the call a
                // no-op.
                window = _splashWindow;
            }

            window?.Dispatcher.Invoke(
                delegate ()
                {
                    func(window);
                });
        }

        private void SetSplashStepText(string stepText)
        {
            InvokeActionInSplashThread(
                delegate (SplashWindow splashWindow)
                {
                    splashWindow.ProgressStepText = stepText;
                });
        }

        private void WaitForSplashPreparation()
        {
            while (true)
            {
                lock (this)
                {
                    if (_splashWindow != null)
                    {
                        break;
                    }
                }
                // Polls every 10 milliseconds and takes the lock only briefly on each pass.
                Thread.Sleep(10/*[msec]*/);
            }
        }

        #endregion
    }
}
