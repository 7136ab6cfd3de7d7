/*
 * Drives the dialog that either adds a new device or shows and edits an existing one; a null
 * device selects add mode. The constructor sets the title, editability and device type, then
 * builds a blueprint from the provider. Each new blueprint is pushed into the main item and up to
 * three sub-items. In add mode, changing the selected device type rebuilds the blueprint. The OK
 * command checks the IP addresses of ticked items, asks the device manager whether registration or
 * update is allowed, reports problems through message-box messages and closes the window via the
 * messenger; Cleanup must run to detach the device-type handler.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using log4net;
using ErrorCodeSet = Sony.WirelessStudio.ModelInterfaces.DeviceRegistrationError.Code;
using IPAddressConstants = Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants;

namespace Sony.WirelessStudio.ViewModels
{
	public class DeviceInformationViewModel : WindowViewModelBase
	{
		private static readonly ILog Log =
			LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private static readonly ILog LogOP =
			LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Resolves its services from the application-wide model locator held by Context.Instance.
		/// </summary>
		public DeviceInformationViewModel()
			: this(Context.Instance.ModelLocator)
		{
		}

		/// <summary>
		/// Always passes a null device, so a view model built this way is in add mode.
		/// </summary>
		public DeviceInformationViewModel(IServiceLocator modelLocator)
			: this
			(
				modelLocator.GetInstance<IDeviceRegistrar>(),
				modelLocator.GetInstance<IDeviceManager>(),
				modelLocator.GetInstance<IDeviceBlueprintProvider>(),
				modelLocator.GetInstance<IConfiguration>(),
				// nullptr of Device means it is under 'Add a new device' mode.
				null
			)
		{
		}

		/// <summary>
		/// The four services must be non-null, while device may be null and then selects add mode.
		/// </summary>
		public DeviceInformationViewModel
		(
			IDeviceRegistrar deviceRegistrar,
			IDeviceManager deviceManager,
			IDeviceBlueprintProvider deviceBlueprintProvider,
			IConfiguration configuration,
			IDevice device
		)
		{
			if (deviceRegistrar == null)
			{
				throw new ArgumentNullException("deviceRegistrar");
			}
			if (deviceManager == null)
			{
				throw new ArgumentNullException("deviceManager");
			}
			if (deviceBlueprintProvider == null)
			{
				throw new ArgumentNullException("deviceBlueprintProvider");
			}
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}

			// Device must be stored before the items are built, because IsAddNewDeviceMode reads
			// it.
			DeviceRegistrar = deviceRegistrar;
			DeviceManager = deviceManager;
			DeviceBlueprintProvider = deviceBlueprintProvider;
			Device = device;

			DeviceTypeSource = new DeviceTypeSource(configuration.Location);
			// The four items must exist before IsEditable or the blueprint is set, since both
			// setters write into them.
			Item = new DeviceInformationItemViewModel(IsAddNewDeviceMode, configuration);
			SubItem1 = new DeviceInformationItemViewModel(IsAddNewDeviceMode, configuration);
			SubItem2 = new DeviceInformationItemViewModel(IsAddNewDeviceMode, configuration);
			SubItem3 = new DeviceInformationItemViewModel(IsAddNewDeviceMode, configuration);
			SubItems = new[]
			{
				SubItem1,
				SubItem2,
				SubItem3
			};

			if (IsAddNewDeviceMode)
			{
				Title = "Add a new device";
				// The IsEditable setter forwards to the items only when the value differs from the
				// current one, which starts as false.
				IsEditable = true;

				// default device type is "Receiver"
				DeviceTypeSource.Value = DeviceType.DWR;
				// The type selector can be changed only while adding; an existing device keeps its
				// type.
				DeviceTypeSource.IsEnabled = true;

				// Blueprint is derived from the selected type alone; the branch below builds it
				// from the existing device instead.
				UpdateDeviceBlueprint();
			}
			else
			{
				Title = "Device information";
				// Editing an existing device is allowed only when the configuration is not in
				// online mode.
				IsEditable = configuration.OnlineMode == false;

				DeviceTypeSource.Value = device.Type;
				DeviceTypeSource.IsEnabled = false;

				UpdateDeviceBlueprint(device);
			}

			// Subscribed after the initial value is set, so that assignment cannot trigger a
			// second blueprint rebuild through the handler.
			DeviceTypeSource.PropertyChanged += DeviceTypeSource_PropertyChanged;
		}

		public override void Cleanup()
		{
			// Detaches the handler before cleaning up the source, so the source's teardown cannot
			// call back into this view model.
			DeviceTypeSource.PropertyChanged -= DeviceTypeSource_PropertyChanged;
			CleanupUtility.Cleanup(DeviceTypeSource);

			base.Cleanup();
		}

		private IDevice Device { get; }

		private bool IsAddNewDeviceMode => Device == null;

		public IDeviceBlueprint DeviceBlueprint
		{
			get
			{
				return deviceBlueprint;
			}
			set
			{
				// Interface values compare by reference, so assigning the same blueprint instance
				// again skips UpdateItems.
				if (deviceBlueprint != value)
				{
					deviceBlueprint = value;
					OnDeviceBlueprintChanged();
				}
			}
		}

		private DeviceInformationItemViewModel[] SubItems { get; }

		/// <summary>
		/// The setter sends the title to the window through the messenger on every assignment and
		/// raises no PropertyChanged.
		/// </summary>
		public string Title
		{
			get
			{
				return title;
			}
			private set
			{
				title = value;
				Messenger.Default.Send(
					new SetDeviceInformationWindowTitleMessage(title),
					SetDeviceInformationWindowTitleMessage.Token);
			}
		}

		public bool IsEditable
		{
			get
			{
				return isEditable;
			}
			private set
			{
				if (isEditable != value)
				{
					isEditable = value;
					RaisePropertyChanged("IsEditable");
					OnIsEditableChanged();
				}
			}
		}

		/// <summary>
		/// If the selector holds no value, GetValueOrDefault yields the enum's zero member.
		/// </summary>
		public DeviceType DeviceType => DeviceTypeSource.Value.GetValueOrDefault();

		public DeviceTypeSource DeviceTypeSource { get; }

		public DeviceInformationItemViewModel Item { get; private set; }

		public DeviceInformationItemViewModel SubItem1 { get; private set; }

		public DeviceInformationItemViewModel SubItem2 { get; private set; }

		public DeviceInformationItemViewModel SubItem3 { get; private set; }

		public bool ShowsSubItems => ShouldShowSubItems(DeviceType);

		/// <summary>
		/// Each read builds a new RelayCommand for the current mode.
		/// </summary>
		public ICommand OKCommand
		{
			get
			{
				if (IsAddNewDeviceMode)
				{
					return OKCommandForAddNewDeviceMode;
				}
				return OKCommandForDeviceInfoMode;
			}
		}

		private IDeviceRegistrar DeviceRegistrar { get; set; }

		private IDeviceManager DeviceManager { get; }

		private IDeviceBlueprintProvider DeviceBlueprintProvider { get; set; }

		private void OnDeviceTypeChanged()
		{
			UpdateDeviceBlueprint();
		}

		/// <summary>
		/// Keeps the main item and all three sub-items in the same editable state as this view
		/// model.
		/// </summary>
		private void OnIsEditableChanged()
		{
			Item.IsEditable = IsEditable;
			SubItem1.IsEditable = IsEditable;
			SubItem2.IsEditable = IsEditable;
			SubItem3.IsEditable = IsEditable;
		}

		private void OnDeviceBlueprintChanged()
		{
			UpdateItems();
		}

		private void UpdateDeviceBlueprint()
		{
			DeviceBlueprint = DeviceBlueprintProvider.CreateDeviceBlueprint(DeviceType);
		}

		private void UpdateDeviceBlueprint(IDevice device)
		{
			DeviceBlueprint = DeviceBlueprintProvider.CreateDeviceBlueprint(device);
		}

		/// <summary>
		/// Example: a blueprint with two children gives SubItems[0] and SubItems[1] ChildAt(0) and
		/// ChildAt(1), and SubItems[2] gets null. A null blueprint clears all three, and children
		/// beyond the third are ignored.
		/// </summary>
		private void UpdateItems()
		{
			Item.DeviceBlueprint = DeviceBlueprint;

			var numberOfSubItems = DeviceBlueprint?.NumberOfChildren ?? 0;
			for (var i = 0; i < SubItems.Length; ++i)
			{
				if (i < numberOfSubItems)
				{
					SubItems[i].DeviceBlueprint = DeviceBlueprint.ChildAt(i);
				}
				else
				{
					SubItems[i].DeviceBlueprint = null;
				}
			}
		}

		/// <summary>
		/// Only PB devices show sub-items; CheckAllIPAddresses uses the same rule.
		/// </summary>
		private static bool ShouldShowSubItems(DeviceType deviceType)
		{
			return deviceType == DeviceType.PB;
		}

		/// <summary>
		/// Stops at the first failing item, so the user sees at most one error message per OK
		/// press.
		/// </summary>
		private bool CheckAllIPAddresses(Window window)
		{
			if (CheckIPAddress(Item, window) == false)
			{
				return false;
			}

			// SubItems are displayed only for devices that have child units
			if (ShouldShowSubItems(DeviceType))
			{
				if (CheckIPAddress(SubItem1, window) == false)
				{
					return false;
				}
				if (CheckIPAddress(SubItem2, window) == false)
				{
					return false;
				}
				if (CheckIPAddress(SubItem3, window) == false)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true for unticked items. Blank input shows a message. A null address or byte
		/// array fails silently. Out-of-range first or fourth bytes show a message and are
		/// overwritten.
		/// </summary>
		private bool CheckIPAddress(DeviceInformationItemViewModel item, Window window)
		{
			// DON'T check if IP Address entry field is unuse.
			if (item.IsChecked == false)
			{
				return true;
			}

			//-----
			// Blank entry
			//-----
			if (item.IsExistEmpty)
			{
				new OpenMessageBoxMessage()
					.Do(x => { x.Caption = Title; })
					.Do(x => { x.MessageText = "Input IP Address."; })
					.Do(x => { x.Image = MessageBoxImage.Error; })
					.Do(x => { x.OwnerWindow = window; })
					.Send();
				return false;
			}

			//-----
			// Check the first and the last fields of the IP Address are within the allowed ranges.
			//-----
			var address = item.IPAddress;
			if (address == null)
			{
				return false;
			}

			// Only the first and fourth bytes are range-checked; the middle two are accepted as
			// they are.
			var blocks = address.GetAddressBytes();
			if (blocks == null)
			{
				return false;
			}

			if (blocks[0] < IPAddressConstants.MSByteMin ||
				IPAddressConstants.MSByteMax < blocks[0])
			{
				// MMMMMMMM
				var content = string.Format(
					"IP Address(Field1) MSByte Error.\n"
					+ "{0} is not a valid entry.\n"
					+ "Please specify a value between {1} and {2}.",
					blocks[0],
					IPAddressConstants.MSByteMin,
					IPAddressConstants.MSByteMax);
				Messenger.Default.Send(
					new OpenMessageBoxMessage(
					window,
					content,
					Title,
					MessageBoxButton.OK,
					MessageBoxImage.Error,
					MessageBoxResult.OK),
					OpenMessageBoxMessage.Token);
				// Whether the first byte was below the minimum or above the maximum, it is
				// replaced with MSByteMax. The corrected address is written back to the item so
				// the field shows it, and the check still fails.
				blocks[0] = IPAddressConstants.MSByteMax;
				item.IPAddress = new IPAddress(blocks);
				return false;
			}

			if (blocks[3] < IPAddressConstants.LSByteMin ||
				IPAddressConstants.LSByteMax < blocks[3])
			{
				// LLLLLLLL
				var content = string.Format(
					"IP Address(Field4) LSByte Error.\n"
					+ "{0} is not a valid entry.\n"
					+ "Please specify a value between {1} and {2}.",
					blocks[3],
					IPAddressConstants.LSByteMin,
					IPAddressConstants.LSByteMax);
				Messenger.Default.Send(
					new OpenMessageBoxMessage(
					window,
					content,
					Title,
					MessageBoxButton.OK,
					MessageBoxImage.Error,
					MessageBoxResult.OK),
					OpenMessageBoxMessage.Token);
				// Same correction for the fourth byte: it becomes LSByteMax whether the entry was
				// too low or too high.
				blocks[3] = IPAddressConstants.LSByteMax;
				item.IPAddress = new IPAddress(blocks);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validates the addresses, then registers only if the device manager allows it. On success
		/// it shows a progress window for the returned task, reports errors from the task result
		/// and closes. On refusal it shows the mapped message and closes only when the count limit
		/// was reached.
		/// </summary>
		private ICommand OKCommandForAddNewDeviceMode
		{
			get
			{
				return new RelayCommand<Window>(
					window =>
					{
						LogOP.Info("@OPERATION Add a new device/OK");

						if (CheckAllIPAddresses(window) == false)
						{
							return;
						}

						//---------------
						// To register new device
						//---------------
						IError error = null;
						if (DeviceManager.CanRegisterDevice(DeviceBlueprint, out error))
						{
							var task = DeviceManager.RegisterDevice(DeviceBlueprint);
							ConnectDeviceTaskStatusSource messageSource = null;
							// The progress window gets a message source only when the task's
							// detail status is a connect-task status; otherwise it receives null.
							var detailedStatus = task.Status.Detail as IConnectDeviceTaskDetailStatus;
							if (detailedStatus != null)
							{
								messageSource = new ConnectDeviceTaskStatusSource(detailedStatus);
							}
							new OpenProgressWindowMessage()
								.Do(x => { x.MessageSource = messageSource; })
								.Do(x => { x.Title = Title; })
								.Do(x => { x.Task = task; })
								.Do(x => { x.OwnerWindow = window; })
								.Send();

							// The message source is cleaned up here, once the progress-window
							// message has been sent.
							if (messageSource != null)
							{
								messageSource.Cleanup();
							}

							// for port number conflict error etc.
							if (DeviceErrorUtility.RespondErrors(task.Result.Errors) == false)
							{
								// for some connection errors (ex. communication timeout). 
								DeviceErrorUtility.RespondConnectionErrors(task.Result.Errors);
							}

							CloseWindow();
							return;
						}

						string messageText = MakeMessageTextForDeviceRegistrationError(error);
						MessageBoxImage image = GetMessageBoxImageForDeviceRegistrationError(error);

						new OpenMessageBoxMessage()
							.Do(x => { x.Caption = Title; })
							.Do(x => { x.MessageText = messageText; })
							.Do(x => { x.Image = image; })
							.Do(x => { x.OwnerWindow = window; })
							.Send();

						// Other refusal codes leave the dialog open so the user can correct the
						// address.
						if ((ErrorCodeSet)error.Code == ErrorCodeSet.OverMaximumCount)
						{
							CloseWindow();
						}
					},
					false);
			}
		}

		/// <summary>
		/// A read-only dialog just closes. Otherwise the addresses are validated, and the device
		/// manager is asked whether the update is allowed before it is applied.
		/// </summary>
		private ICommand OKCommandForDeviceInfoMode
		{
			get
			{
				return new RelayCommand<Window>(
					window =>
					{
						LogOP.Info("@OPERATION Device Information/OK");

						//---------------
						// CLOSE: In online mode, don't do any operation to device.
						//---------------
						if (IsEditable == false)
						{
							// CLOSE Device Information Window
							CloseWindow();
							return;
						}

						//------
						// Blank entry or invalid IP Address -> Error
						//------
						if (CheckAllIPAddresses(window) == false)
						{
							return;
						}

						//------
						// Change device setting when the following conditiona are satisfied.
						//  1. Input valid IP Address.
						//  2. Not duplicate IP Address.
						//  3. Not conflict in port number.
						//------
						IError error = null;
						// A refusal that comes with a non-null error keeps the dialog open. A
						// refusal without an error object falls through to UpdateDevice.
						if (DeviceManager.CanUpdateDevice(Device, DeviceBlueprint, out error) == false && error != null)
						{
							// Error occured by editing device
							string messageText = MakeMessageTextForDeviceRegistrationError(error);
							MessageBoxImage image = GetMessageBoxImageForDeviceRegistrationError(error);

							new OpenMessageBoxMessage()
								.Do(x => { x.Caption = Title; })
								.Do(x => { x.MessageText = messageText; })
								.Do(x => { x.Image = image; })
								.Do(x => { x.OwnerWindow = window; })
								.Send();
							return;
						}

						DeviceManager.UpdateDevice(Device, DeviceBlueprint);

						// CLOSE Device Information Window
						CloseWindow();
					},
					false);
			}
		}

		/// <summary>
		/// Closing is requested by message; whatever listens for this token closes the window.
		/// </summary>
		private static void CloseWindow()
		{
			Messenger.Default.Send(
				new CloseDeviceInformationWindowMessage(),
				CloseDeviceInformationWindowMessage.Token);
		}

		/// <summary>
		/// Only selection-index changes rebuild the blueprint; other property notifications from
		/// the source are ignored.
		/// </summary>
		private void DeviceTypeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedIndex")
			{
				OnDeviceTypeChanged();
			}
		}

		/// <summary>
		/// Accepts only DeviceRegistrationError errors and throws ArgumentException for any other
		/// domain or an unlisted code.
		/// </summary>
		private static string MakeMessageTextForDeviceRegistrationError(IError error)
		{
			if (error.Domain != DeviceRegistrationError.Domain)
			{
				throw new ArgumentException("Unexpected error domain", "error");
			}

			switch ((ErrorCodeSet)error.Code)
			{
				case ErrorCodeSet.IPAddressesInDeviceConflicted:
					return
						  "Inputted IP Address has been already existed.\n"
						+ "Please input another IP Address.";

				case ErrorCodeSet.IPAddressConflicted:
					return
						  "Inputted IP Address is conflict.\n"
						+ "Please input another IP Address.";

				case ErrorCodeSet.IPAddressOmitted:
					return
						  "Inputted IP Address is included in Omit IP-address.\n"
						+ "Please input another IP Address.";

				case ErrorCodeSet.OverMaximumCount:
				{
					var info = error.AdditionalInfo as IDeviceRegistrationErrorInfo;
					return MakeMessageTextForOverMaximumCountError(info);
				}

				default:
					throw new ArgumentException("Unexpected error code", "error");
			}
		}

		private static string MakeMessageTextForOverMaximumCountError(
			IDeviceRegistrationErrorInfo errorInfo)
		{
			// The two templates differ only in "some" versus "a", chosen by whether the parent
			// type is PB. Example: DeviceType DWR with a maximum of 8 gives "Up to 8 receivers can
			// be registered to device list."
			var template =
				  errorInfo.ParentDeviceType == DeviceType.PB
				? "Up to {0} {1} can be registered to device list.\n"
				  + "To register a new {2}, please delete some unnecessary one."
				: "Up to {0} {1} can be registered to device list.\n"
				  + "To register a new {2}, please delete a unnecessary one.";
			var maximumCount = errorInfo.MaximumDeviceCount;

			switch (errorInfo.DeviceType)
			{
				case DeviceType.DWR:
					return string.Format(template, maximumCount, "receivers", "receiver");

				case DeviceType.RMU:
					return string.Format(template, maximumCount, "RMU", "RMU");

				case DeviceType.PB:
					return string.Format(
						template, maximumCount, "portable base units", "portable base unit");

				case DeviceType.BC:
					return string.Format(template, maximumCount, "battery chargers", "battery charger");

				// Device types not listed produce an empty message.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Address conflicts and omissions are shown as information and the count limit as an
		/// error. It throws ArgumentException for the same cases as the message-text method.
		/// </summary>
		private static MessageBoxImage GetMessageBoxImageForDeviceRegistrationError(IError error)
		{
			if (error.Domain != DeviceRegistrationError.Domain)
			{
				throw new ArgumentException("Unexpected error domain", "error");
			}

			switch ((ErrorCodeSet)error.Code)
			{
				case ErrorCodeSet.IPAddressesInDeviceConflicted:
				case ErrorCodeSet.IPAddressConflicted:
				case ErrorCodeSet.IPAddressOmitted:
					return MessageBoxImage.Information;

				case ErrorCodeSet.OverMaximumCount:
					return MessageBoxImage.Error;

				default:
					throw new ArgumentException("Unexpected error code", "error");
			}
		}

		/// <summary>
		/// Backing fields for DeviceBlueprint, Title and IsEditable, whose setters add change
		/// handling.
		/// </summary>
		private IDeviceBlueprint deviceBlueprint;
		private string title;
		private bool isEditable;
	}
}
