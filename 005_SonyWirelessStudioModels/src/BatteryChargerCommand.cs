using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     バッテリーチャージャーのコマンドを含んでいるクラスです。
	/// </summary>
	internal class BatteryChargerCommand : DeviceCommandBase, IBatteryChargerCommand
	{
		#region コンストラクタ、デストラクタ

		/// <summary>
		///     BatteryChargerCommand クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="engine">
		///     利用するエンジン。
		///     バッテリーチャージャーの通信モジュールにデータを送る際に利用、
		///     レスポンスを受けた際に送られてくるデータを読み込む際に利用します。
		/// </param>
		public BatteryChargerCommand( IEngine engine )
			: base( engine )
		{
		}

		#endregion

		#region コマンドの実行

		/// <summary>
		///     チャージモードを設定します。
		/// </summary>
		/// <param name="bcChargeMode">設定するチャージモード。</param>
		/// <returns>設定した場合に true。それ以外の場合は false。</returns>
		public bool CHARGE_MODE( BCChargeMode bcChargeMode )
		{
			// The handle is read once so the engine call uses one value even if the handle changes
			// meanwhile.
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.bc_CHARGE_MODE( coreDeviceHandle, bcChargeMode );
		}

		/// <summary>
		///     識別点灯を点灯・消灯するコマンドを実行します。
		/// </summary>
		/// <param name="channelIndex">スロット ID (00:スロット 1、01:スロット 2)</param>
		/// <param name="blinkOn">点灯または消灯 (1:点灯、0:消灯)</param>
		/// <returns>実行できた場合は true。それ以外の場合は false。</returns>
		public bool IDENTIFICATION( int channelIndex, bool blinkOn )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.bc_IDENTIFICATION( coreDeviceHandle, channelIndex, blinkOn );
		}

		#endregion
	}
}
