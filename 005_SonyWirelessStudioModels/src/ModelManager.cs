/*
 * Builds the model layer's service registry and hands it back as an IServiceLocator. The
 * constructor checks five startup strings, registers factories for the model services in a
 * ServiceRegistry, and stores the locator both on its own property and in the static
 * Models.ServiceLocator.Instance. Each factory looks up its dependencies in the same registry
 * inside its body, so the object graph is assembled only as services are resolved. Services backed
 * by files or settings get their locations from the IDwlNc service, whose General section supplies
 * the region, the version and relative database file names. Many concrete types are registered
 * once and exposed under several interfaces whose factories resolve that concrete type, and two
 * interfaces are registered per key with an unkeyed entry that forwards to one of the keys.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.IO;
using System.Reflection;
using IDeviceRegistrar = Sony.WirelessStudio.ModelInterfaces.IDeviceRegistrar;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SonyWirelessStudio.Tests")]

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Composition root for the models: one instance creates and publishes the service locator that
    /// the rest of the model code resolves its services from.
    /// </summary>
    public class ModelManager
    {
        #region log4net
        /// <summary>
        /// Logger named after this class; used by the two path helpers to record a fatal entry
        /// before they throw on an unsupported region.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion //log4net

        #region constructor
        /// <summary>
        /// Initializes a new instance of the ModelManager class.
        /// </summary>
        public ModelManager(string appVersion, string dwlNcIniFilePath, string appDirectoryPath, string messageLogRootDirectoryPath, string messageLogDirectoryPath)
        {
            // If CreateServiceLocator throws, for example on a null argument, the static Instance
            // below is never assigned and keeps whatever value it had before.
            this.ServiceLocator = CreateServiceLocator(appVersion, dwlNcIniFilePath
                                                     , appDirectoryPath, messageLogRootDirectoryPath, messageLogDirectoryPath);
            // Publishes the locator for code that cannot receive it through a constructor;
            // creating a second ModelManager replaces the earlier locator here.
            Models.ServiceLocator.Instance = this.ServiceLocator;
        }
        #endregion //Constructor

        #region Properties
        /// <summary>
        /// Set once by the constructor and never replaced; it is the same object that was assigned
        /// to the static Instance.
        /// </summary>
        public IServiceLocator ServiceLocator { get; }
        #endregion

        #region Method

        /// <summary>
        /// Create services for model.
        /// </summary>
        /// <returns></returns>
        public static IServiceLocator CreateServiceLocator(string appVersion, string dwlNcIniFilePath
                , string appDirectoryPath, string messageLogRootDirectoryPath, string messageLogDirectoryPath)
        {
            // All five strings are captured by the factory lambdas below, so they are checked here
            // to fail at startup instead of when the first factory that uses one runs. Only null
            // is rejected; empty strings pass through unchanged.
            if (appVersion == null)
            {
                throw new ArgumentNullException("appVersion");
            }
            if (dwlNcIniFilePath == null)
            {
                throw new ArgumentNullException("dwlNcIniFilePath");
            }
            if (appDirectoryPath == null)
            {
                throw new ArgumentNullException("appDirectoryPath");
            }
            if (messageLogRootDirectoryPath == null)
            {
                throw new ArgumentNullException("messageLogRootDirectoryPath");
            }
            if (messageLogDirectoryPath == null)
            {
                throw new ArgumentNullException("messageLogDirectoryPath");
            }

            // Factories call serviceRegistry.GetInstance inside their bodies, and several name
            // types registered further down (IConfiguration uses Configuration,
            // IDeviceBlueprintProvider uses IChannelPlanDataManager, the Dante interfaces use
            // DanteController). This works only because those factories run after this method has
            // finished registering everything.
            var serviceRegistry = new ServiceRegistry();

            // IEngine
            serviceRegistry.Register<IEngine>(() =>
            {
                return new EngineBridge();
            });

            // IApplicationInformation
            serviceRegistry.Register<IApplicationInformation>(() =>
            {
                return new ApplicationInformation(appVersion);
            });

            // IDwlNc
            serviceRegistry.Register<IDwlNc>(() =>
            {
                return new DwlNc(dwlNcIniFilePath);
            });

            // IConfiguration
            serviceRegistry.Register<IConfiguration>(() =>
            {
                // Forwards to the concrete Configuration registration that follows, so
                // IConfiguration and Configuration are produced by one factory.
                return (IConfiguration)serviceRegistry.GetInstance<Configuration>();
            });

            serviceRegistry.Register<Configuration>(() =>
            {
                // The configuration takes its region and version from the IDwlNc General section,
                // so resolving it also brings the IDwlNc service into existence.
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                return new Configuration(dwlNc.General.Location, messageLogRootDirectoryPath, messageLogDirectoryPath, dwlNc.General.Version);
            });

            // IDeviceRepository
            serviceRegistry.Register<IDeviceRepository>(() =>
            {
                // Two separately keyed repositories, Normal and Invisible, each get their own
                // DeviceRepository factory.
                return new DeviceRepository();
            }, DeviceRepositoryKeys.Normal);

            serviceRegistry.Register<IDeviceRepository>(() =>
            {
                return new DeviceRepository();
            }, DeviceRepositoryKeys.Invisible);

            serviceRegistry.Register<IDeviceRepository>(() =>
            {
                // An unkeyed request for IDeviceRepository is redirected to the Normal key, so
                // every consumer below that asks without a key (OmittedIPAddressRepository,
                // ChannelSelection, ProjectManager and others) receives the Normal repository and
                // never the Invisible one.
                return (IDeviceRepository)serviceRegistry.GetInstance<IDeviceRepository>(DeviceRepositoryKeys.Normal);
            });

            // IReceiverChannelCatalog
            serviceRegistry.Register<IReceiverChannelCatalog>(() =>
            {
                // The Normal key gives a ReceiverChannelCatalog and the DisplayableOnly key gives
                // a DisplayableReceiverChannelCatalog, a different class.
                return new ReceiverChannelCatalog();
            }, ReceiverChannelCatalogKeys.Normal);

            serviceRegistry.Register<IReceiverChannelCatalog>(() =>
            {
                return new DisplayableReceiverChannelCatalog();
            }, ReceiverChannelCatalogKeys.DisplayableOnly);

            serviceRegistry.Register<IReceiverChannelCatalog>(() =>
            {
                // As with the device repository, an unkeyed IReceiverChannelCatalog resolves
                // through the Normal key; StatusViewerManager and ProjectManager rely on this.
                return (IReceiverChannelCatalog)serviceRegistry.GetInstance<IReceiverChannelCatalog>(ReceiverChannelCatalogKeys.Normal);
            });

            // IChannelPlanDatabase
            serviceRegistry.Register<IChannelPlanDatabase>(() =>
            {
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                // The database file depends on the region in IDwlNc:
                // MakeChannelPlanDatabaseFilePath picks one of four relative names and throws for
                // any other region, so resolving this service can fail with ArgumentException.
                return new ChannelPlanDatabase(MakeChannelPlanDatabaseFilePath(appDirectoryPath, dwlNc.General));
            });

            // IOmittedIPAddressRepository
            serviceRegistry.Register<IOmittedIPAddressRepository>(() =>
            {
                return new OmittedIPAddressRepository(serviceRegistry.GetInstance<IDeviceRepository>());
            });

            // IChannelSelection
            serviceRegistry.Register<IChannelSelection>(() =>
            {
                return new ChannelSelection(serviceRegistry.GetInstance<IDeviceRepository>());
            });

            // IDeviceBlueprintProvider
            serviceRegistry.Register<IDeviceBlueprintProvider>(() =>
            {
                // Needs IChannelPlanDataManager, which is registered further down and comes from
                // the ChannelPlanDataManager factory.
                return new DeviceBlueprintProvider(serviceRegistry.GetInstance<IEngine>(), serviceRegistry.GetInstance<IConfiguration>(), serviceRegistry.GetInstance<IChannelPlanDataManager>());
            });

            // IDeviceManager
            serviceRegistry.Register<IDeviceManager>(() =>
            {
                // Needs the registrar provider, the blueprint provider, the engine and the
                // configuration, so resolving it also reaches the channel plan database through
                // the blueprint provider.
                return new DeviceManager(
                            serviceRegistry.GetInstance<IDeviceRegistrarProvider>()
                          , serviceRegistry.GetInstance<IDeviceBlueprintProvider>()
                          , serviceRegistry.GetInstance<IEngine>()
                          , serviceRegistry.GetInstance<IConfiguration>());
            });

            // IDeviceRegistrar
            serviceRegistry.Register<IDeviceRegistrar>(() =>
            {
                return new DeviceRegistrar();
            });

            // IDeviceRegistrarProvider
            serviceRegistry.Register<IDeviceRegistrarProvider>(() =>
            {
                return new DeviceRegistrarProvider();
            });

            // IStatusViewerManager
            serviceRegistry.Register<StatusViewerManager>(() =>
            {
                 // One StatusViewerManager factory serves three interfaces: IStatusViewerManager,
                 // IStatusViewerOperator and IStatusViewerPageProvider.
                 return new StatusViewerManager(serviceRegistry.GetInstance<IReceiverChannelCatalog>()
                                                , serviceRegistry.GetInstance<IChannelSelection>());
            });

            serviceRegistry.Register<IStatusViewerManager>(() =>
            {
                // Each of these interface entries resolves the concrete StatusViewerManager
                // registration rather than constructing a new object, so all three share whatever
                // reuse the registry gives that type.
                return (IStatusViewerManager)serviceRegistry.GetInstance<StatusViewerManager>();
            });
            // IStatusViewerOperator
            serviceRegistry.Register<IStatusViewerOperator>(() =>
            {
                return (IStatusViewerOperator)serviceRegistry.GetInstance<StatusViewerManager>();
            });

            // IStatusViewerPageProvider
            serviceRegistry.Register<IStatusViewerPageProvider>(() =>
            {
                return (IStatusViewerPageProvider)serviceRegistry.GetInstance<StatusViewerManager>();
            });

            // IDeviceConnector
            serviceRegistry.Register<IDeviceConnector>(() =>
            {
                return new DeviceConnector(serviceRegistry.GetInstance<IEngine>(), serviceRegistry.GetInstance<IConfiguration>());
            });

            // IChannelPlanQueryProvider
            serviceRegistry.Register<IChannelPlanQueryProvider>(() =>
            {
                return new ChannelPlanQueryProvider(serviceRegistry.GetInstance<IChannelPlanDatabase>());
            });

            // ILocationSetting
            serviceRegistry.Register<ILocationSetting>(() =>
            {
                // Location, setting lock, lock password, display and other settings all take the
                // IDwlNc service and build on its contents.
                return new LocationSetting(serviceRegistry.GetInstance<IDwlNc>());
            });

            // ISettingLockSetting
            serviceRegistry.Register<ISettingLockSetting>(() =>
            {
                return new SettingLockSetting(serviceRegistry.GetInstance<IDwlNc>());
            });

            // ILockPasswordSetting
            serviceRegistry.Register<ILockPasswordSetting>(() =>
            {
                return new LockPasswordSetting(serviceRegistry.GetInstance<IDwlNc>());
            });

            // IDisplaySettings
            serviceRegistry.Register<IDisplaySettings>(() =>
            {
                return new DisplaySettings(serviceRegistry.GetInstance<IDwlNc>());
            });

            // ITVChannelDatabase
            serviceRegistry.Register<ITVChannelDatabase>(() =>
            {
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                // The relative name from IDwlNc is joined to the application directory; for
                // example appDirectoryPath "C:\App" and a name "db\tv.dat" give
                // "C:\App\db\tv.dat". If the name is already rooted, Path.Combine returns it
                // unchanged, and a null name makes Path.Combine throw ArgumentNullException.
                return new TVChannelDatabase(Path.Combine(appDirectoryPath, dwlNc.General.CpaTV_CH));
            });

            // IOtherSetting
            serviceRegistry.Register<IOtherSetting>(() =>
            {
                return new OtherSetting(serviceRegistry.GetInstance<IDwlNc>());
            });

            // ITargetBandDatabase
            serviceRegistry.Register<ITargetBandDatabase>(() =>
            {
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                // Built the same way as the TV channel database, from a different relative name in
                // the General section.
                return new TargetBandDatabase(Path.Combine(appDirectoryPath, dwlNc.General.CpaTARGET));
            });

            // IScanParameterDatabase
            serviceRegistry.Register<IScanParameterDatabase>(() =>
            {
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                // Built the same way again; scannable band and CPA format services further down
                // depend on the target band database.
                return new ScanParameterDatabase(Path.Combine(appDirectoryPath, dwlNc.General.CpaSCAN));
            });

            // IDeviceSettingManager
            serviceRegistry.Register<IDeviceSettingManager>(() =>
            {
                return new DeviceSettingManager(serviceRegistry.GetInstance<IEngine>());
            });

            // IProjectManager
            serviceRegistry.Register<IProjectManager>(() =>
            {
                // Takes eight dependencies; the project repository it needs is registered right
                // after this entry and the display setting is registered further down.
                return new ProjectManager(serviceRegistry.GetInstance<IProjectRepository>()
                                           , serviceRegistry.GetInstance<IEngine>()
                                           , serviceRegistry.GetInstance<IConfiguration>()
                                           , serviceRegistry.GetInstance<IDeviceRepository>()
                                           , serviceRegistry.GetInstance<IStatusViewerManager>()
                                           , serviceRegistry.GetInstance<IOmittedIPAddressRepository>()
                                           , serviceRegistry.GetInstance<IReceiverChannelCatalog>()
                                           , serviceRegistry.GetInstance<IGpChDisplaySetting>());
            });
            // IProjectRepository
            serviceRegistry.Register<IProjectRepository>(() =>
            {
                return new ProjectRepository();
            });

            // IRunningModeChanger
            serviceRegistry.Register<IRunningModeChanger>(() =>
            {
                // Needs the configuration, the engine, the Normal device repository, the registrar
                // provider and the blueprint provider.
                return (IRunningModeChanger)new RunningModeChanger(
                                   serviceRegistry.GetInstance<IConfiguration>()
                                 , serviceRegistry.GetInstance<IEngine>()
                                 , serviceRegistry.GetInstance<IDeviceRepository>()
                                 , serviceRegistry.GetInstance<IDeviceRegistrarProvider>()
                                 , serviceRegistry.GetInstance<IDeviceBlueprintProvider>());
            });

            serviceRegistry.Register<ChannelPlanDataManager>(() =>
            {
                // ChannelPlanDataManager wraps the channel plan database and is exposed as both
                // IChannelPlanDataManager and IChannelPlanDataProvider through the two forwarding
                // entries below.
                return new ChannelPlanDataManager(serviceRegistry.GetInstance<IChannelPlanDatabase>());
            });

            // IChannelPlanDataManager
            serviceRegistry.Register<IChannelPlanDataManager>(() =>
            {
                return (IChannelPlanDataManager)serviceRegistry.GetInstance<ChannelPlanDataManager>();
            });

            // IChannelPlanDataProvider
            serviceRegistry.Register<IChannelPlanDataProvider>(() =>
            {
                return (IChannelPlanDataProvider)serviceRegistry.GetInstance<ChannelPlanDataManager>();
            });

            // IGpChDisplaySetting
            serviceRegistry.Register<IGpChDisplaySetting>(() =>
            {
                return new GpChDisplaySetting();
            });

            // IMessageLogManager
            serviceRegistry.Register<IMessageLogManager>(() =>
            {
                return new MessageLogManager(serviceRegistry.GetInstance<IDeviceRepository>());
            });

            serviceRegistry.Register<TransmitterConfigurationManager>(() =>
            {
                // Only the provider interface is registered for TransmitterConfigurationManager;
                // its factory resolves the concrete type.
                return new TransmitterConfigurationManager(serviceRegistry.GetInstance<IEngine>());
            });

            // ITransmitterConfigurationProvider
            serviceRegistry.Register<ITransmitterConfigurationProvider>(() =>
            {
                return (ITransmitterConfigurationProvider)serviceRegistry.GetInstance<TransmitterConfigurationManager>();
            });

            serviceRegistry.Register<IReceiverTraitProvider>(() =>
            {
                return new ReceiverTraitProvider();
            });

            serviceRegistry.Register<OnlineTransmitterTypeNameManager>(() =>
            {
                // One OnlineTransmitterTypeNameManager factory backs both the provider and the
                // manager interface registered below.
                return new OnlineTransmitterTypeNameManager(serviceRegistry.GetInstance<IEngine>());
            });

            // IOnlineTransmitterTypeNameProvider
            serviceRegistry.Register<IOnlineTransmitterTypeNameProvider>(() =>
            {
                return (IOnlineTransmitterTypeNameProvider)serviceRegistry.GetInstance<OnlineTransmitterTypeNameManager>();
            });

            // IOnlineTransmitterTypeNameManager
            serviceRegistry.Register<IOnlineTransmitterTypeNameManager>(() =>
            {
                return (IOnlineTransmitterTypeNameManager)serviceRegistry.GetInstance<OnlineTransmitterTypeNameManager>();
            });

            // ICPAFormatDatabase
            serviceRegistry.Register<ICPAFormatDatabase>(() =>
            {
                var dwlNc = serviceRegistry.GetInstance<IDwlNc>();
                // Chooses the CPA format database by region through MakeCPADatabaseFilePath, which
                // throws ArgumentException for any region other than the four it maps.
                return new CPAFormatDatabase(MakeCPADatabaseFilePath(appDirectoryPath, dwlNc.General));
            });

            // ICPAFormatDataProvider
            serviceRegistry.Register<ICPAFormatDataProvider>(() =>
            {
                // Combines the configuration with the target band and CPA format databases, so
                // resolving it can fail for the same region reason as the CPA format database.
                return new CPAFormatDataProvider(serviceRegistry.GetInstance<IConfiguration>()
                                                  , serviceRegistry.GetInstance<ITargetBandDatabase>()
                                                  , serviceRegistry.GetInstance<ICPAFormatDatabase>());
            });

            serviceRegistry.Register<CPADataManager>(() =>
            {
                // CPADataManager needs five services, and its region-dependent inputs come through
                // ICPAFormatDataProvider.
                return new CPADataManager(serviceRegistry.GetInstance<IEngine>()
                                           , serviceRegistry.GetInstance<ICPAFormatDataProvider>()
                                           , serviceRegistry.GetInstance<ITVChannelDatabase>()
                                           , serviceRegistry.GetInstance<ITargetBandDatabase>()
                                           , serviceRegistry.GetInstance<IConfiguration>());
            });

            // ICPADataManager
            serviceRegistry.Register<WirelessStudio.Models.ICPADataManager>(() =>
            {
                // Two ICPADataManager interfaces with the same name, one in Models and one in
                // ModelInterfaces, are both served by the concrete CPADataManager registration.
                return (WirelessStudio.Models.ICPADataManager)serviceRegistry.GetInstance<CPADataManager>();
            });

            // WirelessStudio.ModelInterfaces.ICPADataManager
            serviceRegistry.Register<ModelInterfaces.ICPADataManager>(() =>
            {
                return (ModelInterfaces.ICPADataManager)serviceRegistry.GetInstance<CPADataManager>();
            });

            serviceRegistry.Register<ReceiverConfigurationManager>(() =>
            {
                // ReceiverConfigurationManager, LoadSettingManager and SpectrumAnalyzerManager
                // each follow the same pair: a concrete registration and one interface entry that
                // forwards to it.
                return new ReceiverConfigurationManager();
            });

            // IReceiverConfigurationProvider
            serviceRegistry.Register<IReceiverConfigurationProvider>(() =>
            {
                return (IReceiverConfigurationProvider)serviceRegistry.GetInstance<ReceiverConfigurationManager>();
            });

            serviceRegistry.Register<LoadSettingManager>(() =>
            {
                return new LoadSettingManager();
            });

            // ILoadSettingManager
            serviceRegistry.Register<ILoadSettingManager>(() =>
            {
                return (ILoadSettingManager)serviceRegistry.GetInstance<LoadSettingManager>();
            });

            serviceRegistry.Register<SpectrumAnalyzerManager>(() =>
            {
                return new SpectrumAnalyzerManager();
            });

            // ISpectrumAnalyzerManager
            serviceRegistry.Register<ISpectrumAnalyzerManager>(() =>
            {
                return (ISpectrumAnalyzerManager)serviceRegistry.GetInstance<SpectrumAnalyzerManager>();
            });

            // ISCDATDataManager
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.ISCDATDataManager>(() =>
            {
                // Depends on the engine and on the region-based location setting.
                return new SCDATDataManager(serviceRegistry.GetInstance<IEngine>(), serviceRegistry.GetInstance<ILocationSetting>());
            });

            // ISpectrumScanParameter
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.ISpectrumScanParameter>(() =>
            {
                return new SpectrumScanParameter();
            });

            serviceRegistry.Register<SpectrumScanParameterForAnalyzer>(() =>
            {
                // SpectrumScanParameterForAnalyzer is exposed under the unqualified interface name
                // and under the ModelInterfaces one; both forward to this factory.
                return new SpectrumScanParameterForAnalyzer();
            });

            // ISpectrumScanParameterForAnalyzer
            serviceRegistry.Register<ISpectrumScanParameterForAnalyzer>(() =>
            {
                return (ISpectrumScanParameterForAnalyzer)serviceRegistry.GetInstance<SpectrumScanParameterForAnalyzer>();
            });

            // WirelessStudio.ModelInterfaces.ISpectrumScanParameterForAnalyzer
            serviceRegistry.Register<ModelInterfaces.ISpectrumScanParameterForAnalyzer>(() =>
            {
                return (ModelInterfaces.ISpectrumScanParameterForAnalyzer)serviceRegistry.GetInstance<SpectrumScanParameterForAnalyzer>();
            });

            // ISpectrumChannelScanManager
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.ISpectrumChannelScanManager>(() =>
            {
                return new SpectrumChannelScanManager();
            });

            // IScannableBandsAndReceiversManager
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IScannableBandsAndReceiversManager>(() =>
            {
                // Uses the unqualified ISpectrumScanParameterForAnalyzer entry, which forwards to
                // the concrete SpectrumScanParameterForAnalyzer.
                return new ScannableBandsAndReceiversManager(serviceRegistry.GetInstance<IDeviceRepository>()
                                                              , serviceRegistry.GetInstance<ITargetBandDatabase>()
                                                              , serviceRegistry.GetInstance<IConfiguration>()
                                                              , serviceRegistry.GetInstance<ISpectrumScanParameterForAnalyzer>());
            });

            // IRFChartGrapherManager
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartGrapherManager>(() =>
            {
                var grapher = new RFChartGrapherManager();
                // Initialize is called before the object is returned, so anyone resolving the
                // grapher receives it already initialized.
                grapher.Initialize();
                return grapher;
            });

            // IRFChartAnalyzerManager
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartAnalyzerManager>(() =>
            {
                var analyzer = new RFChartAnalyzerManager();
                // Same rule as the grapher: the analyzer is initialized inside the factory before
                // it is handed out.
                analyzer.Initialize();
                return analyzer;
            });

            // IRFChartDisplaySetting (Grapher)
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartDisplaySetting>(() =>
            {
                // IRFChartDisplaySetting is registered only under the Grapher and Analyzer keys,
                // with no unkeyed entry here, so callers have to name the chart they want.
                return new RFChartDisplaySettingForGrapher(serviceRegistry.GetInstance<IDwlNc>());
            }, ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher);

            // IRFChartDisplaySetting (Analyzer)
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartDisplaySetting>(() =>
            {
                return new RFChartDisplaySettingForAnalyzer(serviceRegistry.GetInstance<IDwlNc>());
            }, ModelInterfaces.Constants.RFChartIdentificationKeys.Analyzer);

            // IRFChartGrapherSaveSetting
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartGrapherSaveSetting>(() =>
            {
                // Like the display settings, the grapher save setting reads its values through
                // IDwlNc.
                return new RFChartGrapherSaveSetting(serviceRegistry.GetInstance<IDwlNc>());
            });

            // IRFChartAnalyzerConfiguration
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.IRFChartAnalyzerConfiguration>(() =>
            {
                return new RFChartAnalyzerConfiguration();
            });

            // ISettingListWriter
            serviceRegistry.Register<WirelessStudio.ModelInterfaces.ISettingListWriter>(() =>
            {
                // Writes setting lists from the Normal device repository and the location setting.
                return new SettingListWriter(serviceRegistry.GetInstance<IDeviceRepository>(), serviceRegistry.GetInstance<ILocationSetting>());
            });

            // DateDirectoryUpdater
            serviceRegistry.Register<DateDirectoryUpdater>(() =>
            {
                return new DateDirectoryUpdater();
            });

            serviceRegistry.Register<RecommendedGpCh>(() =>
            {
                // Both the ModelInterfaces and the Internal IRecommendedGpCh entries below resolve
                // this concrete registration and need no cast.
                return new RecommendedGpCh();
            });

            // IRecommendedGpCh
            serviceRegistry.Register<ModelInterfaces.IRecommendedGpCh>(() =>
            {
                return serviceRegistry.GetInstance<RecommendedGpCh>();
            });

            // Internal IRecommendedGpCh
            serviceRegistry.Register<Internal.IRecommendedGpCh>(() =>
            {
                return serviceRegistry.GetInstance<RecommendedGpCh>();
            });

            // IRecommendedGpChManager
            serviceRegistry.Register<IRecommendedGpChManager>(() =>
            {
                return new RecommendedGpChManager();
            });

            // INewsMessenger
            serviceRegistry.Register<INewsMessenger>(() =>
            {
                // Returns the existing NewsMessenger.Default instead of constructing a messenger.
                return NewsMessenger.Default;
            });

            // PBConfigurationChangeWatcher
            serviceRegistry.Register<PBConfigurationChangeWatcher>(() =>
            {
                // The watcher observes the project repository, the Normal device repository and
                // the configuration, and it is also exposed as IPBConfigurationManager below.
                return new PBConfigurationChangeWatcher(serviceRegistry.GetInstance<IProjectRepository>()
                                                        , serviceRegistry.GetInstance<IDeviceRepository>()
                                                        , serviceRegistry.GetInstance<IConfiguration>());
            });

            // IPBConfigurationManager
            serviceRegistry.Register<IPBConfigurationManager>(() =>
            {
                return (IPBConfigurationManager)serviceRegistry.GetInstance<PBConfigurationChangeWatcher>();
            });

            // IRouterSetting
            serviceRegistry.Register<IRouterSetting>(() =>
            {
                return new RouterSetting();
            });

            // INetworkInterfaceSetting
            serviceRegistry.Register<INetworkInterfaceSetting>(() =>
            {
                return new NetworkInterfaceSetting();
            });

            // IPAddressRangeSettings
            serviceRegistry.Register<IPAddressRangeSettings>(() =>
            {
                // IPAddressRangeSettings is a concrete class here despite its leading I; the
                // interface is ModelInterfaces.IIPAddressRangeSettings, which forwards to it.
                return new IPAddressRangeSettings();
            });

            // IPAddressRangeSettings(ModelInterface)
            serviceRegistry.Register<ModelInterfaces.IIPAddressRangeSettings>(() =>
            {
                return (ModelInterfaces.IIPAddressRangeSettings)serviceRegistry.GetInstance<IPAddressRangeSettings>();
            });

            // IAutoDeviceConnector
            serviceRegistry.Register<ModelInterfaces.IAutoDeviceConnector>(() =>
            {
                return new AutoDeviceConnector();
            });

            // IDeveloperConfiguration
            serviceRegistry.Register<ModelInterfaces.IDeveloperConfiguration>(() =>
            {
                // Reads a fixed file name, Developer.ini, from the application directory rather
                // than a name taken from IDwlNc.
                return new DeveloperConfiguration(System.IO.Path.Combine(appDirectoryPath, "Developer.ini"));
            });

            // IDanteMonitoringSettingProvider
            serviceRegistry.Register<IDanteMonitoringSettingProvider>(() =>
            {
                return new DanteMonitoringSettingProvider();
            });

            serviceRegistry.Register<IDeviceDanteSettingProvider>(() =>
            {
                return new DeviceDanteSettingProvider();
            });

            // These three Dante controller interfaces forward to the DanteController registration
            // placed after them, which works only because lookups happen when a factory runs.
            serviceRegistry.Register<Sony.WirelessStudio.Models.IDanteController>(() =>
            {
                return serviceRegistry.GetInstance<DanteController>();
            });

            serviceRegistry.Register<Sony.WirelessStudio.ModelInterfaces.IDanteController>(() =>
            {
                return serviceRegistry.GetInstance<DanteController>();
            });

            serviceRegistry.Register<IDanteControllerSetup>(() =>
            {
                return serviceRegistry.GetInstance<DanteController>();
            });

            serviceRegistry.Register<DanteController>(() =>
            {
                return new DanteController();
            });

            serviceRegistry.Register<IDanteFacilityChecker>(() =>
            {
                return serviceRegistry.GetInstance<DanteFacilityChecker>();
            });

            // The DanteFacilityChecker factory backs the IDanteFacilityChecker entry registered
            // just above it.
            serviceRegistry.Register<DanteFacilityChecker>(() =>
            {
                return new DanteFacilityChecker();
            });

            serviceRegistry.Register<AppAlertManager>(() =>
            {
                // A single AppAlertManager factory serves both the alert information provider and
                // the alert editor registered below.
                return new AppAlertManager();
            });

            serviceRegistry.Register<IAppAlertInformationProvider>(() =>
            {
                return serviceRegistry.GetInstance<AppAlertManager>();
            });

            serviceRegistry.Register<IAppAlertEditor>(() =>
            {
                return serviceRegistry.GetInstance<AppAlertManager>();
            });

            serviceRegistry.Register<DanteAlertUpdater>(() =>
            {
                // DanteAlertUpdater is registered only under its concrete type.
                return new DanteAlertUpdater();
            });

            // IDanteDeviceProvider
            serviceRegistry.Register<IDanteDeviceProvider>(() =>
            {
                // The interface is satisfied by DanteDeviceManager, a class with a different name.
                return new DanteDeviceManager();
            });

            serviceRegistry.Register<DanteNetworkConfigurationSetting>(() =>
            {
                // Both the unqualified and the ModelInterfaces IDanteNetworkConfigurationSetting
                // entries forward to this concrete registration.
                return new DanteNetworkConfigurationSetting();
            });

            serviceRegistry.Register<IDanteNetworkConfigurationSetting>(() =>
            {
                return serviceRegistry.GetInstance<DanteNetworkConfigurationSetting>();
            });

            serviceRegistry.Register<ModelInterfaces.IDanteNetworkConfigurationSetting>(() =>
            {
                return serviceRegistry.GetInstance<DanteNetworkConfigurationSetting>();
            });

            // The registry is returned typed as IServiceLocator, so callers can resolve services
            // but cannot see its Register methods.
            return serviceRegistry;
        }
        #endregion //Method

        #region Method (private)
        /// <summary>
        /// Maps the IDwlNc region to one of the four relative channel plan database names in the
        /// General section and joins it to the application directory. A null dwlNcGeneral fails
        /// with NullReferenceException when Location is read.
        /// </summary>
        private static string MakeChannelPlanDatabaseFilePath(string appDirectoryPath, IDwlNcGeneral dwlNcGeneral)
        {
            string relativeChannelPlanDbPath = null;

            // For example, Location.Europe selects ChpDB2, and with appDirectoryPath "C:\App" and
            // ChpDB2 "chp\eu.db" the result is "C:\App\chp\eu.db".
            switch (dwlNcGeneral.Location)
            {
                case Location.Japan:
                    relativeChannelPlanDbPath = dwlNcGeneral.ChpDB1;
                    break;
                case Location.Europe:
                    relativeChannelPlanDbPath = dwlNcGeneral.ChpDB2;
                    break;
                case Location.America:
                    relativeChannelPlanDbPath = dwlNcGeneral.ChpDB3;
                    break;
                case Location.China:
                    relativeChannelPlanDbPath = dwlNcGeneral.ChpDB4;
                    break;
                default:
                    // Any region outside the four cases is logged as fatal and rejected. Because
                    // this runs inside a factory, the exception reaches whoever first resolves
                    // IChannelPlanDatabase or a service built on it.
                    Log.Fatal("Invalid location");
                    throw new ArgumentException("Invalid location", "dwlNcGeneral");
            }

            // A null or rooted relative name follows the Path.Combine rules: null throws
            // ArgumentNullException, and a rooted name replaces appDirectoryPath.
            return System.IO.Path.Combine(appDirectoryPath, relativeChannelPlanDbPath);
        }
        /// <summary>
        /// Uses the same region mapping as MakeChannelPlanDatabaseFilePath but reads the CpaDB1 to
        /// CpaDB4 names, and it fails in the same way for an unmapped region or a null General
        /// section.
        /// </summary>
        private static string MakeCPADatabaseFilePath(string appDirectoryPath, IDwlNcGeneral dwlNcGeneral)
        {
            string relativeCPADatabasePath = null;

            // Japan, Europe, America and China select CpaDB1 to CpaDB4 in that order; China, for
            // example, takes CpaDB4.
            switch (dwlNcGeneral.Location)
            {
                case Location.Japan:
                    relativeCPADatabasePath = dwlNcGeneral.CpaDB1;
                    break;
                case Location.Europe:
                    relativeCPADatabasePath = dwlNcGeneral.CpaDB2;
                    break;
                case Location.America:
                    relativeCPADatabasePath = dwlNcGeneral.CpaDB3;
                    break;
                case Location.China:
                    relativeCPADatabasePath = dwlNcGeneral.CpaDB4;
                    break;
                default:
                    // Throws for the same unsupported regions, which surfaces when
                    // ICPAFormatDatabase, or anything that depends on it, is first resolved.
                    Log.Fatal("Invalid location");
                    throw new ArgumentException("Invalid location", "dwlNcGeneral");
            }

            return Path.Combine(appDirectoryPath, relativeCPADatabasePath);
        }
        #endregion //Method (private)
    }
}
