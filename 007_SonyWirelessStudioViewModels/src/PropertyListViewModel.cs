using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Constants;


namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// This class contains properties that
    /// the Property List View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class PropertyListViewModel : ViewModelBase
    {
        /// <summary>
        /// Tells ChangeMultiRowsProperty how the new value arrived: ComboBox passes a selected item
        /// on to ChangePropertyOfComboBox, TextBox passes text on to ChangePropertyOfTextBox, and
        /// TextBlock carries no value and resets the uptime of each row through ResetSingleRowTime.
        /// </summary>
        private enum PropertyControl
        {
            ComboBox,
            TextBox,
            TextBlock,
        }


        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bit flags of the per-region column-group mask stored in the general settings of DwlNc.
        /// The constructor turns the mask into the ItemsVisible* flags and SaveDisplaySetting
        /// rebuilds it from them. For example, a stored 0x06 shows the receiver and transmitter
        /// groups only, and 0x10 has an effect only in the Japan region.
        /// </summary>
        private readonly int UTILITY_BIT = 0x01;
        private readonly int RECEIVER_BIT = 0x02;
        private readonly int TRANSMITTER_BIT = 0x04;
        private readonly int REMOTE_BIT = 0x08;
        private readonly int PB_BIT = 0x10;

        /// <summary>
        /// Titles for the progress windows and error boxes, looked up by
        /// (int)PropertyListColumnType, so this order has to match that enum value for value. A new
        /// column needs its title at the same position, or later titles shift and the last columns
        /// index past the end.
        /// </summary>
        private readonly ReadOnlyCollection<string> PropertyListItemNames = Array.AsReadOnly(new []
        {
            "Channel Number",
            "Label",
            "Rx IP Address",
            "PB IP Address",
            "Base Unit Type",
            "PB Name",
            "PB ANT ATT-a",
            "PB ANT ATT-b",
            "PB ANT DC Output",
            "Analog OUT Level",
            "AES/EBU LVL @MIC",
            "PB Sync Source",
            "Phones Output",
            "PB Alert function",
            "PB QL Alert SENS ",
            "Receiver Type",
            "Receiver Model",
            "Receiver Name",
            "Dante ID Mode",
            "Dante ID",
            "Band Block",
            "Band(Utility)",
            "Rx ANT ATT-a",
            "Rx ANT ATT-b",
            "Rx ANT ATT-c",
            "Rx ANT ATT-d",
            "Rx ANT DC Output",
            "Diversity",
            "Monitor Mode",
            "Rx Sync Source",
            "Delay Adjust",
            "Subout Select",
            "Rx Alert function",
            "Rx QL Alert SENS ",
            "Rx Lock",
            "Band(Receiver)",
            "GP/CH",
            "Frequency",
            "Encryption",
            "Codec mode",
            "BAL Out Level",
            "Main Out Level",
            "UNBAL Out ATT",
            "Ground Lift",
            "AF Output",
            "Channel Label",
            "Transmitter Type",
            "Transmitter Name",
            "Power Save",
            "RF Power",
            "Input Level",
            "ATT",
            "LCF",
            "+48V",
            "Battery Display",
            "Time",
            "Internal SG",
            "Power SW Lock",
            "Power SW State",
            "RF Remote"
        });

        /// <summary>
        /// Button captions. While settings are locked the button offers to unlock, and while they
        /// are unlocked it offers to lock, so each state sets the opposite caption.
        /// </summary>
        private static readonly string BUTTON_UNLOCK_SETTINGS = "Unlock Settings";

        private static readonly string BUTTON_LOCK_SETTINGS = "Lock Settings";


        /// <summary>
        /// Parameterless constructor kept for XAML tooling; it resolves every dependency from the
        /// model locator and hands them to the main constructor. The Obsolete attribute with error
        /// set to true turns any call from code into a compile error.
        /// </summary>
        [Obsolete("For the convenience of XAML code completion. Please don't use this constructor.", true)]
        public PropertyListViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>(),
                   Context.Instance.ModelLocator.GetInstance<IStatusViewerPageProvider>(),
                   Context.Instance.ModelLocator.GetInstance<IChannelSelection>(),
                   Context.Instance.ModelLocator.GetInstance<IDwlNc>(),
                   Context.Instance.ModelLocator.GetInstance<IDisplaySettings>(),
                   Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>(),
                   Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// Checks the dependencies, builds the placeholder rows, wires the observers, reads the
        /// region's visibility mask, picks the region's header texts, applies the current lock
        /// state and restores the column widths. Order matters: the three row lists are filled
        /// before CurrentPage is assigned, because its setter calls LoadSelectedPageItems, which
        /// indexes all of them by slot.
        /// </summary>
        public PropertyListViewModel(
            IStatusViewerManager manager,
            IStatusViewerPageProvider pageProvider,
            IChannelSelection channelSelection,
            IDwlNc dwlNc,
            IDisplaySettings displaySettings,
            ISettingLockSetting settingLockSetting,
            IConfiguration configuration)
        {
            // Every dependency is required. A null one throws ArgumentNullException naming it
            // before any state is built or any subscription is made, so a failed construction
            // leaves nothing registered.
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (pageProvider == null)
            {
                throw new ArgumentNullException("pageProvider");
            }

            if (pageProvider.Pages == null)
            {
                throw new ArgumentNullException("pageProvider.Pages");
            }      

            if (channelSelection == null)
            {
                throw new ArgumentNullException("channelSelection");
            }

            if (dwlNc == null)
            {
                throw new ArgumentNullException("dwlNc");
            }

            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            if (settingLockSetting == null)
            {
                throw new ArgumentNullException("settingLockSetting");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // The row lists and the receiver lists used by the GP/CH and alert windows start
            // empty. The row lists are filled to full length just below, so later code can index
            // any slot from 0 to MaxStatusViewerChannelCount - 1 without range checks.
            AllTunerPageSourceItems = new List<PropertyListSourceItem>();
            EmptySourceItems        = new List<PropertyListSourceItem>();
            PropertyListSourceItems = new ObservableCollection<PropertyListSourceItem>();
            Receivers               = new List<IReceiver>();
            ReceiverChannels        = new List<IReceiverChannel>();

            ChannelSelection        = channelSelection;
            DwlNc                   = dwlNc;
            DisplaySettings         = displaySettings;
            SettingLockSetting      = settingLockSetting;     
            Configuration           = configuration;

            PortableBaseUnits       = new List<IPortableBaseUnit>();

            // データソースの共通部分を作成しておく
            for (int i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
            {
                // One shared placeholder per slot goes into all three lists, so a fresh grid shows
                // only blank rows. The reference comparisons in ConstructAllTunersPageItems and
                // LoadSelectedPageItems treat a slot as unchanged until a real channel arrives,
                // and EmptySourceItems[i] is what slot i returns to when its channel empties.
                var noneSourceItem = new PropertyListSourceItem();
                EmptySourceItems.Add(noneSourceItem);
                AllTunerPageSourceItems.Add(noneSourceItem);
                PropertyListSourceItems.Add(noneSourceItem);
            }

            Manager = manager;
            PageProvider = pageProvider;
            // Assigning through the setter subscribes to the page, sets NameString and loads its
            // rows. The setter ignores null, so a null selected page leaves CurrentPage unset
            // until the manager reports a page switch.
            CurrentPage = manager.FindSelectedPage();

            AllTunersPage = PageProvider.AllTunersPage;

            // Most updates come through these observers. An all-tuners channel change rebuilds the
            // slot items, a current-page change reloads the rows or the name, a manager page
            // switch swaps CurrentPage, and display or lock setting changes flip visibility or
            // lock state. Cleanup removes each of them again.
            PropertyChangedEventHelper.Observe(AllTunersPage, AllTunersPage_PropertyChanged);
            PropertyChangedEventHelper.Observe(CurrentPage, CurrentPage_PropertyChanged);
            PropertyChangedEventHelper.Observe(Manager, Manager_PropertyChanged);
            PropertyChangedEventHelper.Observe(DisplaySettings, DisplaySettings_PropertyChanged);
            PropertyChangedEventHelper.Observe(SettingLockSetting, SettingLockSetting_PropertyChanged);

            // Plain event subscription. OnChangedPropertyListSelection detaches and reattaches
            // this same handler around its own writes to the selection, so the grid does not react
            // to changes it made itself.
            this.ChannelSelection.Changed += ChannelSelection_Changed;

            // Export request sent from elsewhere in the app. It writes every displayable channel
            // of the all-tuners page to the given path, whatever page is showing.
            Messenger.Default.Register<OutputSettingListMessage>(this, OutputSettingListMessage.Token, message =>
                {
                    this.OnOutputSettingListCSV(message.OutputPath);
                }
            );

            // The number and label columns follow the display settings now and, later, through
            // DisplaySettings_PropertyChanged.
            ChannelNumberVisible = DisplaySettings.PropertyListNumber;
            LabelVisible = DisplaySettings.PropertyListLabel;
            IsPBVisibleLocation = false;

            int propertyListShow = 0;
            // The region decides which stored mask (Loc1 to Loc4) is read and whether PB columns
            // can appear at all. Outside Japan ItemsVisiblePB is forced false. A region not listed
            // leaves the mask at 0, so every optional group stays hidden.
            IDwlNcGeneral general = dwlNc as IDwlNcGeneral;

            // PB IP Address箇所の設定はJapanでのみ
            if (general.Location == Location.Japan)
            {
                IsPBVisibleLocation = true;
                propertyListShow = general.Loc1_DisplaySettingOnPropertyList;

            }
            else if (general.Location == Location.America)
            {
                propertyListShow = general.Loc2_DisplaySettingOnPropertyList;
                ItemsVisiblePB = false;
            }
            else if (general.Location == Location.Europe)
            {
                propertyListShow = general.Loc3_DisplaySettingOnPropertyList;
                ItemsVisiblePB = false;
            }
            else if (general.Location == Location.China)
            {
                propertyListShow = general.Loc4_DisplaySettingOnPropertyList;
                ItemsVisiblePB = false;
            }

            // PB columns need both the Japan region and bit 0x10. Each ItemsVisible* setter that
            // changes a value also calls SaveDisplaySetting, so the flags turned on here rewrite
            // and save the region's mask step by step. For example, mask 0x03 saves 0x01 after the
            // utility flag and then 0x03 after the receiver flag.
            if (IsPBVisibleLocation && (propertyListShow &  PB_BIT) == PB_BIT)
            { 
                ItemsVisiblePB = true;
            }

            if ((propertyListShow & UTILITY_BIT) == UTILITY_BIT)
            {
                ItemsVisibleUtility = true;
            }
            if ((propertyListShow & RECEIVER_BIT) == RECEIVER_BIT)
            {
                ItemsVisibleReceiver = true;
            }
            if ((propertyListShow & TRANSMITTER_BIT) == TRANSMITTER_BIT)
            {
                ItemsVisibleTransmitter = true;
            }
            if ((propertyListShow & REMOTE_BIT) == REMOTE_BIT)
            {
                ItemsVisibleRemote = true;
            }
            
            // In Japan, where the PB ANT ATT, PB Sync Source and PB alert columns can also appear,
            // the antenna, sync, alert and QL headers carry an Rx prefix. Elsewhere the shorter
            // names are used. The tooltips below follow the same rule behind a [Utility] tag.
            ATTHeaderAString = IsPBVisibleLocation ? "Rx ANT ATT-a" : "ANT ATT-a";
            ATTHeaderBString = IsPBVisibleLocation ? "Rx ANT ATT-b" : "ANT ATT-b";
            ATTHeaderCString = IsPBVisibleLocation ? "Rx ANT ATT-c" : "ANT ATT-c";
            ATTHeaderDString = IsPBVisibleLocation ? "Rx ANT ATT-d" : "ANT ATT-d";
            DCOutHeaderString = IsPBVisibleLocation ? "Rx ANT DC Output" : "ANT DC Output";
            SyncHeaderString = IsPBVisibleLocation ? "Rx Sync Source" : "Sync Source";
            AlertHeaderString = IsPBVisibleLocation ? "Rx Alert function" : "Alert function";
            QLHeaderString = IsPBVisibleLocation ? "Rx QL Alert SENS" : "QL Alert SENS";

            // The transmitter ATT header text comes from a shared title source. Its tooltip is
            // derived from that source here and refreshed whenever the source's Value changes,
            // through the observer added at the end of the constructor.
            TxAttHeaderSource = DevicePropertyTitleSources.Get(TXPropertyIDs.AttStatus);

            ATTHeaderToolTipAString = IsPBVisibleLocation ? "[Utility] Rx ANT ATT-a" : "[Utility] ANT ATT-a";
            ATTHeaderToolTipBString = IsPBVisibleLocation ? "[Utility] Rx ANT ATT-b" : "[Utility] ANT ATT-b";
            ATTHeaderToolTipCString = IsPBVisibleLocation ? "[Utility] Rx ANT ATT-c" : "[Utility] ANT ATT-c";
            ATTHeaderToolTipDString = IsPBVisibleLocation ? "[Utility] Rx ANT ATT-d" : "[Utility] ANT ATT-d";
            DCOutHeaderToolTipString = IsPBVisibleLocation ? "[Utility] Rx ANT DC Output" : "[Utility] ANT DC Output";
            SyncHeaderToolTipString = IsPBVisibleLocation ? "[Utility] Rx Sync Source" : "[Utility] Sync Source";
            AlertHeaderToolTipString = IsPBVisibleLocation ? "[Utility] Rx Alert function" : "[Utility] Alert function";
            QLHeaderToolTipString = IsPBVisibleLocation ? "[Utility] Rx QL Alert SENS" : "[Utility] QL Alert SENS";

            // Writes the backing field directly, so no change notification is raised during
            // construction.
            _txAttHeaderTooltipString = MakeTxAttHeaderTooltipText(TxAttHeaderSource.Value);

            // Only Japan needs to tell the receiver address apart from the PB IP Address column,
            // so in other regions the header is just IP Address.
            RxIPAddressHeaderString = (general.Location == Location.Japan) ? "Rx IP Address" : "IP Address";
            RxIPAddressToolTipString = (general.Location == Location.Japan) ? "[Utility] Rx IP Address" : "[Utility] IP Address";

            // The initial lock state copies the global setting. IsEnabledLockSettings keeps its
            // default here; only SettingLockSetting_PropertyChanged sets it.
            if (SettingLockSetting.IsLocked)
            {
                IsPrivateLocked = true;
                ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                LockSettingControl();
            }
            else
            {
                IsPrivateLocked = false;
                ContentLockButton = BUTTON_LOCK_SETTINGS;
                UnlockSettingControl();
            }

            // Widths come from the saved layout now. They are written back only at app exit, and
            // only if the list was shown at least once, so a session that never opens the list
            // keeps the stored layout. The save also records whether the device manager supports
            // PB.
            ColumnWidths = new PropertyListColumnWidthsViewModel();
            ColumnWidths.Restore(DwlNc.PropertyListLayout);

            Messenger.Default.Register<AppExitingMessage>(this, AppExitingMessage.Token, message =>
            {
                if (HasBeenVisibledOnce)
                {
                    ColumnWidths.Save(DwlNc.PropertyListLayout,
                        Models.Get<IDeviceManager>().SupportsPB);
                    DwlNc.Save();
                }
            });

            PropertyChangedEventHelper.Observe(TxAttHeaderSource, TxAttTitleSource_PropertyChanged);
        }


        /// <summary>
        /// Bound rows, always MaxStatusViewerChannelCount long. Slots are replaced in place and
        /// never added or removed, so a row index from the view maps straight to a slot and to the
        /// same position in CurrentPage.Channels.
        /// </summary>
        public ObservableCollection<PropertyListSourceItem> PropertyListSourceItems { get; }

        /// <summary>
        /// True only in the Japan region. It is set once in the constructor and gates the PB
        /// columns and the Rx-prefixed header texts.
        /// </summary>
        public bool IsPBVisibleLocation { get; }

        #region Properties

        /// <summary>
        /// Name of the current page, refreshed on a page switch and when the page reports a Name
        /// change.
        /// </summary>
        private string nameString;
        public string NameString
        {
            get { return nameString; }
            set
            {
                if (nameString != value)
                {
                    nameString = value;
                    this.RaisePropertyChanged("NameString");
                }
            }
        }

        private bool channelNumberVisible;
        public bool ChannelNumberVisible
        {
            get { return channelNumberVisible; }
            set
            {
                if (channelNumberVisible != value)
                {
                    channelNumberVisible = value;
                    this.RaisePropertyChanged("ChannelNumberVisible");
                }
            }
        }

        private bool labelVisible;
        public bool LabelVisible
        {
            get { return labelVisible; }
            set
            {
                if (labelVisible != value)
                {
                    labelVisible = value;
                    this.RaisePropertyChanged("LabelVisible");
                }
            }
        }

        /// <summary>
        /// Column-group visibility flags. Unlike the other bindable properties, each change is
        /// saved at once: SaveDisplaySetting rebuilds the whole mask from all five backing fields
        /// and saves DwlNc, so toggling one group in the view rewrites the stored mask for the
        /// region.
        /// </summary>
        private bool itemsVisiblePB ;
        public bool ItemsVisiblePB
        {
            get { return itemsVisiblePB; }
            set
            {
                if (itemsVisiblePB != value)
                {
                    itemsVisiblePB = value;
                    this.RaisePropertyChanged("ItemsVisiblePB");
                    SaveDisplaySetting();
                }
            }
        }

        private bool itemsVisibleUtility ;
        public bool ItemsVisibleUtility
        {
            get { return itemsVisibleUtility; }

            set
            {
                if (itemsVisibleUtility != value)
                {
                    itemsVisibleUtility = value;
                    this.RaisePropertyChanged("ItemsVisibleUtility");
                    SaveDisplaySetting();
                }
            }
        }
        private bool itemsVisibleReceiver ;
        public bool ItemsVisibleReceiver
        {
            get { return itemsVisibleReceiver; }

            set
            {
                if (itemsVisibleReceiver != value)
                {
                    itemsVisibleReceiver = value;
                    this.RaisePropertyChanged("ItemsVisibleReceiver");
                    SaveDisplaySetting();
                }
            }
        }
        private bool itemsVisibleTransmitter ;
        public bool ItemsVisibleTransmitter
        {
            get { return itemsVisibleTransmitter; }

            set
            {
                if (itemsVisibleTransmitter != value)
                {
                    itemsVisibleTransmitter = value;
                    this.RaisePropertyChanged("ItemsVisibleTransmitter");
                    SaveDisplaySetting();
                }
            }
        }
        private bool itemsVisibleRemote ;
        public bool ItemsVisibleRemote
        {
            get { return itemsVisibleRemote; }

            set
            {
                if (itemsVisibleRemote != value)
                {
                    itemsVisibleRemote = value;
                    this.RaisePropertyChanged("ItemsVisibleRemote");
                    SaveDisplaySetting();
                }
            }
        }

        /// <summary>
        /// This view model's own lock state. The setter raises no notification; the view sees lock
        /// changes through ContentLockButton, ProtectIconVisibility and the rows' lock properties.
        /// New row items built in ConstructAllTunersPageItems and OnOutputSettingListCSV receive
        /// this value.
        /// </summary>
        private bool isPrivateLocked;
        public bool IsPrivateLocked
        {
            get { return isPrivateLocked; }
            set
            {
                isPrivateLocked = value; 
			}
        }


        /// <summary>
        /// Raises its notification on every assignment, even an unchanged one.
        /// SettingLockSetting_PropertyChanged sets it true when the global lock turns on and false
        /// when it turns off.
        /// </summary>
        private bool isEnabledLockSettings;
        public bool IsEnabledLockSettings
        {
            get { return isEnabledLockSettings; }
            set
            {
                isEnabledLockSettings = value;
                this.RaisePropertyChanged("IsEnabledLockSettings");
            }
        }

        /// <summary>
        /// Caption of the lock button. It holds BUTTON_UNLOCK_SETTINGS while locked and
        /// BUTTON_LOCK_SETTINGS while unlocked.
        /// </summary>
        private string contentLockButton = "";
        public string ContentLockButton
        {
            get { return contentLockButton; }
            set
            {
                contentLockButton = value;
                this.RaisePropertyChanged("ContentLockButton");
            }
        }


        /// <summary>
        /// Header texts fixed by region in the constructor. Their setters raise no notification, so
        /// a later assignment would not reach a view that has already bound them.
        /// </summary>
        private string aTTHeaderAString;
        public string ATTHeaderAString
        {
            get { return aTTHeaderAString; }
            set { aTTHeaderAString = value; }
        }

        private string aTTHeaderBString;
        public string ATTHeaderBString
        {
            get { return aTTHeaderBString; }
            set { aTTHeaderBString = value; }
        }
        private string aTTHeaderCString;
        public string ATTHeaderCString
        {
            get { return aTTHeaderCString; }
            set { aTTHeaderCString = value; }
        }
        private string aTTHeaderDString;

        public string ATTHeaderDString
        {
            get { return aTTHeaderDString; }
            set { aTTHeaderDString = value; }
        }
        
        private string dCOutHeaderString;

        public string DCOutHeaderString
        {
            get { return dCOutHeaderString; }
            set { dCOutHeaderString = value; }
        }

        private string syncHeaderString;

        public string SyncHeaderString
        {
            get { return syncHeaderString; }
            set { syncHeaderString = value; }
        }
        private string alertHeaderString;

        public string AlertHeaderString
        {
            get { return alertHeaderString; }
            set { alertHeaderString = value; }
        }

        private string qLHeaderString;

        public string QLHeaderString
        {
            get { return qLHeaderString; }
            set { qLHeaderString = value; }
        }

        /// <summary>
        /// Tooltip and IP header texts, set once in the constructor from the region.
        /// </summary>
        public string ATTHeaderToolTipAString { get; }
        public string ATTHeaderToolTipBString { get; }
        public string ATTHeaderToolTipCString { get; }
        public string ATTHeaderToolTipDString { get; }
        public string DCOutHeaderToolTipString { get; }
        public string SyncHeaderToolTipString { get; }
        public string AlertHeaderToolTipString { get; }
        public string QLHeaderToolTipString { get; }
        public string RxIPAddressHeaderString { get; }
        public string RxIPAddressToolTipString { get; }

        /// <summary>
        /// Shared title source for the transmitter ATT column. Its Value feeds the header directly
        /// and the tooltip through MakeTxAttHeaderTooltipText.
        /// </summary>
        public IStringSource TxAttHeaderSource { get; }

        /// <summary>
        /// Starts empty, is filled in the constructor without notification, and afterwards changes
        /// through the notifying setter when the title source changes.
        /// </summary>
        private string _txAttHeaderTooltipString = string.Empty;
        public string TxAttHeaderTooltipString
        {
            get { return _txAttHeaderTooltipString; }
            set
            {
                if (_txAttHeaderTooltipString != value)
                {
                    _txAttHeaderTooltipString = value;
                    this.RaisePropertyChanged("TxAttHeaderTooltipString");
                }
            }
        }

        /// <summary>
        /// Column widths restored from DwlNc.PropertyListLayout in the constructor and saved back
        /// at app exit.
        /// </summary>
        public PropertyListColumnWidthsViewModel ColumnWidths { get; }

        /// <summary>
        /// Set from outside. It gates the width save at app exit, so widths are written only after
        /// the list has been visible once.
        /// </summary>
        public bool HasBeenVisibledOnce { get; set; }

        #endregion

        #region Bindable Properties

        private IStatusViewerPage currentPage;
        /// <summary>
        /// The page currently shown. The setter moves the property-change subscription from the old
        /// page to the new one before loading rows, so events from a previous page can no longer
        /// reload the list. A null value is ignored, which keeps the last page.
        /// </summary>
        private IStatusViewerPage CurrentPage
        {
            get
            {
                return this.currentPage;
            }
            set
            {
                // CurrentPageは常にnull以外を保持する
                if (value == null)
                {
                    return;
                }

                if (value != this.currentPage)
                {
                    PropertyChangedEventHelper.Unobserve(this.currentPage, CurrentPage_PropertyChanged);
                    this.currentPage = value;
                    PropertyChangedEventHelper.Observe(this.currentPage, CurrentPage_PropertyChanged);

                    this.NameString = this.currentPage.Name;
                    this.LoadSelectedPageItems();
                }
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Page listing every tuner slot. Its channels decide AllTunerPageSourceItems slot by slot,
        /// and the other pages point into those items by channel number.
        /// </summary>
        private IStatusViewerPage AllTunersPage { get; }

        private IStatusViewerPageProvider PageProvider { get; }
        private IStatusViewerManager Manager { get; }
        /// <summary>
        /// Scratch lists refilled just before the GP/CH, PB alert and Rx alert windows open, then
        /// handed to them in the window messages. SelectedChannelsCount is the matching count of
        /// chosen rows.
        /// </summary>
        private List<IReceiver> Receivers { get; set; }
        private List<IReceiverChannel> ReceiverChannels { get; set; }
        private List<IPortableBaseUnit> PortableBaseUnits { get; set; }
        private int SelectedChannelsCount { get; set; }

        private IDwlNc DwlNc { get; }

        private IDisplaySettings DisplaySettings { get; }

        private IChannelSelection ChannelSelection { get; }
        
        private ISettingLockSetting SettingLockSetting { get; }

        private IConfiguration Configuration { get; }

        // 設定が有効になっていない入力に関してエラーが発生しているか
        private bool ExistsAnyErrors { get; set; }

        /// <summary>
        /// Live row items, one per all-tuners slot, created and cleaned up only in
        /// ConstructAllTunersPageItems. The same objects appear in PropertyListSourceItems on every
        /// page, so a device edit made on one page shows on the others.
        /// </summary>
        private List<PropertyListSourceItem> AllTunerPageSourceItems { get; }

        /// <summary>
        /// Fixed placeholder per slot, never replaced. A slot returns to its own placeholder when
        /// its channel goes away.
        /// </summary>
        private List<PropertyListSourceItem> EmptySourceItems { get; }

        /// <summary>
        /// True between a page's Pre-Channels and Post-Channels notifications. While it is set,
        /// ChannelSelection_Changed does not push selection to the view, so selection changes
        /// raised during a channel rebuild are not mirrored.
        /// </summary>
        private bool IsIgnoredChannelSelectionChanged { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles page changes on the UI thread. For the all-tuners page a Channels change is left
        /// to AllTunersPage_PropertyChanged, which rebuilds the slot items before it loads rows.
        /// Other pages reload at once, since they only point into existing items.
        /// </summary>
        private void CurrentPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "Channels":
                        if (this.CurrentPage == this.AllTunersPage)
                        {
                            // 全波タブのLoad処理はAllTunersPageに対するハンドラで行う
                            break;
                        }
                        this.LoadSelectedPageItems();
                        break;

                    case "Name":
                        this.NameString = this.CurrentPage.Name;
                        break;

                    case "Pre-Channels":
                        IsIgnoredChannelSelectionChanged = true;
                        break;

                    case "Post-Channels":
                        IsIgnoredChannelSelectionChanged = false;
                        break;
                }
            });
        }

        /// <summary>
        /// Rebuilds the slot items first, then reloads rows when the all-tuners page is the one
        /// showing. The rebuild runs even while another page is showing, because that page's rows
        /// point into the same items.
        /// </summary>
        private void AllTunersPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "Channels":
                        this.ConstructAllTunersPageItems();
                        if (this.CurrentPage == this.AllTunersPage)
                        {
                            // this.CurrentPageのプロパティ変更でLoadしている場合でも、ここでももう一度LoadすることでCh表示が確実に更新される
                            this.LoadSelectedPageItems();
                        }

                        break;

                    case "Pre-Channels":
                        IsIgnoredChannelSelectionChanged = true;
                        break;

                    case "Post-Channels":
                        IsIgnoredChannelSelectionChanged = false;
                        break;
                }
            });
        }

        /// <summary>
        /// Follows page switches on the raising thread. The CurrentPage setter ignores null and an
        /// unchanged page, so repeated notifications cause no reload.
        /// </summary>
        private void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPage")
            {
                this.CurrentPage = this.Manager.SelectedPage;
            }
        }

        /// <summary>
        /// Keeps the number and label column flags in step with the display settings; other setting
        /// names are ignored.
        /// </summary>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PropertyListNumber":
                    this.ChannelNumberVisible = DisplaySettings.PropertyListNumber;
                    break;

                case "PropertyListLabel":
                    this.LabelVisible = DisplaySettings.PropertyListLabel;
                    break;
            }
        }

        /// <summary>
        /// Applies a change of the global lock setting. Turning it on locks this list and sets
        /// IsEnabledLockSettings; turning it off unlocks the list and clears it. Unlike
        /// ButtonLockUnlock, this path leaves the rows' SettingLockSource.Locked as it is.
        /// </summary>
        private void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLocked")
            {
                if (SettingLockSetting.IsLocked)
                {
                    IsEnabledLockSettings = true;
                    IsPrivateLocked = true;
                    ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                    LockSettingControl();
                }
                else
                {
                    IsEnabledLockSettings = false;
                    IsPrivateLocked = false;
                    ContentLockButton = BUTTON_LOCK_SETTINGS;
                    UnlockSettingControl();
                }
            }
        }

        /// <summary>
        /// Mirrors a selection change into the grid unless a page is between its Pre-Channels and
        /// Post-Channels notifications.
        /// </summary>
        private void ChannelSelection_Changed(object sender, EventArgs e)
        {
            if (IsIgnoredChannelSelectionChanged)
            {
                return;
            }
            ReflectChannelSelectionToView();
        }

        /// <summary>
        /// Only a Value change of the title source rebuilds the tooltip; other property names are
        /// ignored.
        /// </summary>
        private void TxAttTitleSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                TxAttHeaderTooltipString = MakeTxAttHeaderTooltipText(TxAttHeaderSource.Value);
            }
        }

        #endregion

        /// <summary>
        /// Removes every observer the constructor added, including the one on whichever page is
        /// current now, then calls the base Cleanup, which in MVVM Light unregisters this instance
        /// from its messenger.
        /// </summary>
        public override void Cleanup()
        {
            if (AllTunersPage != null)
            {
                PropertyChangedEventHelper.Unobserve(AllTunersPage, AllTunersPage_PropertyChanged);
            }

            if (CurrentPage != null)
            {
                PropertyChangedEventHelper.Unobserve(CurrentPage, CurrentPage_PropertyChanged);
            }

            if (Manager != null)
            {
                PropertyChangedEventHelper.Unobserve(Manager, Manager_PropertyChanged);
            }

            if (DisplaySettings != null)
            {
                PropertyChangedEventHelper.Unobserve(DisplaySettings, DisplaySettings_PropertyChanged);
            }

            if (SettingLockSetting != null)
            {
                PropertyChangedEventHelper.Unobserve(SettingLockSetting, SettingLockSetting_PropertyChanged);
            }

            PropertyChangedEventHelper.Unobserve(this.TxAttHeaderSource, this.TxAttTitleSource_PropertyChanged);

            base.Cleanup();
        }

        /// <summary>
        /// Mirrors the shared channel selection into the grid. Every row whose receiver channel is
        /// selected goes into selectedIndexList, and the first row matching the most recently added
        /// selection becomes the scroll target. Rows without a receiver or channel are skipped. For
        /// example, with rows 1 and 4 selected and row 4 added last, the view receives [1, 4] and
        /// row 4's item.
        /// </summary>
        public void ReflectChannelSelectionToView()
        {
            if (CurrentPage == null || CurrentPage.Channels == null)
            {
                return;
            }

            var selectedIndexList = new List<int>();
            var scrollTargetItem = default(PropertyListSourceItem);

            // 最後に追加された選択チャンネルの行をスクロール対象にする
            IChannelSelectionItem item = ChannelSelection.GetLastAddedItem();
            // Row indexes here are positions in CurrentPage.Channels; they line up with the
            // PropertyListSourceItems slots used for the scroll target.
            for (int rowIndex = 0; rowIndex < CurrentPage.Channels.Count(); ++rowIndex)
            {
                IReceiver receiver = CurrentPage.Channels.ElementAt(rowIndex)?.AssociatedReceiver;
                IReceiverChannel channel = CurrentPage.Channels.ElementAt(rowIndex)?.ReceiverChannel;
                if (receiver == null || channel == null)
                {
                    continue;
                }

                if (ChannelSelection.IsChannelSelected(receiver, channel.ChannelIndex))
                {
                    selectedIndexList.Add(rowIndex);
                }

                // Only the first matching row is taken, so if two rows show the same receiver
                // channel, the earlier one is scrolled to.
                if (item != null && scrollTargetItem == null
                    && item.IsForSameReceiverChannelAs(receiver, channel.ChannelIndex))
                {
                    scrollTargetItem = PropertyListSourceItems[rowIndex];
                }
            }

            // The message is sent on the UI thread; the view applies both the selection and the
            // scrolling.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                Messenger.Default.Send(
                    new ChangePropertyListSelectionMessage(selectedIndexList, scrollTargetItem),
                    ChangePropertyListSelectionMessage.Token);
            });
        }

        /// <summary>
        /// Brings each slot item in line with the all-tuners page. A slot with a receiver and a
        /// channel gets a new item only when either one changed, so an unchanged slot keeps its
        /// item and its edit state. A slot that lost its device goes back to its placeholder, and a
        /// null channel entry leaves the slot as it is.
        /// </summary>
        private void ConstructAllTunersPageItems()
        {
            if (this.CurrentPage?.Channels == null)
            {
                return;
            }

            for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
            {
                var channel = this.AllTunersPage.Channels.ElementAt(i);
                if (channel == null)
                {
                    continue;
                }
                var receiver = channel.AssociatedReceiver;
                var receiverChannel = channel.ReceiverChannel;
                if (receiver != null && receiverChannel != null)
                {
                    if (this.AllTunerPageSourceItems[i].Receiver != receiver || this.AllTunerPageSourceItems[i].ReceiverChannel != receiverChannel)
                    {
                        IPortableBaseUnit pbUnit = receiver.Parent as IPortableBaseUnit;
                        // The old item is cleaned up before it is replaced, so a replaced item no
                        // longer reacts to its device. The placeholder branch below also skips
                        // Cleanup on items that are already blank.
                        this.AllTunerPageSourceItems[i].Cleanup();
                        // New items start with this list's lock state and with IsLockedItem
                        // cleared. The parent is passed as a portable base unit, or as null when
                        // the receiver's parent is not one.
                        this.AllTunerPageSourceItems[i] = new PropertyListSourceItem(pbUnit, receiver, receiverChannel, IsPrivateLocked);
                        this.AllTunerPageSourceItems[i].IsLockedItem = false;
                    }
                }
                else if (!this.AllTunerPageSourceItems[i].IsBlankRowItem)
                {
                    this.AllTunerPageSourceItems[i].Cleanup();
                    this.AllTunerPageSourceItems[i] = this.EmptySourceItems[i];
                }
            }
        }

        /// <summary>
        /// Copies slot items into the bound collection for the current page. The all-tuners page
        /// maps slot i to item i; any other page maps row i to the item of its channel number, so a
        /// row showing channel 7 gets AllTunerPageSourceItems[6]. Empty rows get that row's
        /// placeholder, and a null channel entry leaves the row unchanged. The lock state is then
        /// reapplied to the rows now shown.
        /// </summary>
        private void LoadSelectedPageItems()
        {
            if (this.CurrentPage == this.AllTunersPage)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    // A slot is assigned only when the object differs, because each indexer
                    // assignment on the ObservableCollection raises a Replace notification to the
                    // view.
                    if (this.PropertyListSourceItems[i] != this.AllTunerPageSourceItems[i])
                    {
                        this.PropertyListSourceItems[i] = this.AllTunerPageSourceItems[i];
                    }
                }
            }
            else
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    var channel = this.CurrentPage.Channels.ElementAt(i);

                    if (channel == null)
                    {
                        continue;
                    }

                    if (channel.IsEmpty)
                    {
                        if (this.PropertyListSourceItems[i] != this.EmptySourceItems[i])
                        {
                            this.PropertyListSourceItems[i] = this.EmptySourceItems[i];
                        }

                        continue;
                    }

                    // チャンネル番号はindexより１大きい
                    var chIndex = channel.ChannelNumber - 1;

                    if (this.PropertyListSourceItems[i] != this.AllTunerPageSourceItems[chIndex])
                    {
                        this.PropertyListSourceItems[i] = this.AllTunerPageSourceItems[chIndex];
                    }
                }
            }

            if (IsPrivateLocked)
            {
                LockSettingControl();
            }
            else
            {
                UnlockSettingControl();
            }
        }

        /// <summary>
        /// Packs the five flags into one mask and stores it in the slot for the current region,
        /// then saves DwlNc at once. For example, utility and remote on gives 0x01 + 0x08 = 9.
        /// Addition works like a bitwise OR here because each flag is a distinct bit. A region not
        /// listed stores nothing but still saves.
        /// </summary>
        private void SaveDisplaySetting()
        {
            int propertyListShow =
                (itemsVisibleUtility ? UTILITY_BIT : 0) +
                (itemsVisibleReceiver ? RECEIVER_BIT : 0) +
                (itemsVisibleTransmitter ? TRANSMITTER_BIT : 0) +
                (itemsVisibleRemote ? REMOTE_BIT : 0) +
                (itemsVisiblePB ? PB_BIT : 0);

            IDwlNcGeneral general = DwlNc as IDwlNcGeneral;
            if (general.Location == Location.Japan)
            {
                DwlNc.General.Loc1_DisplaySettingOnPropertyList = propertyListShow;
            } else if(general.Location == Location.America)
            {
                DwlNc.General.Loc2_DisplaySettingOnPropertyList = propertyListShow;
            } else if(general.Location == Location.Europe)
            {
                DwlNc.General.Loc3_DisplaySettingOnPropertyList = propertyListShow;
            } else if(general.Location == Location.China)
            {
                DwlNc.General.Loc4_DisplaySettingOnPropertyList = propertyListShow;
            }


            DwlNc.Save();
        }

        /// <summary>
        /// Sets one antenna attenuator branch of a receiver from a combo code. When the branch does
        /// not list the requested code, a neighbouring code is sent instead: 3 goes to 5, 5 to 6, 6
        /// to 5, 9 or 12 to 10, and 10 to 9. Code 0 is sent unchecked, and so is the fallback code.
        /// Any other code, a receiver without the AntAtt property, or a missing branch leaves the
        /// device untouched and records no error.
        /// </summary>
        private void SetAntATTSpeceial(IReceiver targetReceiver, AntAttBranch branch, byte value)
        {
            var antAttProperty = targetReceiver.GetProperty(RXPropertyIDs.AntAtt) as IAntAttProperty;
            if (antAttProperty == null)
            {
                return;
            }

            var AntAttBranch = antAttProperty.Branch(branch);
            if (AntAttBranch == null)
            {
                return;
            }

            var availableValues = AntAttBranch.AvailableValues;

            switch (value)
            {
                case 0:
                    antAttProperty.SetValue(branch, 0);
                    break;
                case 3:     // －10dB
                    if (availableValues.Contains(value) == true)
                    {
                        antAttProperty.SetValue(branch, value);
                    }
                    else    // 設定不可能の場合－6dBにする 
                    {
                        antAttProperty.SetValue(branch, 5);
                    }
                    break;
                case 5:     // －6dB
                    if (availableValues.Contains(value) == true)
                    {
                        antAttProperty.SetValue(branch, value);
                    }
                    else    // 設定不可能の場合－0dBにする
                    {
                        antAttProperty.SetValue(branch, 6);
                    }
                    break;
                case 6:     // －0dB
                    if (availableValues.Contains(value) == true)
                    {
                        antAttProperty.SetValue(branch, value);
                    }
                    else    // 設定不可能の場合－6dBにする
                    {
                        antAttProperty.SetValue(branch, 5);
                    }
                    break;
                case 9:     // Manual（－20dB以下不可）
                case 12:    // Manual（ 0dB以上不可）
                    if (availableValues.Contains(value) == true)
                    {
                        antAttProperty.SetValue(branch, value);
                    }
                    else    // 設定不可能の場合 Manual（－10dB以下不可）にする
                    {
                        antAttProperty.SetValue(branch, 10);
                    }
                    break;
                case 10:    // Manual（－10dB以下不可）
                    if (availableValues.Contains(value) == true)
                    {
                        antAttProperty.SetValue(branch, value);
                    }
                    else     // 設定不可能の場合 Manual（－20dB以下不可）にする
                    {
                        antAttProperty.SetValue(branch, 9);
                    }
                    break;
                default:    // 上記以外は設定しない
                    break;
            }
        }

        /// <summary>
        /// Maps a requested RF power onto what this channel's transmitter offers. Low takes the
        /// first available entry whose Mode is Low. Mid, and High with value 10, take the first
        /// entry with Value 10. High with 25 or 50 takes the first entry whose Value is 25 or 50,
        /// whichever comes first. A channel without the property, or one whose property cannot be
        /// listed or edited, is left alone without an error.
        /// </summary>
        private void SetRFPowerSpecial(IReceiverChannel targetReceiverChannel, RFPowerInfo rfPowerToSet)
        {
            var rfPowerProperty = targetReceiverChannel.GetProperty(TXPropertyIDs.RFPower);
            if (rfPowerProperty == null)
            {
                return;
            }


            var selectableRfPower = rfPowerProperty as ISelectableDeviceProperty<RFPowerInfo>;
            var rfPowerEditor = rfPowerProperty as IDevicePropertyAsyncEditor<RFPowerInfo>;
            if (selectableRfPower == null || rfPowerEditor == null)
            {
                return;
            }

            // Void means nothing was chosen. It stays Void when no entry matched and for any other
            // mode, and the check after the switch turns that into an error on the property.
            var rfPowerToSettingValueCandidate = RFPowerInfo.Void;

            var availableValues = selectableRfPower.AvailableValues;

            switch (rfPowerToSet.Mode)
            {
                case RFPower.Low:
                    foreach (var currentProperty in availableValues)
                    {
                        if (currentProperty.Mode == RFPower.Low)
                        {
                            rfPowerToSettingValueCandidate = currentProperty;
                            break;
                        }
                    }
                    break;
                case RFPower.Mid:
                    foreach (var currentProperty in availableValues)
                    {
                        if (currentProperty.Value == 10)
                        {
                            rfPowerToSettingValueCandidate = currentProperty;
                            break;
                        }
                    }
                    break;

                case RFPower.High:
                    switch (rfPowerToSet.Value)
                    {
                        case 10:
                            foreach (var currentProperty in availableValues)
                            {
                                if (currentProperty.Value == 10)
                                {
                                    rfPowerToSettingValueCandidate = currentProperty;
                                    break;
                                }
                            }
                            break;
                        case 25:
                        case 50:
                            foreach (var currentProperty in availableValues)
                            {
                                if (currentProperty.Value == 25 || currentProperty.Value == 50)
                                {
                                    rfPowerToSettingValueCandidate = currentProperty;
                                    break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            if (rfPowerToSettingValueCandidate == RFPowerInfo.Void)
            {
                AddErrorToDeviceProperty(rfPowerProperty);
                return;
            }

            // The change is awaited with WaitUntilDone, so the calling row loop moves on only
            // after the device has answered. The result is read only after that.
            ITask<ITaskResult> settingTask = rfPowerEditor.ChangeValue(rfPowerToSettingValueCandidate, null);
            settingTask.WaitUntilDone();

            if (settingTask.Result.ResultCode == TaskResultCode.Error)
            {
                AddErrorToDeviceProperty(rfPowerProperty);
            }

        }

        /// <summary>
        /// Adds an UndefinedError to the property's error bag and sets ExistsAnyErrors, which makes
        /// ChangeMultiRowsProperty show its error box. If the bag cannot be edited, no mark is
        /// added and the flag stays as it was.
        /// </summary>
        private void AddErrorToDeviceProperty(IDeviceProperty deviceProperty)
        {
            var getErrorBag = deviceProperty as IGetErrorBag;
            var errorBag = getErrorBag.GetErrorBag() as IErrorBagEditor;

            if (errorBag != null)
            {
                var err = new Error(CommonError.Domain, (int)CommonError.Code.UndefinedError);
                errorBag.Add(err);
                ExistsAnyErrors = true;
            }
        }

        /// <summary>
        /// Adds the same kind of mark through a data source. Unlike AddErrorToDeviceProperty, it
        /// leaves ExistsAnyErrors alone, so callers set that flag themselves, as
        /// ChangePropertyOfComboBox does.
        /// </summary>
        private static void AddErrorToDataSource(IDevicePropertyDataSource dataSource)
        {
            dataSource.AddErrorToDeviceProperty(ErrorUtility.CreateCommonError(CommonError.Code.UndefinedError));
        }

        /// <summary>
        /// Exports one line per displayable channel of the all-tuners page, in slot order, whatever
        /// page is shown and apart from the cached slot items: fresh row items are built only for
        /// this export. Nothing is written when no ISettingListWriter is registered, and a page
        /// without displayable channels passes an empty list to the writer.
        /// </summary>
        private void OnOutputSettingListCSV(string outputPath)
        {
            IStatusViewerPage channels = this.PageProvider.AllTunersPage;
            if (channels == null)
            {
                return;
            }

            var sourceItems = new List<PropertyListSourceItem>();

            for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
            {
                var channel = channels.Channels.ElementAt(i);
                if (channel == null)
                {
                    continue;
                }
                IReceiver receiver = channel.AssociatedReceiver;
                IReceiverChannel receiverChannel = channel.ReceiverChannel;
                if (receiver != null && receiverChannel != null && receiverChannel.IsDisplayable)
                {
                    IPortableBaseUnit pbUnit = receiver.Parent as IPortableBaseUnit;
                    sourceItems.Add(new PropertyListSourceItem(pbUnit, receiver, receiverChannel, IsPrivateLocked));
                }
            }

            var settingList = new List<string[]>();

            foreach (var sourceItem in sourceItems)
            {
                settingList.Add(sourceItem.MakeStringDataForSettingList());
            }

            var writer = Context.Instance.ModelLocator.GetInstance<ISettingListWriter>();
            if (writer != null)
            {
                writer.OutputSettingListCSV(outputPath, settingList);
            }
        }

        /// <summary>
        /// Uses the same bracketed prefix style as the [Utility] tooltips; for example, a title of
        /// ATT becomes [Transmitter] ATT.
        /// </summary>
        private static string MakeTxAttHeaderTooltipText(string txAttHeader)
        {
            return "[Transmitter] " + txAttHeader;
        }


        /// <summary>
        /// Lets the view ask whether the last codec mode or encryption edit of a row was cancelled.
        /// Every other column answers false, as does a row whose source for that column is null.
        /// </summary>
        public bool IsPropertyChangeCanceled(int editedRowIndex, PropertyListColumnType targetColumnType)
        {
            var sourceData = PropertyListSourceItems.ElementAt(editedRowIndex);

            if (sourceData == null)
            {
                return false;
            }

            if (targetColumnType == PropertyListColumnType.Codecmode)
            {
                return sourceData.CodecModeSource != null && sourceData.CodecModeSource.IsCanceled;
            }
            if (targetColumnType == PropertyListColumnType.Encryption)
            {
                return (sourceData.EncryptionSource != null && sourceData.EncryptionSource.IsCanceled);
            }
            return false;
        }

        /// <summary>
        /// Asks once before a band block change that would force codec mode 1. A Yes/No box appears
        /// when some selected row's band block source reports the chosen block as forcing Mode 1
        /// while its receiver still has a displayable channel in another mode; only Yes lets the
        /// change go on. With no such row, or no band block item selected, it returns true without
        /// asking. The box's Result is read as soon as Send returns.
        /// </summary>
        public bool CanChangeBandBlockComboSelection(ComboBox comboBox, List<int> selectedRows)
        {
            var canContinue = true;
            var isConfirmationRequired = false;

            foreach (var rowIndex in selectedRows)
            {
                var source = PropertyListSourceItems.ElementAt(rowIndex);
                if (source == null)
                {
                    continue;
                }

                // The combo selection is the same for every row; it is read per row, and a
                // selection of another item type skips every row, so no box appears.
                var targetValueSource = comboBox.SelectedItem as DevicePropertyValueSource<IChannelPlanBandBlock>;
                if (targetValueSource == null)
                {
                    continue;
                }

                if (source.BandBlockSource.IsForcibilityCodecMode1(targetValueSource.Value.Code)
                    && !IsBothChannelsCodecMode1Only(source.Receiver))
                {
                    isConfirmationRequired = true;
                    break;
                }
            }

            if (isConfirmationRequired)
            {
                var result = new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "Changing to this setting, Codec mode will change to \"Mode 1\". Are you sure?")
                    .Do(x => x.Caption = "Band Block")
                    .Do(x => x.Image = MessageBoxImage.Question)
                    .Do(x => x.Button = MessageBoxButton.YesNo)
                    .Send(OpenMessageBoxMessage.Token).Result;
                if (result != MessageBoxResult.Yes)
                {
                    canContinue = false;
                }
            }

            return canContinue;
        }

        /// <summary>
        /// Checks every channel of the receiver, not just two. It returns true when no displayable
        /// channel is in a mode other than Mode1, which includes a receiver with no displayable
        /// channels at all. Channels that are not displayable are ignored.
        /// </summary>
        private bool IsBothChannelsCodecMode1Only(IReceiver receiver)
        {
            var isBothChannelsCodecMode1Only = true;

            for (var channelIndex = 0; channelIndex < receiver.Status.NumberOfChannels; ++channelIndex)
            {
                var channel = receiver.ChannelAt(channelIndex);
                if (channel.IsDisplayable && (channel.Status.RxStatus.CodecMode != CodecMode.Mode1))
                {
                    isBothChannelsCodecMode1Only = false;
                    break;
                }
            }

            return isBothChannelsCodecMode1Only;
        }

        #region プロパティ編集の処理

        // XAML側でEnterかLeaveが発生したときにこのメソッドが呼ばれる
        // 複数行設定ではなく、選択しているものだけに対して処理を行います

        public void OnChangedSingleRowProperty(int editedRowIndex, PropertyListColumnType targetColumnType)
        {
            // Applies a pending edit of one row for the columns whose sources hold a
            // ChangingValue: codec mode, encryption, band block, utility band and receiver band. A
            // ChangingValue of byte.MaxValue, or null for the band columns, means nothing is
            // pending, and the call returns before any window opens. For any other column the task
            // only waits for the row's data source to finish its editing task.
            var sourceData = PropertyListSourceItems.ElementAt(editedRowIndex);

            if (sourceData == null)
            {
                return;
            }


            if (targetColumnType == PropertyListColumnType.Encryption && (int)sourceData.EncryptionSource.ChangingValue == byte.MaxValue)
            {
                return;
            }
            // Offline, a codec mode edit passes this check whatever its pending value, and the
            // task below leaves the device alone for it.
            if (targetColumnType == PropertyListColumnType.Codecmode && Configuration.OnlineMode && (int)sourceData.CodecModeSource.ChangingValue == byte.MaxValue)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.BandBlock && sourceData.BandBlockSource.ChangingValue == null)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.UtilityBand && sourceData.UtilityBandSource.ChangingValue == null)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.ReceiverBand && sourceData.ReceiverBandSource.ChangingValue == null)
            {
                return;
            }

            // "Now Setting Ch[n] property...
            var message = new OpenProgressWindowMessage();
            // The progress text names the device and a 1-based channel, so ChannelIndex 0 shows
            // [CH1]. On a blank row both parts come out empty, since the null-conditional values
            // print as nothing.
            message.MessageSource = new StringSource { Value = $"Now setting {sourceData.Receiver?.Name} [CH{sourceData.ReceiverChannel?.ChannelIndex + 1}] ..." };

            // エラーが発生しているかを調べるために使う
            var isChangeFailed = false;

            // The task is created with the main window's dispatcher. isChangeFailed is written
            // inside the task and read only after the progress message has been sent.
            var task = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher)
            {
                Task = progressControl =>
                {
                    progressControl.Progress = 0.0 / 1.0;

                    var result = true;
                    if (targetColumnType == PropertyListColumnType.Codecmode)
                    {
                        result = false;
                        if (Configuration.OnlineMode)
                        {
                            // SetValue reports failure by returning false, which feeds the error
                            // box. The pending value is reset to byte.MaxValue even on failure, so
                            // another attempt needs a new selection.
                            isChangeFailed = !sourceData.CodecModeSource.SetValue((int)sourceData.CodecModeSource.ChangingValue);
                            sourceData.CodecModeSource.ChangingValue = (CodecMode)byte.MaxValue;
                        }
                    }
                    else if (targetColumnType == PropertyListColumnType.Encryption)
                    {
                        result = false;
                        isChangeFailed = !sourceData.EncryptionSource.SetMode(sourceData.EncryptionSource.ChangingValue, sourceData.EncryptionSource.PasswordString);
                        sourceData.EncryptionSource.ChangingValue = (EncryptionMode)byte.MaxValue;
                    }
                    else if (targetColumnType == PropertyListColumnType.BandBlock)
                    {
                        sourceData.BandBlockSource.ChangeValueByChangingValue();
                    }
                    else if (targetColumnType == PropertyListColumnType.UtilityBand)
                    {
                        sourceData.UtilityBandSource.ChangeValueByChangingValue();
                    }
                    else if (targetColumnType == PropertyListColumnType.ReceiverBand)
                    {
                        sourceData.ReceiverBandSource.ChangeValueByChangingValue();
                    }

                    // result is false for codec mode and encryption, whose setters already
                    // returned their outcome. Only the other columns wait for the row's data
                    // source to finish editing.
                    if (result)
                    {
                        IDevicePropertyDataSource destinationSource = sourceData.DataSourceFor(targetColumnType) as IDevicePropertyDataSource;

                        destinationSource?.WaitUntilEditingTaskDone();
                    }
                    progressControl.Progress = 1.0 / 1.0;
                    // "success"か"fail"が見えるように
                    Thread.Sleep(300);

                    return true;
                }
            };
            message.OwnerWindow = System.Windows.Application.Current.MainWindow;
            // The window title comes from PropertyListItemNames by column index, so it depends on
            // that list matching the enum order.
            message.TitleSource = new StringSource { Value = this.PropertyListItemNames[(int)targetColumnType] };
            message.Task = task;
            message.ProgressSource = task.ProgressSource;
            // The task starts before the window message is sent; the window gets the task and its
            // progress source to track it.
            task.Run();

            // プログレスバーをよびたします。
            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            // Only codec mode and encryption can set isChangeFailed, so band changes that fail
            // raise no box here.
            if (isChangeFailed)
            {
                var errorMessage = new OpenMessageBoxMessage(
                        "Some settings are not applied to devices.\nSettings which are not applied are indicated by yellow on Property List.",
                        this.PropertyListItemNames[(int)targetColumnType],
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        MessageBoxResult.OK);

                Messenger.Default.Send(errorMessage, OpenMessageBoxMessage.Token);
            }
        }

        /// <summary>
        /// ComboBoxによる「Controlで変更」のプロパティ変更を受け付ける
        /// </summary>
        public void OnChangedPropertyOfComboBox(object selectedObject, int editedRowIndex, List<int> targetRows, PropertyListColumnType targetColumnType)
        {
            // editedRowIndex is the row the user edited. It supplies the pending values for the
            // codec, encryption and band columns, while selectedObject is the combo item applied
            // to targetRows.
            var sourceData = PropertyListSourceItems.ElementAt(editedRowIndex);
            ChangeMultiRowsProperty(PropertyControl.ComboBox, selectedObject, string.Empty, sourceData, targetRows, targetColumnType);
        }

        /// <summary>
        /// TextBoxによる「Controlで変更」のプロパティ変更を受け付ける
        /// </summary>
        public void OnChangedPropertyOfTextBox(string value, int editedRowIndex, List<int> targetRows, PropertyListColumnType targetColumnType)
        {
            // Same as the combo version for text-editable columns; the text itself is the value
            // written to each target row.
            var sourceData = PropertyListSourceItems.ElementAt(editedRowIndex);
            ChangeMultiRowsProperty(PropertyControl.TextBox, null, value, sourceData, targetRows, targetColumnType);
        }

        /// <summary>
        /// Applies one edit to the edited row and then to each target row, inside a background task
        /// with an abortable progress window. The edited row is handled as in
        /// OnChangedSingleRowProperty, but the pending codec and encryption values are kept until
        /// every row is done, because ChangePropertyOfComboBox reads them again for each row.
        /// Target rows are skipped when IsInvisibleRowItem is set or when GenerateSkipRows lists
        /// them.
        /// </summary>
        private void ChangeMultiRowsProperty(PropertyControl targetControl, object comboboxObject, string textboxValue, PropertyListSourceItem sourceData, List<int> targetRows, PropertyListColumnType targetColumnType)
        {

            if (targetColumnType == PropertyListColumnType.Encryption && (int)sourceData.EncryptionSource.ChangingValue == byte.MaxValue)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.Codecmode && Configuration.OnlineMode && (int)sourceData.CodecModeSource.ChangingValue == byte.MaxValue)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.BandBlock && sourceData.BandBlockSource.ChangingValue == null)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.UtilityBand && sourceData.UtilityBandSource.ChangingValue == null)
            {
                return;
            }
            if (targetColumnType == PropertyListColumnType.ReceiverBand && sourceData.ReceiverBandSource.ChangingValue == null)
            {
                return;
            }
            
            var message = new OpenProgressWindowMessage();
            // One step for the edited row plus one per target row. With 3 target rows, totalCount
            // is 4, the edited row ends at 0.25, and target row n ends at (n + 2) / 4, so the last
            // row reaches 1.0. Skipped rows advance the bar too.
            var totalCount = targetRows.Count + 1.0;

            // Cleared before the task starts, so errors from an earlier run do not raise the box
            // again. It then collects failures from every row.
            this.ExistsAnyErrors = false;

            var task = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);
            task.Task = progressControl =>
            {

                var channelMessage = $"Now setting {sourceData?.Receiver?.Name} [CH{sourceData?.ReceiverChannel?.ChannelIndex + 1}] ...";
                var progress = 0.0 / totalCount;
                // Progress and text travel as one tuple, so the window receives them together.
                progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);

                var result = true;

                if (targetColumnType == PropertyListColumnType.Codecmode)
                {
                    result = false;
                    if (this.Configuration.OnlineMode)
                    {
                        this.ExistsAnyErrors = !sourceData.CodecModeSource.SetValue((int)sourceData.CodecModeSource.ChangingValue);
                    }
                }
                else if (targetColumnType == PropertyListColumnType.Encryption)
                {
                    result = false;
                    this.ExistsAnyErrors = !sourceData.EncryptionSource.SetMode(sourceData.EncryptionSource.ChangingValue, sourceData.EncryptionSource.PasswordString);
                }
                else if (targetColumnType == PropertyListColumnType.BandBlock)
                {
                    sourceData.BandBlockSource.ChangeValueByChangingValue();
                }
                else if (targetColumnType == PropertyListColumnType.UtilityBand)
                {
                    sourceData.UtilityBandSource.ChangeValueByChangingValue();
                }
                else if (targetColumnType == PropertyListColumnType.ReceiverBand)
                {
                    sourceData.ReceiverBandSource.ChangeValueByChangingValue();
                }

                if (result)
                {
                    IDevicePropertyDataSource destinationSource = sourceData.DataSourceFor(targetColumnType) as IDevicePropertyDataSource;

                    destinationSource?.WaitUntilEditingTaskDone();
                }

                progress = 1.0 / totalCount;
                progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);

                var skipRows = new List<int>();
                // Built once per run, from the edited row's device and the target rows, before any
                // target row is written.
                this.GenerateSkipRows(targetColumnType, sourceData, targetRows, ref skipRows);

                for (var row = 0; row < targetRows.Count; ++row)
                {
                    // Abort is checked once per target row, so the row in progress always finishes
                    // and rows already written stay written.
                    if (task.IsAborted)
                    {
                        break;
                    }

                    var rowIndex = targetRows[row];
                    var rowData = this.PropertyListSourceItems.ElementAt(rowIndex);

                    if (rowData == null)
                    {
                        progress = (row + 2) / totalCount;
                        progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);
                        continue;
                    }

                    if (skipRows.Contains(rowIndex))
                    {
                        // A skipped row still names its channel in the progress text, so the text
                        // keeps pace with the bar.
                        channelMessage = $"Now setting {rowData.Receiver?.Name} [CH{rowData.ReceiverChannel?.ChannelIndex + 1}] ...";
                        progress = (row + 2) / totalCount;
                        progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);
                        continue;
                    }

                    if (rowData.IsInvisibleRowItem)
                    {
                        progress = (row + 2) / totalCount;
                        progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);
                        continue;
                    }

                    channelMessage = $"Now setting {rowData.Receiver?.Name} [CH{rowData.ReceiverChannel?.ChannelIndex + 1}] ...";
                    // progress still holds the previous row's value at this point; it only
                    // advances after the write.
                    progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);

                    // A row without a data source for this column, or with a disabled one, gets no
                    // combo or text write and no error mark. The time reset through TextBlock
                    // ignores isEnabled.
                    var isEnabled = false;
                    var prevSourceEditMode = DevicePropertySourceEditMode.Default;
                    var dataSource = rowData.DataSourceFor(targetColumnType) as IDevicePropertyDataSource;
                    if (dataSource != null)
                    {
                        prevSourceEditMode = dataSource.EditMode;
                        // Sync edit mode is held only for this row's write. The previous mode is
                        // put back in finally, even if the write throws.
                        dataSource.EditMode = DevicePropertySourceEditMode.Sync;
                        isEnabled = dataSource.IsEnabled;
                    }

                    try
                    {
                        switch (targetControl)
                        {
                            case PropertyControl.ComboBox:
                                if (isEnabled)
                                {
                                    this.ChangePropertyOfComboBox(comboboxObject, sourceData, rowData, targetColumnType);
                                }
                                break;

                            case PropertyControl.TextBox:
                                if (isEnabled)
                                {
                                    this.ChangePropertyOfTextBox(textboxValue, rowData, targetColumnType);
                                }
                                break;

                            case PropertyControl.TextBlock:
                                this.ResetSingleRowTime(rowData);
                                break;
                        }
                    }
                    finally
                    {
                        if (dataSource != null)
                        {
                            dataSource.EditMode = prevSourceEditMode;
                        }
                    }

                    progress = (row + 2) / totalCount;
                    progressControl.ProgressSyncMessage = new Tuple<double, string>(progress, channelMessage);
                }

                // The pending codec and encryption values are cleared only here, after every row,
                // and also after an abort.
                if (targetColumnType == PropertyListColumnType.Codecmode)
                {
                    sourceData.CodecModeSource.ChangingValue = (CodecMode)byte.MaxValue;
                }
                else if (targetColumnType == PropertyListColumnType.Encryption)
                {
                    sourceData.EncryptionSource.ChangingValue = (EncryptionMode)byte.MaxValue;
                }

                // "success"か"fail"が見えるように
                Thread.Sleep(300);

                return true;
            };

            message.OwnerWindow = System.Windows.Application.Current.MainWindow;
            message.TitleSource = new StringSource { Value = this.PropertyListItemNames[(int)targetColumnType] };
            message.Task = task;
            // The task also serves as the aborter, so the window's Abort button ends the run
            // through task.IsAborted, which the row loop checks.
            message.Aborter = task;
            message.AbortCaption = "Abort";
            message.ProgressSource = task.ProgressSource;
            message.WaitInfo.WaitTime = 1;
            task.Run();

            // プログレスバーを呼び出します。
            Messenger.Default.Send(message, OpenProgressWindowMessage.Token);

            // ExistsAnyErrors is read after Send returns. If errors and an abort both happened,
            // only the error box appears.
            if (this.ExistsAnyErrors)
            {
                var errorMessage = new OpenMessageBoxMessage(
                        "Some settings are not applied to devices.\nSettings which are not applied are indicated by yellow on Property List.",
                        this.PropertyListItemNames[(int)targetColumnType],
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        MessageBoxResult.OK);

                Messenger.Default.Send(errorMessage, OpenMessageBoxMessage.Token);
            }
            else if (task.IsAborted)
            {
                var errorMessage = new OpenMessageBoxMessage(
                        "Aborted.",
                        this.PropertyListItemNames[(int)targetColumnType],
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        MessageBoxResult.OK);

                Messenger.Default.Send(errorMessage, OpenMessageBoxMessage.Token);
            }
        }

        /// <summary>
        /// ComboBoxの選択状態に基づき、開いているページの要素の情報を変更する
        /// </summary>
        private void ChangePropertyOfComboBox(object selectedObject, PropertyListSourceItem sourceData, PropertyListSourceItem rowData, PropertyListColumnType targetColumnType)
        {
            // Applies the combo choice to one target row. For most columns destinationSource
            // starts as the row's source and is cleared once a matching item is found, and
            // SelectedIndex changes only if it differs. If the row's list lacks the value,
            // destinationSource stays set and the row gets an error mark at the end. A row with no
            // source for the column leaves the loop unrun (i < null is false), destinationSource
            // is null, and no error is recorded. A null selection returns at once.
            if (selectedObject == null)
            {
                return;
            }

            IDevicePropertyDataSource destinationSource = null;

            switch (targetColumnType)
            {
                case PropertyListColumnType.PBANTATT_a:
                    // The PB columns compare the combo item's Value with each item of the row's
                    // list. GenerateSkipRows has already limited them to one row per portable base
                    // unit.
                    destinationSource = rowData.PBAntAttASource;

                    for (var i = 0; i < rowData.PBAntAttASource?.Items.Count; ++i)
                    {
                        if (rowData.PBAntAttASource.Items.ElementAt(i).Value == ((AntAttSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBAntAttASource.SelectedIndex != i)
                            {
                                rowData.PBAntAttASource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.PBANTATT_b:
                    destinationSource = rowData.PBAntAttBSource;

                    for (var i = 0; i < rowData.PBAntAttBSource?.Items.Count; ++i)
                    {
                        if (rowData.PBAntAttBSource.Items.ElementAt(i).Value == ((AntAttSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBAntAttBSource.SelectedIndex != i)
                            {
                                rowData.PBAntAttBSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;
                case PropertyListColumnType.PBANTDCOutput:
                    destinationSource = rowData.PBAntDCOutSource;

                    for (var i = 0; i < rowData.PBAntDCOutSource?.Items.Count; ++i)
                    {
                        if (rowData.PBAntDCOutSource.Items.ElementAt(i).Value == ((AntDCOutSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBAntDCOutSource.SelectedIndex != i)
                            {
                                rowData.PBAntDCOutSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;


                case PropertyListColumnType.AnalogOUTLevel:
                    destinationSource = rowData.PBAnalogOutputLevelSource;

                    for (var i = 0; i < rowData.PBAnalogOutputLevelSource?.Items.Count; ++i)
                    {
                        if (rowData.PBAnalogOutputLevelSource.Items.ElementAt(i).Value == ((AnalogOutputLevelSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBAnalogOutputLevelSource.SelectedIndex != i)
                            {
                                rowData.PBAnalogOutputLevelSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.AESEBULVL:
                    destinationSource = rowData.PBAesEbuLvlSource;

                    for (var i = 0; i < rowData.PBAesEbuLvlSource?.Items.Count; ++i)
                    {
                        if (rowData.PBAesEbuLvlSource.Items.ElementAt(i).Value == ((AesEbuLvlSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBAesEbuLvlSource.SelectedIndex != i)
                            {
                                rowData.PBAesEbuLvlSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.PBSyncSource:
                    destinationSource = rowData.PBWordSyncSource;

                    for (var i = 0; i < rowData.PBWordSyncSource?.Items.Count; ++i)
                    {
                        if (rowData.PBWordSyncSource.Items.ElementAt(i).Value == ((WordSyncSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBWordSyncSource.SelectedIndex != i)
                            {
                                rowData.PBWordSyncSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.PhonesOutput:
                    destinationSource = rowData.PBHPMonitorModeSource;

                    for (var i = 0; i < rowData.PBHPMonitorModeSource?.Items.Count; ++i)
                    {
                        if (rowData.PBHPMonitorModeSource.Items.ElementAt(i).Value == ((HPMonitorModeSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PBHPMonitorModeSource.SelectedIndex != i)
                            {
                                rowData.PBHPMonitorModeSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.PBQLAlertSENS:
                    destinationSource = rowData.PBQLSensitivitySource;

                    // The cast is made before the row's source is checked, so selectedObject has
                    // to be an ItemsSourceItem<QLSensitivity> even for rows without that source.
                    var qlSensitivity = ((ItemsSourceItem<QLSensitivity>)selectedObject).Value;

                    for (var i = 0; i < rowData.PBQLSensitivitySource?.Items.Count; ++i)
                    {
                        if (rowData.PBQLSensitivitySource.Items.ElementAt(i).Value == qlSensitivity)
                        {
                            destinationSource = null;
                            if (rowData.PBQLSensitivitySource.SelectedIndex != i)
                            {
                                rowData.PBQLSensitivitySource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.ReceiverType:
                    // Receiver types match on Value.Type alone, so any entry of the same type
                    // counts as the chosen one.
                    destinationSource = rowData.ReceiverTypeSource;

                    for (var i = 0; i < rowData.ReceiverTypeSource?.Items.Count; ++i)
                    {
                        if (rowData.ReceiverTypeSource.Items.ElementAt(i).Value.Type == ((PropertyDeviceModelSourceItem)selectedObject).Value.Type)
                        {
                            destinationSource = null;
                            if (rowData.ReceiverTypeSource.SelectedIndex != i)
                            {
                                rowData.ReceiverTypeSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.ReceiverModel:
                    // The receiver model compares whole values with Equals against
                    // AvailableValues, and writes Value rather than an index.
                    destinationSource = rowData.DestinationSource;

                    for (var i = 0; i < rowData.DestinationSource?.AvailableValues.Count; ++i)
                    {
                        var item = rowData.DestinationSource.AvailableValues.ElementAt(i);
                        if (item.Equals(selectedObject))
                        {
                            destinationSource = null;
                            if (rowData.DestinationSource.Value != item)
                            {
                                rowData.DestinationSource.Value = item;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.BandBlock:
                {
                    // The band columns ignore selectedObject and copy the edited row's current
                    // value, then push it at once with ChangeValueByChangingValue. A row already
                    // on that value is left alone. A row whose available values lack it, or an
                    // edited row with no value, ends with an error mark.
                    DevicePropertyValueSource bandBlock = sourceData.BandBlockSource.Value;
                    destinationSource = rowData.BandBlockSource;

                    if (bandBlock != null)
                    {
                        for (var i = 0; i < rowData.BandBlockSource?.AvailableValues.Count; ++i)
                        {
                            var item = rowData.BandBlockSource.AvailableValues.ElementAt(i);
                            if (item.Equals(bandBlock))
                            {
                                destinationSource = null;
                                if (!rowData.BandBlockSource.Value.Equals(item))
                                {
                                    rowData.BandBlockSource.Value = item;
                                    rowData.BandBlockSource.ChangeValueByChangingValue();
                                }
                                break;
                            }
                        }
                    }
                }
                    break;

                case PropertyListColumnType.UtilityBand:
                    {
                        DevicePropertyValueSource utilityBand = sourceData.UtilityBandSource.Value;
                        destinationSource = rowData.UtilityBandSource;

                        if (utilityBand != null)
                        {
                            for (var i = 0; i < rowData.UtilityBandSource?.AvailableValues.Count; ++i)
                            {
                                var item = rowData.UtilityBandSource.AvailableValues.ElementAt(i);
                                if (item.Equals(utilityBand))
                                {
                                    destinationSource = null;
                                    if (!rowData.UtilityBandSource.Value.Equals(item))
                                    {
                                        rowData.UtilityBandSource.Value = item;
                                        rowData.UtilityBandSource.ChangeValueByChangingValue();
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;

                // Antenna attenuation goes through SetAntATTSpeceial and its fallbacks.
                // destinationSource stays null, so these columns never add a mark here or raise
                // the error box.
                case PropertyListColumnType.RxANTATT_a:
                    for (var i = 0; i < rowData.AntAttASource?.Items.Count; ++i)
                    {
                        SetAntATTSpeceial(rowData.Receiver, AntAttBranch.A, ((AntAttSourceItem)selectedObject).Value);
                    }
                    break;

                case PropertyListColumnType.RxANTATT_b:
                    for (var i = 0; i < rowData.AntAttBSource?.Items.Count; ++i)
                    {
                        SetAntATTSpeceial(rowData.Receiver, AntAttBranch.B, ((AntAttSourceItem)selectedObject).Value);
                    }
                    break;

                case PropertyListColumnType.RxANTATT_c:
                    for (var i = 0; i < rowData.AntAttBSource?.Items.Count; ++i)
                    {
                        SetAntATTSpeceial(rowData.Receiver, AntAttBranch.C, ((AntAttSourceItem)selectedObject).Value);
                    }
                    break;

                case PropertyListColumnType.RxANTATT_d:
                    for (var i = 0; i < rowData.AntAttBSource?.Items.Count; ++i)
                    {
                        SetAntATTSpeceial(rowData.Receiver, AntAttBranch.D, ((AntAttSourceItem)selectedObject).Value);
                    }
                    break;

                case PropertyListColumnType.RxANTDCOutput:
                    destinationSource = rowData.RxAntDCOutSource;

                    for (var i = 0; i < rowData.RxAntDCOutSource?.Items.Count; ++i)
                    {
                        if (rowData.RxAntDCOutSource.Items.ElementAt(i).Value == ((AntDCOutSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.RxAntDCOutSource.SelectedIndex != i)
                            {
                                rowData.RxAntDCOutSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.DiversitySetting:
                    destinationSource = rowData.DiversitySettingSource;

                    for (var i = 0; i < rowData.DiversitySettingSource?.Items.Count; ++i)
                    {
                        if (rowData.DiversitySettingSource.Items.ElementAt(i).Value == ((DiversitySettingSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.DiversitySettingSource.SelectedIndex != i)
                            {
                                rowData.DiversitySettingSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.MonitoringMode:
                    destinationSource = rowData.MonitoringModeSource;

                    for (var i = 0; i < rowData.MonitoringModeSource?.Items.Count; ++i)
                    {
                        if (rowData.MonitoringModeSource.Items.ElementAt(i).Value == ((MonitoringModeSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.MonitoringModeSource.SelectedIndex != i)
                            {
                                rowData.MonitoringModeSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.RxSyncSource:
                    destinationSource = rowData.RxWordSyncSource;

                    for (var i = 0; i < rowData.RxWordSyncSource?.Items.Count; ++i)
                    {
                        if (rowData.RxWordSyncSource.Items.ElementAt(i).Value == ((WordSyncSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.RxWordSyncSource.SelectedIndex != i)
                            {
                                rowData.RxWordSyncSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.DelayAdjust:
                {
                    var property = rowData.DelayAdjustSource.Value;
                    // Any combo text other than the Off constant means on. The value is written
                    // only when it changes, and this column records no error.
                    var value = selectedObject.ToString() == CommonConstants.Off ? false : true;
                    if (property != value)
                    {
                        rowData.DelayAdjustSource.Value = value;
                    }
                }
                    break;

                case PropertyListColumnType.SuboutSelect:
                    destinationSource = rowData.SuboutSelectSource;

                    for (var i = 0; i < rowData.SuboutSelectSource?.Items.Count; ++i)
                    {
                        if (rowData.SuboutSelectSource.Items.ElementAt(i).Value == ((SuboutSelectSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.SuboutSelectSource.SelectedIndex != i)
                            {
                                rowData.SuboutSelectSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.RxLock:
                    destinationSource = rowData.RXSettingLockSource;

                    for (var i = 0; i < rowData.RXSettingLockSource?.Items.Count; ++i)
                    {
                        if (rowData.RXSettingLockSource.Items.ElementAt(i).Value == ((RXSettingLockSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.RXSettingLockSource.SelectedIndex != i)
                            {
                                rowData.RXSettingLockSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.ReceiverBand:
                {
                    DevicePropertyValueSource receiverBand = sourceData.ReceiverBandSource.Value;
                    destinationSource = rowData.ReceiverBandSource;

                    if (receiverBand != null)
                    {
                        for (var i = 0; i < rowData.ReceiverBandSource?.AvailableValues.Count; ++i)
                        {
                            var item = rowData.ReceiverBandSource.AvailableValues.ElementAt(i);
                            if (item.Equals(receiverBand))
                            {
                                destinationSource = null;
                                if (!rowData.ReceiverBandSource.Value.Equals(item))
                                {
                                    rowData.ReceiverBandSource.Value = item;
                                    rowData.ReceiverBandSource.ChangeValueByChangingValue();
                                }
                                break;
                            }
                        }
                    }
                }
                    break;

                case PropertyListColumnType.Encryption:
                    {
                        // Online, the value is the edited row's pending ChangingValue; offline, it
                        // is the edited row's selected item. A value missing from this row's list
                        // leaves an error mark, while a failed SetMode sets ExistsAnyErrors
                        // without a mark.
                        EncryptionMode? encryptionMode = this.Configuration.OnlineMode ? (EncryptionMode?)sourceData.EncryptionSource.ChangingValue : sourceData.EncryptionSource.SelectedItem?.Value;
                        destinationSource = rowData.EncryptionSource;

                        if (encryptionMode != null)
                        {
                            for (var i = 0; i < rowData.EncryptionSource?.Items.Count; ++i)
                            {
                                if (rowData.EncryptionSource.Items.ElementAt(i).Value == encryptionMode)
                                {
                                    destinationSource = null;
                                    var result = true;
                                    // Password mode is always sent again, together with the edited
                                    // row's password, even when the row already shows Password. This
                                    // also applies a password that has changed. Other modes are
                                    // sent only when they differ.
                                    if (encryptionMode == EncryptionMode.Password)
                                    {
                                        result = rowData.EncryptionSource.SetMode((EncryptionMode)encryptionMode, sourceData.EncryptionSource.PasswordString);
                                    }
                                    else if (rowData.EncryptionSource.SelectedItem == null || rowData.EncryptionSource.SelectedItem.Value != encryptionMode)
                                    {
                                        result = rowData.EncryptionSource.SetMode((EncryptionMode)encryptionMode);
                                    }

                                    if (!result)
                                    {
                                        this.ExistsAnyErrors = true;
                                    }
                                    
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case PropertyListColumnType.Codecmode:
                    {
                        // Follows the same source rule as encryption. The row is set by index, and
                        // only when its index differs, so rows already in that mode send nothing.
                        CodecMode? codecMode = this.Configuration.OnlineMode ? (CodecMode?)sourceData.CodecModeSource.ChangingValue : sourceData.CodecModeSource.SelectedItem?.Value;
                        destinationSource = rowData.CodecModeSource;

                        if (codecMode != null)
                        {
                            for (var i = 0; i < rowData.CodecModeSource?.Items.Count; ++i)
                            {
                                if (rowData.CodecModeSource.Items.ElementAt(i).Value == codecMode)
                                {
                                    destinationSource = null;
                                    if (rowData.CodecModeSource.SelectedIndex != i && !rowData.CodecModeSource.SetValue(i))
                                    {
                                        this.ExistsAnyErrors = true;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case PropertyListColumnType.BALOutLevel:
                    destinationSource = rowData.AnalogOutputLevelSource;
                    for (var i = 0; i < rowData.AnalogOutputLevelSource?.Items.Count; ++i)
                    {
                        if (rowData.AnalogOutputLevelSource.Items.ElementAt(i).Value == ((AnalogOutputLevelSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.AnalogOutputLevelSource.SelectedIndex != i)
                            {
                                rowData.AnalogOutputLevelSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.Output1Level:
                    destinationSource = rowData.Output1LevelSource;

                    for (var i = 0; i < rowData.Output1LevelSource?.Items.Count; ++i)
                    {
                        if (rowData.Output1LevelSource.Items.ElementAt(i).Value == ((Output1LevelSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.Output1LevelSource.SelectedIndex != i)
                            {
                                rowData.Output1LevelSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.GroundLift:
                    destinationSource = rowData.GroundLiftSource;

                    for (var i = 0; i < rowData.GroundLiftSource?.Items.Count; ++i)
                    {
                        if (rowData.GroundLiftSource.Items.ElementAt(i).Value == ((GroundLiftSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.GroundLiftSource.SelectedIndex != i)
                            {
                                rowData.GroundLiftSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.AFOutput:
                    destinationSource = rowData.AFOutputSource;

                    for (var i = 0; i < rowData.AFOutputSource?.Items.Count; ++i)
                    {
                        if (rowData.AFOutputSource.Items.ElementAt(i).Value == ((AFOutputSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.AFOutputSource.SelectedIndex != i)
                            {
                                rowData.AFOutputSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.TransmitterType:
                    destinationSource = rowData.TransmitterTypeSource;

                    for (var i = 0; i < rowData.TransmitterTypeSource?.Items.Count; ++i)
                    {
                        // Transmitter types match on their Code; null items in the row's list are
                        // passed over.
                        if (rowData.TransmitterTypeSource.Items != null)
                        {
                            var item = rowData.TransmitterTypeSource.Items.ElementAt(i);
                            if (item != null && item.Value.Code == ((ItemsSourceItem<TransmitterTypeInfo>)selectedObject).Value.Code)
                            {
                                destinationSource = null;
                                if (rowData.TransmitterTypeSource.SelectedIndex != i)
                                {
                                    rowData.TransmitterTypeSource.SelectedIndex = i;
                                }
                                break;
                            }
                        }
                    }
                    break;

                case PropertyListColumnType.PowerSave:
                    destinationSource = rowData.PowerSaveSource;

                    for (var i = 0; i < rowData.PowerSaveSource?.Items.Count; ++i)
                    {
                        if (rowData.PowerSaveSource.Items.ElementAt(i).Value == ((ItemsSourceItem<PowerSave>)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PowerSaveSource.SelectedIndex != i)
                            {
                                rowData.PowerSaveSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.RFPower:
                    // RF power bypasses destinationSource. A missing or disabled source is skipped
                    // silently, and SetRFPowerSpecial records its own errors and sets
                    // ExistsAnyErrors through AddErrorToDeviceProperty.
                    if (rowData.RFPowerSource != null)
                    {
                        if (rowData.RFPowerSource.IsEnabled)
                        {
                            this.SetRFPowerSpecial(rowData.ReceiverChannel, ((ItemsSourceItem<RFPowerInfo>)selectedObject).Value);
                        }
                    }
                    break;

                case PropertyListColumnType.InputLevel:
                    destinationSource = rowData.InputLevelSource;

                    for (var i = 0; i < rowData.InputLevelSource?.Items.Count; ++i)
                    {
                        if (rowData.InputLevelSource.Items.ElementAt(i).Value == ((InputLevelSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.InputLevelSource.SelectedIndex != i)
                            {
                                rowData.InputLevelSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.Plus48V:
                    destinationSource = rowData.PhantomStatusSource;

                    for (var i = 0; i < rowData.PhantomStatusSource?.Items.Count; ++i)
                    {
                        if (rowData.PhantomStatusSource.Items.ElementAt(i).Value == ((ItemsSourceItem<PhantomStatus>)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.PhantomStatusSource.SelectedIndex != i)
                            {
                                rowData.PhantomStatusSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.BatteryDisplay:
                    destinationSource = rowData.BatteryDisplayModeSource;

                    for (var i = 0; i < rowData.BatteryDisplayModeSource?.Items.Count; ++i)
                    {
                        if (rowData.BatteryDisplayModeSource.Items.ElementAt(i).Value == ((BatteryDisplayModeSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.BatteryDisplayModeSource.SelectedIndex != i)
                            {
                                rowData.BatteryDisplayModeSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.InternalSG:
                    destinationSource = rowData.InternalSGSource;

                    for (var i = 0; i < rowData.InternalSGSource?.Items.Count; ++i)
                    {
                        if (rowData.InternalSGSource.Items.ElementAt(i).Value == ((InternalSGSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.InternalSGSource.SelectedIndex != i)
                            {
                                rowData.InternalSGSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.PowerSWLock:
                    destinationSource = rowData.TXLockSource;

                    for (var i = 0; i < rowData.TXLockSource?.Items.Count; ++i)
                    {
                        if (rowData.TXLockSource.Items.ElementAt(i).Value == ((TXLockSourceItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.TXLockSource.SelectedIndex != i)
                            {
                                rowData.TXLockSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.RFRemote:
                    {
                        var property = rowData.RFRemoteSource.Value;
                        // Same on/off rule as DelayAdjust: any text other than the Off constant
                        // means on, written only on change.
                        var value = selectedObject.ToString() == CommonConstants.Off ? false : true;
                        if (property != value)
                        {
                            rowData.RFRemoteSource.Value = value;
                        }
                    }
                    break;

                case PropertyListColumnType.DanteIDMode:
                    destinationSource = rowData.DanteIDModeSource;
                    for (var i = 0; i < rowData.DanteIDModeSource?.Items.Count; ++i)
                    {
                        if (rowData.DanteIDModeSource.Items.ElementAt(i).Value == ((DanteIDModeItem)selectedObject).Value)
                        {
                            destinationSource = null;
                            if (rowData.DanteIDModeSource.SelectedIndex != i)
                            {
                                rowData.DanteIDModeSource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;

                case PropertyListColumnType.RxQLAlertSENS:
                    destinationSource = rowData.RxQLSensitivitySource;

                    var rqlSensitivity = ((ItemsSourceItem<QLSensitivity>)selectedObject).Value;
                    for (var i = 0; i < rowData.RxQLSensitivitySource?.Items.Count; ++i)
                    {
                        if (rowData.RxQLSensitivitySource.Items.ElementAt(i).Value == rqlSensitivity)
                        {
                            destinationSource = null;
                            if (rowData.RxQLSensitivitySource.SelectedIndex != i)
                            {
                                rowData.RxQLSensitivitySource.SelectedIndex = i;
                            }
                            break;
                        }
                    }
                    break;
                // Base unit type and PB name take no combo write; PB name is changed through the
                // text box path instead.
                case PropertyListColumnType.BaseUnitType:
                case PropertyListColumnType.PBName:
                default:
                    break;
            }

            // Any case that left destinationSource set gives this row one UndefinedError mark and
            // turns on the error box.
            if (destinationSource != null)
            {
                AddErrorToDataSource(destinationSource);
                this.ExistsAnyErrors = true;
            }
        }

        /// <summary>
        /// TextBoxの状態に基づき、開いているページの要素の情報を変更する
        /// </summary>
        private void ChangePropertyOfTextBox(string value, PropertyListSourceItem rowData, PropertyListColumnType targetColumnType)
        {
            // Writes text to the row's source for the text-editable columns. Each value is written
            // only when it differs, except the channel label, which is always assigned. Any other
            // column throws ArgumentException, so callers have to pass one of these columns.
            switch (targetColumnType)
            {
                case PropertyListColumnType.PBName:
                    if (rowData.PBNameSource.Value != value)
                    {
                        rowData.PBNameSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.ReceiverName:
                    if (rowData.ReceiverNameSource.Value != value)
                    {
                        rowData.ReceiverNameSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.DanteID:
                    if (rowData.DanteIDSource.Value != value)
                    {
                        rowData.DanteIDSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.Output1Level:
                    if (rowData.Output1LevelSource.Value != value)
                    {
                        rowData.Output1LevelSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.UNBALOutATT:
                    if (rowData.UnbalOutAttSource.Value != value)
                    {
                        rowData.UnbalOutAttSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.RXChannelLabel:
                    rowData.RXChannelLabelSource.Value = value;
                    break;
                case PropertyListColumnType.TransmitterName:
                    if (rowData.TransmitterNameSource.Value != value)
                    {
                        rowData.TransmitterNameSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.ATT:
                    if (rowData.AttSource.Value != value)
                    {
                        rowData.AttSource.Value = value;
                    }
                    break;
                case PropertyListColumnType.LCF:
                    if (rowData.LcfSource.Value != value)
                    {
                        rowData.LcfSource.Value = value;
                    }
                    break;
                default:
                    throw new ArgumentException("targetColumnType");
            }
        }

        /// <summary>
        /// Fills skipRows with target rows whose device-wide setting is already covered. PB columns
        /// key on the row's portable base unit, and receiver-wide columns key on the receiver; the
        /// edited row's device counts as done, and rows with no device are skipped. For example,
        /// with the edited row on R0, targets 2 and 3 on R1, and target 5 on R2, skipRows becomes
        /// [3]; if the edited row were on R1, rows 2 and 3 would both be skipped. Every other
        /// column skips nothing.
        /// </summary>
        private void GenerateSkipRows(PropertyListColumnType targetColumnType, PropertyListSourceItem sourceData, List<int> targetRows, ref List<int> skipRows)
        {
            switch (targetColumnType)
            {
                case PropertyListColumnType.PBName:
                case PropertyListColumnType.PBANTATT_a:
                case PropertyListColumnType.PBANTATT_b:
                case PropertyListColumnType.PBANTDCOutput:
                case PropertyListColumnType.AnalogOUTLevel:
                case PropertyListColumnType.AESEBULVL:
                case PropertyListColumnType.PBSyncSource:
                case PropertyListColumnType.PhonesOutput:
                case PropertyListColumnType.PBQLAlertSENS:
                    var processedPBs = new List<IPortableBaseUnit>();
                    if (sourceData.PBUnit != null)
                    {
                        processedPBs.Add(sourceData.PBUnit);
                    }

                    foreach (var targetRow in targetRows)
                    {
                        var rowData = PropertyListSourceItems.ElementAt(targetRow);

                        if (rowData.PBUnit != null && !processedPBs.Contains(rowData.PBUnit))
                        {
                            processedPBs.Add(rowData.PBUnit);
                        }
                        else
                        {
                            skipRows.Add(targetRow);
                        }
                    }
                    break;
                case PropertyListColumnType.PBAlertfunction:
                    break;

                case PropertyListColumnType.ReceiverType:
                case PropertyListColumnType.ReceiverModel:
                case PropertyListColumnType.ReceiverName:
                case PropertyListColumnType.DanteIDMode:
                case PropertyListColumnType.DanteID:
                case PropertyListColumnType.BandBlock:
                case PropertyListColumnType.UtilityBand:
                case PropertyListColumnType.RxANTATT_a:
                case PropertyListColumnType.RxANTATT_b:
                case PropertyListColumnType.RxANTATT_c:
                case PropertyListColumnType.RxANTATT_d:
                case PropertyListColumnType.RxANTDCOutput:
                case PropertyListColumnType.DiversitySetting:
                case PropertyListColumnType.MonitoringMode:
                case PropertyListColumnType.RxSyncSource:
                case PropertyListColumnType.DelayAdjust:
                case PropertyListColumnType.SuboutSelect:
                case PropertyListColumnType.RxQLAlertSENS:
                case PropertyListColumnType.RxLock:
                    var processedRxs = new List<IReceiver>();
                    if (sourceData.Receiver != null)
                    {
                        processedRxs.Add(sourceData.Receiver);
                    }

                    foreach (var targetRow in targetRows)
                    {
                        var rowData = PropertyListSourceItems.ElementAt(targetRow);

                        if (rowData.Receiver != null && !processedRxs.Contains(rowData.Receiver))
                        {
                            processedRxs.Add(rowData.Receiver);
                        }
                        else
                        {
                            skipRows.Add(targetRow);
                        }
                    }
                    break;

                case PropertyListColumnType.RxAlertfunction:
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region GP/CH Property

        /// <summary>
        /// Collects the displayable receiver channels of the chosen rows on the current page, then
        /// opens the GP/CH window for them. Online, a channel is kept only if its receiver is alive
        /// and its power switch reports on for that channel index; offline, every displayable
        /// channel is kept. The command runs with a null window parameter.
        /// </summary>
        public void ShowGpChSelectionWindow(List<int> targetRows)
        {
            this.ReceiverChannels.Clear();
            if (this.CurrentPage?.Channels != null)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    IReceiver receiver = this.CurrentPage.Channels.ElementAt(i)?.AssociatedReceiver;
                    if (receiver == null)
                    {
                        continue;
                    }

                    if (targetRows.IndexOf(i) < 0)
                    {
                        continue;
                    }

                    IReceiverChannel channel = this.CurrentPage?.Channels?.ElementAt(i)?.ReceiverChannel;
                    if (channel == null || !channel.IsDisplayable)
                    {
                        continue;
                    }

                    if (Configuration.OnlineMode)
                    {
                        // IsPowerSwOn is asked per channel index, so each channel of a
                        // multi-channel receiver is judged on its own.
                        if (receiver.Alive && receiver.Status.CommonStatus.IsPowerSwOn(channel.ChannelIndex))
                        {
                            this.ReceiverChannels.Add(channel);
                        }
                    }
                    else
                    {
                        this.ReceiverChannels.Add(channel);
                    }
                }
            }

            this.ShowGpChSelectionWindowCommand.Execute(null);
        }

        /// <summary>
        /// A new RelayCommand is built on every read. It sends ReceiverChannels as the last Show
        /// call filled it.
        /// </summary>
        private ICommand ShowGpChSelectionWindowCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                    {
                        LogOP.Info($"@OPERATION PropertyListGpChSelection");

                        Messenger.Default.Send(new OpenGpChSelectionWindowMessage(this.ReceiverChannels, window),
                            OpenGpChSelectionWindowMessage.Token);
                    }, false
                );
            }
        }
        #endregion

        #region PBAlertFunction Property

        /// <summary>
        /// Counts the chosen rows whose receiver sits in a PB device and collects each such PB
        /// once. For example, four rows on two PBs give a count of 4 and two units. Unlike the Rx
        /// alert window, this path has no online or alive filter.
        /// </summary>
        public void ShowPBAlertFunctionSettingWindow(List<int> targetRows)
        {
            this.PortableBaseUnits.Clear();
            this.SelectedChannelsCount = 0;
            if (this.CurrentPage?.Channels != null)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    var receiver = this.CurrentPage.Channels.ElementAt(i)?.AssociatedReceiver;
                    if (receiver != null &&
                        receiver.ParentDevice != null &&
                        receiver.ParentDevice.Type == DeviceType.PB &&
                        receiver != null &&
                        targetRows.IndexOf(i) >= 0)
                    {
                        SelectedChannelsCount++;
                        IDevice pb = receiver.ParentDevice;
                        // The Contains check compares the PB as a device, so each PB enters the
                        // list only once, even when several rows share it.
                        if (!this.PortableBaseUnits.Contains<IDevice>(pb))
                        {
                            this.PortableBaseUnits.Add(pb as IPortableBaseUnit);
                        }
                    }
                }
            }

            this.ShowPBAlertFunctionSettingWindowCommand.Execute(null);
        }

        /// <summary>
        /// Built fresh on each read, like the GP/CH command; it sends the PB list and row count
        /// from the last Show call.
        /// </summary>
        private ICommand ShowPBAlertFunctionSettingWindowCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                    {
                        LogOP.Info($"@OPERATION PropertyList/PBAlertFunctionSetting");

                        Messenger.Default.Send(new OpenPBAlertFunctionSettingWindowMessage(this.PortableBaseUnits, this.SelectedChannelsCount, window),
                            OpenPBAlertFunctionSettingWindowMessage.Token);
                    }, false
                );
            }
        }
        #endregion

        #region RxAlertFunction Property

        /// <summary>
        /// Works like the PB version, but for receivers: SelectedChannelsCount counts rows and the
        /// list holds each receiver once, so two rows on one receiver give a count of 2 and one
        /// receiver. Online, only alive receivers count.
        /// </summary>
        public void ShowAlertFunctionSettingWindow(List<int> targetRows)
        {
            this.Receivers.Clear();
            this.SelectedChannelsCount = 0;
            if (this.CurrentPage?.Channels != null)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    IReceiver receiver = this.CurrentPage.Channels.ElementAt(i)?.AssociatedReceiver;

                    if (receiver != null && targetRows.IndexOf(i) >= 0)
                    {
                        if (Configuration.OnlineMode)
                        {
                            if (receiver.Alive)
                            {
                                SelectedChannelsCount++;
                                if (!this.Receivers.Contains(receiver))
                                {
                                    this.Receivers.Add(receiver);
                                }
                            }
                        }
                        else
                        {
                            SelectedChannelsCount++;
                            if (!this.Receivers.Contains(receiver))
                            {
                                this.Receivers.Add(receiver);
                            }
                        }
                        
                    }
                }
            }

            this.ShowAlertFunctionSettingWindowCommand.Execute(null);
        }

        private ICommand ShowAlertFunctionSettingWindowCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                    {
                        LogOP.Info($"@OPERATION PropertyList/AlertFunctionSetting");

                        Messenger.Default.Send(new OpenAlertFunctionSettingWindowMessage(this.Receivers, this.SelectedChannelsCount, window),
                            OpenAlertFunctionSettingWindowMessage.Token);
                    }, false
                );
            }
        }
        #endregion

        #region Lock/Unlock Property


        /// <summary>
        /// Writes the grid's selection back to the shared channel selection. Selected rows are
        /// added if they are not selected yet, and every other row with a device is removed if it
        /// is selected. The handler stays detached for the whole pass, so these writes do not
        /// return through ReflectChannelSelectionToView and disturb the view's selection or scroll
        /// position.
        /// </summary>
        public void OnChangedPropertyListSelection(List<int> selectedIndexList)
        {
            // 選択の同期とスクロール処理は行わずに選択内容のみ同期
            this.ChannelSelection.Changed -= this.ChannelSelection_Changed;
            foreach (var rowIndex in selectedIndexList)
            {
                IReceiver receiver = this.CurrentPage.Channels.ElementAt(rowIndex)?.AssociatedReceiver;
                IReceiverChannel channel = this.CurrentPage.Channels.ElementAt(rowIndex)?.ReceiverChannel;
                if (receiver != null && channel != null)
                {
                    if (!this.ChannelSelection.IsChannelSelected(receiver, channel.ChannelIndex))
                    {
                        this.ChannelSelection.Add(receiver, channel.ChannelIndex, true);
                    }
                }
            }

            for (var rowIndex = 0; rowIndex < this.CurrentPage.Channels.Count(); ++rowIndex)
            {
                var channel = this.CurrentPage.Channels.ElementAt(rowIndex);
                if (channel != null && channel.AssociatedReceiver != null && !selectedIndexList.Contains(rowIndex))
                {
                    IReceiver receiver = channel.AssociatedReceiver;
                    IReceiverChannel receiverChannel = channel.ReceiverChannel;
                    if (receiver != null && receiverChannel != null)
                    {
                        if (this.ChannelSelection.IsChannelSelected(receiver, receiverChannel.ChannelIndex))
                        {
                            this.ChannelSelection.Remove(receiver, receiverChannel.ChannelIndex);
                        }
                    }
                }
            }
            this.ChannelSelection.Changed += this.ChannelSelection_Changed;
        }

        /// <summary>
        /// Toggles the list lock. Unlocking asks for the stored lock password through a
        /// confirmation window and changes nothing unless the window reports success; locking needs
        /// no password. Either way, every row's SettingLockSource.Locked follows, and rows without
        /// one are passed over. The command can execute only while the global lock setting is on.
        /// </summary>
        public ICommand ButtonLockUnlock
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        LogOP.Info($"@OPERATION PropertyList/LockUnlock");

                        if (this.IsPrivateLocked)
                        {
                            var message = new OpenPasswordConfirmationWindowMessage(this.DwlNc.General.LockPassword, Application.Current.MainWindow);
                            Messenger.Default.Send(message, OpenPasswordConfirmationWindowMessage.Token);

                            // ReturnPasswordConfirmation on the message is read right after Send,
                            // so the window handler has to set it before Send returns.
                            if (message.ReturnPasswordConfirmation)
                            {
                                ContentLockButton = BUTTON_LOCK_SETTINGS;
                                IsPrivateLocked = false;
                                UnlockSettingControl();

                                for (int i = 0; i < FixedValue.MaxStatusViewerChannelCount; i++)
                                {
                                    if (PropertyListSourceItems[i].SettingLockSource != null)
                                    {
                                        PropertyListSourceItems[i].SettingLockSource.Locked = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                            IsPrivateLocked = true;
                            LockSettingControl();

                            for (int i = 0; i < FixedValue.MaxStatusViewerChannelCount; i++)
                            {
                                if (PropertyListSourceItems[i].SettingLockSource != null)
                                {
                                    PropertyListSourceItems[i].SettingLockSource.Locked = true;
                                }
                            }
                        }

                    }, () =>
                    {
                        return SettingLockSetting.IsLocked;

                    }, false
                );
            }
        }

        /// <summary>
        /// Flag whose reads and writes both lock on this instance; it raises no change
        /// notification.
        /// </summary>
        private bool returnPasswordConfirmation = false;

        public bool ReturnPasswordConfirmation
        {
            get
            {
                lock (this)
                {
                    return this.returnPasswordConfirmation;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.returnPasswordConfirmation != value)
                    {
                        this.returnPasswordConfirmation = value;
                    }
                }
            }
        }

        #endregion

        #region ClearIndication Property

        /// <summary>
        /// Clears the column indications on every slot, placeholders included.
        /// </summary>
        public ICommand ClearIndicationCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        foreach (var item in PropertyListSourceItems)
                        {
                            item.ClearColumnsIndications();
                        }
                    }, false
                );
            }
        }
        #endregion

        #region ExecuteUpDownCommand

        /// <summary>
        /// Steps the main row's Output1 level, UNBAL ATT, ATT or LCF value up or down through that
        /// row's own commands, then copies the result to the other selected rows through the text
        /// box path. Any other column returns at once.
        /// </summary>
        public void ExecuteUpDownCommand(bool isUp, PropertyListColumnType targetType, int mainRowIndex, List<int> allSelectedRowIndexList)
        {
            var rowData = PropertyListSourceItems[mainRowIndex];

            switch (targetType)
            {
                case PropertyListColumnType.Output1Level:
                    if (isUp)
                    {
                        rowData.Output1LevelSource.UpCommand.Execute(null);
                    }
                    else
                    {
                        rowData.Output1LevelSource.DownCommand.Execute(null);
                    }
                    break;

                case PropertyListColumnType.UNBALOutATT:
                    if (isUp)
                    {
                        rowData.UnbalOutAttSource.UpCommand.Execute(null);
                    }
                    else
                    {
                        rowData.UnbalOutAttSource.DownCommand.Execute(null);
                    }
                    break;
                case PropertyListColumnType.ATT:
                    if (isUp)
                    {
                        rowData.AttSource.UpCommand.Execute(null);
                    }
                    else
                    {
                        rowData.AttSource.DownCommand.Execute(null);
                    }
                    break;
                case PropertyListColumnType.LCF:
                    if (isUp)
                    {
                        rowData.LcfSource.UpCommand.Execute(null);
                    }
                    else
                    {
                        rowData.LcfSource.DownCommand.Execute(null);
                    }
                    break;

                default:
                    return;
            }

            // 複数行選択なら同じ値を設定する
            if (allSelectedRowIndexList.Count > 1)
            {
                // Removes the main row from the caller's own list, so the caller sees it changed.
                // The remaining rows become the target rows of ChangeMultiRowsProperty.
                allSelectedRowIndexList.Remove(mainRowIndex);
                switch (targetType)
                {
                    case PropertyListColumnType.Output1Level:
                        this.OnChangedPropertyOfTextBox(rowData.Output1LevelSource.Value, mainRowIndex, allSelectedRowIndexList, PropertyListColumnType.Output1Level);
                        break;
                    case PropertyListColumnType.UNBALOutATT:
                        this.OnChangedPropertyOfTextBox(rowData.UnbalOutAttSource.Value, mainRowIndex, allSelectedRowIndexList, PropertyListColumnType.UNBALOutATT);
                        break;
                    case PropertyListColumnType.ATT:
                        this.OnChangedPropertyOfTextBox(rowData.AttSource.Value, mainRowIndex, allSelectedRowIndexList, PropertyListColumnType.ATT);
                        break;
                    case PropertyListColumnType.LCF:
                        this.OnChangedPropertyOfTextBox(rowData.LcfSource.Value, mainRowIndex, allSelectedRowIndexList, PropertyListColumnType.LCF);
                        break;
                    default:

                        break;
                }
            }
        }

        #endregion

        #region ResetMultiRowTimes

        /// <summary>
        /// Resets uptime on the rows in extraRows through the TextBlock path of
        /// ChangeMultiRowsProperty, with progress and abort. The main row only names the first
        /// progress step and has its Time data source waited on; it is reset only if extraRows also
        /// lists it.
        /// </summary>
        public void ResetMultiRowTimes(int mainRowIndex, List<int> extraRows)
        {
            var sourceData = PropertyListSourceItems.ElementAt(mainRowIndex);
            this.ChangeMultiRowsProperty(PropertyControl.TextBlock, null, null, sourceData, extraRows, PropertyListColumnType.Time);
        }

        /// <summary>
        /// Blank rows have no channel and are passed over. A disabled reset operation is not run
        /// and records no error.
        /// </summary>
        private void ResetSingleRowTime(PropertyListSourceItem rowItem)
        {
            var channel = rowItem.ReceiverChannel;
            if (channel != null)
            {
                var resetOperation = channel.ResetUptimeOperation;
                if (resetOperation.IsEnabled)
                {
                    resetOperation.Execute();
                }
            }
        }
        #endregion

        /// <summary>
        /// Out-of-range indexes, negative ones included, count as blank, so callers can test any
        /// index without checking it first.
        /// </summary>
        public bool IsBlankRow(int index)
        {
            if (index < 0 || PropertyListSourceItems.Count <= index)
            {
                return true;
            }

            return PropertyListSourceItems[index].IsBlankRowItem;
        }

        #region 異常値判定用チャンネル情報取得

        /// <summary>
        /// Receiver IP / CH
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public string getReceiverChannelStr(int rowIndex)
        {
            // Gives text such as [address][CH-2] for ChannelIndex 1; a missing address leaves the
            // first brackets empty. The row has to hold a receiver and a channel, since both are
            // dereferenced directly.
            var rowData = PropertyListSourceItems.ElementAt(rowIndex);

            return "[" + rowData.Receiver.IPAddress?.ToString() + "]" +
                        "[CH-" + (rowData.ReceiverChannel.ChannelIndex + 1).ToString() + "]";
        }

        /// <summary>
        /// Receiver IP / Model
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public string getReceiverReceiverModelStr(int rowIndex)
        {
            var rowData = PropertyListSourceItems.ElementAt(rowIndex);

            // The model text comes from the model source's selected item and is empty when nothing
            // is selected; the row must hold a receiver.
            return "[" + rowData.Receiver.IPAddress?.ToString() + "]" +
                       "[" + rowData.ReceiverModelSource.SelectedItem?.ToString() + "]";
        }

        /// <summary>
        /// Receiver IP / CH / TransmitterType
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public string getReceiverChannelTransmitterTypeStr(int rowIndex)
        {
            var rowData = PropertyListSourceItems.ElementAt(rowIndex);

            // Same layout as getReceiverChannelStr with the selected transmitter type appended; it
            // is empty when no type is selected.
            return "[" + rowData.Receiver.IPAddress?.ToString() + "]" +
                        "[CH-" + (rowData.ReceiverChannel.ChannelIndex + 1).ToString() + "]" +
                        "[" + rowData.TransmitterTypeSource.SelectedItem?.ToString() + "]";
        }

        /// <summary>
        /// Receiver IP / BaseUnit
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public string getReceiverPBTypeStr(int rowIndex)
        {
            var rowData = PropertyListSourceItems.ElementAt(rowIndex);

            // The base unit part comes from the PB type source's selected item and is empty when
            // none is selected.
            return "[" + rowData.Receiver.IPAddress?.ToString() + "]" +
                        "[" + rowData.PBTypeSource.SelectedItem?.ToString() + "]";
        }

        #endregion 

        #region IP Address read

        private bool isReadRxIPAddress;

        /// <summary>
        /// Lock-guarded flag that raises its notification while still holding the lock.
        /// </summary>
        public bool IsReadRxIPAddress
        {
            get
            {
                lock(this)
                {
                    return isReadRxIPAddress;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.isReadRxIPAddress != value)
                    {
                        this.isReadRxIPAddress = value;
                        this.RaisePropertyChanged("IsReadRxIPAddress");
                    }
                }
            }
        }

        #endregion

        #region Locking/Unlocking

        /// <summary>
        /// Clears IsLockedItem on each shown row that has a receiver, leaves placeholders alone,
        /// and hides the protect icon. It runs on every row load, so rows brought in by a page
        /// switch match the current lock state.
        /// </summary>
        private void UnlockSettingControl()
        {
            // 個体のためのロック解除
            if (this.CurrentPage?.Channels != null)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    var item = this.CurrentPage.Channels.ElementAt(i);
                    if (item?.AssociatedReceiver == null)
                    {
                        continue;
                    }
                    this.PropertyListSourceItems[i].IsLockedItem = false;
                }
            }
            ProtectIconVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs the same pass as UnlockSettingControl over the shown rows that have a receiver,
        /// then shows the protect icon.
        /// </summary>
        private void LockSettingControl()
        {
            // 個体のためのロック
            if (this.CurrentPage?.Channels != null)
            {
                for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
                {
                    var item = this.CurrentPage.Channels.ElementAt(i);
                    if (item?.AssociatedReceiver == null)
                    {
                        continue;
                    }
                    this.PropertyListSourceItems[i].IsLockedItem = false;
                }
            }
            ProtectIconVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts hidden and is switched only by the two methods above. Reads and writes take the
        /// same instance lock as the other guarded flags.
        /// </summary>
        private Visibility isVisibilityProtectIcon = Visibility.Hidden;
        public Visibility ProtectIconVisibility
        {
            get
            {
                lock (this)
                {
                    return isVisibilityProtectIcon;
                }
            }
            set
            {
                lock (this)
                {
                    if (isVisibilityProtectIcon != value)
                    {
                        isVisibilityProtectIcon = value;
                        this.RaisePropertyChanged("ProtectIconVisibility");
                    }
                }
            }
        }
        #endregion 

    }
}
