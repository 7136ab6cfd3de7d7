/*
 * Opens a list of files into an RF chart analyzer materials source one at a time, advancing the
 * task's progress by an equal share per file. A failing file does not stop the rest: its error is
 * collected, all collected errors are returned together, and with none the task completes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RFChartAnalyzerOpenFileTask : TaskBase<ITaskResult>
    {
        #region Constructors
        internal RFChartAnalyzerOpenFileTask(RFChartAnalyzerMaterialsSource materialsSource, string[] filePaths)
            : base()
        {
            if (materialsSource == null)
            {
                throw new ArgumentNullException("materialsSource");
            }

            if (filePaths == null)
            {
                throw new ArgumentNullException("filePaths");
            }

            this.MaterialsSource = materialsSource;
            this.FilePaths = filePaths;
        }
        #endregion

        #region Properties
        private RFChartAnalyzerMaterialsSource MaterialsSource { get; }

        private string[] FilePaths { get; }
        #endregion

        #region Methods
        protected override ITaskResult Process(bool async)
        {
            var numberOfFilePaths = this.FilePaths.Length;
            // An empty list completes at once, which also keeps the division below from using
            // zero.
            if (numberOfFilePaths == 0)
            {
                return TaskResultConstants.Complete;
            }

            // Each file's share of progress; with 4 files it is 0.25, so progress reaches 1.0
            // after the last file.
            var progressIncrement = 1.0 / numberOfFilePaths;
            var errors = new List<IError>();
            for (int i = 0; i < numberOfFilePaths; i++)
            {
                var error = this.MaterialsSource.OpenFile(this.FilePaths[i]);
                if (error != null)
                {
                    errors.Add(error);
                }

                this.InternalStatus.Progress += progressIncrement;

                // Adds 50 ms per file, so 10 files take at least half a second beyond the opening
                // itself.
                Thread.Sleep(50);
            }

            if (errors.Count > 0)
            {
                return TaskResultUtility.Create(errors);
            }

            return TaskResultConstants.Complete;
        }
        #endregion
    }
}
