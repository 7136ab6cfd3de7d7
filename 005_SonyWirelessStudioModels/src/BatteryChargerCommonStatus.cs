/*
 * Holds the values that apply to the whole charger (name, software version, charge mode, body
 * error flag, IP address and subnet mask) as observable properties. Every getter and setter locks
 * on the instance. A setter raises PropertyChanged only when the stored value really changes, and
 * it does so after the lock is released.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     バッテリーチャージャーの共通ステータスを表します。
	/// </summary>
	internal class BatteryChargerCommonStatus : ObservableObject, IBatteryChargerCommonStatus
	{
		#region フィールド

		private string bcName;

		private string version;

		private BCChargeMode chargeMode;

		/// <summary>
		/// Stays 0 until a status update writes to it.
		/// </summary>
		private byte commonError;

		/// <summary>
		/// The address and the mask are kept as text, so two spellings of the same address count as
		/// different values and raise a change.
		/// </summary>
		private string ipAddress;

		private string subnetMask;

		#endregion

		#region プロパティ

		/// <summary>
		///     バッテリーチャージャーの名前を取得または設定します。
		/// </summary>
		public string BCName
		{
			get { lock( this ) { return this.bcName; } }
			set
			{
				// The result of the comparison is kept here so that the notification can be raised
				// outside the lock, and handlers never run while it is held.
				bool changed = false;

				lock( this )
				{
					// Strings compare by value. Assigning an equal string, or null over null,
					// stores nothing and raises nothing.
					if( this.bcName != value )
					{
						this.bcName = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "BCName" );
				}
			}
		}

		/// <summary>
		///     バッテリーチャージャーのソフトウェアバージョンを取得または設定します。
		/// </summary>
		public string Version
		{
			get { lock( this ) { return this.version; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					if( this.version != value )
					{
						this.version = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "Version" );
				}
			}
		}

		/// <summary>
		///     バッテリーチャージャーのチャージモードを取得または設定します。
		/// </summary>
		public BCChargeMode ChargeMode
		{
			get { lock( this ) { return this.chargeMode; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					// Enum values compare directly. Writing the current mode again raises no
					// notification.
					if( this.chargeMode != value )
					{
						this.chargeMode = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "ChargeMode" );
				}
			}
		}

		/// <summary>
		///     バッテリーチャージャーの本体のエラーフラグを取得または設定します。
		///     0 以外の場合はシステムの異常を表します。
		/// </summary>
		public byte CommonError
		{
			get { lock( this ) { return this.commonError; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					// Writing 0 when the flag is already 0 raises nothing. Going from 0 to 3
					// raises one notification.
					if( this.commonError != value )
					{
						this.commonError = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "CommonError" );
				}
			}
		}

		/// <summary>
		///     IP アドレスを取得または設定します。
		/// </summary>
		public string IPAddress
		{
			get { lock( this ) { return this.ipAddress; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					if( this.ipAddress != value )
					{
						this.ipAddress = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "IPAddress" );
				}
			}
		}

		/// <summary>
		///     サブネットマスクを取得または設定します。
		/// </summary>
		public string SubnetMask
		{
			get { lock( this ) { return this.subnetMask; } }
			set
			{
				bool changed = false;

				lock( this )
				{
					if( this.subnetMask != value )
					{
						this.subnetMask = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "SubnetMask" );
				}
			}
		}

		#endregion
	}
}
