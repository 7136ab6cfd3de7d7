/*
 * Routes per-device notifications from the engine to the matching device objects. The constructor
 * attaches four handlers to engine events, and Cleanup detaches them; until Cleanup runs, the
 * engine keeps calling them. Each handler does nothing unless the configuration's internal running
 * mode is Online. It then maps the event's handle to a device through FindTargetDevice, which
 * searches the main repository before the invisible one, and it logs a warning and returns when no
 * device matches. The handlers differ only in what they change on the device they find: a masked
 * update, a full status refresh, the Alive flag or the first-polling flag.
 */
using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイスのステータス更新クラス。
	/// </summary>
	public class DeviceStatusUpdater : ObservableObject, GalaSoft.MvvmLight.ICleanup
	{
		/// <summary>
		/// ログ出力オブジェクト。
		/// </summary>
		private static readonly ILog Log = LogUtility.GetLogger
		(
			System.Reflection.MethodBase.GetCurrentMethod()
			.DeclaringType
		);


		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="engine">Engine。</param>
		/// <param name="deviceRepository">IDeviceRepository。</param>
		/// <param name="configuration">IConfiguration。</param>
		public DeviceStatusUpdater
		(
			IEngine engine,
			IDeviceRepository deviceRepository,
			IConfiguration configuration
		)
		{
			if ( engine == null )
			{
				throw new ArgumentNullException( "engine" );
			}
			if ( deviceRepository == null )
			{
				throw new ArgumentNullException( "deviceRepository" );
			}
			if ( configuration == null )
			{
				throw new ArgumentNullException( "configuration" );
			}

			Engine = engine;
			this.DeviceRepository = deviceRepository;
			this.Configuration = configuration;
			// The second repository is not passed in but looked up once here by its key and kept,
			// so a registration made after construction is not picked up.
			InvisibleDeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>
			(
				DeviceRepositoryKeys.Invisible
			);

			// Handlers are attached last, after every property they read has been set.
			Engine.DeviceUpdatedAlmostAll += Engine_DeviceUpdatedAlmostAll;
			Engine.DeviceUpdatedSmall += Engine_DeviceUpdatedSmall;
			Engine.DeviceDeadOrAlive += Engine_DeviceDeadOrAlive;
			Engine.DeviceFirstPolling += Engine_DeviceFirstPolling;
		}


		#region  properties

		/// <summary>
		/// Engine。
		/// </summary>
		private IEngine Engine
		{
			get;
		}

		/// <summary>
		/// IDeviceRepository。
		/// </summary>
		private IDeviceRepository DeviceRepository
		{
			get;
		}

		/// <summary>
		/// IDeviceRepository。
		/// </summary>
		private IDeviceRepository InvisibleDeviceRepository
		{
			get;
		}

		/// <summary>
		/// IConfiguration。
		/// </summary>
		private IConfiguration Configuration
		{
			get;
		}

		#endregion


		#region  ICleanup

		/// <summary>
		/// リソースの解放を行う。
		/// </summary>
		public void Cleanup()
		{
			// The engine's events hold references to this object's handlers, so without this call
			// the object stays reachable and keeps reacting to engine events.
			Engine.DeviceFirstPolling -= Engine_DeviceFirstPolling;
			Engine.DeviceDeadOrAlive -= Engine_DeviceDeadOrAlive;
			Engine.DeviceUpdatedSmall -= Engine_DeviceUpdatedSmall;
			Engine.DeviceUpdatedAlmostAll -= Engine_DeviceUpdatedAlmostAll;
		}

		#endregion


		#region  private methods

		/// <summary>
		/// ターゲットデバイスを探す
		/// </summary>
		/// <param name="handle">処理対象のデバイスのハンドル。</param>
		/// <returns>ターゲットデバイス。</returns>
		private IDevice FindTargetDevice( uint handle )
		{
			// 機器ツリータブに作成したハンドルの機器が含めて目的の機器を探す。
			IDevice targetDevice = DeviceRepository.FindFirstDevice
			(
				( IDevice device ) =>
				{
					return device.IsDeviceForHandle( handle );
				}
			);

			// 機器ツリータブに無ければ、個別メニューの機器も含めて目的の機器を探す
			if ( targetDevice == null )
			{
				// This search runs only when the main repository has no match, so a handle found
				// in both repositories resolves to the device in the main one.
				targetDevice = InvisibleDeviceRepository.FindFirstDevice
				(
					( IDevice device ) =>
					{
						return device.IsDeviceForHandle( handle );
					}
				);

				if ( targetDevice != null )
				{
					Log.InfoFormat
					(
						"targetDevice is found as individual. Handle={0}",
						handle
					);
				}
			}
			return targetDevice;
		}

		/// <summary>
		/// 情報更新コールバック処理
		/// </summary>
		/// <param name="sender">イベントを発行したオブジェクト。</param>
		/// <param name="e">Engine.UpdateInfoが発行する情報。</param>
		private void Engine_DeviceUpdatedAlmostAll
		( object sender, EngineDeviceUpdatedAlmostAllEventArgs e )
		{
			Log.DebugFormat
			(
				"Handle={0} UpdateInfoMask={1}",
				e.Handle,
				e.UpdateInfoMask
			);

			// Outside Online mode the event is dropped rather than queued, and it is not replayed
			// when the mode changes back.
			if ( Configuration.InternalRunningMode != RunningMode.Online )
			{
				Log.WarnFormat( "FAILED. InternalRunningMode is not Online." );
				return;
			}
			
			IDevice targetDevice = FindTargetDevice( e.Handle );

			if ( targetDevice == null )
			{
				Log.WarnFormat
				(
					"FAILED. Device not found Handle={0}",
					e.Handle
				);
				return;
			}

			// 重い処理なので、自デバイスだけを更新する。
			targetDevice.UpdateAlmostAll( e.UpdateInfoMask );
			
			// Only a status that implements IDeviceStatusNotifier gets the bulk change
			// notification; any other status is updated without one.
			if( targetDevice.DeviceStatus is IDeviceStatusNotifier )
			{
				( targetDevice.DeviceStatus as IDeviceStatusNotifier ).NotifyDeviceStatusAlmostAllChanged();
			}
		}

		/// <summary>
		/// 情報更新コールバック処理
		/// </summary>
		/// <param name="sender">イベントを発行したオブジェクト。</param>
		/// <param name="e">
		/// Engine.OnPollingResultが発行する情報。
		/// このイベントに詳細情報はないので処理内で情報取りに行かせる。
		/// </param>
		private void Engine_DeviceUpdatedSmall
		( object sender, EngineBasicDeviceEventArgs e )
		{
			// This event carries only a handle and no update mask, so the handler refreshes the
			// device's whole status instead of the masked subset that the AlmostAll event allows.
			if ( Configuration.InternalRunningMode != RunningMode.Online )
			{
				Log.WarnFormat( "FAILED. InternalRunningMode is not Online." );
				return;
			}
			
			IDevice targetDevice = FindTargetDevice( e.Handle );

			if ( targetDevice == null )
			{
				Log.WarnFormat
				(
					"FAILED. Device not found Handle={0}",
					e.Handle
				);
				return;
			}

			// Engine_DevicePollingEventで更新できなかった情報の更新等に使うので、
			// 全デバイスを更新する。
			targetDevice.UpdateAllStatus();
		}

		/// <summary>
		/// 通信途絶の生死確認。
		/// </summary>
		/// <param name="sender">イベントを発行したオブジェクト。</param>
		/// <param name="e">生死情報。</param>
		private void Engine_DeviceDeadOrAlive
		( object sender, EngineDeviceDeadOrAliveEventArgs e )
		{
			Log.InfoFormat( "Handle={0} Alive={1}", e.Handle, e.Alive );

			if ( Configuration.InternalRunningMode != RunningMode.Online )
			{
				Log.WarnFormat( "FAILED. InternalRunningMode is not Online." );
				return;
			}

			IDevice targetDevice = FindTargetDevice( e.Handle );

			if ( targetDevice == null )
			{
				Log.WarnFormat
				(
					"FAILED. Device not found Handle={0}",
					e.Handle
				);
				return;
			}
			// Alive is copied whether it is true or false; a device reported dead only has its
			// flag cleared, while one reported alive also gets a full status refresh.
			targetDevice.DeviceStatus.Alive = e.Alive;

			// 変更に合わせて更新する。
			if ( e.Alive )
			{
				targetDevice.UpdateAllStatus();
			}
		}

		/// <summary>
		/// 最初のポーリングを実施した記録を取る。
		/// </summary>
		/// <param name="sender">イベントを発行したオブジェクト。</param>
		/// <param name="e">詳細情報。</param>
		private void Engine_DeviceFirstPolling
		( object sender, EngineBasicDeviceEventArgs e )
		{
			Log.InfoFormat( "Handle={0}", e.Handle );

			if ( Configuration.InternalRunningMode != RunningMode.Online )
			{
				Log.WarnFormat( "FAILED. InternalRunningMode is not Online." );
				return;
			}

			IDevice targetDevice = FindTargetDevice( e.Handle );

			if ( targetDevice == null )
			{
				Log.WarnFormat
				(
					"FAILED. Device not found Handle={0}",
					e.Handle
				);
				return;
			}
			// The flag is only ever set to true here, so a later first-polling event for the same
			// handle changes nothing.
			targetDevice.DeviceStatus.FirstPollingExecuted = true;
		}
		
		#endregion

	}
}
