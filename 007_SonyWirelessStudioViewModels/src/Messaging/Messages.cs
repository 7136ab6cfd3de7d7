/*
 * Defines the messages that view models send through a token-based messenger to open, close,
 * retitle, clear or update windows and panels. Every type except AppExitingMessage derives from
 * MessageBase, exposes a static Token string and passes it to the base constructor, so each class
 * carries its own token. Most messages are one-way and hold read-only data fixed at construction.
 * The dialog and window request types also carry settable properties that a recipient can write
 * to, with starting values set here. Token strings do not follow the class names consistently, so
 * refer to the Token field rather than retyping its text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Messaging
{
    /// <summary>
    /// Unlike every other type here, this one does not derive from MessageBase and has no
    /// constructor; it offers only its Token string and carries no data.
    /// </summary>
    public class AppExitingMessage
    {
        public static readonly string Token = "AppExiting";
    }

    /// <summary>
    /// IsForDetail is fixed at construction; ScrollIntoStatusViewerMessage carries a flag of the
    /// same name.
    /// </summary>
    public class ClearSelectedItemsMessage : MessageBase
    {
        public static readonly string Token = "ClearSelectedItems";

        public ClearSelectedItemsMessage(bool isForDetail)
            : base(Token)
        {
            this.IsForDetail = isForDetail;
        }

        public bool IsForDetail { get; }
    }

    public class ClearOccurrenceSelectionMessage : MessageBase
    {
        public static readonly string Token = "ClearOccurrenceSelection";

        /// <summary>
        /// The originating view is stored by reference as a plain UserControl and is not checked,
        /// so it may be null.
        /// </summary>
        public ClearOccurrenceSelectionMessage(System.Windows.Controls.UserControl originMonitorView)
            : base(Token)
        {
            this.OriginMonitorView = originMonitorView;
        }

        public System.Windows.Controls.UserControl OriginMonitorView { get; }
    }

    /// <summary>
    /// Its token differs from ClearOccurrenceSelectionMessage's only by the "Sub" suffix, and
    /// unlike that type it carries no origin view.
    /// </summary>
    public class ClearOccurrenceSelectionMessageSub : MessageBase
    {
        public static readonly string Token = "ClearOccurrenceSelectionSub";

        public ClearOccurrenceSelectionMessageSub()
            : base(Token)
        {
        }
    }

    public class CloseLockPasswordWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseLockPasswordWindow";

        public CloseLockPasswordWindowMessage()
            : base(Token)
        {
        }
    }

    public class InitializeSpectrumAnalyzerDataMessage : MessageBase
    {
        /// <summary>
        /// This token keeps the "Message" suffix, unlike the other tokens declared before it, so it
        /// cannot be rebuilt by stripping the suffix from the class name.
        /// </summary>
        public static readonly string Token = "InitializeSpectrumAnalyzerDataMessage";

        public InitializeSpectrumAnalyzerDataMessage()
            : base(Token)
        {
        }
    }

    public class OpenLockPasswordWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenLockPasswordWindow";

        /// <summary>
        /// A public field rather than a property; it starts at CommonUserAction.OK, so if nothing
        /// assigns it, OK is what any reader sees.
        /// </summary>
        public CommonUserAction Result;

        public OpenLockPasswordWindowMessage()
            : base(Token)
        {
            this.Result = CommonUserAction.OK;
        }
    }

    public class OpenNetworkConfigurationSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenNetworkConfigurationSettingWindow";

        public OpenNetworkConfigurationSettingWindowMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// All five properties are writable after construction and none is validated, so
    /// DefaultSelectedIndex is not tied to the bounds of AvailableValues. For three values the
    /// valid indexes are 0 to 2, but 5 would be stored unchanged. ResultSelectedIndex starts at 0,
    /// the int default, which is also the index of the first entry.
    /// </summary>
    public class OpenSimpleSelectorDialogMessage : MessageBase
    {
        public static readonly string Token = "OpenSimpleSelectorDialog";

        public OpenSimpleSelectorDialogMessage()
            : base(Token)
        {
        }

        public string WindowTitle { get; set; }

        public string ValueCaption { get; set; }

        public string[] AvailableValues { get; set; }

        public int DefaultSelectedIndex { get; set; }

        public int ResultSelectedIndex { get; set; }
    }

    public class ScrollIntoStatusViewerMessage : MessageBase
    {
        public static readonly string Token = "ScrollIntoStatusViewer";

        /// <summary>
        /// Single-item form: sets LastAddedChannelViewModel and leaves
        /// LastAddedChannelViewModelsList null, so a recipient must check which of the two is set.
        /// </summary>
        public ScrollIntoStatusViewerMessage(StatusViewerChannelViewModelCore lastAddedChannelViewModel, bool isForDetail)
            : base(Token)
        {
            this.LastAddedChannelViewModel = lastAddedChannelViewModel;
            IsForDetail = isForDetail;
        }

        /// <summary>
        /// List form, the mirror case: LastAddedChannelViewModel stays null. The list is stored by
        /// reference, so later changes the sender makes to it are visible through this property.
        /// </summary>
        public ScrollIntoStatusViewerMessage(List<StatusViewerChannelViewModelCore> lastAddedChannelViewModelsList, bool isForDetail)
            : base(Token)
        {
            this.LastAddedChannelViewModelsList = lastAddedChannelViewModelsList;
            IsForDetail = isForDetail;
        }

        public StatusViewerChannelViewModelCore LastAddedChannelViewModel { get; }

        public List<StatusViewerChannelViewModelCore> LastAddedChannelViewModelsList { get; }

        public bool IsForDetail { get; }
    }

    public class SwitchStatusDetailVisibleMessage : MessageBase
    {
        public static readonly string Token = "SwitchStatusDetailVisible";

        public SwitchStatusDetailVisibleMessage(bool isVisible)
            : base(Token)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    }

    public class OpenVersionInformationWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenVersionInformationWindow";

        /// <summary>
        /// All three strings are stored without checks, so any of them may be null.
        /// </summary>
        public OpenVersionInformationWindowMessage(string version, string detailedVersion, string copyright)
            : base(Token)
        {
            Version = version;
            DetailedVersion = detailedVersion;
            Copyright = copyright;
        }

        public string Version { get; }

        public string DetailedVersion { get; }

        public string Copyright { get; }
    }

    #region General Settings

    public class ChangeMainDisplayModeMessage : MessageBase
    {
        public static readonly string Token = "ChangeMainDisplayMode";

        /// <summary>
        /// The value is passed through untouched; any MainDisplay value is accepted, including an
        /// integer cast that names no defined member.
        /// </summary>
        public ChangeMainDisplayModeMessage(MainDisplay mainDisplay)
            : base(Token)
        {
            this.MainDisplay = mainDisplay;
        }

        public MainDisplay MainDisplay { get; }
    }

    #region RFChartSettings

    /// <summary>
    /// Like most tokens in this RF chart group it keeps the "Message" suffix;
    /// OpenRFChartEditMarkWindowMessage's token is the exception. This message carries no data.
    /// </summary>
    public class CloseDisplaySettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseDisplaySettingsWindowMessage";

        public CloseDisplaySettingsWindowMessage()
            : base(Token)
        {
        }
    }

    public class CloseRFChartDisplaySettingViewMessage : MessageBase
    {
        public static readonly string Token = "CloseRFChartDisplaySettingViewMessage";

        /// <summary>
        /// The open, close and on-closed display-setting messages each carry a flag named
        /// IsForGrapher, while HideRFChartViewMessage names its flag TargetIsGrapher.
        /// </summary>
        public CloseRFChartDisplaySettingViewMessage(bool isForGrapher)
            : base(Token)
        {
            this.IsForGrapher = isForGrapher;
        }

        public bool IsForGrapher { get; }
    }

    public class HideRFChartViewMessage : MessageBase
    {
        public static readonly string Token = "HideRFChartViewMessage";

        public HideRFChartViewMessage(bool targetIsGrapher)
            : base(Token)
        {
            this.TargetIsGrapher = targetIsGrapher;
        }

        public bool TargetIsGrapher { get; }
    }

    public class OpenPBAlertFunctionSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenPBAlertFunctionSettingWindowMessage";

        /// <summary>
        /// Only the unit list is checked. A null list throws ArgumentNullException before any
        /// property is set, while a null ownerWindow or any selectedChannelsCount, even a negative
        /// one, is stored as given. The list is kept by reference, not copied.
        /// </summary>
        public OpenPBAlertFunctionSettingWindowMessage(List<IPortableBaseUnit> portableBaseUnits, int selectedChannelsCount, Window ownerWindow)
            : base(Token)
        {
            if (portableBaseUnits == null)
            {
                throw new ArgumentNullException(nameof(portableBaseUnits));
            }

            this.PortableBaseUnits = portableBaseUnits;
            this.OwnerWindow = ownerWindow;
            this.SelectedChannelsCount = selectedChannelsCount;
        }

        public List<IPortableBaseUnit> PortableBaseUnits { get; }

        public int SelectedChannelsCount { get; }

        public Window OwnerWindow { get; }
    }

    public class OutputSettingListMessage : MessageBase
    {
        public static readonly string Token = "OutputSettingListMessage";

        /// <summary>
        /// OutputPath is stored without validation, so a null or empty path reaches recipients
        /// unchanged.
        /// </summary>
        public OutputSettingListMessage(string outputPath)
            : base(Token)
        {
            this.OutputPath = outputPath;
        }

        public string OutputPath { get; }
    }

    public class OnClosedRFChartDisplaySettingViewMessage : MessageBase
    {
        public static readonly string Token = "OnClosedRFChartDisplaySettingViewMessage";

        public OnClosedRFChartDisplaySettingViewMessage(bool isForGrapher)
            : base(Token)
        {
            this.IsForGrapher = isForGrapher;
        }

        public bool IsForGrapher { get; }
    }

    public class OnClosedRFChartGrapherSaveSettingViewMessage : MessageBase
    {
        public static readonly string Token = "OnClosedRFChartGrapherSaveSettingViewMessage";

        public OnClosedRFChartGrapherSaveSettingViewMessage()
            : base(Token)
        {
        }
    }

    /// <summary>
    /// Text and Title start null and have public setters, so both can be assigned or replaced after
    /// construction by sender and recipient alike.
    /// </summary>
    public class OpenRFChartEditMarkWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenRFChartEditMarkWindow";

        public OpenRFChartEditMarkWindowMessage()
            : base(Token)
        {
        }

        public string Text { get; set; }

        public string Title { get; set; }
    }

    public class OpenRFChartDisplaySettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenRFChartDisplaySettingWindowMessage";

        public OpenRFChartDisplaySettingWindowMessage(bool isForGrapher)
            : base(Token)
        {
            this.IsForGrapher = isForGrapher;
        }

        public bool IsForGrapher { get; }
    }

    public class OpenRFChartGrapherSaveSettingWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenRFChartGrapherSaveSettingWindowMessage";

        public OpenRFChartGrapherSaveSettingWindowMessage()
            : base(Token)
        {
        }
    }

    #endregion

    #region SaveLoadSettings

    /// <summary>
    /// Index is not range-checked; for example, -1 is stored as is.
    /// </summary>
    public class SetSelectedTabIndexMessage : MessageBase
    {
        public static readonly string Token = "SetSelectedTabIndex";

        public SetSelectedTabIndexMessage(int index)
            : base(Token)
        {
            Index = index;
        }

        public int Index { get; }
    }

    public class SetWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetWindowTitle";

        /// <summary>
        /// The only title message here that names its target through WindowIdentifier. The other
        /// Set…WindowTitle messages below carry just the title and are told apart only by their
        /// distinct tokens.
        /// </summary>
        public SetWindowTitleMessage(string titleString, string windowIdentifier)
            : base(Token)
        {
            TitleString = titleString;
            WindowIdentifier = windowIdentifier;
        }

        public string TitleString { get; }

        public string WindowIdentifier { get; }
    }

    public class SetSaveOrLoadSingleSettingsWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetSaveOrLoadSingleSettingsWindowTitle";

        public SetSaveOrLoadSingleSettingsWindowTitleMessage(string titleString)
            : base(Token)
        {
            TitleString = titleString;
        }

        public string TitleString { get; }
    }

    public class SetProgressWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetProgressWindowTitle";

        public SetProgressWindowTitleMessage(string titleString)
            : base(Token)
        {
            TitleString = titleString;
        }

        public string TitleString { get; }
    }

    public class SetDeviceInformationWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetDeviceInformationWindowTitle";

        public SetDeviceInformationWindowTitleMessage(string titleString)
            : base(Token)
        {
            TitleString = titleString;
        }

        public string TitleString { get; }
    }

    public class SetEditIPAddressWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetEditIPAddressWindowTitle";

        public SetEditIPAddressWindowTitleMessage(string titleString)
            : base(Token)
        {
            TitleString = titleString;
        }

        public string TitleString { get; }
    }

    public class SetEncryptionPasswordWindowTitleMessage : MessageBase
    {
        public static readonly string Token = "SetEncryptionPasswordWindowTitle";

        public SetEncryptionPasswordWindowTitleMessage(string titleString)
            : base(Token)
        {
            TitleString = titleString;
        }

        public string TitleString { get; }
    }

    #endregion

    #region ChannelPlanAdviserSettings

    public class CloseChannelPlanAdviserWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseChannelPlanAdviserWindow";

        public CloseChannelPlanAdviserWindowMessage(bool isCloseWithUpdate)
            : base(Token)
        {
            IsCloseWithUpdate = isCloseWithUpdate;
        }

        public bool IsCloseWithUpdate { get; }
    }

    public class CloseScanParameterWindowMessage : MessageBase
    {
        public static readonly string Token = "CloseScanParameterWindow";

        public CloseScanParameterWindowMessage()
            : base(Token)
        {
        }
    }

    #endregion

    #region OpenWindows

    public class OpenEncryptionPasswordWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenEncryptionPasswordWindowMessage";

        /// <summary>
        /// The defaults let a caller pass only the title, which leaves IsConfirmIfChanged true.
        /// Unlike WindowTitle, PasswordString and IsConfirmIfChanged keep public setters, so a
        /// recipient can overwrite them. IsOK starts false, the bool default.
        /// </summary>
        public OpenEncryptionPasswordWindowMessage(string windowTitle, string preInputPassword = "", bool isConfirmIfChanged = true)
            : base(Token)
        {
            this.WindowTitle = windowTitle;
            this.PasswordString = preInputPassword;
            this.IsConfirmIfChanged = isConfirmIfChanged;
        }

        public string WindowTitle { get; }

        public string PasswordString { get; set; }

        public bool IsConfirmIfChanged { get; set; }

        public bool IsOK { get; set; }
    }

    public class OpenLoadSettingsSelectTargetWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenLoadSettingsSelectTargetWindow";

        public OpenLoadSettingsSelectTargetWindowMessage()
            : base(Token)
        {
        }

        /// <summary>
        /// Typed as object, so any value can be stored and a reader must cast it; it starts null,
        /// and UserAction starts at its enum's default value.
        /// </summary>
        public object Scheme { get; set; }

        public CommonUserAction UserAction { get; set; }
    }

    public class OpenNetworkSettingsWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenNetworkSettingsWindowMessage";

        public OpenNetworkSettingsWindowMessage()
            : base(Token)
        {
        }
    }

    public class OpenSelectFolderDialogMessage : MessageBase
    {
        public static readonly string Token = "OpenSelectFolderDialog";

        /// <summary>
        /// Result is set to false explicitly, which matches the bool default. OwnerWindow,
        /// Description, InitialDirectory and FolderPath all start null.
        /// </summary>
        public OpenSelectFolderDialogMessage()
            : base(Token)
        {
            this.Result = false;
        }

        public Window OwnerWindow { get; set; }

        public string Description { get; set; }

        public string InitialDirectory { get; set; }

        public string FolderPath { get; set; }

        public bool Result { get; set; }
    }

    #endregion

    #region OpenWindows (RFChart)

    /// <summary>
    /// Inputs and result share one object: all five properties are writable and start at their
    /// defaults, and UserAction is the only one typed as SaveConfirmationUserAction.
    /// </summary>
    public class OpenSaveConfirmationWindowMessage : MessageBase
    {
        public static readonly string Token = "OpenSaveConfirmationWindow";

        public OpenSaveConfirmationWindowMessage()
            : base(Token)
        {
        }

        public string Title { get; set; }

        public string MessageText { get; set; }

        /// <summary>
        /// Typed as IEnumerable, so a lazy sequence assigned here is evaluated by whoever
        /// enumerates it, each time it is enumerated.
        /// </summary>
        public IEnumerable<string> DetailInfos { get; set; }

        public Window OwnerWindow { get; set; }

        public SaveConfirmationUserAction UserAction { get; set; }
    }

    #endregion

    #endregion
}
