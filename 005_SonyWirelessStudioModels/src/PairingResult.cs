using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// ペアリングの結果を保持するクラス。
	/// </summary>
	internal class PairingResult : IPairingResult
	{
		private PairingResultCode code;
		private PairingResultExtraCode extraCode;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public PairingResult()
		{
			// A new result starts in the same NotFinished/None state that Reset returns it to.
			code = PairingResultCode.NotFinished;
			extraCode = PairingResultExtraCode.None;
		}


		#region IPairingResult

		/// <summary>
		/// 主たるコード。
		/// </summary>
		public PairingResultCode Code
		{
			get
			{
				lock ( this )
				{
					return code;
				}
			}

			set
			{
				lock ( this )
				{
					code = value;
				}
			}
		}

		/// <summary>
		/// 副次的なコード。
		/// </summary>
		public PairingResultExtraCode ExtraCode
		{
			get
			{
				lock ( this )
				{
					return extraCode;
				}
			}

			set
			{
				lock ( this )
				{
					extraCode = value;
				}
			}
		}


		/// <summary>
		/// 値をリセットする。
		/// </summary>
		public void Reset()
		{
			lock ( this )
			{
				// The properties take the same lock again, which the monitor allows, so another
				// thread never sees a state where only one of the two codes has been reset.
				Code = PairingResultCode.NotFinished;
				ExtraCode = PairingResultExtraCode.None;
			}
		}

		#endregion
	}
}
