/*
 * Holds the state of one charger slot: an observable identification-blink flag and an error byte,
 * guarded by a lock on the instance. It also holds a charge status and an alert status, which are
 * fixed at construction and cannot be replaced. A setter raises PropertyChanged only when the
 * value differs, and it does so after leaving the lock.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     BC のスロットのステータスを表します。
	/// </summary>
	internal class BatteryChargerSlotStatus : ObservableObject, IBatteryChargerSlotStatus
	{
		#region フィールド

		private bool blinkStatus;

		private byte slotError;

		#endregion

		#region コンストラクタ、デストラクタ

		/// <summary>
		///     BatteryChargerSlotStatus クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="chargeStatus">バッテリーチャージャーの状態。</param>
		/// <param name="alertStatus">アラートの状態。</param>
		/// <exception cref="ArgumentNullException">引数が null。</exception>
		public BatteryChargerSlotStatus( IBatteryChargerChargeStatus chargeStatus,
										 IDeviceAlertStatus alertStatus )
		{
			// Both collaborators are required, because the read-only properties exposing them can
			// never be assigned later.
			if( chargeStatus == null )
			{
				throw new ArgumentNullException( "chargeStatus" );
			}
			if( alertStatus == null )
			{
				throw new ArgumentNullException( "alertStatus" );
			}

			// Only the references are stored. Whoever created these objects can keep updating
			// them, and the changes show through this slot status.
			ChargeStatus = chargeStatus;
			AlertStatus = alertStatus;
		}

		#endregion

		#region プロパティ

		/// <summary>
		///     識別点灯が有効かどうかを示す値を取得または設定します。
		/// </summary>
		public bool BlinkStatus
		{
			get { lock( this ) { return this.blinkStatus; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					// Setting the same flag twice raises one notification at most. Setting false
					// to true raises one.
					if( this.blinkStatus != value )
					{
						this.blinkStatus = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "BlinkStatus" );
				}
			}
		}

		/// <summary>
		///     スロットの異常を示すエラーステータスを取得または設定します。
		/// </summary>
		public byte SlotError
		{
			get { lock( this ) { return this.slotError; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					// As with the blink flag, writing an unchanged error byte is silent.
					if( this.slotError != value )
					{
						this.slotError = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "SlotError" );
				}
			}
		}

		#endregion

		#region ランタイム情報
		/// <summary>
		///     バッテリーチャージャーの状態を取得します。
		/// </summary>
		public IBatteryChargerChargeStatus ChargeStatus { get; }

		/// <summary>
		///     アラートの状態を取得します。
		/// </summary>
		public IDeviceAlertStatus AlertStatus { get; }
		#endregion
	}
}
