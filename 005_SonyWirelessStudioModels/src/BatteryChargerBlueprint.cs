/*
 * Builds a battery charger device and wires it up. It makes one slot status and one slot per slot
 * count, wraps the slot statuses in a charger status, and creates the charger. Each slot is linked
 * back to the charger only after the charger exists.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     バッテリーチャージャーの設計図を表します。
	/// </summary>
	internal class BatteryChargerBlueprint : DeviceBlueprint
	{
		#region コンストラクタ、デストラクタ

		/// <summary>
		///     BatteryChargerBlueprint クラスの新しいインスタンスを初期化します。
		/// </summary>
		public BatteryChargerBlueprint()
			: base( DeviceType.BC )
		{
		}

		#endregion

		#region プロテクトメソッド

		/// <summary>
		///     対応している機種であるかどうかを確認に使用する文字列。
		/// </summary>
		/// <returns>対応している文言</returns>
		protected override IDeviceModelInfo[] CreateAvailableDeviceModelInfos()
		{
			return new IDeviceModelInfo[]
			{
				new DeviceModelInfo( DeviceModel.BC_DWX1, "BC-DWX1" )
			};
		}

		/// <summary>
		///     デバイスを作成します。
		/// </summary>
		/// <returns>デバイス。</returns>
		protected override IDevice CreateDeviceInternal()
		{
			// The lock serializes device creation on this blueprint, so two callers never build
			// from its state at the same time.
			lock( this )
			{
				int count = BatteryCharger.NumberOfSlots;
				IBatteryChargerSlotStatus[] slotStatuses = new IBatteryChargerSlotStatus[count];
				BatteryChargerSlot[] slots = new BatteryChargerSlot[count];

				for( int i = 0; i < count; i++ )
				{
					// The same status object goes into both arrays, so the slot and the charger
					// status share it and see the same updates.
					BatteryChargerSlotStatus slotWithAlerts = new BatteryChargerSlotStatus( new BatteryChargerChargeStatus(), new DeviceAlertStatus() );
					slotStatuses[i] = slotWithAlerts;

					BatteryChargerSlot slot = new BatteryChargerSlot( i, slotWithAlerts );
					slots[i] = slot;
				}

				var status = new BatteryChargerStatus( new BatteryChargerCommonStatus(), slotStatuses, new DeviceAlertStatus() );
				// The model that this blueprint matched is copied into the status here.
				status.DeviceModel = DeviceModel;

				// The charger is initialized and given the core handle before any slot is touched.
				var device = new BatteryCharger( IPAddress, status, slots );
				device.Initialize();
				device.CoreDeviceHandle = CoreDeviceHandle;

				// The slots need a finished charger, so they get their parent reference and are
				// initialized in a second loop rather than inside the first.
				foreach( var slot in slots )
				{
					slot.BatteryCharger = device;
					slot.Initialize();
				}

				return device;
			}
		}

		#endregion
	}
}
