/*
 * Holds one device's connection state: model, IP address, liveness, system version, polling,
 * running mode and connect-task flags. Each property reads and writes its backing field under a
 * lock on the instance. Observable properties raise PropertyChanged only when the value actually
 * changes, and only after the lock is released, so listeners such as the alert updater see one
 * notification per real transition. Three flags (auto-connect target, IP conflict, auto-connect
 * ignored) are lock-protected but raise no notification. NotifyDeviceStatusAlmostAllChanged lets a
 * caller signal a bulk change with one event instead of many per-property ones.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Net;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// デバイスの状態を保持する
	/// </summary>
	internal class DeviceStatus : ObservableObject, Internal.IDeviceStatus, INotifyDeviceStatusChanged, IDeviceStatusNotifier
	{
		#region Public Events

		/// <summary>
		/// Raised only by NotifyDeviceStatusAlmostAllChanged, and it does not say which properties
		/// changed.
		/// </summary>
		public event EventHandler DeviceStatusAlmostAllChanged;

		#endregion Public Events

		#region Private/Internal Fields

		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion Private/Internal Fields

		#region Fields

		private DeviceModel deviceModel;
		private IPAddress ipAddress;
		private bool alive;
		private string systemVersion;
		private bool firstPollingExecuted;
		private RunningMode runningMode;
		private bool isRunningConnectTask;
		private RunningModeState _runningModeState;
		private bool _isAutoConnectTarget;
		private bool _ipAddressConflictDetected;
		private bool _autoConnectIgnored;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// DeviceStatus クラスの新しいインスタンスを初期化する
		/// </summary>
		public DeviceStatus (IDeviceAlertStatus alertStatus)
		{
			if (alertStatus == null) {
				throw new ArgumentNullException("alertStatus");
			}

			this.AlertStatus = alertStatus;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// 取得・設定: モデル列挙値
		/// </summary>
		public DeviceModel DeviceModel
		{
			get
			{
				lock (this) {
					return this.deviceModel;
				}
			}
			set
			{
				// The change is detected inside the lock and raised outside it, so other threads
				// are not blocked while handlers run.
				bool changed = false;
				lock (this) {
					if (this.deviceModel != value) {
						this.deviceModel = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("DeviceModel");
				}
			}
		}

		/// <summary>
		/// 取得・設定: IPアドレス
		/// </summary>
		public IPAddress IPAddress
		{
			get
			{
				lock (this) {
					return this.ipAddress;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					// object.Equals handles null and compares IPAddress by value, so assigning an
					// equal address built separately raises nothing.
					if (!object.Equals(this.ipAddress, value)) {
						this.ipAddress = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("IPAddress");
					// The hook runs after PropertyChanged; it is empty here, for derived classes
					// to override.
					this.OnIPAddressChanged();
				}
			}
		}

		protected virtual void OnIPAddressChanged ()
		{
		}

		/// <summary>
		/// 取得・設定: デバイスの生死
		/// </summary>
		public bool Alive
		{
			get
			{
				lock (this) {
					return this.alive;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					if (this.alive != value) {
						// Logs the old and new values with the current address; reading IPAddress
						// takes the same lock again, which the Monitor allows on the same thread.
						Log.InfoFormat("{0} -> {1} {2}", this.alive, value, this.IPAddress);
						this.alive = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("Alive");
				}
			}
		}

		/// <summary>
		/// 取得・設定: システムバージョン
		/// </summary>
		public string SystemVersion
		{
			get
			{
				lock (this) {
					return this.systemVersion;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					// String != compares by value, so setting the same text again, or null over
					// null, raises nothing.
					if (this.systemVersion != value) {
						this.systemVersion = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("SystemVersion");
				}
			}
		}

		/// <summary>
		/// 取得：アラートステータス
		/// </summary>
		public IDeviceAlertStatus AlertStatus
		{
			// Set once in the constructor and never null after construction.
			get;
		}

		/// <summary>
		/// 取得・設定：最初のポーリングが実行されたかどうかを示す値
		/// </summary>
		public bool FirstPollingExecuted
		{
			get
			{
				lock (this) {
					return this.firstPollingExecuted;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					if (this.firstPollingExecuted != value) {
						this.firstPollingExecuted = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("FirstPollingExecuted");
				}
			}
		}

		/// <summary>
		/// 取得・設定: ランニングモード
		/// </summary>
		public RunningMode RunningMode
		{
			get
			{
				lock (this) {
					return this.runningMode;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					if (this.runningMode != value) {
						this.runningMode = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("RunningMode");
					// OnlineMode is derived from RunningMode, so its change is raised too.
					// Example: Offline to Online raises both RunningMode and OnlineMode.
					this.RaisePropertyChanged("OnlineMode");
				}
			}
		}

		/// <summary>
		/// 取得: 動作しているランニングモードのプロパティ
		/// </summary>
		public bool OnlineMode => (this.RunningMode == RunningMode.Online);

		/// <summary>
		/// 取得・設定: 接続タスクが動作中であるかどうかを示す値
		/// </summary>
		public bool IsRunningConnectTask
		{
			get
			{
				lock (this) {
					return this.isRunningConnectTask;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					if (this.isRunningConnectTask != value) {
						this.isRunningConnectTask = value;
						changed = true;
					}
				}

				if (changed) {
					// DeviceAlertUpdater watches this property; a change to false while the device
					// is not alive can turn on CommunicationTimeout.
					this.RaisePropertyChanged("IsRunningConnectTask");
				}
			}
		}

		/// <summary>
		/// 取得・設定: RUNNINGMODEの現在の状態
		/// </summary>
		public RunningModeState RunningModeState
		{
			get
			{
				lock (this) {
					return this._runningModeState;
				}
			}
			set
			{
				bool changed = false;
				lock (this) {
					if (this._runningModeState != value) {
						this._runningModeState = value;
						changed = true;
					}
				}

				if (changed) {
					this.RaisePropertyChanged("RunningModeState");
				}
			}
		}

		/// <summary>
		/// 取得・設定: 自動接続対象デバイスかどうか
		/// </summary>
		public bool IsAutoConnectTarget
		{
			get
			{
				lock (this) {
					return this._isAutoConnectTarget;
				}
			}
			set
			{
				// No notification is raised; readers such as DeviceAlertUpdater read this flag
				// when they need it.
				lock (this) {
					this._isAutoConnectTarget = value;
				}
			}
		}

		/// <summary>
		/// 取得・設定: IPアドレスの重複を検出したかどうか
		/// </summary>
		public bool IPAddressConflictDetected
		{
			get
			{
				lock (this) {
					return this._ipAddressConflictDetected;
				}
			}
			set
			{
				lock (this) {
					this._ipAddressConflictDetected = value;
				}
			}
		}

		/// <summary>
		/// 取得・設定: 自動接続を無視するかどうか
		/// </summary>
		public bool AutoConnectIgnored
		{
			get
			{
				lock (this) {
					return this._autoConnectIgnored;
				}
			}
			set
			{
				lock (this) {
					this._autoConnectIgnored = value;
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		public void NotifyDeviceStatusAlmostAllChanged ()
		{
			// The null-conditional call reads the delegate once, so a handler removed at the same
			// moment cannot cause a null dereference.
			DeviceStatusAlmostAllChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion Public Methods
	}
}
