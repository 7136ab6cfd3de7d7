using System;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     バッテリーチャージャーを表します。
	/// </summary>
	internal class BatteryCharger : Device, IBatteryCharger
	{
		#region コンストラクタ、デストラクタ

		/// <summary>
		///     BatteryCharger クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="ipAddress">IP アドレス。</param>
		/// <param name="status">BC ステータス。</param>
		/// <param name="slots">BC スロットの配列。</param>
		/// <exception cref="ArgumentNullException">引数は null。</exception>
		public BatteryCharger( IPAddress ipAddress, IBatteryChargerStatus status, IBatteryChargerSlot[] slots )
			: this( ipAddress, status, slots, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IConfiguration>() )
		{
		}

		/// <summary>
		///     BatteryCharger クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="ipAddress">IP アドレス。</param>
		/// <param name="status">BC ステータス。</param>
		/// <param name="slots">BC スロットの配列。</param>
		/// <param name="engine">エンジン。</param>
		/// <param name="configuration">アプリケーションの設定。</param>
		/// <exception cref="ArgumentNullException">引数は null。</exception>
		public BatteryCharger( IPAddress ipAddress, IBatteryChargerStatus status, IBatteryChargerSlot[] slots, IEngine engine,
							   IConfiguration configuration )
			: base( DeviceType.BC, ipAddress, status, engine, configuration )
		{
			// The base constructor runs before these checks, so it receives a status that may
			// still be null.
			if( status == null )
			{
				throw new ArgumentNullException( "status" );
			}
			if( slots == null )
			{
				throw new ArgumentNullException( "slots" );
			}

			// メンバー変数等の設定
			Status = status;
			Command = new BatteryChargerCommand( engine );
			// The slots are copied so that later changes to the caller's array do not reach this
			// charger.
			Slots = new IBatteryChargerSlot[slots.Length];
			slots.CopyTo( Slots, 0 );
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// スロットの数を取得します。
		/// </summary>
		public static int NumberOfSlots
		{
			// Fixed at 2; the blueprint builds exactly this many slots and status entries.
			get { return 2; }
		}

		/// <summary>
		///     コマンドを取得します。
		/// </summary>
		private BatteryChargerCommand Command { get; }

		/// <summary>
		///     スロットを取得します。
		/// </summary>
		private IBatteryChargerSlot[] Slots { get; }

		#endregion

		#region Implementation of IBatteryCharger

		/// <summary>
		///     ステータスを取得します。
		/// </summary>
		public IBatteryChargerStatus Status { get; }

		/// <summary>
		///     コマンドを取得します。
		/// </summary>
		IBatteryChargerCommand IBatteryCharger.Command
		{
			get { return Command; }
		}

		/// <summary>
		///     スロットの数を取得します。
		/// </summary>
		int IBatteryCharger.NumberOfSlots
		{
			get { return NumberOfSlots; }
		}

		/// <summary>
		///     指定したインデックスのバッテリーチャージャースロットを返します。
		/// </summary>
		/// <param name="index">バッテリーチャージャーを返すインデックス。</param>
		/// <returns>指定したインデックスのバッテリーチャージャースロット。</returns>
		public IBatteryChargerSlot SlotAt( int index )
		{
			// Index must be 0 to NumberOfSlots - 1; any other value throws
			// IndexOutOfRangeException.
			return Slots[index];
		}

		#endregion

		#region バッテリーチャージャー固有の処理

		/// <summary>
		///     サポートしているアラートタイプを取得します。
		/// </summary>
		/// <returns>サポートしているアラートタイプ。</returns>
		protected override DeviceAlertType[] GetSupportedAlertTypes()
		{
			return SupportedAlertTypes;
		}

		#region アラートタイプ

		/// <summary>
		///     サポートしているアラートタイプ。
		/// </summary>
		private static readonly DeviceAlertType[] SupportedAlertTypes = { DeviceAlertType.Eeprom, DeviceAlertType.CommunicationTimeout };

		#endregion

		#endregion

		#region オーバーライド

		/// <summary>
		///     破棄処理を行います。
		/// </summary>
		public override void Cleanup()
		{
			// リソースの開放
			foreach( var batteryChargerSlot in Slots )
			{
				// Slots are cleaned before the base class so they are released while the charger
				// is still intact.
				CleanupUtility.Cleanup( batteryChargerSlot );
			}

			base.Cleanup();
		}

		/// <summary>
		///     LBE が更新された時に呼ばれます。
		/// </summary>
		protected override void OnCoreDeviceHandleChanged()
		{
			base.OnCoreDeviceHandleChanged();

			// コマンドの LBE を更新
			Command.CoreDeviceHandle = CoreDeviceHandle;
		}

		#endregion

		#region IPropertyBag メンバ

		/// <summary>
		///     デバイスプロパティを作成します。
		/// </summary>
		/// <param name="propertyID">デバイスプロパティID。</param>
		/// <returns>デバイスプロパティ。</returns>
		protected override IDeviceProperty CreateProperty( string propertyID )
		{
			if( propertyID == DevicePropertyIDs.DeviceName )
			{
				return new BatteryChargerNameProperty( Configuration, Status, Command );
			}
			if( propertyID == BCPropertyIDs.ChargeMode )
			{
				return new BCChargeModeProperty( Status, Command );
			}
			// Returning null means this device has no property with that ID.
			return null;
		}

		#endregion

		#region フィールドのアップデート 

		/// <summary>
		///     フィールドのアップデートを行います。
		/// </summary>
		/// <param name="coreDevice">コアデバイス。</param>
		protected override void UpdateAllStatus( GalsaVo.WseDevice coreDevice )
		{
			// 引数チェック
			GalsaVo.WseDeviceBC device = coreDevice as GalsaVo.WseDeviceBC;
			// Data of any other device kind is ignored silently.
			if( device == null )
			{
				return;
			}
			Status.Update( device );
		}

		#endregion

		#region 接続

		/// <summary>
		///     接続処理を作成します。
		/// </summary>
		/// <returns>接続処理。</returns>
		protected override ConnectOperation CreateConnectOperation()
		{
			return new ConnectOperation( Status,
				( coreDeviceHandle, deviceStatus, option ) =>
				new ConnectBatteryChargerTask( coreDeviceHandle, deviceStatus, option ) );
		}

		#endregion
	}
}
