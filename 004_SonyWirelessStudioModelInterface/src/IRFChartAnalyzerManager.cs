using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A manager of a RF Chart-Analyzer. It is derived from <seealso cref="IRFChartManager"/>.
    /// </summary>
    public interface IRFChartAnalyzerManager : IRFChartManager
    {
        /// <summary>
        /// A flag whether the file can be opened or not.
        /// </summary>
        bool CanOpenFiles { get; }

        /// <summary>
        /// Returns the default open directory for opening files.
        /// </summary>
        /// <returns></returns>
        string GetDefaultOpenDirectory();

        /// <summary>
        /// Opens the specified files.
        /// </summary>
        /// <param name="filePaths"></param>
        ITask<ITaskResult> OpenFiles(string[] filePaths);

        /// <summary>
        /// A flag whether some content can be closed or not.
        /// </summary>
        bool CanCloseSelectedFile { get; }

        /// <summary>
        /// Closes some content.
        /// </summary>
        void CloseSelectedFile();

        /// <summary>
        /// Whether the file can be closed.
        /// </summary>
        bool CanCloseAllFiles { get; }

        /// <summary>
        /// Closes all contents.
        /// </summary>
        void CloseAllFiles();

        /// <summary>
        /// Saves the specified content to the specified folder.
        /// </summary>
        /// <param name="material"></param>
        /// <param name="folderPath"></param>
        /// <returns>Save task.</returns>
        ITask<ITaskResult> SaveContent(IRFChartMaterial material, string folderPath);
    }
}
