/*
 * Opens a project file on the calling thread, shows dialogs about it, and reports load failures.
 * Execute first asks the project manager whether the file can be loaded. If an old transmitter
 * type would be replaced, it asks the user to confirm. It then starts the load task, sends a
 * progress window message for it, and reads the task's result. Errors from both the pre-check and
 * the load go through RespondErrors, which turns error codes into message boxes using the shared
 * Title as caption.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.Activities
{
    public class LoadProjectActivity
    {
        /// <summary>
        /// A public, non-readonly static field, so any caller can change the caption of every
        /// message box raised here.
        /// </summary>
        public static string Title = "Wireless Studio";
        /// <summary>
        /// The logger is keyed to the declaring type, LoadProjectActivity, through reflection.
        /// </summary>
        private static readonly ILog Log =
                                LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Runs its steps in a fixed order: pre-check, transmitter-type confirmation, load, then
        /// error reporting. A failed pre-check or a declined confirmation returns before the load
        /// task is started.
        /// </summary>
        public static void Execute(string dwlFilePath)
        {
            // load project file in main thread.
            var projMgr = Context.Instance.ModelLocator.GetInstance<IProjectManager>();
            IError[] errors = null;
            // Errors is filled through out only by this check; if it returns false, RespondErrors
            // gets whatever was set here, possibly null.
            if (projMgr.CheckFileCanBeLoaded(dwlFilePath, out errors) == false)
            {
                Log.ErrorFormat("Project file cannot be loaded. {0}", dwlFilePath);
                RespondErrors(errors);
                return;
            }

            // Check unknown transmitter type exists.
            if (projMgr.CheckUnknownTransmitterTypeExists(dwlFilePath) == true)
            {
                // Send returns the message itself, and its Result carries the user's answer; any
                // result other than Yes ends Execute without loading.
                var res = new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "\"Transmitter type\" will be loaded as \"DWT-B01\" because of this file format is old.\nYou need to edit \"Transmitter type\", if you want to use this file.\nDo you want to open it?")
                    .Do(x => x.Caption = Title)
                    .Do(x => x.Button = MessageBoxButton.YesNo)
                    .Do(x => x.Image = MessageBoxImage.Question)
                    .Do(x => x.DefaultResult = MessageBoxResult.Yes)
                    .Send();
                if (res.Result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            var task = projMgr.LoadProjectFromFile(dwlFilePath);
            // The progress window gets the task itself and its Status. ShouldWait is set to false
            // and progress updates synchronously.
            new OpenProgressWindowMessage()
                .Do(x => x.Title = "File Open")
                .Do(x => x.MessageText = "Now loading...")
                .Do(x => x.ProgressSource = task.Status)
                .Do(x => x.Task = task)
                .Do(x => x.WaitInfo.ShouldWait = false)
                .Do(x => x.ShouldUpdateProgressSynchronously = true)
                .Send();

            // Only the Error result code leads to a report; any other code ends Execute with no
            // message.
            if (task.Result.ResultCode == TaskResultCode.Error)
            {
                Log.ErrorFormat("Failed to open project file ({0})", dwlFilePath);
                RespondErrors(task.Result.Errors);
            }
        }

        /// <summary>
        /// The file-format, extension and open checks run in that order, and each returns after its
        /// box, so at most one of them is shown. Device region errors do not return, so their
        /// report can be followed by the CPA/SPA box.
        /// </summary>
        private static void RespondErrors(IEnumerable<IError> errors)
        {
            // If the errors include both InvalidFileFormat and OpenError, only the first message
            // appears.
            if (errors.FindAllErrors(LoadProjectError.Domain, (int)LoadProjectError.Code.InvalidFileFormat).Count() > 0)
            {
                new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "The extend of selected file is different(*.dwl*).")
                    .Do(x => x.Caption = Title)
                    .Do(x => x.Image = MessageBoxImage.Hand)
                    .Send();
                return;
            }

            if (errors.FindAllErrors(LoadProjectError.Domain, (int)LoadProjectError.Code.InvalidFileExtension).Count() > 0)
            {
                new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "The format of selected file(*.dwl*) is different.")
                    .Do(x => x.Caption = Title)
                    .Do(x => x.Image = MessageBoxImage.Hand)
                    .Send();
                return;
            }

            if (errors.FindAllErrors(LoadProjectError.Domain, (int)LoadProjectError.Code.OpenError).Count() > 0)
            {
                new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "Wireless Studio cannot open this file.")
                    .Do(x => x.Caption = Title)
                    .Do(x => x.Image = MessageBoxImage.Hand)
                    .Send();
                return;
            }

            // All device-domain region errors are handed over as one group, and execution
            // continues to the CPA/SPA check.
            var deviceErrors = errors.FindAllErrors(DeviceError.Domain, (int)DeviceError.Code.RegionError);
            if (deviceErrors.Count() > 0)
            {
                DeviceErrorUtility.RespondDeviceRegionErrors(deviceErrors);
            }

            // Either region code alone triggers the same single message.
            if (FindError(errors, LoadProjectError.Code.CPARegionError) != null
                || FindError(errors, LoadProjectError.Code.SPARegionError) != null)
            {
                new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "Wireless Studio cannot read Channl plan adviser and Spectrum analyzer information because of file error.")
                    .Do(x => x.Caption = Title)
                    .Do(x => x.Image = MessageBoxImage.Hand)
                    .Send();
                return;
            }
        }

        /// <summary>
        /// Fixes the domain to LoadProjectError.Domain so callers pass only a code; its callers
        /// treat a null result as no match.
        /// </summary>
        private static IError FindError(IEnumerable<IError> errors, LoadProjectError.Code errorCode)
        {
            return errors.FindError(LoadProjectError.Domain, (int)errorCode);
        }
    }
}
