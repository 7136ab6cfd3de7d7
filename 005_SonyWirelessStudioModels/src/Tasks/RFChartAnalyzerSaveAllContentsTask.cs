/*
 * Saves analyzer materials from a materials source into a folder, optionally writing a CSV copy of
 * each, by running the shared per-material save process on each one. With DirtyContentOnly set,
 * only materials marked dirty are saved. Progress moves up after each successful save. The task
 * reports an error if fewer files were saved than the number it counted at the start.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using System;
using System.Reflection;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.Models.Internal;
using IRFChartMaterial = Sony.WirelessStudio.ModelInterfaces.IRFChartMaterial;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RFChartAnalyzerSaveAllContentsTask : RFChartSaveAllContentsTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string _csvFolderPath;

        /// <summary>
        /// A null csvFolderPath turns off CSV export for every material.
        /// </summary>
        internal RFChartAnalyzerSaveAllContentsTask(IRFChartMaterialsSource materialsSource, string folderPath, bool dirtyContentOnly, string csvFolderPath = null) :
            base(materialsSource, folderPath, dirtyContentOnly)
        {
            _csvFolderPath = csvFolderPath;
        }

        /// <summary>
        ///     タスク処理を行う。
        /// </summary>
        /// <param name="async">非同期の場合は<see langword="true"/>、そうでなければ<see langword="false"/></param>
        /// <returns>タスクの結果</returns>
        protected override ITaskResult Process(bool async)
        {
            var materials = MaterialsSource.Materials as IReadOnlyList<IRFChartMaterial>;

            // The expected count: for example, 5 materials of which 2 are dirty give 2 in
            // dirty-only mode and 5 otherwise.
            int count = DirtyContentOnly ? materials.Sum(x => x.IsDirty ? 1 : 0) : materials.Count;
            int current = 0;

            foreach (var material in materials)
            {
                if (material is IRFChartAnalyzerMaterial rfMaterial)
                {
                    if (!DirtyContentOnly || rfMaterial.IsDirty)
                    {
                        if (RFChartAnalyzerSaveContentProcess.Execute(rfMaterial, FolderPath, _csvFolderPath))
                        {
                            // Progress is set before current is incremented, so after the second
                            // of four saves it reads 2 / 4 = 0.5. The zero check prevents division
                            // by zero.
                            InternalStatus.Progress = count > 0 ? ((double)(current + 1)) / count : 0;
                            current++;
                        }
                    }
                }
            }

            // Reports an error when any material counted above was not saved.
            return current < count ? TaskResultUtility.CreateWithUndefinedError() : TaskResultConstants.Complete;
        }
    }
}
