/*
 * Opens and closes analyzer files as materials of the shared materials source. Each change
 * collects follow-up actions under lock(this) and runs them only after the lock is released.
 * Closing then runs the base class cleanup and the removal of materials that are no longer needed.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 資料ソースクラス
    /// </summary>
    internal class RFChartAnalyzerMaterialsSource : RFChartMaterialsSourceBase
    {
        #region Internal Methods

        /// <summary />
        internal RFChartAnalyzerMaterialsSource()
        {
        }

        public override void Cleanup()
        {
            //material にハンドラーをつけていないので Cleanup は不要。

            base.Cleanup();
        }

        /// <summary />
        public IError OpenFile( string filePath )
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // A file that is already open is refused, so the same file never appears twice; only
            // the file name is put into the error.
            if ( this.FileExists( filePath ) )
            {
                return ErrorUtility.CreateError(RFChartAnalyzerError.Domain, (int)RFChartAnalyzerError.Code.FileAlreadyLoaded, Path.GetFileName(filePath));
            }

            var openMaterial = new RFChartAnalyzerMaterial( filePath );

            // The material is built from the file first; if it reports errors, the first error is
            // returned and the material is not added.
            var errorBag = openMaterial.GetErrorBag();
            if (errorBag?.Errors?.Count() > 0)
            {
                return errorBag.Errors.ElementAt(0);
            }

            List<Action> agentActions = new List<Action>();
            lock (this)
            {
                this.AddMaterial(openMaterial, agentActions);
            }

            agentActions.ForEach(x => x.Invoke());

            // Null means the file was opened without error.
            return null;
        }

        /// <summary />
        public void CloseFileAt(int index)
        {
            List<Action> agentActions = new List<Action>();
            lock (this)
            {
                this.RemoveMaterialAt( index, agentActions );
            }

            agentActions.ForEach(x => x.Invoke());

            // These two base calls run after the agent actions, and in this order.
            this.CleanupUnnecessaryMaterials();
            this.RemoveUnnecessaryMaterials();
        }

        public void CloseAllFiles()
        {
            List<Action> agentActions = new List<Action>();
            lock (this)
            {
                this.RemoveAllMaterials( agentActions );
            }

            agentActions.ForEach(x => x.Invoke());

            this.CleanupUnnecessaryMaterials();
            this.RemoveUnnecessaryMaterials();
        }

        #endregion

        #region Private Methods

        private bool FileExists(string filePath)
        {
            if (filePath == null)
            {
                return false;
            }

            var openMaterial =
                this.Materials.Find(
                    (IRFChartMaterial x) =>
                    {
                        var target = x as RFChartAnalyzerMaterial;
                        if (target == null)
                        {
                            return false;
                        }

                        // Both paths are made absolute and compared ignoring case, so "logs\A.csv"
                        // and the same file given as a full path in upper case count as one file.
                        // Entries that are not analyzer materials never match.
                        var pathNow = Path.GetFullPath(filePath);
                        var pathTarget = Path.GetFullPath(target.FilePath);
                        return string.Equals(pathNow, pathTarget, StringComparison.OrdinalIgnoreCase);
                    }
                );

            return (null != openMaterial);
        }


        #endregion
    }
}
