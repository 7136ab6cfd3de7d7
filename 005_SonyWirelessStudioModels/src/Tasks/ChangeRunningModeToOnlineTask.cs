/*
 * Moves the application from offline to online mode. It marks the running-mode state as changing,
 * puts the engine online with monitoring, sets both running-mode properties and starts the Dante
 * controller's switch to online. It then runs the connect child task and, unless disabled, the
 * search child task in sequence, raising TaskStarted for each one. The two results are combined,
 * and after a bounded wait for the Dante controller to report online, news about the change is
 * sent. Both child tasks are created in the constructor and cleaned up in OnDead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
	internal class ChangeRunningModeToOnlineTask : TaskBase<ITaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Returns the connect task created in the constructor, read under a lock on this.
		/// </summary>
		public ITask<ITaskResult> ConnectDevicesTask
		{
			get
			{
				lock (this)
				{
					return InternalConnectTask;
				}
			}
		}

		public ITask<ITaskResult> SearchDevicesTask
		{
			get
			{
				lock (this)
				{
					return InternalSearchTask;
				}
			}
		}

		private IConfiguration Configuration { get; }

		private IEngine Engine { get; }

		private IDeviceRepository DeviceRepository { get; }

		private IDeviceRegistrarProvider DeviceRegistrarProvider { get; }

		private IDeviceBlueprintProvider DeviceBlueprintProvider { get; }

		public ConnectMultiDeviceTask InternalConnectTask { get; }

		public SearchDevicesTask InternalSearchTask { get; }

		private bool DisableSearch { get; }

		public event EventHandler<GenericEventArgs<Sony.WirelessStudio.Toolkit.ITask>> TaskStarted;

		public ChangeRunningModeToOnlineTask(IConfiguration configuration, IEngine engine, IDeviceRepository deviceRepository, IDeviceRegistrarProvider deviceRegistrarProvider, IDeviceBlueprintProvider deviceBlueprintProvider)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException(nameof(configuration));
			}
			if (engine == null)
			{
				throw new ArgumentNullException(nameof(engine));
			}
			if (deviceRepository == null)
			{
				throw new ArgumentNullException(nameof(deviceRepository));
			}
			if (deviceRegistrarProvider == null)
			{
				throw new ArgumentNullException(nameof(deviceRegistrarProvider));
			}
			if (deviceBlueprintProvider == null)
			{
				throw new ArgumentNullException(nameof(deviceBlueprintProvider));
			}
			Configuration = configuration;
			Engine = engine;
			DeviceRepository = deviceRepository;
			DeviceRegistrarProvider = deviceRegistrarProvider;
			DeviceBlueprintProvider = deviceBlueprintProvider;
			// The connect task is given DeviceRepository.RootDevices as read at construction time.
			InternalConnectTask = new ConnectMultiDeviceTask(DeviceRepository.RootDevices, Engine);
			InternalSearchTask = new SearchDevicesTask(Engine, DeviceBlueprintProvider, DeviceRegistrarProvider, Configuration);
			// The completion news for the whole change is sent by this task through
			// SendNewsAboutChangingToOnlineFinished.
			InternalSearchTask.IsSendSearchExecutedNews = false;
			IDeveloperConfiguration instance = ServiceLocator.GetInstance<IDeveloperConfiguration>();
			// Search is disabled only when the developer configuration is enabled and its
			// General/DisableSearchAtOnline flag is true; the flag defaults to false.
			if (instance.IsEnabled && instance.GetBool("General", "DisableSearchAtOnline", defaultValue: false))
			{
				DisableSearch = true;
			}
		}

		/// <summary>
		/// Both child tasks are cleaned up before the base class handles the dead state.
		/// </summary>
		protected override void OnDead()
		{
			InternalConnectTask.Cleanup();
			InternalSearchTask.Cleanup();
			base.OnDead();
		}

		protected override ITaskResult Process(bool async)
		{
			try
			{
				// The finally block always marks the state Online, even when a step
				// throws, so the state is never left at ChangingOfflineToOnline.
				Configuration.RunningModeState = RunningModeState.ChangingOfflineToOnline;
				Engine.Online(startMonitoring: true);
				Configuration.InternalRunningMode = RunningMode.Online;
				Configuration.RunningMode = RunningMode.Online;
				IDanteController danteController = ServiceLocator.GetInstance<IDanteController>();
				danteController.StartChangeOnlineMode(online: true);
				// Connect runs to completion before search starts, so the two child tasks never
				// overlap.
				ITaskResult taskResult = ProcessConnect();
				ISearchDevicesTaskResult searchDevicesTaskResult = ProcessSearch();
				ITaskResult taskResult2 = MakeTaskResult(taskResult, searchDevicesTaskResult);
				// 3000 and 50 are passed in the timeout-then-interval order used by the other
				// WaitUntilDone calls; the result is ignored, so news and the result go out even
				// if Dante is not yet online.
				TaskUtility.WaitUntilDone(() => danteController.Online, 3000, 50);
				SendNewsAboutChangingToOnlineFinished(taskResult2, searchDevicesTaskResult, taskResult);
				return taskResult2;
			}
			finally
			{
				Configuration.RunningModeState = RunningModeState.Online;
			}
		}

		private ITaskResult ProcessConnect()
		{
			InternalConnectTask.ExecuteAsync();
			// Raised after ExecuteAsync, so subscribers receive a child task that has already been
			// started.
			this.TaskStarted?.Invoke(this, new GenericEventArgs<Sony.WirelessStudio.Toolkit.ITask>(InternalConnectTask));
			InternalConnectTask.WaitUntilDone();
			return InternalConnectTask.Result;
		}

		private ISearchDevicesTaskResult ProcessSearch()
		{
			if (DisableSearch)
			{
				// With search disabled, a Complete search result is returned, so the combined
				// result depends only on the connect result.
				return SearchDevicesTaskResult.Create(TaskResultCode.Complete);
			}
			InternalSearchTask.ExecuteAsync();
			this.TaskStarted?.Invoke(this, new GenericEventArgs<Sony.WirelessStudio.Toolkit.ITask>(InternalSearchTask));
			InternalSearchTask.WaitUntilDone();
			return InternalSearchTask.Result;
		}

		private ITaskResult MakeTaskResult(ITaskResult connectTaskResult, ITaskResult searchTaskResult)
		{
			// Complete only when both child results are Complete.
			if (connectTaskResult.ResultCode == TaskResultCode.Complete && searchTaskResult.ResultCode == TaskResultCode.Complete)
			{
				return TaskResultUtility.Create(TaskResultCode.Complete);
			}
			// Any non-Complete child result gives a NotFinished result carrying the errors of both
			// children.
			TaskResult taskResult = TaskResultUtility.Create(TaskResultCode.NotFinished);
			foreach (IError error in connectTaskResult.Errors)
			{
				taskResult.AddError(error);
			}
			foreach (IError error2 in searchTaskResult.Errors)
			{
				taskResult.AddError(error2);
			}
			return taskResult;
		}

		private void SendNewsAboutChangingToOnlineFinished(ITaskResult result, ISearchDevicesTaskResult searchTaskResult, ITaskResult connectTaskResult)
		{
			// An error in the DeviceError domain with code 1 adds a region news item before the
			// completion news, which is sent in every case.
			if (FindRegionError(result.Errors) != null)
			{
				News value = new News(DateTime.Now, MessageLogEventType.EntryChangeToOperatingModeIncompleteDueToRegion.ToDisplayName());
				NewsMessenger.Default.Send(value);
			}
			News news = new News(DateTime.Now, MessageLogEventType.EntryChangeToOnlineCompleted.ToDisplayName());
			if (!DisableSearch)
			{
				// Sub-contents come from both child results only when search ran; the Japan
				// location is passed as a flag.
				DetectDeviceNewsUtility.SetNewsSubContents(news, searchTaskResult, connectTaskResult, Configuration.Location == Location.Japan);
			}
			NewsMessenger.Default.Send(news);
		}

		private static IError FindRegionError(IEnumerable<IError> errors)
		{
			return errors.Find((IError error) => error.Domain == DeviceError.Domain && error.Code == 1);
		}
	}
}
