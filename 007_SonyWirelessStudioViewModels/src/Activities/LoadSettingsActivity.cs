/*
 * Runs the "load settings" workflow from confirmation through to reporting the outcome. CanExecute
 * and Confirm gate the action. Execute starts the task on the load-setting manager and hands it to
 * a progress window. Once that window message has been sent, Execute reads the task result and
 * sorts it into cancelled, successful or failed. A result is also counted as successful when every
 * error is a region error. Error dialogs follow a fixed order: the load-failure dialog is checked
 * first, and the per-device preparation messages are shown only when it did not apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Activities
{
	/// <summary>
	/// Stateless helper: every member is static and resolves the model services it needs from
	/// Context.Instance.ModelLocator on each call.
	/// </summary>
	public class LoadSettingsActivity
	{
		public static string ConfirmationMessageForAllDevices => "Are you sure you want to send all settings to all devices?";

		public static string ConfirmationMessageForSelectedDevices => "Are you sure you want to send all settings to your select devices?";

		public static string Title => "Load settings";

		/// <summary>
		/// A full load that succeeds switches the running mode to Online, so the action is offered
		/// only when RunningModeUtility reports that this switch is allowed.
		/// </summary>
		public static bool CanExecute()
		{
			return RunningModeUtility.CheckIfRunningModeCanBeChangedToOnline();
		}

		/// <summary>
		/// Shows a Yes/No question with Yes as the default button and returns true only when the
		/// message result is Yes; any other result counts as a refusal.
		/// </summary>
		public static bool Confirm(bool forSelectedDevices)
		{
			string text = (forSelectedDevices ? ConfirmationMessageForSelectedDevices : ConfirmationMessageForAllDevices);
			OpenMessageBoxMessage message = new OpenMessageBoxMessage().MakeQuestionYesNo().Do(delegate(OpenMessageBoxMessage x)
				{
					x.DefaultResult = MessageBoxResult.Yes;
				})
				.MessageText(text)
				.Caption(Title);
			return message.Send().Result == MessageBoxResult.Yes;
		}

		/// <summary>
		/// Returns true when the load completed or failed only with region errors.
		/// singleLoadSettingFileName is used only to build the news text, so it may be null when
		/// singleLoadSettings is false.
		/// </summary>
		public static bool Execute(ILoadSettingsScheme scheme, bool singleLoadSettings = false, string singleLoadSettingFileName = null)
		{
			ILoadSettingManager instance = Context.Instance.ModelLocator.GetInstance<ILoadSettingManager>();
			IAbortableTask<ITaskResult> abortableTask = instance.ExecuteLoadSettings(scheme, singleLoadSettings);
			// The message source is built from the same Status object the window uses as its
			// progress source, and it is cleaned up once Send returns.
			LoadSettingStatusMessageSource messageSource = new LoadSettingStatusMessageSource(abortableTask.Status).Initialize();
			INewsMessenger instance2 = Context.Instance.ModelLocator.GetInstance<INewsMessenger>();
			// The same task is set as both Task and Aborter, so the window's Cancel button can
			// abort the load it is showing.
			new OpenProgressWindowMessage().Do(delegate(OpenProgressWindowMessage x)
			{
				x.Title = Title;
			}).Do(delegate(OpenProgressWindowMessage x)
			{
				x.MessageSource = messageSource;
			}).Do(delegate(OpenProgressWindowMessage x)
			{
				x.Task = abortableTask;
			})
				.Do(delegate(OpenProgressWindowMessage x)
				{
					x.ProgressSource = abortableTask.Status;
				})
				.Do(delegate(OpenProgressWindowMessage x)
				{
					x.Aborter = abortableTask;
				})
				.Do(delegate(OpenProgressWindowMessage x)
				{
					x.AbortCaption = CommonConstants.Cancel;
				})
				.Send();
			messageSource.Cleanup();
			// Cancellation is checked first, so a cancelled load shows only the information box:
			// no region handling, no error dialogs and no news item.
			if (abortableTask.Result.ResultCode == TaskResultCode.Aborted)
			{
				ShowInformationMessageBox("The process of loading settings is canceled.");
				return false;
			}
			bool flag = abortableTask.Result.ResultCode == TaskResultCode.Complete;
			// Region errors are reported whether or not the load succeeded.
			RespondsRegionErrors(abortableTask.Result.Errors);
			// Example: a non-Complete result whose errors are [RegionError, RegionError] becomes a
			// success. A non-Complete result with an empty error list stays a failure, because
			// ErrorsAreOnlyRegionError returns false for empty input.
			if (!flag && ErrorsAreOnlyRegionError(abortableTask.Result.Errors))
			{
				flag = true;
			}
			string text = null;
			if (flag)
			{
				// Only a successful full load switches the running mode to Online; a successful
				// single load leaves the mode unchanged.
				if (singleLoadSettings)
				{
					text = $"Single load settings({singleLoadSettingFileName}) was finished.";
				}
				else
				{
					text = "The process of loading settings was finished.";
					ChangeRunningModeToOnline();
				}
			}
			else
			{
				if (singleLoadSettings)
				{
					text = $"Single load settings({singleLoadSettingFileName}) was failed.";
				}
				else
				{
					text = "The process of loading settings was failed.";
				}
				// The error dialogs are shown only on failure, after the news text has been chosen
				// but before the news item is sent.
				RespondsErrors(abortableTask.Result.Errors, singleLoadSettings);
			}
			if (!string.IsNullOrEmpty(text))
			{
				// The news item is stamped with local time from DateTime.Now.
				News news = new News(DateTime.Now, text);
				instance2.Send(news);
			}
			return flag;
		}

		public static void ChangeRunningModeToOnline()
		{
			IRunningModeChanger instance = Context.Instance.ModelLocator.GetInstance<IRunningModeChanger>();
			instance.Execute(RunningMode.Online);
		}

		/// <summary>
		/// Load errors take precedence: the preparation messages appear only when no
		/// LoadingSomeSettingsFailed error is present, so the user sees at most one of the two
		/// dialogs.
		/// </summary>
		private static void RespondsErrors(IEnumerable<IError> errors, bool singleLoadSettings)
		{
			if (!RespondsLoadErrors(errors, singleLoadSettings))
			{
				RespondsPrepareErrors(errors, singleLoadSettings);
			}
		}

		/// <summary>
		/// Builds a single message from up to three error codes, separated by newlines, and appends
		/// the yellow property-list hint. If none of the codes is present, no dialog is shown.
		/// </summary>
		private static void RespondsPrepareErrors(IEnumerable<IError> errors, bool singleLoadSettings)
		{
			string text = null;
			if (FindError(errors, LoadSettingError.Code.SomeDevicesNotResponse) != null)
			{
				if (singleLoadSettings)
				{
					bool flag = false;
					// The device address is taken from AdditionalInfo only when it is an
					// IPAddress. Otherwise flag stays false and the wording that covers both
					// receivers and base units is used.
					IPAddress iPAddress = FindError(errors, LoadSettingError.Code.SomeDevicesNotResponse).AdditionalInfo as IPAddress;
					if (iPAddress != null)
					{
						flag = IsRackMountReceiver(iPAddress);
					}
					if (flag)
					{
						text = "A receiver does not response to Wireless Studio.\nThere is problem of ip address settings or a receiver is powered off.\nPlease change an ip address for it or edit an ip address for it.\nIt is possible to edit an ip address on \"Device information\" dialog.";
					}
					else
					{
						text = "A receiver or a base unit does not response to Wireless Studio.\nThere is problem of ip address settings or a receiver, base unit is powered off.\nPlease change an ip address for it or edit an ip address for it.\nIt is possible to edit an ip address on \"Device information\" dialog.";
					}
				}
				else if (Context.Instance.ModelLocator.GetInstance<IConfiguration>().Location != Location.Japan)
				{
					text = "Some receivers do not response to Wireless Studio.\nThere is problem of ip address settings or these receivers are powered off.\nPlease change an ip address for them or edit an ip address for them.\nIt is possible to edit an ip address on \"Device information\" dialog.";
				}
				else
				{
					text = "Some receivers or base units do not response to Wireless Studio.\nThere is problem of ip address settings or these receivers, base units are powered off.\nPlease change an ip address for them or edit an ip address for them.\nIt is possible to edit an ip address on \"Device information\" dialog.";
				}
			}
			if (ErrorsContain(errors, LoadSettingError.Code.ReceiverDestinationUnmatch))
			{
				// The newline separator is added only after earlier text. When text is still null,
				// += simply yields the appended sentence, because C# string concatenation treats
				// null as empty.
				if (text != null)
				{
					text += "\n";
				}
				if (singleLoadSettings)
				{
					text += "A setting of \"Receiver Type\" does not accord with the receiver.";
				}
				else
				{
					text += "Some settings of \"Receiver Type\" do not accord with the receiver.";
				}
			}
			if (ErrorsContain(errors, LoadSettingError.Code.DeviceModelUnmatch))
			{
				if (text != null)
				{
					text += "\n";
				}
				if (singleLoadSettings)
				{
					text += "A setting of \"Receiver Model\" does not accord with the receiver.";
				}
				else
				{
					text += "Some settings of \"Receiver Model\" do not accord with the receiver.";
				}
			}
			if (text != null)
			{
				text += "\nPlease confirm settings which are indicated by yellow on property list.";
				ShowErrorMessageBox(text);
			}
		}

		/// <summary>
		/// Returns true once it has handled a LoadingSomeSettingsFailed error. For a full load it
		/// asks a Yes/No question that defaults to No, and answering Yes switches to Online even
		/// though the load failed.
		/// </summary>
		private static bool RespondsLoadErrors(IEnumerable<IError> errors, bool singleLoadSettings)
		{
			if (ErrorsContain(errors, LoadSettingError.Code.LoadingSomeSettingsFailed))
			{
				if (singleLoadSettings)
				{
					ShowErrorMessageBox("Wireless Studio failed to load some settings to a devices.\nThey are indicated by yellow on Property List.");
				}
				else
				{
					MessageBoxResult result = new OpenMessageBoxMessage().Do(delegate(OpenMessageBoxMessage x)
					{
						x.MessageText = "Wireless Studio failed to load some settings to some devices.\nThey are indicated by yellow on Property List.\n\nIt is possible to change to Online mode, are you sure to change?";
					}).Do(delegate(OpenMessageBoxMessage x)
					{
						x.Caption = Title;
					})
						.Do(delegate(OpenMessageBoxMessage x)
						{
							x.Image = MessageBoxImage.Exclamation;
						})
						.Do(delegate(OpenMessageBoxMessage x)
						{
							x.Button = MessageBoxButton.YesNo;
						})
						.Do(delegate(OpenMessageBoxMessage x)
						{
							x.DefaultResult = MessageBoxResult.No;
						})
						.Send()
						.Result;
					if (result == MessageBoxResult.Yes)
					{
						ChangeRunningModeToOnline();
					}
				}
				return true;
			}
			return false;
		}

		private static void RespondsRegionErrors(IEnumerable<IError> errors)
		{
			// Only errors carrying DeviceError.Code.RegionError are passed on to
			// DeviceErrorUtility.
			DeviceErrorUtility.RespondDeviceRegionErrors(errors.FindAllErrors(DeviceError.Code.RegionError));
		}

		private static bool ErrorsAreOnlyRegionError(IEnumerable<IError> errors)
		{
			// An empty list returns false so that an incomplete result with no errors is not
			// promoted to success at the call site.
			if (errors.Count() == 0)
			{
				return false;
			}
			foreach (IError error in errors)
			{
				if (!error.Is(DeviceError.Code.RegionError))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Looks the code up within LoadSettingError.Domain, casting the enum to int; ErrorsContain
		/// treats a null return as "not present".
		/// </summary>
		private static IError FindError(IEnumerable<IError> errors, LoadSettingError.Code errorCode)
		{
			return errors.FindError(LoadSettingError.Domain, (int)errorCode);
		}

		private static bool ErrorsContain(IEnumerable<IError> errors, LoadSettingError.Code errorCode)
		{
			return FindError(errors, errorCode) != null;
		}

		/// <summary>
		/// Information box: asterisk icon with the activity title as caption.
		/// </summary>
		private static void ShowInformationMessageBox(string messageText)
		{
			new OpenMessageBoxMessage().Do(delegate(OpenMessageBoxMessage x)
			{
				x.MessageText = messageText;
			}).Do(delegate(OpenMessageBoxMessage x)
			{
				x.Caption = Title;
			})
				.Do(delegate(OpenMessageBoxMessage x)
				{
					x.Image = MessageBoxImage.Asterisk;
				})
				.Send();
		}

		/// <summary>
		/// Error box: hand icon with the activity title as caption.
		/// </summary>
		private static void ShowErrorMessageBox(string messageText)
		{
			new OpenMessageBoxMessage().Do(delegate(OpenMessageBoxMessage x)
			{
				x.MessageText = messageText;
			}).Do(delegate(OpenMessageBoxMessage x)
			{
				x.Caption = Title;
			})
				.Do(delegate(OpenMessageBoxMessage x)
				{
					x.Image = MessageBoxImage.Hand;
				})
				.Send();
		}

		/// <summary>
		/// Resolves the address to the first repository device whose IPAddress equals it. A null
		/// address or no matching device yields false.
		/// </summary>
		private static bool IsRackMountReceiver(IPAddress address)
		{
			if (address == null)
			{
				return false;
			}
			IDeviceRepository instance = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>();
			IDevice device = instance.FindFirstDevice((IDevice x) => x.IPAddress.Equals(address));
			return IsRackMountReceiver(device);
		}

		private static bool IsRackMountReceiver(IDevice device)
		{
			if (device == null)
			{
				return false;
			}
			// True only for an IReceiver whose IsMounted is false; any other device type yields
			// false.
			return device is IReceiver && !(device as IReceiver).IsMounted;
		}
	}
}
