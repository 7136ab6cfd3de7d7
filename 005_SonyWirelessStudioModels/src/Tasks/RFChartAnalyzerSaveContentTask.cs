/*
 * Saves one analyzer material's chart content to a file in a given folder, and optionally exports
 * it as CSV into a second folder. The task class wraps the static Execute method and turns its
 * boolean into a Complete or undefined-error result. The all-contents analyzer task calls Execute
 * directly for each material. The saved file keeps the material's own file name and takes the
 * chart file extension.
 */
using log4net;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using IRFChartContent = Sony.WirelessStudio.Models.Internal.IRFChartContent;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RFChartAnalyzerSaveContentTask : Utilities.TaskBase<ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IRFChartAnalyzerMaterial _material;

        private readonly string _folderPath;
        private readonly string _csvFolderPath;

        /// <summary>
        /// material and folderPath are required. csvFolderPath is optional, and null skips CSV
        /// export.
        /// </summary>
        internal RFChartAnalyzerSaveContentTask(IRFChartAnalyzerMaterial material, string folderPath, string csvFolderPath = null)
        {
            _material = material ?? throw new ArgumentNullException(nameof(material));
            _folderPath = folderPath ?? throw new ArgumentNullException(nameof(folderPath));
            _csvFolderPath = csvFolderPath;
        }

        /// <summary>
        ///     タスク処理を行う。
        /// </summary>
        /// <param name="async">非同期の場合は<see langword="true"/>、そうでなければ<see langword="false"/></param>
        /// <returns>タスクの結果</returns>
        protected override ITaskResult Process(bool async)
        {
            if (RFChartAnalyzerSaveContentProcess.Execute(_material, _folderPath, _csvFolderPath))
            {
                return TaskResultConstants.Complete;
            }
            else
            {
                return TaskResultUtility.CreateWithUndefinedError();
            }
        }
    }

    internal class RFChartAnalyzerSaveContentProcess
    {
        /// <summary>
        /// Throws on a null material or folder. Returns false when the content is not chart content
        /// or the chart save fails. The CSV export's outcome is not checked, so true means the
        /// chart file itself was written.
        /// </summary>
        internal static bool Execute(IRFChartAnalyzerMaterial material, string folderPath, string csvFolderPath)
        {
            if (material == null)
            {
                throw new ArgumentNullException(nameof(material));
            }

            if (folderPath == null)
            {
                throw new ArgumentNullException(nameof(folderPath));
            }

            // Content of any other type cannot be written by RFChartUtility.Save, so the material
            // is reported as not saved.
            if (material.Content is IRFChartContent == false)
            {
                return false;
            }

            string path = System.IO.Path.Combine(folderPath, MakeFileNameForSave(material));
            if (path == null)
            {
                return false;
            }

            var content = material.Content as IRFChartContent;
            if (!Sony.WirelessStudio.Models.Utilities.RFChartUtility.Save(content, path))
            {
                return false;
            }

            if (csvFolderPath != null)
            {
                // The CSV name is derived from the saved chart file's name, not from its folder,
                // so it ends up under csvFolderPath.
                var csvFilePath = System.IO.Path.Combine(csvFolderPath, RFChartUtility.MakeCSVFileName(System.IO.Path.GetFileName(path)));
                Models.RFChartCSVExporter.Export(content, csvFilePath);
            }

            return true;
        }

        /// <summary>
        /// The directory part of FilePath is dropped and only the extension is replaced. For
        /// example, a FilePath of a\b\rec.dat becomes rec with the FileExtension constant appended.
        /// The file therefore lands under the folderPath passed to Execute.
        /// </summary>
        private static string MakeFileNameForSave(IRFChartAnalyzerMaterial material)
        {
            string fileName = System.IO.Path.GetFileName(material.FilePath);
            return System.IO.Path.ChangeExtension(fileName, Constants.RFChartConstants.FileExtension);
        }
    }
}
