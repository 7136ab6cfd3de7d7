using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイスコマンドインタフェースの基底クラス。
	/// </summary>
	internal class DeviceCommandBase : IDeviceCommand
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="engine">CLR用 Engine のオブジェクト。</param>
		public DeviceCommandBase( IEngine engine )
		{
			if ( engine == null )
			{
				throw new System.ArgumentNullException( "engine" );
			}
			Engine = engine;
		}


		#region IDeviceCommand

		/// <summary>
		/// CLR用 Engine のオブジェクト。
		/// </summary>
		protected IEngine Engine
		{
			get;
		}

		/// <summary>
		/// 通信に使用するデバイスハンドル。
		/// </summary>
		public uint CoreDeviceHandle
		{
			get
			{
				// Access to the handle is locked so that a command running on another thread reads
				// a whole, current value.
				lock ( this )
				{
					return coreDeviceHandle;
				}
			} // get

			set
			{
				lock ( this )
				{
					if ( coreDeviceHandle != value )
					{
						coreDeviceHandle = value;
					}
				}
			} // set
		}

		/// <summary>
		/// ステータス取得用のポーリングを実施。
		/// </summary>
		/// <returns>成功すれば true 。失敗すれば false 。</returns>
		public bool ExecuteStatusRequest()
		{
			// The handle is read once into a local, so the whole call uses one value even if the
			// property changes meanwhile.
			uint coreDeviceHandle = CoreDeviceHandle;
			return Engine.ExecutePolling( coreDeviceHandle );
		}

		#endregion


		#region protected methods

		/// <summary>
		/// 通信が成功したかとACKコードの認識結果から
		/// 結果メッセージを作成。
		/// </summary>
		/// <param name="succeeded">通信の成功失敗。</param>
		/// <param name="ack">認識したかどうか。</param>
		/// <returns>結果メッセージ。</returns>
		protected static Result<IError> ToResult( bool succeeded, bool ack )
		{
			// This gives three outcomes: no transport is a connection error, a transport without
			// ACK is Nak, and transport with ACK is no error.
			if ( succeeded )
			{
				if ( ack )
				{
					return ResultConstants.NonError;
				}

				return CreateResult( DeviceIOError.Code.Nak );
			}
			return new Result<IError>(
				ErrorConstants.ConnectionError
			);
		}

		/// <summary>
		/// デバイス I/O エラーの結果メッセージを作成。
		/// </summary>
		/// <param name="errorCode">デバイス I/O エラーのエラーコード。</param>
		/// <returns>結果メッセージ。</returns>
		protected static Result<IError> CreateResult
		( DeviceIOError.Code errorCode )
		{
			return new Result<IError>( CreateError( errorCode ) );
		}

		/// <summary>
		/// デバイス I/O エラーのエラー情報を作成。
		/// </summary>
		/// <param name="errorCode">デバイス I/O エラーのエラーコード。</param>
		/// <returns>エラー情報。</returns>
		protected static IError CreateError( DeviceIOError.Code errorCode )
		{
			return ErrorUtility.CreateError
			(
				DeviceIOError.Domain, (int)errorCode
			);
		}

		#endregion


		#region private fields

		/// <summary>
		/// The handle starts as the invalid handle, so any command sent before it is assigned goes
		/// to that value.
		/// </summary>
		private uint coreDeviceHandle =
			CommonConstants.InvalidCoreDeviceHandle;

		#endregion
	}
}
