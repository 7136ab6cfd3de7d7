/*
 * Replaces the current project with a new empty one. It clears the stored current-project
 * information, adds the default number of status viewer pages named Page-1, Page-2 and so on, and
 * then assigns a new Project to the project repository. Every dependency is required at
 * construction and validated up front.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
	using System;
	using Constants;
	using ModelInterfaces;
	using Models.Utilities;
	using Utilities;

    /// <summary>
    /// プロジェクト新規作成タスク.
    /// </summary>
    internal class CreateNewProjectTask : TaskBase<ITaskResult>
    {
        /// <summary>
        /// プロジェクトリポジトリ.
        /// </summary>
        private IProjectRepository ProjectRepository { get; set; }

        /// <summary>
        /// デバイスリポジトリ.
        /// </summary>
        private IDeviceRepository DeviceRepository { get; set; }

        /// <summary>
        /// ステータスビューアマネージャ.
        /// </summary>
        private IStatusViewerManager StatusViewerManager { get; set; }

        /// <summary>
        /// 指定無しアドレスリポジトリ.
        /// </summary>
        private IOmittedIPAddressRepository OmittedIPAddressRepository { get; set; }

		/// <summary>
		/// ReceiverChannelCatalogを取得する。
		/// </summary>
		private IReceiverChannelCatalog ReceiverChannelCatalog { get; set; }

		/// <summary>
		/// GroupChannelDisplaySettingを取得する。
		/// </summary>
		private IGpChDisplaySetting GpChDisplaySetting { get; set; }

        /// <summary>
        /// <see cref="CreateNewProjectTask"/>クラスの新しいインスタンスを初期化する.
        /// </summary>
        /// <param name="projectRepository">プロジェクトリポジトリ.</param>
        /// <param name="deviceRepository">デバイスリポジトリ.</param>
        /// <param name="statusViewerManager">ステータスビューアマネージャ.</param>
        /// <param name="omittedIPAddressRepository">指定無しアドレスリポジトリ.</param>
        /// <param name="receiverChannelCatalog">ReceiverChannelCatalog.</param>
        /// <param name="gpchDisplaySetting">GroupChannelDisplaySetting.</param>
        public CreateNewProjectTask(
            IProjectRepository projectRepository,
            IDeviceRepository deviceRepository,
            IStatusViewerManager statusViewerManager,
            IOmittedIPAddressRepository omittedIPAddressRepository,
			IReceiverChannelCatalog receiverChannelCatalog,
			IGpChDisplaySetting gpchDisplaySetting)
        {
			// Every dependency is checked before any is stored, so a failed construction throws
			// ArgumentNullException naming the first null argument.
			if (projectRepository == null)
				throw new ArgumentNullException("projectRepository");

			if (deviceRepository == null)
				throw new ArgumentNullException("deviceRepository");

			if (statusViewerManager == null)
				throw new ArgumentNullException("statusViewerManager");

			if (omittedIPAddressRepository == null)
				throw new ArgumentNullException("omittedIPAddressRepository");

			if (receiverChannelCatalog == null)
				throw new ArgumentNullException("receiverChannelCatalog");

			if (gpchDisplaySetting == null)
				throw new ArgumentNullException("gpchDisplaySetting");			

			this.ProjectRepository = projectRepository;
            this.DeviceRepository = deviceRepository;
            this.StatusViewerManager = statusViewerManager;
            this.OmittedIPAddressRepository = omittedIPAddressRepository;
			this.ReceiverChannelCatalog = receiverChannelCatalog;
			this.GpChDisplaySetting = gpchDisplaySetting;
        }

        /// <inheritdoc />
        protected override ITaskResult Process(bool async)
        {
            // Runs first, before any page is added or the new Project is assigned.
            ProjectUtility.ClearCurrentProjectInfo();

            // Example: with DefaultPageCount 3 the pages are Page-1, Page-2 and Page-3; a count of
            // 0 adds none.
            for (int pageNumber = 1; pageNumber <= StatusViewerConstants.DefaultPageCount; pageNumber++)
            {
                var pageName = string.Format("Page-{0}", pageNumber);
                this.StatusViewerManager.AddPage(pageName);
            }

            this.ProjectRepository.CurrentProject = new Project();
			
            // Reached only when every step above returned. An exception from any of them leaves
            // Process without producing this Complete result.
            return TaskResultUtility.Create(TaskResultCode.Complete);
        }
    }
}
