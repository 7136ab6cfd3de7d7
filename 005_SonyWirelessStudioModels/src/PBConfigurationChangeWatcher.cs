/*
 * Keeps a baseline snapshot of the PB units and their slots, read from the device repository, and
 * reports through IsDirty whether the current layout differs from it. Start subscribes to the
 * project repository and the configuration, then assigns Project, whose setter subscribes to the
 * project and retakes the baseline. The baseline is also retaken when the running mode changes and
 * when the project's IsDirty turns false, but only while running online. The event handlers and
 * IsDirty lock this instance, so their snapshot work does not overlap.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;


namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// PBのConfig変更を監視する。
	/// </summary>
	public class PBConfigurationChangeWatcher : IPBConfigurationManager
	{
		private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Backing field for Project; only the Project setter replaces it, so the PropertyChanged
		/// subscription moves with the reference.
		/// </summary>
		private IProject project;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="projectRepository">IProjectRepositoryインターフェイスを実装したオブジェクト</param>
		/// <param name="deviceRepository">IDeviceRepositoryインターフェイスを実装したオブジェクト</param>
		/// <param name="configuration">IConfigurationインターフェイスオブジェクト</param>
		public PBConfigurationChangeWatcher(IProjectRepository projectRepository, IDeviceRepository deviceRepository, IConfiguration configuration)
		{
			if (projectRepository == null)
			{
				throw new ArgumentNullException("projectRepository");
			}
			if (deviceRepository == null)
			{
				throw new ArgumentNullException("deviceRepository");
			}
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}
			// Starts with an empty baseline of zero PBs and no units, so until an online snapshot
			// replaces it, IsDirty compares against this empty config.
			this.BackupConfig = new PBConfig();
			this.ProjectRepository = projectRepository;
			this.DeviceRepository = deviceRepository;
			this.Configuration = configuration;
		}

		/// <summary>
		/// 監視を開始する
		/// </summary>
		public void Start()
		{
			Log.Info("");

			// Subscribing before reading CurrentProject means a project switch raised after this
			// point still reaches the handler.
			PropertyChangedEventHelper.Observe(this.ProjectRepository, this.ProjectRepository_PropertyChanged);

			// Assigning through the Project setter subscribes to the project's changes and takes
			// the first baseline when the project differs from the stored one.
			this.Project = this.ProjectRepository.CurrentProject as IProject;

			PropertyChangedEventHelper.Observe(this.Configuration, this.Configuration_PropertyChanged);
		}

		/// <summary>
		/// 監視を終了する。
		/// </summary>
		public void Stop()
		{
			Log.Info("");

			PropertyChangedEventHelper.Unobserve(this.Configuration, this.Configuration_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(this.Project, this.Project_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(this.ProjectRepository, this.ProjectRepository_PropertyChanged);
		}

		/// <summary>
		/// PBConfigに更新が入っているかどうかを判定する
		/// </summary>
		/// <returns></returns>
		public bool IsDirty()
		{
			// Locks the same instance as the event handlers, so the baseline is not replaced while
			// the comparison runs.
			lock(this)
			{
				var curConfig = CreateCurrentConfig();
				DumpConfig(this.BackupConfig, "IsDirty CurrentConfig");
				// True when the PB count, unit count or any unit differs from the baseline,
				// compared in list order; a baseline with 2 PBs against a current read of 1 PB
				// returns true at the first check.
				return !curConfig.IsEqual(this.BackupConfig);
			}
		}

		/// <summary>
		/// IProjectRepositoryインターフェイスオブジェクトを取得する
		/// </summary>
		private IProjectRepository ProjectRepository { get; }

		/// <summary>
		/// IDeviceRepositoryインターフェイスオブジェクトを取得する
		/// </summary>
		private IDeviceRepository DeviceRepository { get; }

		/// <summary>
		/// IConfigurationインターフェイスオブジェクトを取得する
		/// </summary>
		private IConfiguration Configuration { get; }

		/// <summary>
		/// プロジェクトオブジェクト
		/// </summary>
		private IProject Project
		{
			get
			{
				return this.project;
			}
			set
			{
				IProject project = this.project;
				// Reference comparison; assigning the same project again neither resubscribes nor
				// retakes the baseline.
				if (project != value)
				{
					// Drops the handler from the old project before switching, so notices from a
					// replaced project no longer trigger snapshots.
					PropertyChangedEventHelper.Unobserve(project, this.Project_PropertyChanged);
					this.project = value;
					PropertyChangedEventHelper.Observe(this.project, this.Project_PropertyChanged);
					// Runs only after the new project is stored and observed; it retakes the
					// baseline.
					this.OnProjectChanged();
				}
			}
		}

		/// <summary>
		/// PB ConfigのBackupを取得、設定する
		/// </summary>
		private PBConfig BackupConfig { get; set; }

		/// <summary>
		/// BackupConfigの取得処理を実施する
		/// </summary>
		private void ExecBackupConfig()
		{
			//デバイスの情報が情報が変更確認に必要なのは、オンラインモードのみ
			if (this.Configuration.RunningMode == Sony.WirelessStudio.ModelInterfaces.RunningMode.Online)
			{
				// The baseline is replaced only in online mode; in any other mode the previous
				// baseline is kept as it was.
				this.BackupConfig = CreateCurrentConfig();
				DumpConfig(this.BackupConfig, "Exec BackupConfig");
			}
		}

		/// <summary>
		/// PB Configの値をログ出力する
		/// </summary>
		/// <param name="config"></param>
		private static void DumpConfig(PBConfig config ,string title)
		{
			if (title != null)
			{
				Log.InfoFormat("---{0} Dump Start---", title);
			}
			Log.InfoFormat("-DUMP- NumberOfPB[{0}]", config.NumberOfPB);
			// Iterates by NumberOfPB, which indexes PBUnits; index + 1 makes the logged PB and
			// slot numbers start at 1.
			for (int index = 0; index < config.NumberOfPB; index++)
			{
				var pbUnit = config.PBUnits[index];
				Log.InfoFormat("-DUMP-   PB[{0}] IPAddress[{1}]", index + 1, pbUnit.IPAddress);
				for (int slotIndex = 0; slotIndex < pbUnit.PBSlots.Count; slotIndex++)
				{
					var slot = pbUnit.PBSlots[slotIndex];
					Log.InfoFormat("-DUMP-     PB[{0}] Slot[{1}] IPAddress[{2}] Available[{3}]", index + 1, slotIndex + 1, slot.IPAddress, slot.IsAvailable);
				}
			}
			if (title != null)
			{
				Log.InfoFormat("---{0} Dump End---", title);
			}
		}

		/// <summary>
		/// DLにより、現在のPBConfigを作成する
		/// </summary>
		/// <returns></returns>
		private PBConfig CreateCurrentConfig()
		{
			var pbConfig = new PBConfig();

			// Each PB root device becomes one unit, in the order the repository returns them;
			// order matters because IsEqual compares units by position.
			var pbList = this.DeviceRepository.FindRootDevices(DeviceType.PB);
			pbConfig.NumberOfPB = pbList.Count();
			pbConfig.PBUnits.Clear();
			foreach(var pbUnit in pbList)
			{
				var pbUnitConfig = new PBUnitConfig();
				pbConfig.PBUnits.Add(pbUnitConfig);
				pbUnitConfig.IPAddress = pbUnit.IPAddress;
				// One slot entry is added for every possible child position, occupied or not; a PB
				// with MaximumNumberOfChildren 4 and a child only at index 1 yields four slots, of
				// which only the second gets an IP address and IsAvailable true.
				for (int slotIndex = 0; slotIndex < pbUnit.MaximumNumberOfChildren; slotIndex++)
				{
					var pbSlotConfig = new PBSlotConfig();
					pbUnitConfig.PBSlots.Add(pbSlotConfig);
					var pbSlotUnit = pbUnit.ChildDeviceAt(slotIndex);
					if (pbSlotUnit != null)
					{
						pbSlotConfig.IPAddress = pbSlotUnit.IPAddress;
						pbSlotConfig.IsAvailable = true;
					}
				}
			}
			return pbConfig;
		}

		/// <summary>
		/// プロジェクトが変更された
		/// </summary>
		private void OnProjectChanged()
		{
			ExecBackupConfig();
		}

		/// <summary>
		/// プロジェクトリポジトリのプロパティが変更された
		/// </summary>
		/// <param name="sender">イベント発生元オブジェクト</param>
		/// <param name="e">プロパティ変更内容</param>
		private void ProjectRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			lock(this)
			{
				// Only a CurrentProject change matters; the Project setter then swaps
				// subscriptions and retakes the baseline under this same lock.
				if (!(e.PropertyName == "CurrentProject"))
				{
					return;
				}
				this.Project = (this.ProjectRepository.CurrentProject as IProject);
			}
		}

		/// <summary>
		/// Configurationのプロパティが変更された
		/// </summary>
		/// <param name="sender">イベント発生元オブジェクト</param>
		/// <param name="e">プロパティ変更内容</param>
		private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			lock (this)
			{
				// Switching the running mode retakes the baseline; when the new mode is not
				// Online, ExecBackupConfig leaves the baseline unchanged.
				if (!(e.PropertyName == "RunningMode"))
				{
					return;
				}
				ExecBackupConfig();
			}
		}

		/// <summary>
		/// プロジェクトのプロパティが変更された
		/// </summary>
		/// <param name="sender">イベント発生元オブジェクト</param>
		/// <param name="e">プロパティ変更内容</param>
		private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			lock(this)
			{
				if (!(e.PropertyName == "IsDirty"))
				{
					return;
				}
				// When the project reports IsDirty and its value is now false, the current device
				// layout becomes the new baseline; a change to true leaves the baseline as it was.
				if (this.Project != null
				 && !this.Project.IsDirty)
				{
					ExecBackupConfig();
				}
			}
		}

	}
}
