using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Raw Dante control API. The Begin/End method pairs and their events carry out one operation
    /// in steps.
    /// </summary>
    public interface IDante
    {
        /// <summary>
        /// Returns false on failure. Every other call assumes this has succeeded.
        /// </summary>
        bool Initialize();
        bool Initialize(Object danteConfig);
        bool Uninitialize();

        bool StartLogger(string logFilePath, int logLevel);
        void EndLogger();
        bool dante_HOST_DETECT();

        /// <summary>
        /// Device detection runs between DEVICE_DETECT_BEGIN and DEVICE_DETECT_END.
        /// DanteDeviceDetectBegin and DanteDeviceDetectEnd report the result.
        /// </summary>
        bool dante_DEVICE_DETECT_BEGIN();

        bool dante_DEVICE_DETECT_END();

        /// <summary>
        /// A channel change is a batch. Call CH_SET_BEGIN, then one CH_SET per channel, then
        /// CH_SET_END.
        /// </summary>
        bool dante_CH_SET_BEGIN();

        bool dante_CH_SET(string danteName, int channelIndex);

        bool dante_CH_SET_END();

        bool dante_DEVICE_NAME_CHECK(string danteName);

        bool dante_ONLINE_MODE_SET(bool mode);

        string[] dante_get_CH_STATE();

        /// <summary>
        /// Returns a request id. Pass that id to EndGetAddress after DanteGetAddress fires.
        /// </summary>
        int BeginGetAddress(string danteName);
        string EndGetAddress(int id);

        /// <summary>
        /// Bounds how many entries SetNetworkInterfaces accepts.
        /// </summary>
        int GetMaxNumberOfNetworkInterfaces();
        bool SetNetworkInterfaces(string[] netifs);
        string[] GetAvailableSharedNetworkInterfaces();
        string[] GetSharedNetworkInterfaces();
        bool SetSharedNetworkInterfaces(string[] netifs);

        event EventHandler<DanteResultEventArgs> DanteHostDetect;
        event EventHandler<DanteResultEventArgs> DanteDeviceDetectBegin;
        event EventHandler<DanteResultEventArgs> DanteDeviceDetectEnd;
        event EventHandler<DanteResultEventArgs> DanteChSetBegin;
        event EventHandler<DanteResultEventArgs> DanteChSet;
        event EventHandler<DanteResultEventArgs> DanteChSetEnd;
        event EventHandler<DanteResultEventArgs> DanteStateChange;
        event EventHandler<DanteResultEventArgs> DanteGetAddress;
        event EventHandler<DanteResultEventArgs> DanteOnlineModeChange;
    }

    /// <summary>
    /// Wraps IDante behind typed results and events raised by the application.
    /// </summary>
    internal interface IDanteController : Sony.WirelessStudio.ModelInterfaces.IDanteController
    {
        /// <summary>
        /// Setting it starts a mode change. OnlineChanged reports the result.
        /// </summary>
        bool Online { get; set; }
        /// <summary>
        /// Null until the virtual soundcard state is known.
        /// </summary>
        DanteVSAvailability? DVSAvailability { get; }

        bool StartChangeOnlineMode(bool online);
        bool CanMonitor(string danteName);
        DanteChannelInfo[] GetChannels();
        RequestSetChannelResult RequestSetChannel(DanteChannelInfo channel);
        /// <summary>
        /// The id returned here must be passed to EndGetIPAddress once GetAddressEnded fires with
        /// that id.
        /// </summary>
        int BeginGetIPAddress(string danteName);
        string EndGetIPAddress(int id);

        event EventHandler<GenericEventArgs<bool>> OnlineChanged;
        event EventHandler<GenericEventArgs<DanteVSAvailability>> DVSAvailabilityChanged;
        event EventHandler DeviceListChanged;
        event EventHandler ChannelChanged;
        /// <summary>
        /// The flag tells whether the channel set has succeeded.
        /// </summary>
        event EventHandler<GenericEventArgs<bool>> SetChannelEnded;
        event EventHandler<GenericEventArgs<int>> GetAddressEnded;
        event EventHandler ChangingOnlineModeEnded;

        int GetMaxNumberOfNetworkInterfaces();
        bool SetNetworkInterfaces(DanteNetworkInterface[] netifs);
        DanteNetworkInterface[] GetAvailableSharedNetworkInterfaces();
        DanteNetworkInterface[] GetSharedNetworkInterfaces();
        bool SetSharedNetworkInterfaces(DanteNetworkInterface[] netifs);

        event EventHandler SharedNetworkInterfaceCandidatesChanged;
        event EventHandler SharedNetworkInterfaceSettingsChanged;
    }

    /// <summary>
    /// Lifecycle. Call Startup first and end with Cleanup from ICleanup.
    /// </summary>
    public interface IDanteControllerSetup : GalaSoft.MvvmLight.ICleanup
    {
        void Startup(string debugLogDirectory);

        /// <summary>
        /// Blocks until the Dante system status has its first value.
        /// </summary>
        void WaitForDanteSystemStatusInit();

        void StartCheckingDanteFacilities();
        void StopCheckingDanteFacilities();
    }

    internal enum DanteVSAvailability
    {
        NotInstalled,
        Unavailable,
        Available
    }

    /// <summary>
    /// Names one channel on one device.
    /// </summary>
    internal interface IDeviceChannelIdentifier
    {
        IDeviceIdentifier DeviceID { get; }
        int ChannelIndex { get; }
    }

    internal interface IDanteDevice
    {
        /// <summary>
        /// The Dante name. IDanteDeviceProvider.GetDevice looks devices up by it.
        /// </summary>
        string Id { get; }

        bool Enabled { get; }
        int MonitoredChannelIndex { get; }
        string IPAddress { get; }

        /// <summary>
        /// The result arrives later through IPAddressChanged.
        /// </summary>
        void StartUpdateIPAddress();

        event EventHandler<GenericEventArgs<bool>> EnabledChanged;
        event EventHandler<GenericEventArgs<int>> MonitoredChannelIndexChanged;
        event EventHandler<GenericEventArgs<string>> IPAddressChanged;
    }

    internal interface IDanteDeviceProvider
    {
        IDanteDevice GetDevice(string id);
    }

    internal interface IDanteFacilityChecker
    {
        DanteFacilityStatus GetFacilityStatus(DanteFacilityKind kind);

        /// <summary>
        /// The completion runs once the check ends. GetFacilityStatus is meaningful only after
        /// that.
        /// </summary>
        void StartChecking(Action completion);
    }

    public interface IDanteNetworkConfigurationSetting : Sony.WirelessStudio.ModelInterfaces.IDanteNetworkConfigurationSetting
    {
        /// <summary>
        /// Tries to apply the stored interfaces. The name allows for the attempt not succeeding.
        /// </summary>
        void TryApplyNetworkInterfaces();
    }
}
