/*
 * Loads a project file through the engine and rebuilds the model state from it. OnStarting
 * subscribes to the engine's DeviceDetected and LoadedDeviceEnd events, and OnFinished removes
 * them. Process checks the file format and asks the engine to load the file. The DeviceDetected
 * handler records each reported device and whether it may be registered, and Process polls until
 * LoadedDeviceEnd sets a flag. Process then builds status viewer pages, registers the recorded
 * devices, applies common settings, labels, channel assignments and omitted addresses, and stores
 * a new Project. Errors from device checks, registration and the common settings are merged into
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;

using log4net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using GalsaVo;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks {

internal class LoadProjectTask : TaskBase<ITaskResult> {

    #region Static

    private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #endregion
    #region Initialization

    /// <summary>
    /// Every dependency is required. The first null argument throws ArgumentNullException with its
    /// name before any property is assigned. An empty filePath passes, because only null is
    /// rejected.
    /// </summary>
    public LoadProjectTask(IProjectRepository projectRepository,
                           string             filePath,
                           IEngine            engine,
                           IDeviceBlueprintProvider    deviceBlueprintProvider,
                           IDeviceRegistrar            deviceRegistrar,
                           IDeviceRepository           deviceRepository,
                           IStatusViewerManager        statusViewerManager,
                           IOmittedIPAddressRepository omittedIPAddressRepository,
                           IReceiverChannelCatalog     receiverChannelCatalog,
                           IGpChDisplaySetting         gpchDisplaySetting)
    {
        if (projectRepository == null) {
            throw new ArgumentNullException("projectRepository");
        }
        if (filePath == null) {
            throw new ArgumentNullException("filePath");
        }
        if (engine == null) {
            throw new ArgumentNullException("engine");
        }
        if (deviceBlueprintProvider == null) {
            throw new ArgumentNullException("deviceBlueprintProvider");
        }
        if (deviceRegistrar == null) {
            throw new ArgumentNullException("deviceRegistrar");
        }
        if (deviceRepository == null) {
            throw new ArgumentNullException("deviceRepository");
        }
        if (statusViewerManager == null) {
            throw new ArgumentNullException("statusViewerManager");
        }
        if (omittedIPAddressRepository == null) {
            throw new ArgumentNullException("omittedIPAddressRepository");
        }
        if (receiverChannelCatalog == null) {
            throw new ArgumentNullException("receiverChannelCatalog");
        }
        if (gpchDisplaySetting == null) {
            throw new ArgumentNullException("gpchDisplaySetting");
        }

        this.ProjectRepository          = projectRepository;
        this.FilePath                   = filePath;
        this.Engine                     = engine;
        this.DeviceBlueprintProvider    = deviceBlueprintProvider;
        this.DeviceRegistrar            = deviceRegistrar;
        this.DeviceRepository           = deviceRepository;
        this.StatusViewerManager        = statusViewerManager;
        this.OmittedIPAddressRepository = omittedIPAddressRepository;
        this.ReceiverChannelCatalog     = receiverChannelCatalog;
        this.GpChDisplaySetting         = gpchDisplaySetting;

        // Filled by Engine_DeviceDetected under the instance lock and read by Process after the
        // wait.
        this.DetectedDeviceInfos = new List<LoadProjectTaskDetectedDeviceInfo>();
    }

    private IProjectRepository    ProjectRepository          { get; }
    private string                FilePath                   { get; }
    private IEngine               Engine                     { get; }
    private IDeviceBlueprintProvider    DeviceBlueprintProvider    { get; }
    private IDeviceRegistrar            DeviceRegistrar            { get; }
    private IDeviceRepository           DeviceRepository           { get; }
    private IStatusViewerManager        StatusViewerManager        { get; }
    private IOmittedIPAddressRepository OmittedIPAddressRepository { get; }
    private IReceiverChannelCatalog     ReceiverChannelCatalog     { get; }
    private IGpChDisplaySetting         GpChDisplaySetting         { get; }

    private List<LoadProjectTaskDetectedDeviceInfo> DetectedDeviceInfos { get; }

    #endregion
    #region Properties

    /// <summary>
    /// Reset in OnStarting, set by Engine_LoadedDeviceEnd and polled by WaitUntilCoreTaskFinished.
    /// Every access is made under the instance lock.
    /// </summary>
    private bool CoreTaskFinished { get; set; }

    #endregion
    #region TaskBase<ITaskResult>

    protected override void OnStarting()
    {
        base.OnStarting();

        // Subscribing before Process runs means devices reported during the load reach the
        // handlers.
        Engine.DeviceDetected   += Engine_DeviceDetected;
        Engine.LoadedDeviceEnd  += Engine_LoadedDeviceEnd;

        // The reset makes a second run on the same instance wait for a new LoadedDeviceEnd.
        this.CoreTaskFinished = false;
    }

    protected override void OnFinished(bool async)
    {
        Engine.DeviceDetected   -= Engine_DeviceDetected;
        Engine.LoadedDeviceEnd  -= Engine_LoadedDeviceEnd;

        base.OnFinished(async);
    }

    protected override ITaskResult Process(bool async)
    {
        // An unknown format returns UndefinedError before ClearCurrentProjectInfo, so the current
        // project info stays untouched. A wrong object type from the load is found only after that
        // clear.
        var format = (DWLVersion) Engine.GetDWLVersionFromFile(this.FilePath);
        if (format == DWLVersion.DWLUnknown) {
            Log.WarnFormat("Unknown format {0}", this.FilePath);
            return TaskResultConstants.UndefinedError;
        }

        ProjectUtility.ClearCurrentProjectInfo();

        var loaded = Engine.LoadFromDWL2File(this.FilePath);
        if (!(loaded is DWL2MiscData)) {
            Log.Warn("A loaded object is not valid type");
            return TaskResultConstants.UndefinedError;
        }

        // Sleeps in 50 ms steps with no time limit until the engine raises LoadedDeviceEnd.
        WaitUntilCoreTaskFinished();

        var dwl = loaded as DWL2MiscData;
        ProcessPages(dwl);

        // Progress starts at 0.05, and registration shares 0.95 - 0.05 = 0.90 among the detected
        // devices. For example, 3 devices add 0.30 each and end at 0.95 if none is skipped.
        var progressStart    = 0.05;
        var progressStepSize = 0.95;
        this.InternalStatus.Progress = progressStart;

        // An empty Project is current during registration and the settings steps. It is replaced
        // later by the project that carries the file info and the loaded data.
        this.ProjectRepository.CurrentProject = new Project();
        ProcessRegisterDevices(progressStepSize - progressStart);

        IEnumerable<IError> errorsFromCommon = ProcessCommon(dwl);
        ProcessLabels(dwl);
        ProcessChannels(dwl);
        ProcessOmitIPAddresses(dwl);

        var project = new Project();
        project.AssociatedFileInfo = new ProjectFileInfo {
            FilePath = this.FilePath,
            Format   = format.ToProjectFileFormat()
        };
        project.CoreData = dwl;
        this.ProjectRepository.CurrentProject = project;

        // Device errors come first, in detection order, followed by the common-settings errors.
        // Any error makes the result carry the list; otherwise the result is Complete.
        var errors = new List<IError>();
        foreach (var detectedDeviceInfo in this.DetectedDeviceInfos) {
            errors.AddRange(detectedDeviceInfo.Errors);
        }
        errors.AddRange(errorsFromCommon);

        if (0 < errors.Count) {
            return TaskResultUtility.Create(errors);
        }

        return TaskResultUtility.Create(TaskResultCode.Complete);
    }

    private void ProcessRegisterDevices(double progressStepTotal)
    {
        // Returning here also avoids dividing the progress step by zero.
        if (this.DetectedDeviceInfos.Count == 0) {
            return;
        }

        var progressStepWithEachDevice = progressStepTotal / this.DetectedDeviceInfos.Count;
        foreach (var deviceInfo in this.DetectedDeviceInfos) {
            // A device whose CanRegister check failed in the handler is not registered and does
            // not advance progress.
            if (0 < deviceInfo.Errors.Count) {
                continue;
            }

            // Registration runs to completion here. An Error result adds its errors to this
            // device's entry, so they reach the task result.
            var registrationTask = new RegisterDetectedDeviceTask(deviceInfo.DeviceBlueprint);
            registrationTask.Execute();

            if (registrationTask.Result.ResultCode == TaskResultCode.Error) {
                deviceInfo.Errors.AddRange(registrationTask.Result.Errors);
            }

            this.InternalStatus.Progress += progressStepWithEachDevice;
        }
    }

    private IEnumerable<IError> ProcessCommon(DWL2MiscData dwl)
    {
        // The version is read as a float. Values from 5.0 to 5.22 inclusive skip every common
        // setting and return no errors; for example, 5.1 is skipped while 4.9 and 5.25 are
        // processed.
        var response = VersionInfoUtility.GetBasicVersionAsFloat(dwl.Version);
        if ((5.0 <= response) && (response <= 5.22)) {
            Log.Info(string.Format("Common Ignored: Version={0}", response));
            return new IError[0];
        }

        var common = dwl.COMMON;
        var errors = new List<IError>();

        // Load settings
        var loadSettingManager = ServiceLocator.GetInstance<LoadSettingManager>();
        loadSettingManager.LoadFromProject(dwl);

        // Undefined values and None both fall back to AllGpCh display.
        var dwlGpChType = (GpChDisplayType)(byte)common.GPCHDisplaySetting;
        if (Enum.IsDefined(typeof(GpChDisplayType), dwlGpChType)) {
            this.GpChDisplaySetting.DisplayType = (dwlGpChType == GpChDisplayType.None)
                ? GpChDisplayType.AllGpCh : dwlGpChType;
        } else {
            Log.WarnFormat("Invalid GP/Ch display type ({0})", dwlGpChType);
            this.GpChDisplaySetting.DisplayType = GpChDisplayType.AllGpCh;
        }

        // A null return means no error. A non-null error is collected, and the remaining settings
        // are still applied.
        var cpaError = ServiceLocator.GetInstance<ICPADataManager>().LoadFromProject(dwl);
        if (cpaError != null) {
            errors.Add(cpaError);
        }

        var spectrumAnalyzerError = ServiceLocator.GetInstance<SpectrumAnalyzerManager>().LoadFromProject(dwl);
        if (spectrumAnalyzerError != null) {
            errors.Add(spectrumAnalyzerError);
        }

        // Problems with IP ranges are only logged and never added to the returned errors.
        ProcessIPAddressRangeSetting(dwl.COMMON.IPAddressRangeSetting);

        return errors;
    }

    private void ProcessIPAddressRangeSetting(DWL2CommonIPAddressRangeSetting dwlIPRange)
    {
        var current = ServiceLocator.GetInstance<IIPAddressRangeSettings>();

        // The state from CreateCurrentState is cleared, refilled from the file and passed to
        // Commit in one call. Ranges that are not in the file are therefore not carried over.
        var next = current.CreateCurrentState();
        next.Clear();

        var point = dwlIPRange.CountIPAddressRange;
        for (var index = 0; index < point; ++index) {
            var dwlRange = dwlIPRange.GetAtIPAddressRange(index);

            var type = TypeConverter.FromEngine(dwlRange.DeviceType);
            // A type that cannot be added is logged and skipped, and later ranges are still read.
            if (!next.CanAddItem(type)) {
                Log.Warn(string.Format("Could not add IP address range item: Index={0} Type={1} Min={2} Max={3}", index, type, dwlRange.MinimumIPAddress, dwlRange.MaximumIPAddress));
                continue;
            }

            // The item is added before the addresses are parsed. If either parse fails, the loop
            // moves on without setting this item's Range.
            var item_Min_Max = next.AddItem(type);
            IPAddress ipMin = null;
            if (IPAddress.TryParse(dwlRange.MinimumIPAddress, out ipMin) == false) {
                Log.Error("Parsing Min IPAddress failed: " + dwlRange.MinimumIPAddress);
                continue;
            }
            IPAddress ipMax = null;
            if (IPAddress.TryParse(dwlRange.MaximumIPAddress, out ipMax) == false) {
                Log.Error("Parsing Max IPAddress failed: " +dwlRange.MaximumIPAddress);
                continue;
            }

            item_Min_Max.Range = new IPAddressRange(ipMin, ipMax);
        }

        current.Commit(next);
    }

    private void ProcessLabels(DWL2MiscData dwlMiscData)
    {
        // A label is applied only when a receiver channel matches its address and channel. When
        // none matches, it is dropped without a warning.
        var point = dwlMiscData.CountLabel;
        for (var index = 0; index < point; ++index) {
            var dwlLabel = dwlMiscData.GetAtLabel(index);

            var receiverChannel = FindReceiverChannel(dwlLabel.IP_ADDRESS, dwlLabel.CH);
            if (receiverChannel != null) {
                receiverChannel.LabelName = dwlLabel.LABEL_NAME;
            }
        }
    }

    private void ProcessOmitIPAddresses(DWL2MiscData dwlMiscData)
    {
        var point = dwlMiscData.CountOmit;
        // An address that cannot be parsed is logged and skipped, and the rest are still added.
        for (var index = 0; index < point; ++index) {
            var omit = dwlMiscData.GetAtOmit(index);

            IPAddress ipAddress = null;
            if (IPAddress.TryParse(omit, out ipAddress)) {
                this.OmittedIPAddressRepository.AddOmittedIPAddress(ipAddress);
            }
            else {
                Log.WarnFormat("Failed to parse an omit IP address ({0})", omit);
            }
        }
    }

    private void ProcessPagesAndChannels(DWL2MiscData dwlMiscData)
    {
        var point = dwlMiscData.CountPage;
        for (var pageIndex = 0; pageIndex < point; ++pageIndex) {
            var dwlPage = dwlMiscData.GetAtPage(pageIndex);
            if (pageIndex == 0) {
                // The default page [All Tuners] is skipped.
                continue;
            }

            ProcessEditablePagesAndChannels(dwlPage);
        }
    }

    private void ProcessEditablePagesAndChannels(DWL2Page dwlPage)
    {
        if (this.StatusViewerManager.CanAddPage == false) {
            Log.Warn("Could not add a status viewer page");
            return;
        }

        var editablePage = this.StatusViewerManager.AddPage(dwlPage.PageName);
        if (editablePage == null) {
            Log.Error("Failed to add a status viewer page");
            return;
        }

        var pageChannels = new List<IStatusViewerChannel>(editablePage.Channels);
        var pageChannelCount = pageChannels.Count;

        var point = dwlPage.CountLine;
        for (var index = 0; index < point && index < pageChannelCount; ++index) {
            var dwlLine = dwlPage.GetAtLine(index);

            var receiverChannel = FindReceiverChannel(dwlLine.IP_ADDRESS, dwlLine.CH);
            if (receiverChannel != null) {
                pageChannels[index].ReceiverChannel = receiverChannel;
            }
        }
    }

    private void ProcessPages(DWL2MiscData dwlMiscData)
    {
        // File page 0 maps onto the existing AllTunersPage, and every later page creates a new
        // page named from the file. A page that cannot be added is skipped, later pages are still
        // tried, and scale mode and scale are set only on the pages obtained.
        var point = dwlMiscData.CountPage;
        for (var pageIndex = 0; pageIndex < point; ++pageIndex) {
            var dwlPage = dwlMiscData.GetAtPage(pageIndex);

            IStatusViewerPage page = null;
            if (pageIndex == 0) {
                page = this.StatusViewerManager.AllTunersPage;
            }
            else {
                if (this.StatusViewerManager.CanAddPage == false) {
                    Log.Warn("Could not add a status viewer page");
                    continue;
                }
                page = this.StatusViewerManager.AddPage(dwlPage.PageName);
                if (page == null) {
                    Log.Error("Failed to add a status viewer page");
                    continue;
                }
            }

            page.ScaleMode = ConvertByteToScaleMode(dwlPage.ScaleConfiguration);
            page.Scale = ConvertByteToScale(dwlPage.Scale);
        }
    }

    private void ProcessChannels(DWL2MiscData dwlMiscData)
    {
        // File pages are paired with viewer pages by index, so the counts must match. For example,
        // if Pages holds 3 pages for a 4-page file, the error is logged and no channel on any page
        // is assigned or scaled.
        var pages = this.StatusViewerManager.Pages?.ToArray();
        if (pages == null) {
            return;
        }

        var pagePoint = dwlMiscData.CountPage;
        if (pagePoint != pages.Length) {
            Log.Error("Page counts differ");
            return;
        }

        for (var pageIndex = 0; pageIndex < pagePoint; ++pageIndex) {
            var dwlPage = dwlMiscData.GetAtPage(pageIndex);
            ProcessChannels(dwlPage, pages[pageIndex], pageIndex);
        }
    }

    private void ProcessChannels(DWL2Page dwlPage, IStatusViewerPage page, int pageIndex)
    {
        var channels = new List<IStatusViewerChannel>(page.Channels);
        var channelCount = channels.Count;
        var point = dwlPage.CountLine;
        // The loop stops at the shorter of the file's lines and the page's channels. Extra lines
        // are ignored, and extra channels keep their current values.
        for (var channelIndex = 0; channelIndex < point && channelIndex < channelCount; ++channelIndex) {
            var dwlLine = dwlPage.GetAtLine(channelIndex);
            var channel = channels[channelIndex];
            if (pageIndex != 0) {
                // The default page [All Tuners] is skipped.
                var receiverChannel = FindReceiverChannel(dwlLine.IP_ADDRESS, dwlLine.CH);
                if (receiverChannel != null) {
                    channel.ReceiverChannel = receiverChannel;
                }
            }
            // Scale is applied on every page, including All Tuners.
            channel.Scale = ConvertByteToScale(dwlLine.Scale);
        }
    }

    private IReceiverChannel FindReceiverChannel(string ipAddressString, TypeOfChannel channelType)
    {
        IPAddress ipAddress = null;
        // An unparsable address yields null, so callers leave that channel or label unset.
        if (IPAddress.TryParse(ipAddressString, out ipAddress) == false) {
            Log.WarnFormat("Failed to parse an IP address ({0})", ipAddressString);
            return null;
        }

        var channelIndex = TypeConverter.FromEngine(channelType);
        // Matches on the converted channel index and on IPAddress.Equals, which compares address
        // values rather than object references.
        return this.ReceiverChannelCatalog.ReceiverChannels.Find(rc => {
            return rc.ChannelIndex == channelIndex
                && rc.Receiver.IPAddress.Equals(ipAddress);
        });
    }


    #endregion
    #region Event handlers

    private void Engine_DeviceDetected(object sender, EngineDeviceRegistrationEventArgs e)
    {
        Log.DebugFormat("Enter: Handle={0}, DeviceType={1}", e.Handle, e.DeviceType);

        try {
            // The lock guards DetectedDeviceInfos, which Process reads after waiting for
            // LoadedDeviceEnd.
            lock (this) {
                var info = new LoadProjectTaskDetectedDeviceInfo(e.Handle);
                this.DetectedDeviceInfos.Add(info);

                // Create a device blueprint
                var blueprint = this.DeviceBlueprintProvider.CreateDeviceBlueprint(e.Handle);
                info.DeviceBlueprint = blueprint;

                IError error = null;
                // A failed check stores the error on this device's entry. ProcessRegisterDevices
                // then skips the device, and the error appears in the task result.
                if (this.DeviceRegistrar.CanRegister(blueprint, out error) == false)
                {
                    info.Errors.Add(error);
                    Log.InfoFormat("DeviceRegistrar.CanRegister: IPAddress={0}, DeviceType={1}", blueprint.IPAddress, blueprint.DeviceType);
                    return;
                }
            }
        }
        catch (Exception exception) {
            // The exception is logged and not rethrown, so the engine's event call does not
            // receive it.
            Log.Fatal("Exception; {0}", exception);
        }
    }

    private void Engine_LoadedDeviceEnd(object sender, EventArgs e)
    {
        lock (this) {
            this.CoreTaskFinished = true;
        }
    }

    /// <summary>
    /// The loop exits only through the break after the flag is seen, so the method returns only
    /// true.
    /// </summary>
    private bool WaitUntilCoreTaskFinished()
    {
        bool ended = false;
        do {
            lock (this) {
                if (this.CoreTaskFinished) {
                    ended = true;
                    break;
                }
            }
            Thread.Sleep(50);
        } while (ended == false);
        return ended;
    }

    #endregion
    #region Utilities

    private static SimpleStatusViewerScaleMode ConvertByteToScaleMode(byte byteValue)
    {
        var convertedValue = (SimpleStatusViewerScaleMode) byteValue;

        // Values other than Individual and AllSame are logged but still returned unchanged.
        if (convertedValue != SimpleStatusViewerScaleMode.Individual &&
            convertedValue != SimpleStatusViewerScaleMode.AllSame) {
            Log.Warn(string.Format("{0}", convertedValue));
        }

        return convertedValue;
    }

    private static SimpleStatusControlScale ConvertByteToScale(byte byteValue)
    {
        var convertedValue = (SimpleStatusControlScale) byteValue;

        // The largest defined member value sets the upper limit. A byte above it is logged but
        // still returned, while undefined values below that limit pass without a warning.
        var point = (int) Enum.GetValues(typeof(SimpleStatusControlScale)).Cast<SimpleStatusControlScale>().Max();
        if (point < (int) convertedValue) {
            Log.Warn(string.Format("{0}", convertedValue));
        }

        return convertedValue;
    }

    #endregion
}
}
