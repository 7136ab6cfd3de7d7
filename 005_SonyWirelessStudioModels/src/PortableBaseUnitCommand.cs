using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// ポータブルベースユニットと通信して情報を取得または設定する機能だけを集めたクラス。
	/// </summary>
	internal class PortableBaseUnitCommand : DeviceCommandBase,
	IPortableBaseUnitCommand
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="engine">CLR用 Engine のオブジェクト。</param>
		public PortableBaseUnitCommand( IEngine engine )
			: base( engine )
		{
		}


		#region IPortableBaseUnitCommand

		/// <summary>
		/// Eg.ANT_ATT、ポータブルベースユニットのアンテナの入力を選択(後)。
		/// </summary>
		/// <param name="antAttA">アンテナAの選択。</param>
		/// <param name="antAttB">アンテナBの選択。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool ANT_ATT( AntAtt antAttA, AntAtt antAttB )
		{
			// Every command reads CoreDeviceHandle once and passes it to the engine; the bool
			// result only reports whether the engine call succeeded.
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_ANT_ATT( coreDeviceHandle, antAttA, antAttB );
		}

		/// <summary>
		/// Eg.ANT_DC_OUTPUT、ポータブルベースユニットのアンテナ DC の値。
		/// </summary>
		/// <param name="antDCOut">AFアンテナDC出力。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool ANT_DC_OUTPUT( AntDCOut antDCOut )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_ANT_DC_OUTPUT
			(
				coreDeviceHandle,
				antDCOut
			);
		}

		/// <summary>
		/// Eg.ANALOG_OUTPUT_LEVEL、ポータブルベースユニットのアナログオーディオ出力の値。
		/// </summary>
		/// <param name="analogOutputLevel">最終段切替。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool ANALOG_OUTPUT_LEVEL( AnalogOutputLevel analogOutputLevel )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_ANALOG_OUTPUT_LEVEL
			(
				coreDeviceHandle, analogOutputLevel
			);
		}

		/// <summary>
		/// Eg.AES_EBU_LVL_MIC、ポータブルベースユニットのデジタルオーディオ出力切替の値。
		/// </summary>
		/// <param name="aesEbuLvl">AES/EBU出力切り替え。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool AES_EBU_LVL_MIC( AesEbuLvl aesEbuLvl )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_AES_EBU_LVL_MIC( coreDeviceHandle, aesEbuLvl );
		}

		/// <summary>
		/// Eg.WORD_SYNC_SOURCE、ポータブルベースユニットのワードクロック信号の値。
		/// </summary>
		/// <param name="wordSync">WORDOUTのSYNC状態アラート出力端子から出力するアラートの選択。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool WORD_SYNC_SOURCE( WordSync wordSync )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_WORD_SYNC_SOURCE( coreDeviceHandle, wordSync );
		}

		/// <summary>
		/// Eg.HP_MONITOR_MODE、ポータブルベースユニットのモニター出力切り替えの値。
		/// </summary>
		/// <param name="hpMonitorMode">ヘッドフォン端子から出力するソース。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool HP_MONITOR_MODE( HPMonitorMode hpMonitorMode )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_HP_MONITOR_MODE( coreDeviceHandle, hpMonitorMode );
		}

		/// <summary>
		/// Eg.PB_NAME、ポータブルベースユニットのニックネームの値。
		/// </summary>
		/// <param name="pbName">ポータブルベースユニットのニックネーム。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool PB_NAME( string pbName )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			// The name is passed on unchanged; any limit on its length or characters is left to
			// the engine.
			return Engine.pb_PB_NAME( coreDeviceHandle, pbName );
		}

		/// <summary>
		/// Eg.ALERT_FUNCTION_SETTING、ポータブルベースユニットのワードクロック状態アラートLEDの点灯の値。
		/// </summary>
		/// <param name="alertFunctionSetting">アラートLED機能設定。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool ALERT_FUNCTION_SETTING( AlertFunctionSetting alertFunctionSetting )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_ALERT_FUNCTION_SETTING( coreDeviceHandle, alertFunctionSetting);
		}

		/// <summary>
		/// Eg.SELECT_MONITOR、ポータブルベースユニットの入力表示切り替えの値。
		/// </summary>
		/// <param name="hpMonitorSettings">モニター出力のモードセレクト。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool SELECT_MONITOR( byte hpMonitorSettings )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			// This takes a raw byte instead of an enum, so the caller must supply a value the
			// device accepts.
			return Engine.pb_SELECT_MONITOR( coreDeviceHandle, hpMonitorSettings );
		}

		/// <summary>
		/// Eg.QL_SENSITIVITY、ポータブルベースユニットのリモコン操作ロックセンシティビティスレッショルドの値。
		/// </summary>
		/// <param name="qlSensitivity">リモコン操作ロック機能の感知スレッショルド。</param>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool QL_SENSITIVITY( QLSensitivity qlSensitivity )
		{
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.pb_QL_SENSITIVITY( coreDeviceHandle, qlSensitivity );
		}
		#endregion
	}
}
