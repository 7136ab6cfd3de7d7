/*
 * Manages RF chart analyzer files on top of the shared RF chart manager: it opens recorded files
 * as materials, closes one file or all of them, and saves one content or all contents to a folder
 * with optional CSV output. Open and save run as tasks through TaskContainer, and each refuses to
 * start while another task is running, checked under lock(this). The typed materials source taken
 * in Initialize does the actual opening and closing. The analyzer configuration remembers the last
 * used folders, and the default directory getters read them back, falling back to the message log
 * folders.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using IRFChartMaterial = Sony.WirelessStudio.ModelInterfaces.IRFChartMaterial;
using IRFChartGrapherSaveSetting = Sony.WirelessStudio.ModelInterfaces.IRFChartGrapherSaveSetting;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using System.Collections.Specialized;
using System.IO;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartAnalyzerManager : RFChartManager, IRFChartAnalyzerManager
    {
        #region Internal methods

        /// <summary>
        /// The analyzer configuration is fetched once here; it holds the default open and output
        /// folders that later calls read and update.
        /// </summary>
        internal RFChartAnalyzerManager()
        {
            AnalyzerConfiguration = ServiceLocator.GetInstance<IRFChartAnalyzerConfiguration>();
        }

        #endregion

        #region Private properties

        private RFChartAnalyzerMaterialsSource AnalyzerMaterialsSource { get; set; }

        private IRFChartAnalyzerConfiguration AnalyzerConfiguration { get; }

        #endregion

        #region Protected methods

        protected override IRFChartMaterialsSource CreateMaterialsSource()
        {
            return new RFChartAnalyzerMaterialsSource();
        }

        #endregion

        #region IRFChartManager メンバ

        public override void Initialize()
        {
            base.Initialize();

            // AnalyzerMaterialsSource stays null until Initialize runs, so OpenFiles and the close
            // members depend on Initialize having been called; the as-cast gives null if
            // MaterialsSource is not an RFChartAnalyzerMaterialsSource.
            this.AnalyzerMaterialsSource = (this.MaterialsSource as RFChartAnalyzerMaterialsSource);
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        #endregion

        #region IRFChartAnalyzerManager メンバ

        /// <summary />
        public bool CanOpenFiles
        {
            get
            {
                lock (this)
                {
                    if (this.TaskContainer.RunningTask != null)
                    {
                        // Can't execute any tasks while executing a task.
                        return false;
                    }

                    // True while at least one more file fits under MaxNumberOfFiles; for example,
                    // with a limit of 4 and 3 files open, 3 < 4 allows one more.
                    return (this.MaterialsSource.Materials.Count < RFChartAnalyzerConstants.MaxNumberOfFiles);
                }
            }
        }

        /// <summary>
        /// Returns the last folder recorded by OpenFiles or SaveAllContents, or the message log
        /// root folder when none has been recorded.
        /// </summary>
        public string GetDefaultOpenDirectory()
        {
            if (this.AnalyzerConfiguration.DefaultOpenDirectory != null)
            {
                return this.AnalyzerConfiguration.DefaultOpenDirectory;
            }
            else
            {
                return this.Configuration.MessageLogRootDirectoryPath;
            }
        }

        /// <summary />
        public ITask<ITaskResult> OpenFiles(string[] filePaths)
        {
            if (filePaths == null)
            {
                throw new System.ArgumentNullException(nameof(filePaths));
            }

            // This early check runs outside the lock, so the running-task check is repeated inside
            // the lock below.
            if (!this.CanOpenFiles || (filePaths.Length == 0))
            {
                return PseudoTaskConstants.ErrorTask;
            }

            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    // Can't execute any tasks while executing a task.
                    return PseudoTaskConstants.ErrorTask;
                }

                // The whole batch is refused if it would pass the limit, so no partial open
                // happens: with limit 4, 2 open and 3 requested, 5 > 4 returns
                // OpenFilesUpperLimitOver.
                if (this.MaterialsSource.Materials.Count + filePaths.Length > RFChartAnalyzerConstants.MaxNumberOfFiles)
                {
                    var result = TaskResultUtility.Create(
                        ErrorUtility.CreateError(RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.OpenFilesUpperLimitOver
                        ));

                    return new PseudoTask<ITaskResult>(result);
                }

                // The task is created before it is handed to TaskContainer; the lambda starts it
                // and returns the same instance that this method returns to the caller.
                var task = new RFChartAnalyzerOpenFileTask(this.AnalyzerMaterialsSource, filePaths);

                this.TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                });
                // The parent folder of the first path becomes both the default open folder and the
                // default output folder, right after the task is started and before it completes.
                // GetParent returns null for a root path; both defaults then become null and the
                // getters fall back to the message log folders.
                string defaultDirectory = Directory.GetParent(filePaths[0])?.FullName;
                this.AnalyzerConfiguration.DefaultOpenDirectory = defaultDirectory;
                this.AnalyzerConfiguration.DefaultOutputDirectory = defaultDirectory;

                return task;
            }
        }

        /// <summary />
        public bool CanCloseSelectedFile
        {
            get
            {
                lock (this)
                {
                    // A missing main monitor counts as no selection, the same as index -1.
                    bool canClose = ((this.GetMainMonitor()?.SelectedMaterialIndex ?? -1) != -1);

                    return canClose;
                }
            }
        }

        /// <summary />
        public void CloseSelectedFile()
        {
            if (!this.CanCloseSelectedFile)
            {
                return;
            }

            lock (this)
            {
                // The index is read again under the lock because the selection may change after
                // CanCloseSelectedFile was checked outside it.
                int selectedIndex = this.GetMainMonitor()?.SelectedMaterialIndex ?? -1;
                if (selectedIndex != -1)
                {
                    this.AnalyzerMaterialsSource.CloseFileAt(selectedIndex);
                }
            }
        }

        /// <summary />
        public bool CanCloseAllFiles
        {
            get
            {
                lock (this)
                {
                    bool canClose = (this.AnalyzerMaterialsSource.Materials.Count > 0);

                    return canClose;
                }
            }
        }

        /// <summary />
        public void CloseAllFiles()
        {
            // CanCloseAllFiles is not checked here, so this call also runs when no file is open.
            lock (this)
            {
                this.AnalyzerMaterialsSource.CloseAllFiles();
            }
        }

        /// <summary />
        public ITask<ITaskResult> SaveContent(IRFChartMaterial material, string folderPath)
        {
            if (material == null)
            {
                throw new System.ArgumentNullException(nameof(material));
            }

            if (folderPath == null)
            {
                throw new System.ArgumentNullException(nameof(folderPath));
            }

            // Only analyzer materials are accepted, because the save task takes an
            // IRFChartAnalyzerMaterial.
            if (!(material is IRFChartAnalyzerMaterial))
            {
                throw new System.ArgumentException("Invalid material type");
            }

            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    // Can't execute any tasks while executing a task.
                    return PseudoTaskConstants.ErrorTask;
                }

                var task = this.CreateSaveContentTask(material as IRFChartAnalyzerMaterial, folderPath);

                // If TaskContainer refuses the task, the shared error task is returned instead of
                // the created one.
                if (!this.TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }

        #endregion

        #region RFChartManager メンバ

        protected override void OnMaterialsSourceCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // After the base handling, the mark-all availability is raised again because opening
            // or closing files changes the set of materials.
            base.OnMaterialsSourceCollectionChanged(e);

            // Notify to ViewModel.
            this.MarkAllManager.RaiseCanAddMarkChanged();
        }

        protected override RFChartSaveAllContentsTask CreateSaveAllContentsTask(string folderPath, bool dirtyContentOnly)
        {
            // CSV files go to the same folder as the contents only when CSV output is enabled in
            // the save settings; otherwise null is passed as the CSV folder.
            string outputCSVFolderPath = null;

            var saveSettings = ServiceLocator.GetInstance<IRFChartGrapherSaveSetting>();
            if (saveSettings.OutputCSVFilesEnabled)
            {
                outputCSVFolderPath = folderPath;
            }

            var task = new RFChartAnalyzerSaveAllContentsTask(this.MaterialsSource, folderPath, dirtyContentOnly, outputCSVFolderPath);

            return task;
        }

        /// <summary>
        /// Applies the same CSV folder rule as CreateSaveAllContentsTask, for a single material.
        /// </summary>
        private RFChartAnalyzerSaveContentTask CreateSaveContentTask(IRFChartAnalyzerMaterial material, string folderPath)
        {
            string outputCSVFolderPath = null;
            var saveSettings = ServiceLocator.GetInstance<IRFChartGrapherSaveSetting>();
            if (saveSettings.OutputCSVFilesEnabled)
            {
                outputCSVFolderPath = folderPath;
            }

            var task = new RFChartAnalyzerSaveContentTask(material, folderPath, outputCSVFolderPath);

            return task;
        }

        public override ITask<ITaskResult> SaveAllContents(string folderPath, bool dirtyContentOnly)
        {
            // The save folder also becomes the default open folder, so GetDefaultOpenDirectory
            // returns it afterwards.
            this.AnalyzerConfiguration.DefaultOpenDirectory = folderPath;
            return base.SaveAllContents(folderPath, dirtyContentOnly);
        }

        public override string GetDefaultOutputDirectory()
        {
            System.String rootDirectory = null;
            // Unlike GetDefaultOpenDirectory, this falls back to the message log directory and not
            // to its root.
            if (AnalyzerConfiguration.DefaultOutputDirectory != null)
            {
                rootDirectory = AnalyzerConfiguration.DefaultOutputDirectory;
            }
            else
            {
                rootDirectory = this.Configuration.MessageLogDirectoryPath;
            }

            // A subfolder name that does not exist yet is appended, so each output goes to a new
            // folder.
            string folderName = MakeOutputDirectorySubName(rootDirectory);
            if (null == folderName)
            {
                return null;
            }

            return Path.Combine(rootDirectory, folderName);
        }

        /// <summary>
        /// Returns the default name when that folder does not exist; otherwise it counts up from 2
        /// until it finds a free name. For example, if "RF Chart Analyzer" and "RF Chart
        /// Analyzer_2" both exist, the result is "RF Chart Analyzer_3".
        /// </summary>
        private static string MakeOutputDirectorySubName(string rootDirectory)
        {
            const string DefaultDirectoryName = "RF Chart Analyzer";
            string directoryName = DefaultDirectoryName;
            if (Directory.Exists(Path.Combine(rootDirectory, DefaultDirectoryName)))
            {
                for (uint i = 2U; ; i++)
                {
                    string targetName = string.Format("{0}_{1}", DefaultDirectoryName, i);
                    if ( !Directory.Exists(Path.Combine(rootDirectory, targetName))) 
                    {
                        directoryName = targetName;
                        break;
                    }
                }
            }

            return directoryName;
        }
        
        private static IError CreateError(RFChartAnalyzerError.Code errorCode)
        {
            return ErrorUtility.CreateError(RFChartAnalyzerError.Domain, (int)errorCode);
        }

        #endregion
    }
}
