/*
 * Writes the current project to a DWL2 file by building a new DWL2MiscData from live application
 * state and handing it to the engine. Process first stamps the application version on the new
 * object. It then copies in status-viewer pages with their channel lines, omitted IP addresses,
 * receiver channel labels, and settings pulled from managers resolved through ServiceLocator.
 * Custom count and data are carried over from the project's previous CoreData when that is a
 * DWL2MiscData. Only after the engine reports a successful write does the task point the project
 * at the new file, clear its dirty flag and replace its CoreData with the object just saved.
 */
using System;
using System.Reflection;
using log4net;
using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// Saves a project.
    /// </summary>
    internal class SaveProjectTask : TaskBase<ITaskResult>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveProjectTask"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="engine">The engine.</param>
        /// <param name="statusViewerPageProvider">The status viewer page provider.</param>
        /// <param name="omittedIPAddressRepository">The omitted IP address repository.</param>
        /// <param name="receiverChannelCatalog">The receiver channel catalog.</param>
        /// <param name="gpchDisplaySetting">The GPCH display setting.</param>
        public SaveProjectTask(IProject project, String filePath,
            IEngine engine,
            IStatusViewerPageProvider statusViewerPageProvider,
            IOmittedIPAddressRepository omittedIPAddressRepository,
            IReceiverChannelCatalog receiverChannelCatalog,
            IGpChDisplaySetting gpchDisplaySetting)
        {
            // Every dependency is required, but only null is rejected, so an empty filePath passes
            // here and is first used when the engine writes the file.
            if (project == null)
                throw new ArgumentNullException("project");
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            if (engine == null)
                throw new ArgumentNullException("engine");
            if (statusViewerPageProvider == null)
                throw new ArgumentNullException("statusViewerPageProvider");
            if (omittedIPAddressRepository == null)
                throw new ArgumentNullException("omittedIPAddressRepository");
            if (receiverChannelCatalog == null)
                throw new ArgumentNullException("receiverChannelCatalog");
            if (gpchDisplaySetting == null)
                throw new ArgumentNullException("gpchDisplaySetting");

            // Kept in get-only properties, so a task instance always saves to the same target from
            // the same sources.
            this.Project = project;
            this.FilePath = filePath;
            this.Engine = engine;
            this.StatusViewerPageProvider = statusViewerPageProvider;
            this.OmittedIPAddressRepository
                = omittedIPAddressRepository;
            this.ReceiverChannelCatalog = receiverChannelCatalog;
            this.GpChDisplaySetting = gpchDisplaySetting;
        }

        #endregion

        #region Properties

        private IProject Project { get; }

        private String FilePath { get; }

        private IEngine Engine { get; }

        private IStatusViewerPageProvider StatusViewerPageProvider { get; }

        private IOmittedIPAddressRepository OmittedIPAddressRepository { get; }

        private IReceiverChannelCatalog ReceiverChannelCatalog { get; }

        private IGpChDisplaySetting GpChDisplaySetting { get; }

        #endregion

        /// <summary>
        /// Returns UndefinedError when the version cannot be set, Error when the engine write
        /// fails, and Complete otherwise; the project object is changed only on the Complete path.
        /// </summary>
        protected override ITaskResult Process(Boolean async)
        {
            var dwl = new DWL2MiscData();

            // Read before anything else because CoreData is overwritten at the end; null here (no
            // prior data, or data of another type) only means no custom data is carried over.
            var projectDWL = this.Project.CoreData as DWL2MiscData;

            // The version goes onto the new object before any content is added, so a failure
            // returns without touching the project or the disk.
            if (!ProcessVersion(dwl.Version))
            {
                // Can't store a version.
                // If that happens, we abort the save.
                return TaskResultConstants.UndefinedError;
            }


            // Pages and their lines are added in provider order, so the file keeps the page and
            // channel order the provider gives.
            foreach (var page in this.StatusViewerPageProvider.Pages)
            {
                var dwlPage = new DWL2Page();
                dwlPage.PageName = page.Name;
                dwlPage.ScaleConfiguration = ConvertScaleModeToByte(page.ScaleMode);
                dwlPage.Scale = ConvertScaleToByte(page.Scale);
                foreach (var channel in page.Channels)
                {
                    var dwlPageLine = new DWL2PageLine("0.0.0.0", TypeOfChannel.CH_Unspecified, 0);

                    var receiverChannel = channel.ReceiverChannel;
                    if (receiverChannel != null) {
                        var receiver = receiverChannel.Receiver;
                        if (receiver != null) {
                            dwlPageLine.IP_ADDRESS = receiver.IPAddress.ToString();
                            dwlPageLine.CH = receiverChannel.ChannelIndex.ToEngine();
                        }
                        else {
                            Log.Debug("A receiver from a receiver channel is null");
                        }
                    }
                    // The scale comes from the page channel itself, so it is written even when
                    // address and channel stayed at their defaults.
                    dwlPageLine.Scale = ConvertScaleToByte(channel.Scale);

                    dwlPage.AddLine(dwlPageLine);
                }
                dwl.AddPage(dwlPage);
            }

            foreach (var omittedIPAddress in OmittedIPAddressRepository.OmittedIPAddresses)
            {
                dwl.AddOmit(omittedIPAddress.ToString());
            }

            // A label is added for every catalogued channel; when its receiver is null the label
            // is still added, with none of its fields set here.
            foreach (var receiverChannel in this.ReceiverChannelCatalog.ReceiverChannels)
            {
                var dwlLabel = new DWL2Label();
                var receiver = receiverChannel.Receiver;
                if (receiver != null) {
                    dwlLabel.IP_ADDRESS = receiver.IPAddress.ToString();
                    dwlLabel.CH = receiverChannel.ChannelIndex.ToEngine();
                    // A missing label name is written as an empty string rather than null.
                    dwlLabel.LABEL_NAME = receiverChannel.LabelName ?? String.Empty;
                }
                else {
                    Log.Debug("A receiver from a receiver channel is null");
                }

                dwl.AddLabel(dwlLabel);
            }

            // COMMON is read once and used by both the GPCH display setting and the IP address
            // range step below.
            var dwlCommon = dwl.COMMON;

            ProcessLoadSettingShortcut(dwl);

            dwlCommon.GPCHDisplaySetting = (Int32)this.GpChDisplaySetting.DisplayType;

            ProcessChannelPlanAdviserSetting(dwl);

            ProcessSpectrumAnalyzerSetting(dwl);

            ProcessIPAddressRange(dwlCommon.IPAddressRangeSetting);

            // Custom count and data from the previously held project data are copied so they
            // survive a save; a null custom data block is skipped, leaving the new object's own
            // default.
            if (projectDWL != null) {
                dwl.SetCustomCount(projectDWL.GetCustomCount());
                var customData = projectDWL.GetCustomData();
                if (customData != null) {
                    dwl.SetCustomData(customData);
                }
            }

            // On failure the task returns before the project is changed, so its old file info,
            // dirty flag and CoreData stay as they were.
            if (!this.Engine.SaveAsDWL2File(dwl, this.FilePath))
            {
                Log.ErrorFormat("Failed to save DWL file ({0})", this.FilePath);
                return TaskResultUtility.Create(TaskResultCode.Error);
            }

            this.Project.AssociatedFileInfo = new ProjectFileInfo
            {
                FilePath = this.FilePath,
                Format = ProjectFileFormat.DWL2
            };

            this.Project.IsDirty = false;

            // The saved object becomes CoreData, so its custom data is what the next save carries
            // over.
            this.Project.CoreData = dwl;

            return TaskResultUtility.Create(TaskResultCode.Complete);
        }

        /// <summary>
        /// Returns the utility's success flag; false aborts the whole save in Process.
        /// </summary>
        private static Boolean ProcessVersion(VersionInfo versionInfo)
        {
            return VersionInfoUtility.SetApplicationVersionTo(versionInfo);
        }

        /// <summary>
        /// This and the next two helpers let a manager found through ServiceLocator at call time
        /// write its own settings into the object passed in.
        /// </summary>
        private static void ProcessLoadSettingShortcut(DWL2MiscData dwl)
        {
            ServiceLocator.GetInstance<LoadSettingManager>().SaveToProject(dwl);
        }

        private static void ProcessChannelPlanAdviserSetting(DWL2MiscData dwl)
        {
            ServiceLocator.GetInstance<ICPADataManager>().SaveToProject(dwl);
        }

        private static void ProcessSpectrumAnalyzerSetting(DWL2MiscData dwl)
        {
            ServiceLocator.GetInstance<SpectrumAnalyzerManager>().SaveToProject(dwl);
        }

        private static void ProcessIPAddressRange(DWL2CommonIPAddressRangeSetting dwlIPAddressRange)
        {
            // Items from the registered settings are converted to engine device types and string
            // addresses and appended in enumeration order; an empty collection adds no ranges.
            var ipAddresRangeItems = ServiceLocator.GetInstance<IIPAddressRangeSettings>().Items;
            foreach (var item in ipAddresRangeItems)
            {
                var dwlItem = new GalsaVo.DeviceIPAddressRange();

                dwlItem.DeviceType = item.DeviceType.ToEngine();
                dwlItem.MinimumIPAddress = item.Range.MinimumIPAddress.ToString();
                dwlItem.MaximumIPAddress = item.Range.MaximumIPAddress.ToString();

                dwlIPAddressRange.AddIPAddressRange(dwlItem);
            }
        }

        /// <summary>
        /// Only the AllSame and Individual modes are stored as their enum value; any other mode is logged and
        /// stored as 0.
        /// </summary>
        private static Byte ConvertScaleModeToByte(SimpleStatusViewerScaleMode scaleMode)
        {
            switch (scaleMode)
            {
                case SimpleStatusViewerScaleMode.AllSame:
                case SimpleStatusViewerScaleMode.Individual:
                    return (Byte)scaleMode;
            }

            Log.Warn(String.Format("{0}", scaleMode));

            return 0;
        }

        /// <summary>
        /// Only Scale0 to Scale3 are stored as their underlying enum value; any other value is
        /// logged as a warning and saved as 0.
        /// </summary>
        private static Byte ConvertScaleToByte(SimpleStatusControlScale scale)
        {
            switch (scale)
            {
                case SimpleStatusControlScale.Scale0:
                case SimpleStatusControlScale.Scale1:
                case SimpleStatusControlScale.Scale2:
                case SimpleStatusControlScale.Scale3:
                    return (Byte)scale;
            }

            Log.Warn(String.Format("{0}", scale));

            return 0;
        }

        private static readonly ILog Log
            = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
