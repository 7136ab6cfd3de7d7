/*
 * Resets the application's project state. It resolves each service from the service locator and
 * clears it in turn: channel selection, status viewer pages and scales, registered devices,
 * omitted IP addresses, retained load scheme state, the GP/CH display, spectrum data and IP
 * address range settings. The current project is dropped only after all of these.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class ProjectUtility
    {
        #region Public Methods

        public static void ClearCurrentProjectInfo()
        {
            var engine = ServiceLocator.GetInstance<IEngine>();
            var statusViewerManager = ServiceLocator.GetInstance<IStatusViewerManager>();
            var deviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
            var omintedIPAddressRepository = ServiceLocator.GetInstance<IOmittedIPAddressRepository>();
            var loadSettingManager = ServiceLocator.GetInstance<ILoadSettingManager>();
            var gpChDisplaySetting = ServiceLocator.GetInstance<IGpChDisplaySetting>();
            var spectrumAnalyzerManager = ServiceLocator.GetInstance<SpectrumAnalyzerManager>();
            var projectRepository = ServiceLocator.GetInstance<IProjectRepository>();
            var channelSelection = ServiceLocator.GetInstance<IChannelSelection>();
            var ipAddressRangeSettings = ServiceLocator.GetInstance<IIPAddressRangeSettings>();

            // The selection and the All Tuners page's receiver links are cleared before the
            // devices they refer to are removed.
            channelSelection.Clear();
            foreach (var channel in statusViewerManager.AllTunersPage.Channels)
            {
                channel.ReceiverChannel = null;
            }
            statusViewerManager.RemoveAllEditablePages();
            ResetSimpleStatusViewerScales(statusViewerManager);
            // Each root device is unregistered from the engine by its core handle while the
            // repository still lists it; RemoveAllRootDevices then empties the list.
            foreach (var device in deviceRepository.RootDevices)
            {
                engine.UnregisterDevice(device.CoreDeviceHandle);
            }

            deviceRepository.RemoveAllRootDevices();

            omintedIPAddressRepository.RemoveAllOmittedIPAddresses();
            loadSettingManager.ClearRetainedSchemeState();
            gpChDisplaySetting.DisplayType = GpChDisplayType.AllGpCh;
            spectrumAnalyzerManager.ClearData();
            ipAddressRangeSettings.Clear();

            // Important: should end with
            projectRepository.CurrentProject = null;
        }

        /// <summary>
        /// Returns every page and each of its channels to the all-same mode at scale 0.
        /// </summary>
        private static void ResetSimpleStatusViewerScales(IStatusViewerPageProvider pageProvider)
        {
            // Only the pages still listed after the editable ones were removed get reset here.
            foreach (var page in pageProvider.Pages)
            {
                page.ScaleMode = SimpleStatusViewerScaleMode.AllSame;
                page.Scale = SimpleStatusControlScale.Scale0;

                foreach (var scv in page.Channels)
                {
                    scv.Scale = SimpleStatusControlScale.Scale0;
                }
            }
        }

        #endregion
    }
}
