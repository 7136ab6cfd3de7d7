/*
 * Abstract base for the save-all tasks that holds their shared inputs: the materials source, the
 * destination folder and the dirty-only flag. The constructor rejects a null source or a null
 * folder. Each subclass supplies its own Process method and decides how these values are used.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using System;
using System.Reflection;
using Sony.WirelessStudio.Models.Tasks.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal abstract class RFChartSaveAllContentsTask : Utilities.TaskBase<ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal RFChartSaveAllContentsTask(IRFChartMaterialsSource materialsSource, string folderPath, bool dirtyContentOnly)
        {
            if (materialsSource == null)
            {
                throw new ArgumentNullException(nameof(materialsSource));
            }

            if (folderPath == null)
            {
                throw new ArgumentNullException(nameof(folderPath));
            }

            MaterialsSource = materialsSource;
            FolderPath = folderPath;
            DirtyContentOnly = dirtyContentOnly;
        }

        protected IRFChartMaterialsSource MaterialsSource { get; }

        protected string FolderPath { get; }

        /// <summary>
        /// Read by the analyzer subclass. The grapher subclass always sets it to false.
        /// </summary>
        protected bool DirtyContentOnly { get; }
    }
}
