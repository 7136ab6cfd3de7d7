/*
 * Automatically saves all grapher materials by running the grapher save-all task with the folder
 * marked as managed. When the save setting asks for it, the task then clears all graph contents up
 * to EndTime, which is the end time recorded by the last material saved. The CSV folder is chosen
 * during construction: if CSV output is enabled, it sits next to the save folder, inside the same
 * parent directory.
 */
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using System;
using log4net;
using System.IO;
using System.Reflection;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RFChartAutoSaveAllContentsTask : RFChartGrapherSaveAllContentsTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Takes the save setting from the service locator.
        /// </summary>
        internal RFChartAutoSaveAllContentsTask(IRFChartMaterialsSource materialsSource, string folderPath,
            RFChartGrapherCaptureStatus captureStatus, RFChartGrapherCaptureTask captureTask)
                : this(materialsSource, folderPath, captureStatus, captureTask,
                    ServiceLocator.GetInstance<IRFChartGrapherSaveSetting>())
        {
        }

        /// <summary>
        /// Passes true as folderIsManaged. The CSV folder path is computed inside the
        /// base-constructor call, so it is worked out before this body runs.
        /// </summary>
        internal RFChartAutoSaveAllContentsTask(IRFChartMaterialsSource materialsSource, string folderPath,
            RFChartGrapherCaptureStatus captureStatus, RFChartGrapherCaptureTask captureTask, IRFChartGrapherSaveSetting saveSetting)
                : base(materialsSource, folderPath, true, captureStatus, GetCSVFolderPathIfExportingEnabled(folderPath))
        {
            if (saveSetting == null)
            {
                throw new ArgumentNullException(nameof(saveSetting));
            }

            SaveSetting = saveSetting;
            CaptureTask = captureTask;
            Engine = ServiceLocator.GetInstance<IEngine>();
        }

        private IRFChartGrapherSaveSetting SaveSetting { get; }

        private RFChartGrapherCaptureTask CaptureTask { get; }

        private IEngine Engine { get; }

        /// <summary>
        ///     タスク処理を行う。
        /// </summary>
        /// <param name="async">非同期の場合は<see langword="true"/>、そうでなければ<see langword="false"/></param>
        /// <returns>タスクの結果</returns>
        protected override ITaskResult Process(bool async)
        {
            var result = base.Process(async);
            // A failed save returns early, so the graph is never cleared when the save did not
            // succeed.
            if (result.IsFailure())
            {
                return result;
            }
            if (SaveSetting.ClearGraphAfterSavingFilesEnabled)
            {
                // EndTime is set by the base Save for each material it writes, so clearing stops
                // at the end of the last saved range.
                RFChartGrapherUtility.ClearAllContents(MaterialsSource, Engine, CaptureTask, EndTime);
            }
            return TaskResultConstants.Complete;
        }

        /// <summary>
        /// Returns the parent of the save folder joined with CSVFolderName. For example, D:\rec\srd
        /// becomes D:\rec plus CSVFolderName. It throws when there is no parent, such as for a root
        /// path or a bare folder name.
        /// </summary>
        private static string MakeCSVFolderPath(string srdFolderPath)
        {
            string folderPath = Path.GetDirectoryName(srdFolderPath);
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new ArgumentException("Invalid folder path.", nameof(srdFolderPath));
            }

            return Path.Combine(folderPath, RFChartConstants.CSVFolderName);
        }

        /// <summary>
        /// Reads the setting from the service locator, not from the saveSetting constructor
        /// argument. Returns null when CSV output is off.
        /// </summary>
        private static string GetCSVFolderPathIfExportingEnabled(string srdFolderPath)
        {
            var setting = ServiceLocator.GetInstance<IRFChartGrapherSaveSetting>();
            if (!setting.OutputCSVFilesEnabled)
            {
                return null;
            }

            return MakeCSVFolderPath(srdFolderPath);
        }
    }
}
