/*
 * Defines the messages that view-models pass through the messenger to ask for a message box, a
 * progress window, a file dialog or another window, to close windows, or to update a view. Each
 * message class derives from MessageBase and hands its own static Token string to the base
 * constructor, so that string becomes the MessageToken of every instance and is the key receivers
 * register with. Inputs arrive through constructor parameters or settable properties before
 * sending. Results such as Result, Aborted, EditedPageName, ReturnPasswordConfirmation or
 * UserAction are settable, so a receiver can fill them in and the sender can read them from the
 * same instance that the Send extension returns. Besides the messages, three plain holder classes
 * describe detail rows and progress waiting, and no class here holds any logic beyond initial
 * values.
 */
using System.Collections.Generic;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels.Messaging
{
    // The messages that the view-models send and the application (MessageRecipient) or the views receive;
    // each one carries only what its senders set and its receivers read.

    #region Message box, dialogs and progress

    /// <summary>
    /// Result is written back by the receiver of a modal box and read by the sender after Send.
    /// </summary>
    public class OpenMessageBoxMessage : MessageBase
    {
        /// <summary>
        /// The string is static readonly and is passed to MessageBase by the parameterless
        /// constructor and, through chaining, by the two shorter overloads, so every instance
        /// carries it as MessageToken.
        /// </summary>
        public static readonly string Token = "OpenMessageBox";

        /// <summary>
        /// Meant for object initializers: only Button is set, to OK, while Image, DefaultResult and
        /// Result keep their enum defaults and every reference property, including OwnerWindow and
        /// CustomButtonCaptions, stays null until the sender sets it.
        /// </summary>
        public OpenMessageBoxMessage()
            : base(Token)
        {
            this.Button = MessageBoxButton.OK;
        }

        /// <summary>
        /// Chains to the owner-window overload with a null owner, so a box built this way has no
        /// OwnerWindow unless one is assigned afterwards.
        /// </summary>
        public OpenMessageBoxMessage(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
            : this(null, messageBoxText, caption, button, icon, defaultResult)
        {
        }

        /// <summary>
        /// Chains to the full constructor with null custom captions, so CustomButtonCaptions stays
        /// null for the standard buttons.
        /// </summary>
        public OpenMessageBoxMessage(Window ownerWindow, string messageText, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
            : this(ownerWindow, messageText, caption, button, image, defaultResult, null)
        {
        }

        /// <summary>
        /// The two longer overloads both end here, so a value that every parameterized box must get
        /// belongs in this body; the parameterless constructor does not chain here. Modeless,
        /// FloatingWindowCanBeOwner, DetailInfo and Result are not parameters and keep their
        /// starting values (false, true, null, MessageBoxResult.None) unless set after
        /// construction.
        /// </summary>
        public OpenMessageBoxMessage(Window ownerWindow, string messageText, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, List<string> customButtonCaptions)
            : base(Token)
        {
            this.OwnerWindow = ownerWindow;
            this.MessageText = messageText;
            this.Caption = caption;
            this.Button = button;
            this.Image = image;
            this.DefaultResult = defaultResult;
            this.CustomButtonCaptions = customButtonCaptions;
        }

        public string MessageText { get; set; }

        public string Caption { get; set; }

        public MessageBoxButton Button { get; set; }

        public MessageBoxImage Image { get; set; }

        public MessageBoxResult DefaultResult { get; set; }

        /// <summary>
        /// No constructor sets this, so it reads MessageBoxResult.None until the receiver writes a
        /// choice into it.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public Window OwnerWindow { get; set; }

        /// <summary>
        /// Not set by any constructor, so it is false unless the sender sets it before sending.
        /// </summary>
        public bool Modeless { get; set; }

        /// <summary>
        /// The only property of this class with an initializer: it is true for every new box,
        /// including those built by the parameterless constructor, until the sender clears it.
        /// </summary>
        public bool FloatingWindowCanBeOwner { get; set; } = true;

        /// <summary>
        /// Null whenever one of the overloads without custom captions, or the parameterless
        /// constructor, is used; the list is stored as given, not copied.
        /// </summary>
        public List<string> CustomButtonCaptions { get; set; }

        /// <summary>
        /// Optional: null unless the sender assigns a MessageBoxDetailInfo after construction.
        /// </summary>
        public MessageBoxDetailInfo DetailInfo { get; set; }
    }

    /// <summary>
    /// The rows shown under a message box's text (a table of two described columns).
    /// </summary>
    public class MessageBoxDetailInfo
    {
        /// <summary>
        /// Heading text for the first described column; Description2Title heads the second.
        /// </summary>
        public string Description1Title { get; set; }

        public string Description2Title { get; set; }

        /// <summary>
        /// Any enumerable of rows can be assigned; it is stored as given, so a lazy sequence is
        /// enumerated only when it is read.
        /// </summary>
        public IEnumerable<MessageBoxDetailItem> Items { get; set; }
    }

    /// <summary>
    /// One row of MessageBoxDetailInfo.Items, with one text for each of the two described columns.
    /// </summary>
    public class MessageBoxDetailItem
    {
        public string Description1 { get; set; }

        public string Description2 { get; set; }
    }

    /// <summary>
    /// Unlike OpenMessageBoxMessage it has no result property, so nothing is written back to the
    /// sender; all four values are set by object initializer and start null.
    /// </summary>
    public class OpenSingleMessageWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSingleMessageWindow";

        public OpenSingleMessageWindowMessage()
            : base(Token)
        {
        }

        public string Caption { get; set; }

        public string MessageText { get; set; }

        public string ButtonText { get; set; }

        public Window OwnerWindow { get; set; }
    }

    /// <summary>
    /// Shows the progress of Task; Aborted is written back when the window closes.
    /// </summary>
    public class OpenProgressWindowMessage : MessageBase
    {
        /// <summary>
        /// Used by PBAlertFunctionSettingViewModel, which sets TitleSource, MessageSource, Task and
        /// ProgressSource in an initializer and adds Aborter and AbortCaption only for more than
        /// one selected channel.
        /// </summary>
        public static readonly string Token = "OpenProgressWindow";

        public OpenProgressWindowMessage()
            : base(Token)
        {
            // WaitInfo has no setter, so this is the only place it is created: it is never null,
            // and senders change its ShouldWait and WaitTime in place rather than replacing it.
            this.WaitInfo = new ProgressWaitInfo();
        }

        /// <summary>
        /// Sets a fixed title (TitleSource).
        /// </summary>
        public string Title
        {
            // Reads through whatever TitleSource holds, so it also reflects a source assigned
            // directly; null when no source is set.
            get { return this.TitleSource?.Value; }
            // Each assignment replaces TitleSource with a new StringSource, so a live source the
            // sender set earlier is dropped and later writes to it no longer reach this message.
            set { this.TitleSource = new StringSource(value); }
        }

        /// <summary>
        /// Sets a fixed message (MessageSource).
        /// </summary>
        public string MessageText
        {
            // Null when MessageSource is unset; otherwise the current value of that source.
            get { return this.MessageSource?.Value; }
            // As with Title, setting this replaces MessageSource with a fixed StringSource.
            set { this.MessageSource = new StringSource(value); }
        }

        public IStringSource TitleSource { get; set; }

        /// <summary>
        /// A sender can keep the source it assigns here and change its Value while the task runs;
        /// PBAlertFunctionSettingViewModel writes each unit's "Now setting" text this way.
        /// </summary>
        public IStringSource MessageSource { get; set; }

        /// <summary>
        /// PBAlertFunctionSettingViewModel takes this from the same ConvenientBackgroundTask it
        /// assigns to Task.
        /// </summary>
        public IProgressSource ProgressSource { get; set; }

        public ITask Task { get; set; }

        /// <summary>
        /// Stays null unless the sender sets it; PBAlertFunctionSettingViewModel assigns its task
        /// here, with AbortCaption, only when more than one channel is selected.
        /// </summary>
        public IAbortable Aborter { get; set; }

        public string AbortCaption { get; set; }

        public Window OwnerWindow { get; set; }

        public ProgressWaitInfo WaitInfo { get; }

        /// <summary>
        /// Not set by any constructor, so it is false unless the sender opts in.
        /// </summary>
        public bool ShouldUpdateProgressSynchronously { get; set; }

        public bool Aborted { get; set; }
    }

    /// <summary>
    /// Whether the progress window waits WaitTime before it shows the task's progress.
    /// </summary>
    public class ProgressWaitInfo
    {
        /// <summary>
        /// Both values are initialized here, and OpenProgressWindowMessage creates a fresh
        /// instance, so every progress message starts with ShouldWait true and WaitTime 10.
        /// </summary>
        public bool ShouldWait { get; set; } = true;

        public int WaitTime { get; set; } = 10;
    }

    /// <summary>
    /// Only Title, Filter, InitialDirectory, CreateInitialDirectoryIfNotExist and Multiselect need
    /// to be set before sending; FileName, FileNames and Result start as null, null and false.
    /// </summary>
    public class OpenOpenFileDialogMessage : MessageBase
    {
        public static readonly string Token = "OpenOpenFileDialog";

        public OpenOpenFileDialogMessage()
            : base(Token)
        {
        }

        public string Title { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        /// <summary>
        /// False unless set, so by default a missing InitialDirectory is not created.
        /// </summary>
        public bool CreateInitialDirectoryIfNotExist { get; set; }

        public bool Multiselect { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// An array, not a list, kept apart from the single FileName.
        /// </summary>
        public string[] FileNames { get; set; }

        public bool Result { get; set; }
    }

    /// <summary>
    /// Same fields as OpenOpenFileDialogMessage without Multiselect and FileNames, so only one
    /// FileName is carried.
    /// </summary>
    public class OpenSaveFileDialogMessage : MessageBase
    {
        public static readonly string Token = "OpenSaveFileDialog";

        public OpenSaveFileDialogMessage()
            : base(Token)
        {
        }

        public string Title { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public bool CreateInitialDirectoryIfNotExist { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Starts false, so a sender reads false when no receiver set it.
        /// </summary>
        public bool Result { get; set; }
    }

    /// <summary>
    /// Closes Window with DialogResult.
    /// </summary>
    public class CloseWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseWindow";

        /// <summary>
        /// Window is required and fixed at construction; DialogResult can still be set afterwards.
        /// </summary>
        public CloseWindowMessage(Window window)
            : base(Token)
        {
            this.Window = window;
        }

        public Window Window { get; }

        /// <summary>
        /// Nullable, so it starts null and a window can be closed without choosing true or false.
        /// </summary>
        public bool? DialogResult { get; set; }
    }

    #endregion

    #region Open windows

    public class OpenDeviceInformationWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenDeviceInformationWindow";

        /// <summary>
        /// The device is fixed at construction and cannot be replaced after the message is built.
        /// </summary>
        public OpenDeviceInformationWindowMessage(IDevice device)
            : base(Token)
        {
            this.Device = device;
        }

        public IDevice Device { get; }
    }

    public class OpenPropertyWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenPropertyWindow";

        /// <summary>
        /// Both indexes are plain ints and are not range-checked here; they are stored as given for
        /// the receiver.
        /// </summary>
        public OpenPropertyWindowMessage(IDevice device, int initialChTabIndex, int initialChildReceiverIndex)
            : base(Token)
        {
            this.Device = device;
            this.InitialChTabIndex = initialChTabIndex;
            this.InitialChildReceiverIndex = initialChildReceiverIndex;
        }

        public IDevice Device { get; }

        public int InitialChTabIndex { get; }

        public int InitialChildReceiverIndex { get; }
    }

    /// <summary>
    /// EditedPageName stays null when the user cancels.
    /// </summary>
    public class OpenEditPageNameWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenEditPageNameWindow";

        /// <summary>
        /// NamesInUse is stored as given, not copied, so a lazy sequence is enumerated only when it
        /// is read, and changes to its source before then show through.
        /// </summary>
        public OpenEditPageNameWindowMessage(string defaultPageName, IEnumerable<string> namesInUse)
            : base(Token)
        {
            this.DefaultPageName = defaultPageName;
            this.NamesInUse = namesInUse;
        }

        public string DefaultPageName { get; }

        public IEnumerable<string> NamesInUse { get; }

        /// <summary>
        /// No constructor sets this, so it starts null.
        /// </summary>
        public string EditedPageName { get; set; }
    }

    /// <summary>
    /// Carries only its token: the message type itself is the whole request, with no data and no
    /// result.
    /// </summary>
    public class OpenReceiverChannelLabelSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenReceiverChannelLabelSettingWindow";

        public OpenReceiverChannelLabelSettingWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Token-only, like OpenReceiverChannelLabelSettingWindowMessage.
    /// </summary>
    public class OpenGpChDisplaySettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenGpChDisplaySettingWindow";

        public OpenGpChDisplaySettingWindowMessage()
            : base(Token)
        {
        }
    }

    public class OpenOtherSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenOtherSettingWindow";

        public OpenOtherSettingWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Token-only; nothing is written back to the sender.
    /// </summary>
    public class OpenStartupSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenStartupSettingWindow";

        public OpenStartupSettingWindowMessage()
            : base(Token)
        {
        }
    }

    public class OpenSystemVersionInformationWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSystemVersionInformationWindow";

        public OpenSystemVersionInformationWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Token-only; the message carries no channel plan data.
    /// </summary>
    public class OpenChannelPlanAdviserMessage : MessageBase
    {
        public static readonly string Token = "OpenChannelPlanAdviser";

        public OpenChannelPlanAdviserMessage()
            : base(Token)
        {
        }
    }

    public class OpenSpectrumAnalyzerScanParameterWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSpectrumAnalyzerScanParameterWindow";

        public OpenSpectrumAnalyzerScanParameterWindowMessage()
            : base(Token)
        {
        }
    }

    public class OpenGroupAndChannelSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenGroupAndChannelSettingWindow";

        /// <summary>
        /// Both values are fixed at construction, unlike the settable OwnerWindow of the message
        /// box and summary messages.
        /// </summary>
        public OpenGroupAndChannelSettingWindowMessage(IReceiverChannel receiverChannel, Window ownerWindow)
            : base(Token)
        {
            this.ReceiverChannel = receiverChannel;
            this.OwnerWindow = ownerWindow;
        }

        public IReceiverChannel ReceiverChannel { get; }

        public Window OwnerWindow { get; }
    }

    public class OpenGpChSelectionWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenGpChSelectionWindow";

        /// <summary>
        /// The list is stored as given, so later changes the sender makes to it are seen by anyone
        /// holding this message.
        /// </summary>
        public OpenGpChSelectionWindowMessage(List<IReceiverChannel> receiverChannels, Window ownerWindow)
            : base(Token)
        {
            this.ReceiverChannels = receiverChannels;
            this.OwnerWindow = ownerWindow;
        }

        public List<IReceiverChannel> ReceiverChannels { get; }

        public Window OwnerWindow { get; }
    }

    public class OpenAlertFunctionSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenAlertFunctionSettingWindow";

        /// <summary>
        /// SelectedChannelsCount travels beside the receiver list; PBAlertFunctionSettingViewModel
        /// uses a count of the same name to decide whether its progress window can be aborted.
        /// </summary>
        public OpenAlertFunctionSettingWindowMessage(List<IReceiver> receivers, int selectedChannelsCount, Window ownerWindow)
            : base(Token)
        {
            this.Receivers = receivers;
            this.SelectedChannelsCount = selectedChannelsCount;
            this.OwnerWindow = ownerWindow;
        }

        public List<IReceiver> Receivers { get; }

        public int SelectedChannelsCount { get; }

        public Window OwnerWindow { get; }
    }

    public class OpenViewAdvancedSettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenViewAdvancedSettingsWindow";

        public OpenViewAdvancedSettingsWindowMessage(IReceiver receiver, Window ownerWindow)
            : base(Token)
        {
            this.Receiver = receiver;
            this.OwnerWindow = ownerWindow;
        }

        public IReceiver Receiver { get; }

        public Window OwnerWindow { get; }
    }

    /// <summary>
    /// ReturnPasswordConfirmation is true when the entered password matched AdmistratorPassword.
    /// </summary>
    public class OpenPasswordConfirmationWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenPasswordConfirmationWindow";

        /// <summary>
        /// The password is held as a plain string for the receiver to compare against;
        /// ReturnPasswordConfirmation starts false, so a window closed without confirming reads as
        /// not confirmed.
        /// </summary>
        public OpenPasswordConfirmationWindowMessage(string admistratorPassword, Window ownerWindow)
            : base(Token)
        {
            this.AdmistratorPassword = admistratorPassword;
            this.OwnerWindow = ownerWindow;
        }

        public string AdmistratorPassword { get; }

        public Window OwnerWindow { get; }

        public bool ReturnPasswordConfirmation { get; set; }
    }

    /// <summary>
    /// TargetReceiverChannel is the channel to pair, or null to let the wizard choose.
    /// </summary>
    public class OpenPairingWizardMessage : MessageBase
    {
        public static readonly string Token = "OpenPairingWizard";

        public OpenPairingWizardMessage()
            : base(Token)
        {
        }

        /// <summary>
        /// Typed as object, so any channel type can be assigned; it starts null.
        /// </summary>
        public object TargetReceiverChannel { get; set; }
    }

    public class OpenSaveSingleSettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSaveSingleSettingsWindow";

        /// <summary>
        /// Settings and TargetModel are both object-typed and start null until the sender assigns
        /// them.
        /// </summary>
        public OpenSaveSingleSettingsWindowMessage()
            : base(Token)
        {
        }

        public object Settings { get; set; }

        public object TargetModel { get; set; }
    }

    public class OpenLoadSingleSettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenLoadSingleSettingsWindow";

        /// <summary>
        /// All three values are fixed at construction and stored as given.
        /// </summary>
        public OpenLoadSingleSettingsWindowMessage(object model, object settings, string settingFileName)
            : base(Token)
        {
            this.Model = model;
            this.Settings = settings;
            this.SettingFileName = settingFileName;
        }

        public object Model { get; }

        public object Settings { get; }

        public string SettingFileName { get; }
    }

    /// <summary>
    /// Shows either a channel plan (CPAFormatItems) or a list of band/group/channel (BandGpChInfos).
    /// </summary>
    public class OpenSummaryOfChannelsWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSummaryOfChannelsWindow";

        /// <summary>
        /// Leaves CPAFormatItems and BandGpChInfos null, for an object initializer that fills
        /// BandGpChInfos.
        /// </summary>
        public OpenSummaryOfChannelsWindowMessage()
            : base(Token)
        {
        }

        /// <summary>
        /// Fills the channel-plan pair and leaves BandGpChInfos and OwnerWindow null.
        /// </summary>
        public OpenSummaryOfChannelsWindowMessage(List<ICPAFormatItem> cpaFormatItems, bool isUserDefine)
            : base(Token)
        {
            this.CPAFormatItems = cpaFormatItems;
            this.IsUserDefine = isUserDefine;
        }

        public List<ICPAFormatItem> CPAFormatItems { get; set; }

        public bool IsUserDefine { get; set; }

        public IEnumerable<BandGpChInfo> BandGpChInfos { get; set; }

        public Window OwnerWindow { get; set; }
    }

    /// <summary>
    /// UserAction is written back by the result window.
    /// </summary>
    public class OpenActiveChannelScanResultWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenActiveChannelScanResultWindow";

        /// <summary>
        /// All four strings are display values fixed at construction; UserAction starts at its enum
        /// default until the window writes it.
        /// </summary>
        public OpenActiveChannelScanResultWindowMessage(string ch, string frequency, string txName, Window ownerWindow)
            : base(Token)
        {
            this.CH = ch;
            this.Frequency = frequency;
            this.TXName = txName;
            this.OwnerWindow = ownerWindow;
        }

        public string CH { get; }

        public string Frequency { get; }

        public string TXName { get; }

        public Window OwnerWindow { get; }

        public ActiveChannelScanUserAction UserAction { get; set; }
    }

    /// <summary>
    /// UserAction and IndexOfSelectedChannel (-1: none) are written back by the result window.
    /// </summary>
    public class OpenClearChannelScanResultWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenClearChannelScanResultWindow";

        public OpenClearChannelScanResultWindowMessage(IEnumerable<string> listItems, Window ownerWindow)
            : base(Token)
        {
            this.ListItems = listItems;
            this.OwnerWindow = ownerWindow;
            // Starts at -1 so that a window closed without a selection reads as none; 0 would name
            // the first item in ListItems.
            this.IndexOfSelectedChannel = -1;
        }

        public IEnumerable<string> ListItems { get; }

        public Window OwnerWindow { get; }

        public CommonUserAction UserAction { get; set; }

        public int IndexOfSelectedChannel { get; set; }
    }

    #endregion

    #region Close windows and view updates

    /// <summary>
    /// Token-only; the receiver decides which open window the request applies to.
    /// </summary>
    public class CloseDeviceInformationWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseDeviceInformationWindow";

        public CloseDeviceInformationWindowMessage()
            : base(Token)
        {
        }
    }

    public class CloseSettingLockWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseSettingLockWindow";

        public CloseSettingLockWindowMessage()
            : base(Token)
        {
        }
    }

    public class CloseStartupSettingFromExeWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseStartupSettingFromExeWindow";

        public CloseStartupSettingFromExeWindowMessage()
            : base(Token)
        {
        }
    }

    public class CloseStartupSettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseStartupSettingsWindow";

        public CloseStartupSettingsWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Token-only, sent after the scan parameter window has closed.
    /// </summary>
    public class OnClosedSpectrumAnalyzerScanParameterWindowMessage : MessageBase
    {
        public static readonly string Token = "OnClosedSpectrumAnalyzerScanParameterWindow";

        public OnClosedSpectrumAnalyzerScanParameterWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Token-only: the message tells receivers to refresh but carries no CPA data itself.
    /// </summary>
    public class UpdateCPADataOfSpectrumAnalyzerMessage : MessageBase
    {
        public static readonly string Token = "UpdateCPADataOfSpectrumAnalyzer";

        public UpdateCPADataOfSpectrumAnalyzerMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// The device list view highlights the tree nodes of this channel node.
    /// </summary>
    public class ChangeDeviceNodeSelectionMessage : MessageBase
    {
        public static readonly string Token = "ChangeDeviceNodeSelection";

        /// <summary>
        /// Holds the node view-model itself rather than an index, so the receiver can find it in
        /// the tree without a lookup by position.
        /// </summary>
        public ChangeDeviceNodeSelectionMessage(DeviceListDWRChannelNodeViewModel lastAddedChannelNodeViewModel)
            : base(Token)
        {
            this.LastAddedChannelNodeViewModel = lastAddedChannelNodeViewModel;
        }

        public DeviceListDWRChannelNodeViewModel LastAddedChannelNodeViewModel { get; }
    }

    /// <summary>
    /// The property list view selects these rows and scrolls to ScrollTargetItem.
    /// </summary>
    public class ChangePropertyListSelectionMessage : MessageBase
    {
        public static readonly string Token = "ChangePropertyListSelection";

        /// <summary>
        /// Both values are fixed at construction and stored as given; the index list is not copied.
        /// </summary>
        public ChangePropertyListSelectionMessage(List<int> selectedIndexList, PropertyListSourceItem scrollTargetItem)
            : base(Token)
        {
            this.SelectedIndexList = selectedIndexList;
            this.ScrollTargetItem = scrollTargetItem;
        }

        public List<int> SelectedIndexList { get; }

        public PropertyListSourceItem ScrollTargetItem { get; }
    }

    /// <summary>
    /// Shows (IsVisible) or hides a column (ColumnName: "Number", "Label", ...) of the detail status viewer.
    /// </summary>
    public class SetStatusViewerColmunWidthMessage : MessageBase
    {
        public static readonly string Token = "SetStatusViewerColmunWidth";

        /// <summary>
        /// ColumnName is a free string, not an enum, so the compiler does not check it against the
        /// viewer's column names.
        /// </summary>
        public SetStatusViewerColmunWidthMessage(string columnName, bool isVisible)
            : base(Token)
        {
            this.ColumnName = columnName;
            this.IsVisible = isVisible;
        }

        public string ColumnName { get; }

        public bool IsVisible { get; }
    }

    /// <summary>
    /// Moves the focus of the other-wireless-system step to a control ("SINGLE", "MULTI_FROM", ...).
    /// </summary>
    public class SetOtherWirelessSystemStepViewFocusMessage : MessageBase
    {
        public static readonly string Token = "SetOtherWirelessSystemStepViewFocus";

        /// <summary>
        /// TargetControl is a free string like ColumnName; the compiler does not check it against
        /// the controls of the step view.
        /// </summary>
        public SetOtherWirelessSystemStepViewFocusMessage(string targetControl)
            : base(Token)
        {
            this.TargetControl = targetControl;
        }

        public string TargetControl { get; }
    }

    public class SortBCDwxViewerMessage : MessageBase
    {
        public static readonly string Token = "SortBCDwxViewer";

        /// <summary>
        /// Token-only: the request carries no sort key or order.
        /// </summary>
        public SortBCDwxViewerMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// The battery-charger viewer selected the charger at SelectedIndex; the device list follows.
    /// </summary>
    public class SelectBCDwxNodeMessage : MessageBase
    {
        public static readonly string Token = "SelectBCDwxNode";

        /// <summary>
        /// SelectedIndex is fixed at construction and not range-checked here.
        /// </summary>
        public SelectBCDwxNodeMessage(int selectedIndex)
            : base(Token)
        {
            this.SelectedIndex = selectedIndex;
        }

        public int SelectedIndex { get; }
    }

    /// <summary>
    /// The device list selected the charger at SelectedIndex (or none); the battery-charger viewer follows.
    /// </summary>
    public class SelectBCDwxControlMessage : MessageBase
    {
        public static readonly string Token = "SelectBCDwxControl";

        /// <summary>
        /// Like SelectBCDwxNodeMessage, the index is stored as given with no range check.
        /// </summary>
        public SelectBCDwxControlMessage(int selectedIndex)
            : base(Token)
        {
            this.SelectedIndex = selectedIndex;
        }

        public int SelectedIndex { get; }
    }

    #endregion
}
