/*
 * Presents the device display settings as checkbox flags bound to a view and mirrored onto an
 * IDisplaySettings model. Construction gets or receives the model, calls its GetDwlNc, then copies
 * each model flag into the matching property. From then on each property setter writes its new
 * value straight back to the model and raises a change notification. The OK command closes the
 * window only when at least one Simple Status Viewer flag is set, and calls PutDwlNc first.
 * CancelSetting calls GetDwlNc on the model again, and every flag read or write locks on this
 * instance.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
  /// <summary>
  /// Each IsChecked property pairs one private bool with one model member. After InitDisplay, the
  /// model receives values only through these setters.
  /// </summary>
  public class DisplaySettingsViewModel : ViewModelBase
  {
    /// <summary>
    /// Model behind every flag. The constructor rejects null, so setters and commands use it
    /// without checks, and each setter calls into it while this instance is locked.
    /// </summary>
    private IDisplaySettings iDisp;
    /// <summary>
    /// Backing flags start as false. InitDisplay or a binding makes them true, and a setter given
    /// the current value does nothing, so the starting false also decides which model members
    /// InitDisplay writes back.
    /// </summary>
    private bool isCheckedDeviceListLabel;
    private bool isCheckedDeviceListTxName;
    private bool isCheckedPropertyListNumber;
    private bool isCheckedPropertyListLabel;
    private bool isCheckedPropertyWindowLabel;
    private bool isCheckedRFChartGrapherLabel;
    private bool isCheckedRFChartGrapherTxName;
    /// <summary>
    /// The twenty Status Viewer flags, each mirroring a StatusViewer member of the model.
    /// </summary>
    private bool isCheckedStatusViewerNumber;
    private bool isCheckedStatusViewerLabel;
    private bool isCheckedStatusViewerSearchTX;
    private bool isCheckedStatusViewerGPCH;
    private bool isCheckedStatusViewerFrequency;
    private bool isCheckedStatusViewerRFAlert;
    private bool isCheckedStatusViewerRFMeter;
    private bool isCheckedStatusViewerQLAlert;
    private bool isCheckedStatusViewerQLMeter;
    private bool isCheckedStatusViewerTxName;
    private bool isCheckedStatusViewerIndividualMuting;
    private bool isCheckedStatusViewerAFMeter;
    private bool isCheckedStatusViewerAFPeakAlert;
    private bool isCheckedStatusViewerBatteryStatus;
    private bool isCheckedStatusViewerRFPowerStatus;
    private bool isCheckedStatusViewerRFRemoteStatus;
    private bool isCheckedStatusViewerWordSyncStatus;
    private bool isCheckedStatusViewerAutoFreqChangeStatus;
    private bool isCheckedStatusViewerOutputChannel;
    private bool isCheckedStatusViewerDanteAudioMonitoring;
    /// <summary>
    /// The thirteen Simple Status Viewer flags. IsCheckedSimpleStatusViewerSetting ORs all of them,
    /// and the OK command closes only while at least one is true.
    /// </summary>
    private bool isCheckedSimpleStatusViewerNumber;
    private bool isCheckedSimpleStatusViewerSearchTX;
    private bool isCheckedSimpleStatusViewerLabel;
    private bool isCheckedSimpleStatusViewerTxName;
    private bool isCheckedSimpleStatusViewerQLAlert;
    private bool isCheckedSimpleStatusViewerQLMeter;
    private bool isCheckedSimpleStatusViewerRFMeter;
    private bool isCheckedSimpleStatusViewerRFAlert;
    private bool isCheckedSimpleStatusViewerAFMeter;
    private bool isCheckedSimpleStatusViewerBatteryStatus;
    private bool isCheckedSimpleStatusViewerAutoFreqChangeStatus;
    private bool isCheckedSimpleStatusViewerOutputChannel;
    private bool isCheckedSimpleStatusViewerDanteAudioMonitoring;
    /// <summary>
    /// Group control flags. isCheckedGroupControlAllMulting pairs with the model's
    /// GroupControlAllMuting.
    /// </summary>
    private bool isCheckedGroupControlPowerSave;
    private bool isCheckedGroupControlRFPower;
    private bool isCheckedGroupControlInputLevel;
    private bool isCheckedGroupControlATT;
    private bool isCheckedGroupControlLCF;
    private bool isCheckedGroupControl48V;
    private bool isCheckedGroupControlBatteryDisplay;
    private bool isCheckedGroupControlTimeReset;
    private bool isCheckedGroupControlInternalSG;
    private bool isCheckedGroupControlPowerSWLock;
    private bool isCheckedGroupControlAllMulting;
    private bool isCheckedGroupControlClearAFPeakHold;
    /// <summary>
    /// Pairs with the model's OtherIndividualMutingEnabled. It is kept apart from the Status Viewer
    /// individual muting flag.
    /// </summary>
    private bool isCheckedOtherIndividualMuting;
    
    /// <summary>
    /// Used where no model is passed in. It takes the IDisplaySettings instance from Models.Get and
    /// chains to the other constructor, so a null result there raises the same
    /// ArgumentNullException.
    /// </summary>
    public DisplaySettingsViewModel()
      : this( Models.Get<ModelInterfaces.IDisplaySettings>() )
    {
    }

    public DisplaySettingsViewModel( IDisplaySettings iDisplaySettings )
    {
      // Throws before any other work, so no flag is touched and GetDwlNc is never reached with a
      // null model.
      this.iDisp = iDisplaySettings ?? throw new ArgumentNullException("iDisplaySettings");
      // The ATT group control caption comes from the title source for TXPropertyIDs.AttStatus. It
      // is fixed for this instance's lifetime because the property has no setter.
      this.GroupControlNameATT = DevicePropertyTitleSources.Get( ModelInterfaces.TXPropertyIDs.AttStatus );
      // GetDwlNc runs before InitDisplay, so the values copied into the checkboxes are those the
      // model holds once that call returns. Swapping the two lines would load the flags from the
      // model's earlier state.
      this.iDisp.GetDwlNc();
      this.InitDisplay();
    }

    /// <summary>
    /// Copies each model flag through the public setters, not the fields. Every field starts false,
    /// so a model value of true passes the equality check, raises PropertyChanged and writes true
    /// back to the model. A false value returns early with no notification and no write. Example:
    /// DeviceListLabel true leaves isCheckedDeviceListLabel true and assigns true to
    /// iDisp.DeviceListLabel once more, while DeviceListLabel false leaves the field false and
    /// makes no call.
    /// </summary>
    private void InitDisplay()
    {
      this.IsCheckedDeviceListLabel = this.iDisp.DeviceListLabel;
      this.IsCheckedDeviceListTxName = this.iDisp.DeviceListTxName;
      this.IsCheckedPropertyListNumber = this.iDisp.PropertyListNumber;
      this.IsCheckedPropertyListLabel = this.iDisp.PropertyListLabel;
      this.IsCheckedPropertyWindowLabel = this.iDisp.PropertyWindowLabel;
      this.IsCheckedRFChartGrapherLabel = this.iDisp.RFChartGrapherLabel;
      this.IsCheckedRFChartGrapherTxName = this.iDisp.RFChartGrapherTxName;
      this.IsCheckedStatusViewerNumber = this.iDisp.StatusViewerNumber;
      this.IsCheckedStatusViewerLabel = this.iDisp.StatusViewerLabel;
      this.IsCheckedStatusViewerSearchTX = this.iDisp.StatusViewerSearchTX;
      this.IsCheckedStatusViewerGPCH = this.iDisp.StatusViewerGPCH;
      this.IsCheckedStatusViewerFrequency = this.iDisp.StatusViewerFrequency;
      // Several model members are spelled differently from their view-model properties, such as
      // StatusViewerRFalert here. The pairing in this method and in each setter must stay matched
      // when a flag is added or renamed.
      this.IsCheckedStatusViewerRFAlert = this.iDisp.StatusViewerRFalert;
      this.IsCheckedStatusViewerRFMeter = this.iDisp.StatusViewerRFmeter;
      this.IsCheckedStatusViewerQLAlert = this.iDisp.StatusViewerQLalert;
      this.IsCheckedStatusViewerQLMeter = this.iDisp.StatusViewerQLmeter;
      this.IsCheckedStatusViewerTxName = this.iDisp.StatusViewerTxName;
      // The model's StatusViewerIndividual feeds the Status Viewer individual muting checkbox.
      this.IsCheckedStatusViewerIndividualMuting = this.iDisp.StatusViewerIndividual;
      this.IsCheckedStatusViewerAFMeter = this.iDisp.StatusViewerAFmeter;
      this.IsCheckedStatusViewerAFPeakAlert = this.iDisp.StatusViewerAFPeakAlert;
      this.IsCheckedStatusViewerBatteryStatus = this.iDisp.StatusViewerBatteryStatus;
      this.IsCheckedStatusViewerRFPowerStatus = this.iDisp.StatusViewerRFPowerStatus;
      this.IsCheckedStatusViewerRFRemoteStatus = this.iDisp.StatusViewerRFRemoteStatus;
      this.IsCheckedStatusViewerWordSyncStatus = this.iDisp.StatusViewerWordSyncStatus;
      this.IsCheckedStatusViewerAutoFreqChangeStatus = this.iDisp.StatusViewerAutoFreqChangeStatus;
      this.IsCheckedStatusViewerOutputChannel = this.iDisp.StatusViewerOutputChannel;
      this.IsCheckedStatusViewerDanteAudioMonitoring = this.iDisp.StatusViewerDanteAudioMonitoring;
      this.IsCheckedSimpleStatusViewerNumber = this.iDisp.SimpleStatusNumber;
      this.IsCheckedSimpleStatusViewerSearchTX = this.iDisp.SimpleStatusSearchTX;
      this.IsCheckedSimpleStatusViewerLabel = this.iDisp.SimpleStatusLabel;
      this.IsCheckedSimpleStatusViewerTxName = this.iDisp.SimpleStatusTxName;
      this.IsCheckedSimpleStatusViewerQLAlert = this.iDisp.SimpleStatusQLalert;
      this.IsCheckedSimpleStatusViewerQLMeter = this.iDisp.SimpleStatusQLmeter;
      this.IsCheckedSimpleStatusViewerRFMeter = this.iDisp.SimpleStatusRFmeter;
      this.IsCheckedSimpleStatusViewerRFAlert = this.iDisp.SimpleStatusRFalert;
      // The simple AF meter checkbox reads SimpleStatusAFMeterArea, and the battery one below
      // reads SimpleStatusBattertStatus, both spelled as the model declares them.
      this.IsCheckedSimpleStatusViewerAFMeter = this.iDisp.SimpleStatusAFMeterArea;
      this.IsCheckedSimpleStatusViewerBatteryStatus = this.iDisp.SimpleStatusBattertStatus;
      this.IsCheckedSimpleStatusViewerAutoFreqChangeStatus = this.iDisp.SimpleStatusAutoFreqChangeStatus;
      this.IsCheckedSimpleStatusViewerOutputChannel = this.iDisp.SimpleStatusOutputChannel;
      this.IsCheckedSimpleStatusViewerDanteAudioMonitoring = this.iDisp.SimpleStatusDanteAudioMonitoring;
      this.IsCheckedGroupControlPowerSave = this.iDisp.GroupControlPowerSave;
      this.IsCheckedGroupControlRFPower = this.iDisp.GroupControlRFPower;
      this.IsCheckedGroupControlInputLevel = this.iDisp.GroupControlInputLevel;
      this.IsCheckedGroupControlATT = this.iDisp.GroupControlATT;
      this.IsCheckedGroupControlLCF = this.iDisp.GroupControlLCF;
      this.IsCheckedGroupControl48V = this.iDisp.GroupControl48V;
      this.IsCheckedGroupControlBatteryDisplay = this.iDisp.GroupControlBatteryDisplay;
      this.IsCheckedGroupControlTimeReset = this.iDisp.GroupControlTimeReset;
      this.IsCheckedGroupControlInternalSG = this.iDisp.GroupControlInternalSG;
      this.IsCheckedGroupControlPowerSWLock = this.iDisp.GroupControlPowerSWLock;
      // The model's GroupControlAllMuting feeds IsCheckedGroupControlAllMulting. The two spellings
      // differ, and both must be kept as they stand to compile.
      this.IsCheckedGroupControlAllMulting = this.iDisp.GroupControlAllMuting;
      this.IsCheckedGroupControlClearAFPeakHold = this.iDisp.GroupControlClearAFPeakhold;
      this.IsCheckedOtherIndividualMuting = this.iDisp.OtherIndividualMutingEnabled;
    }

    /// <summary>
    /// The getter and setter share the monitor on this instance, so a read on one thread cannot
    /// interleave with the compare, store, notify and write steps on another. The monitor is
    /// reentrant, so a change handler reading this property on the same thread does not block.
    /// </summary>
    public bool IsCheckedDeviceListLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedDeviceListLabel;
      }
      set
      {
        lock ( this )
        {
          // Equal values exit early with no notification and no write to the model. This keeps a
          // binding that echoes the same value from touching the model again.
          if ( this.isCheckedDeviceListLabel == value )
            return;
          this.isCheckedDeviceListLabel = value;
          // Raised before the model is assigned and while still under the lock. Any listener
          // reacting to this event therefore runs before iDisp.DeviceListLabel receives the new
          // value.
          this.RaisePropertyChanged( nameof (IsCheckedDeviceListLabel) );
          // Every change is written through at once, so the model already holds the edited values
          // when OK calls PutDwlNc or Cancel calls GetDwlNc.
          this.iDisp.DeviceListLabel = this.isCheckedDeviceListLabel;
        }
      }
    }

    /// <summary>
    /// Second Device List flag, mapped to DeviceListTxName. InitDisplay loads it right after the
    /// label flag.
    /// </summary>
    public bool IsCheckedDeviceListTxName
    {
      get
      {
        lock ( this )
          return this.isCheckedDeviceListTxName;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedDeviceListTxName == value )
            return;
          this.isCheckedDeviceListTxName = value;
          this.RaisePropertyChanged( nameof (IsCheckedDeviceListTxName) );
          this.iDisp.DeviceListTxName = this.isCheckedDeviceListTxName;
        }
      }
    }

    /// <summary>
    /// Property list number flag. The model member keeps the same name, PropertyListNumber.
    /// </summary>
    public bool IsCheckedPropertyListNumber
    {
      get
      {
        lock ( this )
          return this.isCheckedPropertyListNumber;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedPropertyListNumber == value )
            return;
          this.isCheckedPropertyListNumber = value;
          this.RaisePropertyChanged( nameof (IsCheckedPropertyListNumber) );
          this.iDisp.PropertyListNumber = this.isCheckedPropertyListNumber;
        }
      }
    }

    /// <summary>
    /// Label counterpart of the property list number flag, writing PropertyListLabel.
    /// </summary>
    public bool IsCheckedPropertyListLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedPropertyListLabel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedPropertyListLabel == value )
            return;
          this.isCheckedPropertyListLabel = value;
          this.RaisePropertyChanged( nameof (IsCheckedPropertyListLabel) );
          this.iDisp.PropertyListLabel = this.isCheckedPropertyListLabel;
        }
      }
    }

    /// <summary>
    /// The Property Window has only this label flag here, with no number or TX name counterpart in
    /// this class.
    /// </summary>
    public bool IsCheckedPropertyWindowLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedPropertyWindowLabel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedPropertyWindowLabel == value )
            return;
          this.isCheckedPropertyWindowLabel = value;
          this.RaisePropertyChanged( nameof (IsCheckedPropertyWindowLabel) );
          this.iDisp.PropertyWindowLabel = this.isCheckedPropertyWindowLabel;
        }
      }
    }

    /// <summary>
    /// The RF Chart Grapher has two flags, this label flag and the TX name flag below. They map to
    /// RFChartGrapherLabel and RFChartGrapherTxName.
    /// </summary>
    public bool IsCheckedRFChartGrapherLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedRFChartGrapherLabel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedRFChartGrapherLabel == value )
            return;
          this.isCheckedRFChartGrapherLabel = value;
          this.RaisePropertyChanged( nameof (IsCheckedRFChartGrapherLabel) );
          this.iDisp.RFChartGrapherLabel = this.isCheckedRFChartGrapherLabel;
        }
      }
    }

    public bool IsCheckedRFChartGrapherTxName
    {
      get
      {
        lock ( this )
          return this.isCheckedRFChartGrapherTxName;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedRFChartGrapherTxName == value )
            return;
          this.isCheckedRFChartGrapherTxName = value;
          this.RaisePropertyChanged( nameof (IsCheckedRFChartGrapherTxName) );
          this.iDisp.RFChartGrapherTxName = this.isCheckedRFChartGrapherTxName;
        }
      }
    }

    /// <summary>
    /// First of the twenty Status Viewer flags. InitDisplay loads them in declaration order,
    /// starting with StatusViewerNumber.
    /// </summary>
    public bool IsCheckedStatusViewerNumber
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerNumber;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerNumber == value )
            return;
          this.isCheckedStatusViewerNumber = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerNumber) );
          this.iDisp.StatusViewerNumber = this.isCheckedStatusViewerNumber;
        }
      }
    }

    /// <summary>
    /// Maps to StatusViewerLabel. It shares its name stem with the Simple Status label flag, but
    /// the two are stored and written separately.
    /// </summary>
    public bool IsCheckedStatusViewerLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerLabel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerLabel == value )
            return;
          this.isCheckedStatusViewerLabel = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerLabel) );
          this.iDisp.StatusViewerLabel = this.isCheckedStatusViewerLabel;
        }
      }
    }

    /// <summary>
    /// Writes StatusViewerSearchTX. The Simple Status Viewer has its own SearchTX flag, which
    /// writes SimpleStatusSearchTX.
    /// </summary>
    public bool IsCheckedStatusViewerSearchTX
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerSearchTX;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerSearchTX == value )
            return;
          this.isCheckedStatusViewerSearchTX = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerSearchTX) );
          this.iDisp.StatusViewerSearchTX = this.isCheckedStatusViewerSearchTX;
        }
      }
    }

    /// <summary>
    /// GPCH and Frequency below exist only in the Status Viewer set. The simple set has no such
    /// flags.
    /// </summary>
    public bool IsCheckedStatusViewerGPCH
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerGPCH;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerGPCH == value )
            return;
          this.isCheckedStatusViewerGPCH = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerGPCH) );
          this.iDisp.StatusViewerGPCH = this.isCheckedStatusViewerGPCH;
        }
      }
    }

    public bool IsCheckedStatusViewerFrequency
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerFrequency;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerFrequency == value )
            return;
          this.isCheckedStatusViewerFrequency = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerFrequency) );
          this.iDisp.StatusViewerFrequency = this.isCheckedStatusViewerFrequency;
        }
      }
    }

    /// <summary>
    /// Maps to the model's StatusViewerRFalert, with a lower-case a. The RF meter and the QL alert
    /// and meter flags below also use lower-case suffixes on the model side.
    /// </summary>
    public bool IsCheckedStatusViewerRFAlert
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerRFAlert;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerRFAlert == value )
            return;
          this.isCheckedStatusViewerRFAlert = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerRFAlert) );
          this.iDisp.StatusViewerRFalert = this.isCheckedStatusViewerRFAlert;
        }
      }
    }

    public bool IsCheckedStatusViewerRFMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerRFMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerRFMeter == value )
            return;
          this.isCheckedStatusViewerRFMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerRFMeter) );
          this.iDisp.StatusViewerRFmeter = this.isCheckedStatusViewerRFMeter;
        }
      }
    }

    public bool IsCheckedStatusViewerQLAlert
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerQLAlert;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerQLAlert == value )
            return;
          this.isCheckedStatusViewerQLAlert = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerQLAlert) );
          this.iDisp.StatusViewerQLalert = this.isCheckedStatusViewerQLAlert;
        }
      }
    }

    public bool IsCheckedStatusViewerQLMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerQLMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerQLMeter == value )
            return;
          this.isCheckedStatusViewerQLMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerQLMeter) );
          this.iDisp.StatusViewerQLmeter = this.isCheckedStatusViewerQLMeter;
        }
      }
    }

    /// <summary>
    /// Status Viewer TX name flag, writing StatusViewerTxName.
    /// </summary>
    public bool IsCheckedStatusViewerTxName
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerTxName;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerTxName == value )
            return;
          this.isCheckedStatusViewerTxName = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerTxName) );
          this.iDisp.StatusViewerTxName = this.isCheckedStatusViewerTxName;
        }
      }
    }

    /// <summary>
    /// The one Status Viewer property whose model member drops a word: it writes
    /// StatusViewerIndividual, not a member ending in Muting.
    /// </summary>
    public bool IsCheckedStatusViewerIndividualMuting
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerIndividualMuting;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerIndividualMuting == value )
            return;
          this.isCheckedStatusViewerIndividualMuting = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerIndividualMuting) );
          this.iDisp.StatusViewerIndividual = this.isCheckedStatusViewerIndividualMuting;
        }
      }
    }

    /// <summary>
    /// Writes StatusViewerAFmeter. The AF peak alert flag below keeps the model's capitalised
    /// StatusViewerAFPeakAlert.
    /// </summary>
    public bool IsCheckedStatusViewerAFMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerAFMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerAFMeter == value )
            return;
          this.isCheckedStatusViewerAFMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerAFMeter) );
          this.iDisp.StatusViewerAFmeter = this.isCheckedStatusViewerAFMeter;
        }
      }
    }

    public bool IsCheckedStatusViewerAFPeakAlert
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerAFPeakAlert;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerAFPeakAlert == value )
            return;
          this.isCheckedStatusViewerAFPeakAlert = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerAFPeakAlert) );
          this.iDisp.StatusViewerAFPeakAlert = this.isCheckedStatusViewerAFPeakAlert;
        }
      }
    }

    /// <summary>
    /// The battery, RF power, RF remote and word sync status flags each map to the identically
    /// named StatusViewer member on the model.
    /// </summary>
    public bool IsCheckedStatusViewerBatteryStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerBatteryStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerBatteryStatus == value )
            return;
          this.isCheckedStatusViewerBatteryStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerBatteryStatus) );
          this.iDisp.StatusViewerBatteryStatus = this.isCheckedStatusViewerBatteryStatus;
        }
      }
    }

    public bool IsCheckedStatusViewerRFPowerStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerRFPowerStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerRFPowerStatus == value )
            return;
          this.isCheckedStatusViewerRFPowerStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerRFPowerStatus) );
          this.iDisp.StatusViewerRFPowerStatus = this.isCheckedStatusViewerRFPowerStatus;
        }
      }
    }

    public bool IsCheckedStatusViewerRFRemoteStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerRFRemoteStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerRFRemoteStatus == value )
            return;
          this.isCheckedStatusViewerRFRemoteStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerRFRemoteStatus) );
          this.iDisp.StatusViewerRFRemoteStatus = this.isCheckedStatusViewerRFRemoteStatus;
        }
      }
    }

    public bool IsCheckedStatusViewerWordSyncStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerWordSyncStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerWordSyncStatus == value )
            return;
          this.isCheckedStatusViewerWordSyncStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerWordSyncStatus) );
          this.iDisp.StatusViewerWordSyncStatus = this.isCheckedStatusViewerWordSyncStatus;
        }
      }
    }

    /// <summary>
    /// AutoFreqChangeStatus, OutputChannel and DanteAudioMonitoring appear in both the Status
    /// Viewer and Simple Status Viewer sets, each with its own field and model member.
    /// </summary>
    public bool IsCheckedStatusViewerAutoFreqChangeStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerAutoFreqChangeStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerAutoFreqChangeStatus == value )
            return;
          this.isCheckedStatusViewerAutoFreqChangeStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerAutoFreqChangeStatus) );
          this.iDisp.StatusViewerAutoFreqChangeStatus = this.isCheckedStatusViewerAutoFreqChangeStatus;
        }
      }
    }

    public bool IsCheckedStatusViewerOutputChannel
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerOutputChannel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerOutputChannel == value )
            return;
          this.isCheckedStatusViewerOutputChannel = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerOutputChannel) );
          // Passes the value through the public getter, not the field. That getter locks this
          // instance again, which the reentrant monitor allows on the same thread, and it returns
          // the value stored two lines above.
          this.iDisp.StatusViewerOutputChannel = this.IsCheckedStatusViewerOutputChannel;
        }
      }
    }

    public bool IsCheckedStatusViewerDanteAudioMonitoring
    {
      get
      {
        lock ( this )
          return this.isCheckedStatusViewerDanteAudioMonitoring;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedStatusViewerDanteAudioMonitoring == value )
            return;
          this.isCheckedStatusViewerDanteAudioMonitoring = value;
          this.RaisePropertyChanged( nameof (IsCheckedStatusViewerDanteAudioMonitoring) );
          this.iDisp.StatusViewerDanteAudioMonitoring = this.isCheckedStatusViewerDanteAudioMonitoring;
        }
      }
    }

    /// <summary>
    /// First of the thirteen Simple Status Viewer flags checked by
    /// IsCheckedSimpleStatusViewerSetting. Clearing all thirteen still writes false to the model at
    /// once; OK only refuses to close afterwards.
    /// </summary>
    public bool IsCheckedSimpleStatusViewerNumber
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerNumber;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerNumber == value )
            return;
          this.isCheckedSimpleStatusViewerNumber = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerNumber) );
          this.iDisp.SimpleStatusNumber = this.isCheckedSimpleStatusViewerNumber;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerSearchTX
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerSearchTX;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerSearchTX == value )
            return;
          this.isCheckedSimpleStatusViewerSearchTX = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerSearchTX) );
          this.iDisp.SimpleStatusSearchTX = this.isCheckedSimpleStatusViewerSearchTX;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerLabel
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerLabel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerLabel == value )
            return;
          this.isCheckedSimpleStatusViewerLabel = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerLabel) );
          this.iDisp.SimpleStatusLabel = this.isCheckedSimpleStatusViewerLabel;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerTxName
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerTxName;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerTxName == value )
            return;
          this.isCheckedSimpleStatusViewerTxName = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerTxName) );
          this.iDisp.SimpleStatusTxName = this.isCheckedSimpleStatusViewerTxName;
        }
      }
    }

    /// <summary>
    /// The simple QL alert and QL meter flags write the lower-case members SimpleStatusQLalert and
    /// SimpleStatusQLmeter.
    /// </summary>
    public bool IsCheckedSimpleStatusViewerQLAlert
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerQLAlert;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerQLAlert == value )
            return;
          this.isCheckedSimpleStatusViewerQLAlert = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerQLAlert) );
          this.iDisp.SimpleStatusQLalert = this.isCheckedSimpleStatusViewerQLAlert;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerQLMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerQLMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerQLMeter == value )
            return;
          this.isCheckedSimpleStatusViewerQLMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerQLMeter) );
          this.iDisp.SimpleStatusQLmeter = this.isCheckedSimpleStatusViewerQLMeter;
        }
      }
    }

    /// <summary>
    /// The simple RF meter comes before the RF alert, here and in InitDisplay, which is the reverse
    /// of the Status Viewer order. During InitDisplay this only changes the sequence of
    /// notifications and model writes.
    /// </summary>
    public bool IsCheckedSimpleStatusViewerRFMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerRFMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerRFMeter == value )
            return;
          this.isCheckedSimpleStatusViewerRFMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerRFMeter) );
          this.iDisp.SimpleStatusRFmeter = this.isCheckedSimpleStatusViewerRFMeter;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerRFAlert
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerRFAlert;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerRFAlert == value )
            return;
          this.isCheckedSimpleStatusViewerRFAlert = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerRFAlert) );
          this.iDisp.SimpleStatusRFalert = this.isCheckedSimpleStatusViewerRFAlert;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerAFMeter
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerAFMeter;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerAFMeter == value )
            return;
          this.isCheckedSimpleStatusViewerAFMeter = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerAFMeter) );
          // The model member is SimpleStatusAFMeterArea, not a name ending in Meter as on the
          // Status Viewer side.
          this.iDisp.SimpleStatusAFMeterArea = this.isCheckedSimpleStatusViewerAFMeter;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerBatteryStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerBatteryStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerBatteryStatus == value )
            return;
          this.isCheckedSimpleStatusViewerBatteryStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerBatteryStatus) );
          // Writes SimpleStatusBattertStatus, as the model spells it.
          this.iDisp.SimpleStatusBattertStatus = this.isCheckedSimpleStatusViewerBatteryStatus;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerAutoFreqChangeStatus
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerAutoFreqChangeStatus;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerAutoFreqChangeStatus == value )
            return;
          this.isCheckedSimpleStatusViewerAutoFreqChangeStatus = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerAutoFreqChangeStatus) );
          this.iDisp.SimpleStatusAutoFreqChangeStatus = this.isCheckedSimpleStatusViewerAutoFreqChangeStatus;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerOutputChannel
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerOutputChannel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerOutputChannel == value )
            return;
          this.isCheckedSimpleStatusViewerOutputChannel = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerOutputChannel) );
          // Same getter-based write as the Status Viewer output channel flag. The nested lock is
          // taken on the same thread and returns the value just stored.
          this.iDisp.SimpleStatusOutputChannel = this.IsCheckedSimpleStatusViewerOutputChannel;
        }
      }
    }

    public bool IsCheckedSimpleStatusViewerDanteAudioMonitoring
    {
      get
      {
        lock ( this )
          return this.isCheckedSimpleStatusViewerDanteAudioMonitoring;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedSimpleStatusViewerDanteAudioMonitoring == value )
            return;
          this.isCheckedSimpleStatusViewerDanteAudioMonitoring = value;
          this.RaisePropertyChanged( nameof (IsCheckedSimpleStatusViewerDanteAudioMonitoring) );
          this.iDisp.SimpleStatusDanteAudioMonitoring = this.isCheckedSimpleStatusViewerDanteAudioMonitoring;
        }
      }
    }

    /// <summary>
    /// Group control flags start here and run through IsCheckedGroupControlClearAFPeakHold. None of
    /// them takes part in the OK validation.
    /// </summary>
    public bool IsCheckedGroupControlPowerSave
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlPowerSave;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlPowerSave == value )
            return;
          this.isCheckedGroupControlPowerSave = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlPowerSave) );
          this.iDisp.GroupControlPowerSave = this.isCheckedGroupControlPowerSave;
        }
      }
    }

    /// <summary>
    /// Group control RF power flag, writing GroupControlRFPower.
    /// </summary>
    public bool IsCheckedGroupControlRFPower
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlRFPower;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlRFPower == value )
            return;
          this.isCheckedGroupControlRFPower = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlRFPower) );
          this.iDisp.GroupControlRFPower = this.isCheckedGroupControlRFPower;
        }
      }
    }

    public bool IsCheckedGroupControlInputLevel
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlInputLevel;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlInputLevel == value )
            return;
          this.isCheckedGroupControlInputLevel = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlInputLevel) );
          this.iDisp.GroupControlInputLevel = this.isCheckedGroupControlInputLevel;
        }
      }
    }

    /// <summary>
    /// Caption for the ATT item, assigned once in the constructor. It is get-only, so it raises no
    /// change notification and the view reads the value set at construction.
    /// </summary>
    public Toolkit.IStringSource GroupControlNameATT
    {
      get;
    }

    /// <summary>
    /// Checkbox state for the item captioned by GroupControlNameATT. The caption and the state are
    /// separate members.
    /// </summary>
    public bool IsCheckedGroupControlATT
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlATT;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlATT == value )
            return;
          this.isCheckedGroupControlATT = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlATT) );
          this.iDisp.GroupControlATT = this.isCheckedGroupControlATT;
        }
      }
    }

    public bool IsCheckedGroupControlLCF
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlLCF;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlLCF == value )
            return;
          this.isCheckedGroupControlLCF = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlLCF) );
          this.iDisp.GroupControlLCF = this.isCheckedGroupControlLCF;
        }
      }
    }

    public bool IsCheckedGroupControl48V
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControl48V;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControl48V == value )
            return;
          this.isCheckedGroupControl48V = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControl48V) );
          this.iDisp.GroupControl48V = this.isCheckedGroupControl48V;
        }
      }
    }

    public bool IsCheckedGroupControlBatteryDisplay
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlBatteryDisplay;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlBatteryDisplay == value )
            return;
          this.isCheckedGroupControlBatteryDisplay = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlBatteryDisplay) );
          this.iDisp.GroupControlBatteryDisplay = this.isCheckedGroupControlBatteryDisplay;
        }
      }
    }

    public bool IsCheckedGroupControlTimeReset
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlTimeReset;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlTimeReset == value )
            return;
          this.isCheckedGroupControlTimeReset = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlTimeReset) );
          this.iDisp.GroupControlTimeReset = this.isCheckedGroupControlTimeReset;
        }
      }
    }

    public bool IsCheckedGroupControlInternalSG
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlInternalSG;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlInternalSG == value )
            return;
          this.isCheckedGroupControlInternalSG = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlInternalSG) );
          this.iDisp.GroupControlInternalSG = this.isCheckedGroupControlInternalSG;
        }
      }
    }

    public bool IsCheckedGroupControlPowerSWLock
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlPowerSWLock;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlPowerSWLock == value )
            return;
          this.isCheckedGroupControlPowerSWLock = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlPowerSWLock) );
          this.iDisp.GroupControlPowerSWLock = this.isCheckedGroupControlPowerSWLock;
        }
      }
    }

    /// <summary>
    /// The property name reads AllMulting while the model member is GroupControlAllMuting, and
    /// bindings must use this spelling.
    /// </summary>
    public bool IsCheckedGroupControlAllMulting
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlAllMulting;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlAllMulting == value )
            return;
          this.isCheckedGroupControlAllMulting = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlAllMulting) );
          this.iDisp.GroupControlAllMuting = this.isCheckedGroupControlAllMulting;
        }
      }
    }

    public bool IsCheckedGroupControlClearAFPeakHold
    {
      get
      {
        lock ( this )
          return this.isCheckedGroupControlClearAFPeakHold;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedGroupControlClearAFPeakHold == value )
            return;
          this.isCheckedGroupControlClearAFPeakHold = value;
          this.RaisePropertyChanged( nameof (IsCheckedGroupControlClearAFPeakHold) );
          // Writes GroupControlClearAFPeakhold, with a lower-case h, as the model spells it.
          this.iDisp.GroupControlClearAFPeakhold = this.isCheckedGroupControlClearAFPeakHold;
        }
      }
    }

    /// <summary>
    /// Belongs to no viewer section. It maps to OtherIndividualMutingEnabled and is independent of
    /// the Status Viewer individual muting flag.
    /// </summary>
    public bool IsCheckedOtherIndividualMuting
    {
      get
      {
        lock ( this )
          return this.isCheckedOtherIndividualMuting;
      }
      set
      {
        lock ( this )
        {
          if ( this.isCheckedOtherIndividualMuting == value )
            return;
          this.isCheckedOtherIndividualMuting = value;
          this.RaisePropertyChanged( nameof (IsCheckedOtherIndividualMuting) );
          this.iDisp.OtherIndividualMutingEnabled = this.isCheckedOtherIndividualMuting;
        }
      }
    }

    /// <summary>
    /// Returns true when at least one of the thirteen Simple Status Viewer flags is set. The chain
    /// stops at the first true getter: with only SearchTX checked, it reads Number (false), then
    /// SearchTX (true), and returns. Each getter locks separately, so the result is not an atomic
    /// snapshot if another thread changes flags during the call.
    /// </summary>
    private bool IsCheckedSimpleStatusViewerSetting()
    {
      return this.IsCheckedSimpleStatusViewerNumber || this.IsCheckedSimpleStatusViewerSearchTX || this.IsCheckedSimpleStatusViewerLabel || this.IsCheckedSimpleStatusViewerTxName || this.IsCheckedSimpleStatusViewerQLAlert || this.IsCheckedSimpleStatusViewerQLMeter || this.IsCheckedSimpleStatusViewerRFMeter || this.IsCheckedSimpleStatusViewerRFAlert || this.IsCheckedSimpleStatusViewerAFMeter || this.IsCheckedSimpleStatusViewerBatteryStatus || this.IsCheckedSimpleStatusViewerAutoFreqChangeStatus || this.IsCheckedSimpleStatusViewerOutputChannel || this.IsCheckedSimpleStatusViewerDanteAudioMonitoring;
    }

    /// <summary>
    /// Expression-bodied, so each read of DisplaySettingOK builds a new RelayCommand, and a binding
    /// that reads it once keeps that instance. Its can-execute delegate always returns true, so the
    /// command is never disabled and validation happens inside the action.
    /// </summary>
    public ICommand DisplaySettingOK => (ICommand) new RelayCommand((Action) (() =>
    {
      // Logged before validation, so a rejected OK is logged as well.
      LogOP.Info( (object) "@OPERATION Device Display settings/OK" );
      // Validation uses the view-model flags, which the setters have already copied into the
      // model. For example, with all thirteen unchecked, PutDwlNc and the close message are
      // skipped and the message box is requested instead.
      if ( this.IsCheckedSimpleStatusViewerSetting() )
      {
        // PutDwlNc runs before the close message is sent. If it throws, no close message goes out
        // and the window stays open.
        this.iDisp.PutDwlNc();
        // Only recipients registered for CloseDisplaySettingsWindowMessage under
        // CloseDisplaySettingsWindowMessage.Token receive this. The view-model itself holds no
        // reference to the window.
        Messenger.Default.Send<CloseDisplaySettingsWindowMessage>( new CloseDisplaySettingsWindowMessage(), CloseDisplaySettingsWindowMessage.Token );
      }
      else
      {
        // The window stays open and no model call is made. The message carries an OK-only button
        // set, the Hand icon and OK as the default result, for the recipient registered under
        // OpenMessageBoxMessage.Token to show.
        Messenger.Default.Send<OpenMessageBoxMessage>( new OpenMessageBoxMessage("Please select one item at least in Simple Status Viewer setting.", "Display settings", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK), OpenMessageBoxMessage.Token );
      }
    }), (Func<bool>) (() => true), false);

    /// <summary>
    /// A public method rather than a command, so the view calls it directly. It calls GetDwlNc on
    /// the model but does not rerun InitDisplay, so this instance's flags keep any edits made
    /// before cancelling. A view-model built afterwards reads the model afresh in its constructor.
    /// </summary>
    public void CancelSetting()
    {
      LogOP.Info( (object) "@OPERATION Device Display settings/Cancel" );
      this.iDisp.GetDwlNc();
    }
    
    /// <summary>
    /// The static initializer's declaring type is DisplaySettingsViewModel, so both loggers are
    /// named for this class and exist before any instance.
    /// </summary>
    private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
  }
}
