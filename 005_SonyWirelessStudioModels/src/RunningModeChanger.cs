/*
 * Switches the application between offline, online, internal online and forced offline by updating
 * the shared configuration and driving the engine. Every request goes through ExecuteInternal. It
 * holds a lock, refuses work while a tracked task is running, and refuses everything once forced
 * offline is set. Offline, internal online and forced offline run synchronously and return
 * prebuilt pseudo tasks. Only going online starts a ChangeRunningModeToOnlineTask, which the task
 * container tracks and whose start and finish events are raised again as this class's own events.
 */
using System;
using System.Linq;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System.Net;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     ランニングモードを切り替えるためのクラスを表します。
	/// </summary>
	public class RunningModeChanger : IRunningModeChanger
	{
		#region フィールド

		/// <summary>
		/// One logger is shared by all instances and named after this type.
		/// </summary>
		private static readonly ILog Log = LogUtility.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		#endregion

		#region Constructors and Destructors

		/// <summary>
		///     RunningModeChanger クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="configuration">アプリケーション固有の設定。</param>
		/// <param name="engine"><see cref="Engine" />。</param>
		/// <param name="deviceRepository"><see cref="DeviceRepository" />。</param>
		/// <param name="deviceRegistrarProvider"><see cref="IDeviceRegistrarProvider" />。</param>
		/// <param name="deviceBlueprintProvider"><see cref="IDeviceBlueprintProvider" />。</param>
		/// <exception cref="ArgumentNullException">引数は null です。</exception>
		public RunningModeChanger( IConfiguration configuration, IEngine engine, IDeviceRepository deviceRepository, IDeviceRegistrarProvider deviceRegistrarProvider, IDeviceBlueprintProvider deviceBlueprintProvider )
		{
			if( configuration == null )
			{
				throw new ArgumentNullException( "configuration" );
			}
			if( engine == null )
			{
				throw new ArgumentNullException( "engine" );
			}
			if( deviceRepository == null )
			{
				throw new ArgumentNullException( "deviceRepository" );
			}
			if( deviceRegistrarProvider == null )
			{
				throw new ArgumentNullException( "deviceRegistrarProvider" );
			}
			if( deviceBlueprintProvider == null )
			{
				throw new ArgumentNullException( "deviceBlueprintProvider" );
			}

			Configuration = configuration;
			Engine = engine;
			DeviceRepository = deviceRepository;
			DeviceRegistrarProvider = deviceRegistrarProvider;
			DeviceBlueprintProvider = deviceBlueprintProvider;

			// The container is created once per changer and decides RunningTask, which gates every
			// later request.
			TaskContainer = new TaskContainer<ITask<ITaskResult>>();
		}

		#endregion

		#region プロパティ

		/// <summary>
		///     アプリケーション固有の設定を取得します。
		/// </summary>
		private IConfiguration Configuration { get; }

		/// <summary>
		///     エンジンを取得します。
		/// </summary>
		private IEngine Engine { get; }

		/// <summary>
		///     <see cref="IDeviceRepository" />を取得します。
		/// </summary>
		private IDeviceRepository DeviceRepository { get; }

		/// <summary>
		///     <see cref="IDeviceRegistrarProvider" />を取得します。
		/// </summary>
		private IDeviceRegistrarProvider DeviceRegistrarProvider { get; }

		/// <summary>
		///     デバイスの設計図を提供する <see cref="IDeviceBlueprintProvider" />を取得します。
		/// </summary>
		private IDeviceBlueprintProvider DeviceBlueprintProvider { get; }

		/// <summary>
		///     タスクの管理クラスのインスタンスを取得します。
		/// </summary>
		private TaskContainer<ITask<ITaskResult>> TaskContainer { get; }

		#endregion

		#region Implementation of IRunningModeChanger

		/// <summary>
		///     現在実行中のタスクを取得します。
		/// </summary>
		public ITask<ITaskResult> RunningTask
		{
			// Null when no tracked task runs. Only the online transition puts a task here.
			get { return TaskContainer.RunningTask; }
		}

		/// <summary>
		///     ランニングモードの切り替え処理を実行します。
		/// </summary>
		/// <param name="runningMode">切り替え先のランニングモード。</param>
		/// <returns>ランニングモード切り替えタスク。</returns>
		public ITask<ITaskResult> Execute( RunningMode runningMode )
		{
			// A public switch to offline always sends the changed-to-offline news.
			return ExecuteInternal( runningMode, true );
		}

		/// <summary>
		///     オフライン通知のいらないオフライン遷移処理を実行します。
		/// </summary>
		/// <returns>ランニングモード切り替えタスク。</returns>
		public ITask<ITaskResult> ExecuteOfflineTaskWithoutNews()
		{
			// Used where going offline must happen without news being shown.
			return ExecuteInternal( RunningMode.Offline, false );
		}

		/// <summary>
		///     ランニングモードの切り替え処理を実行します。
		/// </summary>
		/// <param name="runningMode">切り替え先のランニングモード。</param>
		/// <param name="isSendChangedToOfflineNews">Offline へ変更したというニュースを表示する場合は true。それ以外は false。</param>
		/// <returns>ランニングモード切り替えタスク。</returns>
		private ITask<ITaskResult> ExecuteInternal( RunningMode runningMode, bool isSendChangedToOfflineNews )
		{
			// 他のタスクが実行中なら応答しない
			lock( this )
			{
				// Returning null rather than a task tells the caller that the request was ignored
				// because a tracked task is still busy.
				if( TaskContainer.RunningTask != null )
				{
					return null;
				}

				// InternalOnline is folded into Online plus a flag, so the switch needs no
				// separate case for it.
				RunningMode mode = runningMode;
				bool isInternalOnline = false;
				if( runningMode == RunningMode.InternalOnline )
				{
					mode = RunningMode.Online;
					isInternalOnline = true;
				}

				// This check comes before the switch. Once the configuration is in ForceOffline,
				// every request, including Offline and another ForceOffline, gets the error pseudo
				// task.
				if( Configuration.RunningMode == RunningMode.ForceOffline )
				{
					return PseudoTaskConstants.ErrorTask;
				}

				switch( mode )
				{
					case RunningMode.Offline:
						return ChangeRunningModeToOffline( isSendChangedToOfflineNews );

					case RunningMode.Online:
						if( isInternalOnline )
						{
							return ChangeRunningModeToInternalOnline();
						}
						return ChangeRunningModeToOnline();

					case RunningMode.ForceOffline:
						return ChangeRunningModeToForceOffline();

					// Any value not mapped above, InternalOnline aside, is rejected.
					default:
						throw new ArgumentException( "Unexpected running mode", "runningMode" );
				}
			}
		}

		/// <summary>
		///     デバイスの接続タスク実行時に発生します。
		/// </summary>
		public event EventHandler<GenericEventArgs<ITask<ITaskResult>>> ConnectDevicesTaskStarted;

		/// <summary>
		///     デバイスの検索タスク実行時に発生します。
		/// </summary>
		public event EventHandler<GenericEventArgs<ITask<ITaskResult>>> SearchDevicesTaskStarted;

		/// <summary>
		///     ランニングモード Online への遷移タスク終了時に発生します。
		/// </summary>
		public event EventHandler<GenericEventArgs<ITask<ITaskResult>>> ChangeRunningModeToOnlineTaskFinished;

		/// <summary>
		///     ランニングモードをオフラインにします。
		/// </summary>
		/// <returns>ランニングモード切り替え処理を行うタスク。</returns>
		private ITask<ITaskResult> ChangeRunningModeToOffline( bool isSendNews )
		{
			// Already offline in both the visible and the internal mode means there is nothing to
			// do. Offline over internal online still runs the full shutdown.
			if( Configuration.RunningMode == RunningMode.Offline && Configuration.InternalRunningMode == RunningMode.Offline )
			{
				return PseudoTaskConstants.CompleteTask;
			}

			Log.Info( "" );

			// The Dante controller is told to leave online mode, and pending automatic connection
			// tasks are aborted, before the engine stops.
			IDanteController danteController = ServiceLocator.GetInstance<IDanteController>();
			danteController.StartChangeOnlineMode( false );

			ServiceLocator.GetInstance<IAutoDeviceConnector>().AbortAllTasks();

			// ChangingOnlineToOffline marks the switch as in progress for anyone reading the state while the
			// engine is stopping.
			Configuration.RunningModeState = RunningModeState.ChangingOnlineToOffline;

			// The configuration is switched to offline before Engine.Offline is called, so readers
			// see the new mode while the engine is stopping.
			Configuration.RunningMode = RunningMode.Offline;
			Configuration.InternalRunningMode = RunningMode.Offline;
			Engine.Offline();

			Configuration.RunningModeState = RunningModeState.Offline;

			// Blocks the caller until the Dante controller no longer reports online, or until the
			// wait limits given by 3000 and 50 run out. The result is not checked, so the switch
			// completes either way.
			TaskUtility.WaitUntilDone( () => !danteController.Online, 3000, 50 );

			// RunningModeChanged News
			if( isSendNews )
			{
				// The news is stamped with the local time of the switch.
				News news = new News( DateTime.Now, MessageLogEventType.ChangedToOffline.ToDisplayName() );
				NewsMessenger.Default.Send( news );
			}

			return PseudoTaskConstants.CompleteTask;
		}

		/// <summary>
		///     ランニングモードをオンラインにします。
		/// </summary>
		/// <returns>ランニングモード切り替え処理を行うタスク。</returns>
		private ITask<ITaskResult> ChangeRunningModeToOnline()
		{
			// Only a full Online in both modes is skipped. The internal-online state (visible
			// Offline, internal Online) still runs the whole online task.
			if( Configuration.RunningMode == RunningMode.Online && Configuration.InternalRunningMode == RunningMode.Online )
			{
				return PseudoTaskConstants.CompleteTask;
			}

			Log.Info( "" );

			// The engine needs its local address before the online task starts.
			SetLocalIPAddressToEngine();

			ChangeRunningModeToOnlineTask task = new ChangeRunningModeToOnlineTask( Configuration, Engine, DeviceRepository, DeviceRegistrarProvider, DeviceBlueprintProvider );

			// The container runs this factory. The task starts, gets its two handlers, and the
			// same instance is returned both to the container and to the caller.
			TaskContainer.ExecuteTask( () =>
			{
				task.ExecuteAsync();

				task.TaskStarted += ChangeRunningModeToOnlineTask_TaskStarted;
				task.Finished += ChangeRunningModeToOnlineTask_Finished;

				return task;
			} );

			return task;
		}

		/// <summary>
		///     ランニングモードを内部オンラインにします。
		/// </summary>
		/// <returns>ランニングモード切り替え処理を行うタスク。</returns>
		private ITask<ITaskResult> ChangeRunningModeToInternalOnline()
		{
			// The internal-online state is visible Offline with internal Online. If it is already
			// in place, nothing is done.
			if( Configuration.RunningMode == RunningMode.Offline && Configuration.InternalRunningMode == RunningMode.Online )
			{
				return PseudoTaskConstants.CompleteTask;
			}

			Log.Info( "" );

			SetLocalIPAddressToEngine();

			// The engine goes online while the visible mode stays Offline, so only internal work
			// sees the device network. No task is tracked and no news is sent.
			Engine.Online( false );

			Configuration.InternalRunningMode = RunningMode.Online;
			Configuration.RunningMode = RunningMode.Offline;

			return PseudoTaskConstants.CompleteTask;
		}

		/// <summary>
		///     ランニングモードを強制オフラインにします。
		/// </summary>
		private ITask<ITaskResult> ChangeRunningModeToForceOffline()
		{
			Log.Info( "" );

			// Only the configuration changes. The engine is not told, and from now on
			// ExecuteInternal answers every request with the error task.
			Configuration.RunningMode = RunningMode.ForceOffline;

			return PseudoTaskConstants.CompleteTask;
		}

		/// <summary>
		/// Picks the local address for the engine. The developer setting comes first, then the
		/// first preferred interface address when the router setting is available, and otherwise an
		/// empty string.
		/// </summary>
		private void SetLocalIPAddressToEngine()
		{
			string ip = ServiceLocator.GetInstance<IDeveloperConfiguration>().GetString( "Network", "LocalIPAddress", null );

			if( !String.IsNullOrEmpty( ip ) )
			{
				IPAddress address = null;
				// A configured value that does not parse as an IP address, such as a host name, is
				// cleared, so the fallback below is tried.
				if( !IPAddress.TryParse( ip, out address ) )
				{
					ip = String.Empty;

				}
			}


			// The fallback is used only when no usable address was configured. A missing setting
			// (null) and a cleared one both qualify.
			if( String.IsNullOrWhiteSpace( ip ) && ServiceLocator.GetInstance<IRouterSetting>().Available )
			{
				var addr = ServiceLocator.GetInstance<INetworkInterfaceSetting>().GetPreferredNetworkInterfaceIPAddresses().FirstOrDefault();
				if( addr != null )
				{
					ip = addr.ToString();
				}
			}

			// With no setting and no available router setting, ip is still null and the engine
			// receives an empty string.
			Engine.SetLocalIPAddress( ip ?? String.Empty );
		}

		private void ChangeRunningModeToOnlineTask_Finished( object sender, EventArgs e )
		{
			// Only events from the online task are handled. Any other sender is ignored.
			ChangeRunningModeToOnlineTask task = sender as ChangeRunningModeToOnlineTask;
			if( task == null )
			{
				return;
			}

			// Both handlers are detached when the task finishes, so the finished task holds no
			// reference back to this changer.
			task.Finished -= ChangeRunningModeToOnlineTask_Finished;
			task.TaskStarted -= ChangeRunningModeToOnlineTask_TaskStarted;

			ChangeRunningModeToOnlineTaskFinished?.Invoke( this, new GenericEventArgs<ITask<ITaskResult>>( task ) );
		}

		private void ChangeRunningModeToOnlineTask_TaskStarted( object sender, GenericEventArgs<Sony.WirelessStudio.Toolkit.ITask> e )
		{
			ChangeRunningModeToOnlineTask task = sender as ChangeRunningModeToOnlineTask;
			if( task == null )
			{
				return;
			}

			// The started child task is matched by reference against the online task's connect and
			// search tasks and raised again as the matching event. Any other child task is not
			// forwarded.
			if( e.Content == task.ConnectDevicesTask )
			{
				ConnectDevicesTaskStarted?.Invoke( this, new GenericEventArgs<ITask<ITaskResult>>( task.ConnectDevicesTask ) );
				return;
			}

			if( e.Content == task.SearchDevicesTask )
			{
				SearchDevicesTaskStarted?.Invoke( this, new GenericEventArgs<ITask<ITaskResult>>( task.SearchDevicesTask ) );
			}
		}

		#endregion
	}
}
