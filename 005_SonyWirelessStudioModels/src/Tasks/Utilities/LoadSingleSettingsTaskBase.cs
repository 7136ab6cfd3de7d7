/*
 * Runs a settings-loading task with the engine online and afterwards restores the earlier mode.
 * The constructor records the running mode and whether the device was already alive while online.
 * OnStarting switches an offline engine to online, and OnFinished switches it back to offline only
 * if it started offline. Subclasses connect with ConnectToDevice and then load one property at a
 * time through the static helpers, each of which waits for its property task synchronously.
 * CreateLocalError and TryToAddErrorToObject turn failures into errors.
 */
using System;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// 対象のデバイスのデバイスプロパティまたはMessageParserSettingを読み込みに必要となるプロセスをまとめた、<see cref="AbortableTaskBase{TTaskResult}"/>を実装する抽象クラスです。
	/// 
	/// デバイスへの接続は<see cref="LoadSingleSettingsTaskBase.ConnectToDevice"/>で行います。
	/// 
	/// 継承先のProcessメソッドでは、接続後にデバイスへのコマンド送信処理を<see cref="LoadSingleSettingsTaskBase.CommandInterval"/>間を開けてコマンド送信処理を行います。
	/// 分けていない場合、コマンドによっては読み込みが出来ない場合があります。
	/// </summary>
	internal abstract class LoadSingleSettingsTaskBase : AbortableTaskBase<ITaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// 
		/// <see cref="LoadSingleSettingsTaskBase"/>の実装クラスです。
		/// 
		/// </summary>
		public LoadSingleSettingsTaskBase(IDevice device)
			: this(device, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IConfiguration>())
		{
		}

		/// <summary>
		/// 
		/// <see cref="LoadSingleSettingsTaskBase"/>の実装クラスです。
		/// 
		/// </summary>
		public LoadSingleSettingsTaskBase(IDevice device, IEngine engine, IConfiguration configuration)
		{
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			if (null == engine)
			{
				throw new ArgumentNullException("engine");
			}

			if (null == configuration)
			{
				throw new ArgumentNullException("configuration");
			}

			//プロパティにセット
			Device = device;
			//レシーバー接続や端末情報の読み込みを行うので、一応モードが現在どっち側にしておくか判断しておきます。
			Engine = engine;
			Configuration = configuration;
			// OnFinished restores the mode according to this snapshot taken at construction, not
			// the mode at the moment the task starts.
			RunningModeBeforeProcess = Configuration.RunningMode;
			// This is true only when the engine was online and the device was alive. For example,
			// online mode with a device that is not alive gives false.
			ConnectedWithDeviceBeforeProcess =  Configuration.RunningMode == RunningMode.Online && Device.Alive;
		}

		#region properties
		protected IDevice Device { get; }

		private IEngine Engine { get; }

		private IConfiguration Configuration { get; }

		private RunningMode RunningModeBeforeProcess { get; }

		private bool ConnectedWithDeviceBeforeProcess { get; }

		/// <summary>
		/// Subclasses leave this gap, with value 10, between consecutive commands to the device;
		/// sending commands back to back can keep some settings from loading.
		/// </summary>
		protected static int CommandInterval => 10;
		#endregion
		#region overrides
		/// <summary>
		/// 
		/// デバイスプロパティまたはMessageParserSettingの読み込み処理を行うロジックの前にあるロジックをオーバーライド、継承します。
		/// 継承すると、レシーバーとの通信開始を行います。
		/// 
		/// 必要であれば、継承先で<see cref="LoadSingleSettingsTaskBase.OnStarting"/>を継承し、<see cref="AbortableTaskBase{TTaskResult}.OnStarting"/>は必ず継承してください。。
		/// 
		/// </summary>
		protected override void OnStarting()
		{
			// The base OnStarting runs first, and then the engine goes online. A running mode that
			// is neither Offline nor Online throws InvalidOperationException.
			base.OnStarting();
			//デバイスプロパティを読み込みを行う前に、デバイスとの通信を開始
			this.ChangeRunningModeToOnline();
		}

		/// <summary>
		/// 
		/// デバイスプロパティまたはMessageParserSettingの読み込み処理を行うロジックの後にあるロジックをオーバーライド、継承します。
		/// 継承すると、レシーバーとの通信終了を行います。
		/// 
		/// 継承先でのロジック処理が終わると、このメソッドが動きます。
		/// 
		/// </summary>
		protected override void OnFinished(bool async)
		{
			//デバイスとの接続をしていない場合は切断
			if (!ConnectedWithDeviceBeforeProcess)
			{
				DisconnectFromDevice();
			}

			// Only a task that started offline forces the engine back offline, so a task that
			// began online leaves it online. Both the engine and Configuration.RunningMode are
			// reset so that they stay in step.
			if (RunningModeBeforeProcess == RunningMode.Offline)
			{
				//Offlineに戻して
				Engine.Offline();
				//RunningModeフィールドも戻しておく
				Configuration.RunningMode = RunningMode.Offline;
			}

			//基底のProcessを呼ぶ
			base.OnFinished(async);
		}
		#endregion
		#region protected methods
		/// <summary>
		/// 
		/// レシーバーとの通信開始を行うメソッドです。
		/// 
		/// ここで値を変えた場合は、<see cref="LoadSingleSettingsTaskBase.OnFinished(bool)"/>にて戻します。
		/// 
		/// </summary>
		protected void ChangeRunningModeToOnline()
		{
			//オフラインならオンラインにする
			if (RunningMode.Offline == Configuration.RunningMode)
			{
				// The engine and Configuration are changed together, and OnFinished undoes both
				// when the snapshot mode was Offline.
				Engine.Online(true);
				Configuration.RunningMode = RunningMode.Online;
			}
			else if (RunningMode.Online != Configuration.RunningMode)
			{
				//オフラインでもオンラインでもない？
				throw new InvalidOperationException("Unexpected running mode");
			}
		}

		/// <summary>
		/// 
		/// レシーバーに接続します。
		/// 
		/// </summary>
		protected ITaskResult ConnectToDevice()
		{
			var connectOperationTask = Device.ConnectOperation.Execute(null);
			// This blocks the calling thread until the connect operation finishes, and its result
			// is returned unchanged for the subclass to check.
			connectOperationTask.WaitUntilDone();
			return connectOperationTask.Result;
		}

		/// <summary>
		/// 
		/// レシーバーとの切断を行います。
		/// 切断タスクがなくなったので、処理がなくなりました。
		/// 
		/// </summary>
		private void DisconnectFromDevice()
		{
			//nop
		}

		/// <summary>
		/// 
		/// プロパティを読み込むのに必要な処理をまとめているメソッドです。
		/// 途中で処理に問題が発生した場合はfalseを返します。
		/// 
		/// </summary>
		/// <typeparam name="TValue">
		/// プロパティ値の型
		/// </typeparam>
		/// 
		/// <param name="propertyID">
		/// デバイスプロパティの種類を参照するIDです。
		/// </param>
		/// 
		/// <param name="value">
		/// プロパティ値
		/// </param>
		/// 
		/// <returns>
		/// プロパティの読み込みが正常（成功を含む）に処理が終了されましたらtrue、問題が発生しましたらfalseを返します。
		/// </returns>
		protected static bool LoadProperty<TValue>(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value)
		{
			//デバイスプロパティ生成
			var property = devicePropertyBag.GetProperty(propertyID);

			//プロパティが存在しない場合またはデバイスプロパティが無効時は読み込み成功
			if (property.IsNoFunction || !property.IsEnabled)
			{
				// A property that the device lacks, or that is disabled, counts as loaded, so the
				// caller carries on with the next property.
				return true;
			}

			//読み込み可能であること
			if (!(property is IDevicePropertyAsyncEditor<TValue> propertyEditor))
			{
				Log.DebugFormat("Type Error: IDevicePropertyAsyncEditor: {0}", property);
				// The property must be an async editor for exactly TValue; any other type is
				// logged at debug level and reported as a failure.
				return false;
			}

			//デバイスプロパティの読み込み
			var taskResult = propertyEditor.ChangeValue(value, null);

			//デバイスプロパティ値読み込みタスクが以上終了した場合
			if (null == taskResult)
			{
				Log.WarnFormat("IDevicePropertyAsyncEditor.ChangeValue: {0}", property);
				return false;
			}

			//デバイスプロパティ読み込みタスクが終了するまで待機
			taskResult.WaitUntilDone();
			// After waiting for the editor task, the method succeeds only when the result code is
			// Complete; any other code gives false.
			return (TaskResultCode.Complete == taskResult.Result.ResultCode);
		}

		/// <summary>
		/// 
		/// デバイスプロパティ読み込みタスクを実行します。
		/// 途中で処理に問題が発生した場合はfalseを返します。
		/// 
		/// </summary>
		protected static bool LoadDevicePropertySetting<TValue>(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value, object additionalInfo = null)
		{
			//デバイスプロパティの生成
			var property = devicePropertyBag.GetProperty(propertyID);

			//デバイスプロパティが存在しない場合またはデバイスプロパティが無効な場合は処理可
			if (property.IsNoFunction || !property.IsEnabled)
			{
				return true;
			}

			//デバイスプロパティの読み込み実行
			var propertyTask = ((IDevicePropertySettingLoader<TValue>)property).Load(value, additionalInfo);
			// A property that is not an IDevicePropertySettingLoader of TValue makes the cast
			// above throw InvalidCastException. Otherwise the load task is awaited synchronously
			// here.
			propertyTask.WaitUntilDone();
			var taskResult = propertyTask.Result;
			return TaskResultCode.Complete == taskResult.ResultCode;
		}

		/// <summary>
		/// 
		/// 操作時に発生したエラー情報を作成します。
		/// 
		/// </summary>
		protected static IError CreateLocalError(LoadSettingError.Code errorCode)
		{
			// The error code is cast to int and paired with the LoadSettingError domain.
			return ErrorUtility.CreateError(LoadSettingError.Domain, (int)errorCode);
		}

		/// <summary>
		/// 
		/// エラーを追加できるオブジェクトの場合は、追加します。
		/// 
		/// </summary>
		protected static void TryToAddErrorToObject(object obj, IError error)
		{
			// The method does nothing when the object has no error bag or its bag cannot be
			// edited, so callers need not check first.
			var errorBagInterface = obj as IGetErrorBag;
			if (null == errorBagInterface)
			{
				return;
			}

			var errorBagEditor = errorBagInterface.GetErrorBag() as IErrorBagEditor;
			if (null == errorBagEditor)
			{
				return;
			}

			errorBagEditor.Add(error);
		}
		#endregion
	}
}
