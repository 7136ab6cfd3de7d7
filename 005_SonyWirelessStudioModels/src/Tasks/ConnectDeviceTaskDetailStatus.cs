namespace Sony.WirelessStudio.Models.Tasks
{
	using GalaSoft.MvvmLight;
	using ModelInterfaces;

	/// <summary>
	/// 接続処理の詳細状態情報を表すクラス
	/// </summary>
	internal class ConnectDeviceTaskDetailStatus : ObservableObject, IConnectDeviceTaskDetailStatus
	{
		/// <summary>
		/// 機器名
		/// </summary>
		private string targetName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the ConnectDeviceTaskDetailStatus class.
		/// </summary>
		public ConnectDeviceTaskDetailStatus()
		{
		}

		/// <summary>
		/// 機器名を取得または設定する。
		/// </summary>
		public string TargetName
		{
			get
			{
				lock (this)
				{
					return this.targetName;
				}
			}

			set
			{
				// The event is raised outside the lock, and only when the value actually changes.
				bool flag = false;
				lock (this)
				{
					if (this.targetName != value)
					{
						this.targetName = value;
						flag = true;
					}
				}

				if (flag)
				{
					this.RaisePropertyChanged(nameof(TargetName));
				}
			}
		}
	}
}
