/*
 * Marks the current project dirty whenever devices, status viewer pages, omitted IP addresses or
 * IP address range settings change. It subscribes to those sources only while a project is open
 * and still clean; once a change sets IsDirty, the project's own IsDirty notification makes it
 * unsubscribe, and it subscribes again if IsDirty returns to false. Switching CurrentProject on
 * the repository moves the project subscription to the new project and recomputes this state.
 * Cleanup must be called to drop every subscription.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Models
{
    public class ProjectInfoChangeWatcher : ICleanup
    {
        private IProject project;

        /// <summary>
        /// The IP range settings come from the service locator rather than a parameter. The
        /// repository is observed before CurrentProject is read, and assigning Project starts
        /// watching through its setter when that project is non-null and clean.
        /// </summary>
        public ProjectInfoChangeWatcher(IProjectRepository projectRepository,
                                        IDeviceRepository deviceRepository,
                                        IStatusViewerManager statusViewerManager,
                                        IOmittedIPAddressRepository omittedIPAddressRepository)
        {
            if (projectRepository == null)
                throw new ArgumentNullException("projectRepository");

            if (deviceRepository == null)
                throw new ArgumentNullException("deviceRepository");

            if (statusViewerManager == null)
                throw new ArgumentNullException("statusViewerManager");

            if (omittedIPAddressRepository == null)
                throw new ArgumentNullException("omittedIPAddressRepository");

            ProjectRepository         = projectRepository;
            DeviceRepository          = deviceRepository;
            StatusViewerManager       = statusViewerManager;
            OmittedIPAddressRepository= omittedIPAddressRepository;
            IPAddressRangeSettings    = ServiceLocator.GetInstance<IPAddressRangeSettings>();

            PropertyChangedEventHelper.Observe(ProjectRepository, ProjectRepository_PropertyChanged);
            Project = (ProjectRepository.CurrentProject as IProject);
        }

        /// <summary>
        /// Removes the change-source handlers first, then stops following the repository and the
        /// current project; the Project field itself is left set.
        /// </summary>
        public void Cleanup()
        {
            StopWatching();
            PropertyChangedEventHelper.Unobserve(ProjectRepository, ProjectRepository_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(Project, Project_PropertyChanged);
        }

        private IProjectRepository            ProjectRepository          { get; }
        private IDeviceRepository             DeviceRepository           { get; }
        private IStatusViewerManager          StatusViewerManager        { get; }
        private IOmittedIPAddressRepository   OmittedIPAddressRepository { get; }
        private IPAddressRangeSettings        IPAddressRangeSettings     { get; }

        private IProject Project
        {
            get
            {
                return project;
            }

            // Swaps the IsDirty subscription from the old project to the new one, then recomputes
            // watching so the subscriptions match the new project's dirty state.
            set
            {
                if (project != value)
                {
                    PropertyChangedEventHelper.Unobserve(project, Project_PropertyChanged);
                    project = value;
                    PropertyChangedEventHelper.Observe(project, Project_PropertyChanged);

                    OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Guards StartWatching and StopWatching so each handler is added at most once and removed
        /// only when it was added.
        /// </summary>
        private bool IsWatching { get; set; }

        private void StartWatching()
        {
            if (IsWatching)
                return;

            IsWatching = true;

            DeviceRepository.RootDeviceAdded        += DeviceRepository_RootDeviceAdded;
            DeviceRepository.DeviceRemoved          += DeviceRepository_DeviceRemoved;
            DeviceRepository.DeviceReplaced         += DeviceRepository_DeviceReplaced;
            StatusViewerManager.PageAdded           += StatusViewerManager_PageAdded;
            StatusViewerManager.PageRemoved         += StatusViewerManager_PageRemoved;
            StatusViewerManager.PageNameChanged     += StatusViewerManager_PageNameChanged;
            OmittedIPAddressRepository.Changed      += OmittedIPAddressRepository_Changed;
            IPAddressRangeSettings.Changed          += IPAddressRangeSettings_Changed;
        }

        private void StopWatching()
        {
            if (!IsWatching)
                return;

            IsWatching = false;

            IPAddressRangeSettings.Changed          -= IPAddressRangeSettings_Changed;
            OmittedIPAddressRepository.Changed      -= OmittedIPAddressRepository_Changed;
            StatusViewerManager.PageRemoved         -= StatusViewerManager_PageRemoved;
            StatusViewerManager.PageAdded           -= StatusViewerManager_PageAdded;
            StatusViewerManager.PageNameChanged     -= StatusViewerManager_PageNameChanged;
            DeviceRepository.DeviceReplaced         -= DeviceRepository_DeviceReplaced;
            DeviceRepository.DeviceRemoved          -= DeviceRepository_DeviceRemoved;
            DeviceRepository.RootDeviceAdded        -= DeviceRepository_RootDeviceAdded;
        }

        /// <summary>
        /// Example: a clean project is open and a device is added; MakeProjectDirty sets IsDirty
        /// true, the project raises IsDirty, Project_PropertyChanged calls back here, and watching
        /// stops, so further changes do not set the flag again.
        /// </summary>
        private void UpdateWatching()
        {
            if (Project != null && Project.IsDirty == false)
                StartWatching();
            else
                StopWatching();
        }

        /// <summary>
        /// Reads Project under the same lock that guards its replacement, then sets IsDirty outside
        /// it; with no project open the change is ignored.
        /// </summary>
        private void MakeProjectDirty()
        {
            IProject project = null;
            lock (this)
            {
                project = Project;
            }

            if (project != null)
                project.IsDirty = true;
        }

        private void OnProjectChanged()
        {
            UpdateWatching();
        }

        #region IProjectRepository event's handler
        /// <summary>
        /// Reacts only to CurrentProject; the cast yields null when the new value is not an
        /// IProject, and a null project stops watching.
        /// </summary>
        private void ProjectRepository_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (this)
            {
                if (e.PropertyName != "CurrentProject")
                    return;

                Project = (ProjectRepository.CurrentProject as IProject);
            }
        }
        #endregion

        #region IDeviceRepository's event handler
        /// <summary>
        /// Every change-source handler from here on ignores its arguments and only marks the
        /// project dirty.
        /// </summary>
        private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
        {
            MakeProjectDirty();
        }

        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            MakeProjectDirty();
        }

        private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
        {
            MakeProjectDirty();
        }
        #endregion

        #region IStatusViewerManager's event handler
        private void StatusViewerManager_PageAdded(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            MakeProjectDirty();
        }

        private void StatusViewerManager_PageRemoved(object sender, GenericEventArgs<IStatusViewerPage> e)
        {
            MakeProjectDirty();
        }

        private void StatusViewerManager_PageNameChanged(object sender, EventArgs e)
        {
            MakeProjectDirty();
        }
        #endregion

        private void OmittedIPAddressRepository_Changed(object sender, EventArgs e)
        {
            MakeProjectDirty();
        }

        private void IPAddressRangeSettings_Changed(object sender, EventArgs e)
        {
            MakeProjectDirty();
        }

        /// <summary>
        /// Only IsDirty changes matter here; they turn watching on or off through UpdateWatching.
        /// </summary>
        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (this)
            {
                if (e.PropertyName != "IsDirty")
                    return;

                UpdateWatching();
            }
        }
    }
}
