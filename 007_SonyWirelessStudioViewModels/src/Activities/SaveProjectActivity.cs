/*
 * Saves the current project, either to its existing file or through a Save As file dialog, and
 * asks the user about saving before the project is left. The return value says whether the
 * operation went ahead; it is false on cancellation or when there is no project. The out
 * saveResult says whether the project manager's save task finished without error. ExecuteSave
 * falls back to Save As for projects with no file or an older format.
 * SaveCurrentProjectIfNecessary chooses between these two paths by whether the project has a file.
 * Services are fetched from the model locator on each call, and save tasks are waited on
 * synchronously.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    public class SaveProjectActivity
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region ---> Save project

        public static bool CanExecuteSave()
        {
            var projectManager = Context.Instance.ModelLocator.GetInstance<IProjectManager>();
            return projectManager.CanSaveProject;
        }

        public static bool ExecuteSave(out bool saveResult)
        {
            saveResult = false;

            var projectRepository = Context.Instance.ModelLocator.GetInstance<IProjectRepository>();
            var projectManager = Context.Instance.ModelLocator.GetInstance<IProjectManager>();

            // With no open project the method reports that nothing happened, and saveResult stays
            // false.
            if (projectRepository.CurrentProject == null) return false;
            var projectFile = projectRepository.CurrentProject.AssociatedFileInfo;

            // A project with no file, or with a non-latest file format, goes to Save As, whose out
            // value becomes this method's saveResult. If Save As is unavailable, the method
            // returns false.
            if (projectFile == null || projectFile.Format != ProjectFileFormat.Latest)
            {
                return CanExecuteSaveAs() && ExecuteSaveAs(out saveResult);
            }

            var task = projectManager.SaveProject();
            // Blocks until the save task ends so that its Result can be read.
            task.WaitUntilDone();

            // A failed save is only logged. The method still returns true because the save was
            // attempted, and saveResult stays false.
            if (task.Result.ResultCode == TaskResultCode.Error)
            {
                Log.Error("Failed to save project");
            }
            else
            {
                saveResult = true; // success
            }

            return true;
        }

        public static bool CanExecuteSaveAs()
        {
            var projectManager = Context.Instance.ModelLocator.GetInstance<IProjectManager>();
            return projectManager.CanSaveProjectToFile;
        }

        public static bool ExecuteSaveAs(out bool saveResult)
        {
            var projectManager = Context.Instance.ModelLocator.GetInstance<IProjectManager>();
            var configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();

            // 接続中の送信機がシリアルNo無しの場合
            saveResult = false;
            // When transmitter settings without data exist, only an OK answer continues. Any other
            // answer returns false before the file dialog opens.
            if (projectManager.TransmitterSettingThatIsNoDataExists)
            {
                // DWT-B01の送信機データがシリアルNo無しで見つかりました。デフォルト値として保存しますか？
                var messageText = "The transmitter's settings have an indefinite.\nThis settings are saved as a default value of DWT-B01.\nDo you want to save?";
                var messageResult = new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = messageText)
                    .Do(x => x.Caption = CommonConstants.DefaultWindowTitle)
                    .Do(x => x.Button = MessageBoxButton.OKCancel)
                    .Do(x => x.Image = MessageBoxImage.Question)
                    .Do(x => x.DefaultResult = MessageBoxResult.OK)
                    .Send();
                if (messageResult.Result != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            var saveFileDialogMessage = new OpenSaveFileDialogMessage()
                .Do(x => x.Title = "Save as a setting file")
                .Do(x => x.Filter = "Control file (*.dwl3)|*.dwl3|All Files (*.*)|*.*")
                .Do(x => x.FileName = "NewFile.dwl3")
                .Do(x => x.InitialDirectory = configuration.InitialProjectDirectoryPath)
                .Do(x => x.CreateInitialDirectoryIfNotExist = true)
                ;
            var message = saveFileDialogMessage.Send();
            // A false dialog result means the user cancelled, so nothing is written.
            if (message.Result == false) return false;    // Cancelled

            var task = projectManager.SaveProjectToFile(saveFileDialogMessage.FileName);
            task.WaitUntilDone();

            // As in ExecuteSave, an error is logged with the chosen file name and the method still
            // returns true.
            if (task.Result.ResultCode == TaskResultCode.Error)
            {
                Log.ErrorFormat("Failed to save project to file ({0})", saveFileDialogMessage.FileName);
            }
            else
            {
                saveResult = true; // success
            }

            return true;
        }

        #endregion

        #region --- Auto save methods ---

        /// <summary>
        /// Returns true when the caller may proceed. isExitCancel becomes true only when the user
        /// cancels a confirmation prompt. A false return with isExitCancel still false means there
        /// was no project or Save As did not go ahead.
        /// </summary>
        public static bool SaveCurrentProjectIfNecessary(out bool isExitCancel)
        {
            isExitCancel = false;

            var projectRepository = Context.Instance.ModelLocator.GetInstance<IProjectRepository>();
            var project = projectRepository.CurrentProject;
            // No project gives false without marking a cancel.
            if (project == null) return false;

            if (project.AssociatedFileInfo == null)
            {
                // 未保存の場合
                if (!project.IsDirty)
                {
                    return true;
                }

                var message = new OpenSaveConfirmationWindowMessage()
                .Do(x => x.Title = "Wireless Studio")
                .Do(x => x.MessageText = "Do you want to save current settings as a new file ?");

                var result = message.Send();

                switch (result.UserAction)
                {
                    case SaveConfirmationUserAction.Save:
                        bool saveResult;
                        // The write outcome is discarded, so true only means Save As went ahead
                        // and the dialog was not cancelled.
                        return CanExecuteSaveAs() && ExecuteSaveAs(out saveResult);
                    case SaveConfirmationUserAction.DontSave:
                        return true;
                    default:
                        // Closing or cancelling the prompt asks the caller to abort the exit.
                        isExitCancel = true;
                        return false;
                }
            }

            // Get changed check
            var messageText = $"Do you want to save changes to \"{Path.GetFileName(project.AssociatedFileInfo?.FilePath)}\"?";
            var result2 = new OpenSaveConfirmationWindowMessage()
                .Do(x => x.Title = "Wireless Studio")
                .Do(x => x.MessageText = messageText)
                .Send();

            switch (result2.UserAction)
            {
                case SaveConfirmationUserAction.Save:
                    // ExecuteSave may itself switch to Save As for older-format files. Its
                    // saveResult is ignored here.
                    return ExecuteSave(out var saveResult);
                case SaveConfirmationUserAction.DontSave:
                    return true;
                default:
                    isExitCancel = true;
                    return false;
            }
        }

        #endregion
    }
}
