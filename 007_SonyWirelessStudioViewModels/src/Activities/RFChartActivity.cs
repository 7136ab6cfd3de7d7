/*
 * Saves RF chart content into a folder the user picks. ExecuteSave asks DecideOutputDirectory for
 * a folder, passes it to a caller-supplied executor that returns a task, and shows that task in a
 * progress window. The default output directory is created before the folder dialog opens, and
 * removed again if it was not chosen and is still empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Activities
{
	internal static class RFChartActivity
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private static readonly string SELECT_SAVE_LOCATION_MSG = "Please select the location where you want to save the capture files.";

		/// <summary>
		/// Returns false when no folder is chosen or the executor returns null. Otherwise it
		/// returns true once the progress window message has been sent, which does not reflect
		/// whether the save itself succeeded.
		/// </summary>
		internal static bool ExecuteSave(Func<string, ITask<ITaskResult>> saveExecutor, string defaultOutputDirectoryPath, string activityTitle)
		{
			string text = DecideOutputDirectory(defaultOutputDirectoryPath);
			if (text == null)
			{
				return false;
			}
			ITask<ITaskResult> task = saveExecutor(text);
			// The cast to object forces a reference null check, bypassing any overloaded == on the
			// task type.
			if ((object)task == null)
			{
				return false;
			}
			new OpenProgressWindowMessage().Do(delegate(OpenProgressWindowMessage x)
			{
				x.Task = task;
			}).Do(delegate(OpenProgressWindowMessage x)
			{
				x.ProgressSource = task.Status;
			})
				.Do(delegate(OpenProgressWindowMessage x)
				{
					x.Title = activityTitle;
				})
				.Do(delegate(OpenProgressWindowMessage x)
				{
					x.MessageText = "Now saving...";
				})
				.Send();
			return true;
		}

		internal static bool SaveAllContents(IRFChartManager manager, string activityTitle, bool dirtyContentOnly)
		{
			// The directory chosen by the user is bound into the lambda; dirtyContentOnly is
			// passed straight through to the manager.
			return ExecuteSave((string directoryPath) => manager.SaveAllContents(directoryPath, dirtyContentOnly), manager.GetDefaultOutputDirectory(), activityTitle);
		}

		private static string DecideOutputDirectory(string defaultOutputDirPath)
		{
			// CreateDirectory does nothing if the directory already exists. If Exists still
			// reports false afterwards, the failure is logged and null cancels the save.
			if (!Directory.CreateDirectory(defaultOutputDirPath).Exists)
			{
				Log.ErrorFormat("Failed to create directory {0}", (object)defaultOutputDirPath);
				return null;
			}
			OpenSelectFolderDialogMessage openSelectFolderDialogMessage = new OpenSelectFolderDialogMessage().Do(delegate(OpenSelectFolderDialogMessage x)
			{
				x.InitialDirectory = defaultOutputDirPath;
			}).Do(delegate(OpenSelectFolderDialogMessage x)
			{
				x.Description = SELECT_SAVE_LOCATION_MSG;
			})
				.Send();
			// A cancelled dialog or a null path removes the freshly created default directory, but
			// only if it is empty.
			if (!openSelectFolderDialogMessage.Result || openSelectFolderDialogMessage.FolderPath == null)
			{
				TryToDeleteDirectory(defaultOutputDirPath);
				return null;
			}
			// The default directory is kept when the user chose it and tidied up when another
			// folder was picked.
			if (openSelectFolderDialogMessage.FolderPath != defaultOutputDirPath)
			{
				TryToDeleteDirectory(defaultOutputDirPath);
			}
			return openSelectFolderDialogMessage.FolderPath;
		}

		/// <summary>
		/// Deletes only an existing directory with no entries, so any files already saved there are
		/// never removed.
		/// </summary>
		private static void TryToDeleteDirectory(string path)
		{
			if (Directory.Exists(path))
			{
				int num = Directory.GetFileSystemEntries(path).Count();
				if (num == 0)
				{
					Directory.Delete(path);
				}
			}
		}
	}
}
