/*
 * Asks the user whether to save unsaved RF Chart Analyzer edits, and returns whether the caller
 * may proceed. The result is true when nothing is dirty, when the user declines to save, or when a
 * save is started through RFChartActivity. Any other user action returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Activities
{
	public static class RFChartAnalyzerActivity
	{
		internal static string Title = "RF Chart Analyzer";

		/// <summary>
		/// The file name shown comes from material.Title, cast to IRFChartAnalyzerMaterialTitle.
		/// </summary>
		internal static bool SaveContentIfDirty(IRFChartAnalyzerManager manager, IRFChartMaterial material)
		{
			if (!material.IsDirty)
			{
				return true;
			}
			switch (OpenSaveConfirmationWindow(new string[1] { (material.Title as IRFChartAnalyzerMaterialTitle).FileName }))
			{
			case SaveConfirmationUserAction.Save:
				return SaveContent(manager, material, Title);
			case SaveConfirmationUserAction.DontSave:
				return true;
			// Any action other than Save or DontSave, such as cancelling, returns false so the
			// caller stops.
			default:
				return false;
			}
		}

		internal static bool SaveAllContentsIfDirty(IRFChartManager manager)
		{
			if (!manager.DirtyContentExists)
			{
				return true;
			}
			// Only dirty materials are listed, and saving with dirtyContentOnly true writes just
			// those.
			switch (OpenSaveConfirmationWindow(from material in manager.Materials
				where material.IsDirty
				select (material.Title as IRFChartAnalyzerMaterialTitle).FileName))
			{
			case SaveConfirmationUserAction.Save:
				return RFChartActivity.SaveAllContents(manager, Title, dirtyContentOnly: true);
			case SaveConfirmationUserAction.DontSave:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Public entry point that resolves the analyzer manager from the model locator.
		/// </summary>
		public static bool SaveAllContentsIfDirty()
		{
			return SaveAllContentsIfDirty(Context.Instance.ModelLocator.GetInstance<IRFChartAnalyzerManager>());
		}

		internal static bool SaveContent(IRFChartAnalyzerManager manager, IRFChartMaterial material, string activityTitle)
		{
			// The manager is cast to IRFChartManager to obtain the default output directory; the
			// chosen directory is bound into the save lambda.
			return RFChartActivity.ExecuteSave((string directoryPath) => manager.SaveContent(material, directoryPath), (manager as IRFChartManager).GetDefaultOutputDirectory(), activityTitle);
		}

		/// <summary>
		/// Returns the action chosen in the confirmation window, which lists detailInfos under the
		/// shared title and message.
		/// </summary>
		private static SaveConfirmationUserAction OpenSaveConfirmationWindow(IEnumerable<string> detailInfos)
		{
			SaveConfirmationUserAction saveConfirmationUserAction = new OpenSaveConfirmationWindowMessage().Do(delegate(OpenSaveConfirmationWindowMessage x)
			{
				x.Title = Title;
			}).Do(delegate(OpenSaveConfirmationWindowMessage x)
			{
				x.MessageText = "Your edit data are left in RF Chart Analyzer.\nDo you want to save changes to the following files?";
			})
				.Do(delegate(OpenSaveConfirmationWindowMessage x)
				{
					x.DetailInfos = detailInfos;
				})
				.Send()
				.UserAction;
			return saveConfirmationUserAction;
		}
	}
}
