/*
 * Runs a device search and then connects to the root devices, as one task with a combined result.
 * Process pauses the automatic device connector for the whole run, mirrors the search's progress
 * into this task's status, runs the search, connects, posts news about the outcome, and resumes
 * the connector in a finally block. The inner tasks are kept in properties so OnDead can clean
 * them up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class DeviceManagerSearchDevicesTask : TaskBase<ITaskResult>
    {
        public DeviceManagerSearchDevicesTask(SearchDevicesTask innerSearchTask, IDeviceRepository deviceRepository, IEngine engine, IConfiguration configuration)
        {
            if (innerSearchTask == null)
                throw new ArgumentNullException("innerTask");

            if (deviceRepository == null)
                throw new ArgumentNullException("deviceRepository");

            if (engine == null)
                throw new ArgumentNullException("engine");

            if (configuration == null)
                throw new ArgumentNullException("configuration");

            this.InnerSearchTask = innerSearchTask;
            this.DeviceRepository = deviceRepository;
            this.Engine = engine;
            this.Configuration = configuration;
        }

        private SearchDevicesTask InnerSearchTask { get; }
        /// <summary>
        /// Stays null when the repository has no root devices, because ProcessConnect then returns
        /// before creating a task; OnDead allows for that.
        /// </summary>
        private ConnectMultiDeviceTask InnerConnectTask { get; set; }


        private IDeviceRepository DeviceRepository { get; }
        private IEngine Engine { get; }
        private IConfiguration Configuration { get; }
        
        protected override ITaskResult Process(bool async)
        {
            var autoConnector = ServiceLocator.GetInstance<IAutoDeviceConnector>();
            try
            {
                // The search starts only after the automatic connector has been asked to suspend
                // and has gone idle; the finally block resumes it even if a later step throws.
                autoConnector.RequestSuspend();
                autoConnector.WaitForIdle();

                // While observed, Progress changes of the search are copied into this task's
                // status by InnerTaskStatus_PropertyChanged.
                PropertyChangedEventHelper.Observe(InnerSearchTask.Status, InnerTaskStatus_PropertyChanged);
                InnerSearchTask.Execute();
                PropertyChangedEventHelper.Unobserve(InnerSearchTask.Status, InnerTaskStatus_PropertyChanged);

                var searchTaskResult = InnerSearchTask.Result;
                var connectTaskResult = ProcessConnect();

                SendNewsAboutSearchingDevicesFinished(searchTaskResult, connectTaskResult);

                return MakeTaskResult(connectTaskResult, searchTaskResult);
            }
            finally
            {
                autoConnector.RequestResume();
            }

        }
        
        /// <summary>
        /// Connects to all root devices currently in the repository, not only those the search just
        /// found. With none it reports Complete without building a connect task; otherwise it
        /// starts the connect task and blocks, polling every 20 ms with no limit, until it stops
        /// running.
        /// </summary>
        private ITaskResult ProcessConnect()
        {
            if (DeviceRepository.RootDevices.Count() == 0)
                return TaskResultConstants.Complete;

            InnerConnectTask = new ConnectMultiDeviceTask(
                DeviceRepository.RootDevices,
                Engine
                );
            InnerConnectTask.ExecuteAsync();
            InnerConnectTask.WaitUntilDone();

            return InnerConnectTask.Result;
        }

        /// <summary>
        /// Complete only when both inner results are Complete; any other pairing yields an Error
        /// result holding the connect errors first, then the search errors. For example, a Complete
        /// search with no errors and a failed connect with two errors gives Error with those two.
        /// </summary>
        private ITaskResult MakeTaskResult(ITaskResult connectTaskResult, ITaskResult searchTaskResult)
        {
            if (connectTaskResult.ResultCode == TaskResultCode.Complete
                && searchTaskResult.ResultCode == TaskResultCode.Complete)
            {
                return TaskResultUtility.Create(TaskResultCode.Complete);
            }

            var result = TaskResultUtility.Create(TaskResultCode.Error);

            foreach (var error in connectTaskResult.Errors)
                result.AddError(error);

            foreach (var error in searchTaskResult.Errors)
                result.AddError(error);

            return result;
        }

        protected override void OnDead()
        {
            InnerSearchTask.Cleanup();
            InnerConnectTask?.Cleanup();

            base.OnDead();
        }

        /// <summary>
        /// Only the Progress property is forwarded; other status changes of the search task are
        /// ignored.
        /// </summary>
        private void InnerTaskStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Progress":
                    InternalStatus.Progress = InnerSearchTask.Status.Progress;
                    break;
            }
        }

        private void SendNewsAboutSearchingDevicesFinished(ISearchDevicesTaskResult searchTaskResult, ITaskResult connectTaskResult)
        {
            // A device-domain error with code 1 among the search errors adds a separate news item,
            // sent before the main search-finished news.
            if (FindRegionError(searchTaskResult.Errors) != null)
            {
                var regionNews =  new News(DateTime.Now, MessageLogEventType.Other.ToDisplayName());
                NewsMessenger.Default.Send(regionNews);
            }

            var news = new News(DateTime.Now, MessageLogEventType.SearchedDevices.ToDisplayName());

            // The last flag is true only when the configured location is Japan.
            DetectDeviceNewsUtility.SetNewsSubContents(news, searchTaskResult, connectTaskResult, 
                Configuration.Location == Location.Japan);

            NewsMessenger.Default.Send(news);
        }

        /// <summary>
        /// Returns the first error in the device domain with code 1, or null when none matches.
        /// </summary>
        private static IError FindRegionError(IEnumerable<IError> errors)
        {
            return errors.Find(error =>
                error.Domain == DeviceError.Domain &&
                error.Code == 1);
        }
    }
}
