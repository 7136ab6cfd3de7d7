/*
 * Each project operation has a matching Can flag to test before calling it. The operations run as
 * ITask objects yielding ITaskResult, and a file can be checked before it is loaded.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IProjectManager
    {
        bool CanCreateNewProject { get; }
        bool CanLoadProjectFromFile { get; }
        bool CanSaveProject { get; }
        bool CanSaveProjectToFile { get; }

        bool TransmitterSettingThatIsNoDataExists { get; }

        ITask<ITaskResult> CreateNewProject();
        ITask<ITaskResult> LoadProjectFromFile(string filePath);
        ITask<ITaskResult> SaveProject();
        ITask<ITaskResult> SaveProjectToFile(string filePath);

        /// <summary>
        /// Returns whether the file can be loaded and reports any problems through the out errors
        /// array.
        /// </summary>
        bool CheckFileCanBeLoaded(string filePath, out IError[] errors);
        bool CheckUnknownTransmitterTypeExists(string filePath);
    }
}
