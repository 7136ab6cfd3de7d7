/*
 * Presents the RFChartGrapher auto-save settings of an IRFChartGrapherSaveSetting model to a WPF
 * view as bindable properties, and writes each change straight back to that model. Checkbox and
 * radio properties store their value, raise PropertyChanged, push the matching model value and
 * recompute the IsEnabled flags that grey out dependent controls, so one assignment can cascade
 * into many notifications. The constructor seeds every property through these same setters, in an
 * order the enabling logic depends on. Times travel as text and are converted to and from
 * RFChartGrapherSaveTimeInfo by TimeAndStringConvertUtility. The browse command gets a folder from
 * a view-side recipient through the messenger, and OnWindowClosing ends a session by calling the
 * model's PutDwlNc.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
  /// <summary>
  /// View model for the save-settings window; every setter with side effects dereferences the
  /// injected model, so it holds no state of its own beyond what the view shows.
  /// </summary>
  public class RFChartGrapherSaveSettingViewModel : ViewModelBase
  {
    /// <summary>
    /// Field defaults matter here: the IsCheckedSaveFolderDefault setter reads this field during
    /// construction before the constructor assigns it, so at that point it still sees this
    /// initializer's true.
    /// </summary>
    private bool isCheckedAutoSaveOFF = true;
    private bool isCheckedSaveTimingInterval = true;
    /// <summary>
    /// Kept in the five-character text form the conversion utility reads and writes; the
    /// constructor replaces it with the model's interval before the view binds.
    /// </summary>
    private string autoSaveIntervalTime = "01:00";
    private bool isEnabledAutoSaveIntervalTime = true;

    /// <summary>
    /// Each of the five absolute-time slots uses four fields: its checked state, whether its
    /// checkbox is enabled, its time text, and whether its time box is enabled.
    /// </summary>
    private bool isCheckedAutoSaveTimeChecked1;
    private bool isEnabledAutoSaveTimeChecked1;
    private string autoSaveTime1 = "";
    private bool isEnabledAutoSaveTime1;

    private bool isCheckedAutoSaveTimeChecked2;
    private bool isEnabledAutoSaveTimeChecked2;
    private string autoSaveTime2 = "";
    private bool isEnabledAutoSaveTime2;

    private bool isCheckedAutoSaveTimeChecked3;
    private bool isEnabledAutoSaveTimeChecked3;
    private string autoSaveTime3 = "";
    private bool isEnabledAutoSaveTime3;

    private bool isCheckedAutoSaveTimeChecked4;
    private bool isEnabledAutoSaveTimeChecked4;
    private string autoSaveTime4 = "";
    private bool isEnabledAutoSaveTime4;

    private bool isCheckedAutoSaveTimeChecked5;
    private bool isEnabledAutoSaveTimeChecked5;
    private string autoSaveTime5 = "";
    private bool isEnabledAutoSaveTime5;

    /// <summary>
    /// Default versus custom save folder, plus enabling for the two path boxes and the browse
    /// button.
    /// </summary>
    private bool isCheckedSaveFolderDefault = true;
    private string saveFolderDefaultPath = "";
    private bool isEnabledSaveFolderDefaultPath = true;
    private string saveFolderCustomPath = "";
    private bool isEnabledSaveFolderCustomPath;
    private bool isEnabledBrowseCommand;

    private bool _isCheckedClearGraphAfterSave;
    private bool _isCheckedOutputCSVFiles;

    private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Operation log used for the browse and close entries below.
    /// </summary>
    private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    public RFChartGrapherSaveSettingViewModel(IRFChartGrapherSaveSetting rfChartGrapherSaveSetting)
    {
      // Guards every setter, since all of them write through the model stored below.
      if (rfChartGrapherSaveSetting == null)
      {
        throw new ArgumentNullException("rfChartGrapherSaveSetting");
      }
      RFChartGrapherSaveSetting = rfChartGrapherSaveSetting;

      // A round trip: the model's Hours and Minutes are formatted to text, and the setter parses
      // that text back and assigns a fresh RFChartGrapherSaveTimeInfo. So the constructor rewrites
      // IntervalTime and AbsoluteTime1 to 5 with equivalent values. Only Hours and Minutes are
      // read.
      AutoSaveIntervalTime = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.IntervalTime.Hours, RFChartGrapherSaveSetting.IntervalTime.Minutes);
      AutoSaveTime1 = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.AbsoluteTime1.Hours, RFChartGrapherSaveSetting.AbsoluteTime1.Minutes);
      // The slot checked flags are assigned before the timing radio below, because the timing
      // setter reads them to decide which time boxes to enable.
      IsCheckedAutoSaveTimeChecked1 = RFChartGrapherSaveSetting.AbsoluteTime1Enabled;
      AutoSaveTime2 = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.AbsoluteTime2.Hours, RFChartGrapherSaveSetting.AbsoluteTime2.Minutes);
      IsCheckedAutoSaveTimeChecked2 = RFChartGrapherSaveSetting.AbsoluteTime2Enabled;
      AutoSaveTime3 = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.AbsoluteTime3.Hours, RFChartGrapherSaveSetting.AbsoluteTime3.Minutes);
      IsCheckedAutoSaveTimeChecked3 = RFChartGrapherSaveSetting.AbsoluteTime3Enabled;
      AutoSaveTime4 = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.AbsoluteTime4.Hours, RFChartGrapherSaveSetting.AbsoluteTime4.Minutes);
      IsCheckedAutoSaveTimeChecked4 = RFChartGrapherSaveSetting.AbsoluteTime4Enabled;
      AutoSaveTime5 = TimeAndStringConvertUtility.Get5DigitStringFromHourAndMinute(RFChartGrapherSaveSetting.AbsoluteTime5.Hours, RFChartGrapherSaveSetting.AbsoluteTime5.Minutes);
      IsCheckedAutoSaveTimeChecked5 = RFChartGrapherSaveSetting.AbsoluteTime5Enabled;

      // If SaveTiming is neither Interval nor AbsoluteTime, neither branch runs. The field keeps its
      // default of true, but the setter is never called, so the model's SaveTiming is not written
      // and no enabled flags are set from here.
      if (RFChartGrapherSaveSetting.SaveTiming == RFChartGrapherSaveTiming.Interval)
      {
        // The setter runs even when the field already holds true, so the model's SaveTiming is
        // rewritten and the enabled flags are recomputed.
        IsCheckedSaveTimingInterval = true;
      }
      else if (RFChartGrapherSaveSetting.SaveTiming == RFChartGrapherSaveTiming.AbsoluteTime)
      {
        IsCheckedSaveTimingInterval = false;
      }

      // That setter writes the model only when the value differs from the field, so an equal path
      // causes no write and no notification.
      SaveFolderCustomPath = RFChartGrapherSaveSetting.CustomSaveFolder;
      // Display only: SaveFolderDefaultPath is never written back to the model.
      SaveFolderDefaultPath = RFChartGrapherSaveSetting.DefaultSaveFolder;
      // Trace with CustomSaveFolderEnabled true: this assigns false, and the setter reads
      // isCheckedAutoSaveOFF, which still holds its initializer true, so the custom path and
      // browse are enabled. Then the next line disables them again if AutoSaveEnabled is true.
      IsCheckedSaveFolderDefault = RFChartGrapherSaveSetting.CustomSaveFolderEnabled ? false : true;
      // Must come after the timing and folder assignments. Its true branch only turns flags on,
      // based on the current timing and folder choices, and relies on those earlier setters to
      // have cleared the other group. Its false branch disables all fourteen controls.
      IsCheckedAutoSaveOFF = RFChartGrapherSaveSetting.AutoSaveEnabled ? false : true;
      IsCheckedClearGraphAfterSave = RFChartGrapherSaveSetting.ClearGraphAfterSavingFilesEnabled;
      IsCheckedOutputCSVFiles = RFChartGrapherSaveSetting.OutputCSVFilesEnabled;
    }

    /// <summary>
    /// Get-only and set once in the constructor, so every setter sees the same model.
    /// </summary>
    public IRFChartGrapherSaveSetting RFChartGrapherSaveSetting { get; }

    /// <summary>
    /// True writes AutoSaveEnabled false and enables the controls that fit the current timing and
    /// folder choices. False writes AutoSaveEnabled true and disables every dependent control.
    /// </summary>
    public bool IsCheckedAutoSaveOFF
    {
      get { return isCheckedAutoSaveOFF; }
      set
      {
        isCheckedAutoSaveOFF = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveOFF");

        if (isCheckedAutoSaveOFF)
        {
          RFChartGrapherSaveSetting.AutoSaveEnabled = false;
          if (IsCheckedSaveTimingInterval)
          {
            // Set enabled value of GUI.
            IsEnabledAutoSaveIntervalTime = true;
          }
          else
          {
            // All five slot checkboxes are enabled, but each time box is enabled only if its slot
            // is checked. An unchecked slot's time box keeps whatever flag it had.
            IsEnabledAutoSaveTimeChecked1 = true;
            IsEnabledAutoSaveTimeChecked2 = true;
            IsEnabledAutoSaveTimeChecked3 = true;
            IsEnabledAutoSaveTimeChecked4 = true;
            IsEnabledAutoSaveTimeChecked5 = true;
            if (IsCheckedAutoSaveTimeChecked1)
            {
              IsEnabledAutoSaveTime1 = true;
            }
            if (IsCheckedAutoSaveTimeChecked2)
            {
              IsEnabledAutoSaveTime2 = true;
            }
            if (IsCheckedAutoSaveTimeChecked3)
            {
              IsEnabledAutoSaveTime3 = true;
            }
            if (IsCheckedAutoSaveTimeChecked4)
            {
              IsEnabledAutoSaveTime4 = true;
            }
            if (IsCheckedAutoSaveTimeChecked5)
            {
              IsEnabledAutoSaveTime5 = true;
            }
          }
          // Mirrors the enabling done by the IsCheckedSaveFolderDefault setter for the chosen
          // folder mode.
          if (IsCheckedSaveFolderDefault)
          {
            IsEnabledSaveFolderDefaultPath = true;
          }
          else
          {
            IsEnabledSaveFolderCustomPath = true;
            IsEnabledBrowseCommand = true;
          }
        }
        else
        {
          RFChartGrapherSaveSetting.AutoSaveEnabled = true;

          IsEnabledAutoSaveIntervalTime = false;
          IsEnabledAutoSaveTimeChecked1 = false;
          IsEnabledAutoSaveTime1 = false;
          IsEnabledAutoSaveTimeChecked2 = false;
          IsEnabledAutoSaveTime2 = false;
          IsEnabledAutoSaveTimeChecked3 = false;
          IsEnabledAutoSaveTime3 = false;
          IsEnabledAutoSaveTimeChecked4 = false;
          IsEnabledAutoSaveTime4 = false;
          IsEnabledAutoSaveTimeChecked5 = false;
          IsEnabledAutoSaveTime5 = false;
          IsEnabledSaveFolderDefaultPath = false;
          IsEnabledSaveFolderCustomPath = false;
          IsEnabledBrowseCommand = false;
        }
      }
    }

    /// <summary>
    /// Writes SaveTiming and swaps which control group is enabled. Unlike the folder setter, it
    /// does not consult isCheckedAutoSaveOFF, so it enables its group whatever the auto-save choice
    /// is.
    /// </summary>
    public bool IsCheckedSaveTimingInterval
    {
      get
      {
        return isCheckedSaveTimingInterval;
      }

      set
      {
        isCheckedSaveTimingInterval = value;
        this.RaisePropertyChanged("IsCheckedSaveTimingInterval");

        if (isCheckedSaveTimingInterval)
        {
          RFChartGrapherSaveSetting.SaveTiming = RFChartGrapherSaveTiming.Interval;

          IsEnabledAutoSaveIntervalTime = true;

          // Switching to interval disables all ten absolute-time controls but leaves their checked
          // states and the model's AbsoluteTimeNEnabled values alone, so switching back restores
          // them.
          IsEnabledAutoSaveTimeChecked1 = false;
          IsEnabledAutoSaveTime1 = false;
          IsEnabledAutoSaveTimeChecked2 = false;
          IsEnabledAutoSaveTime2 = false;
          IsEnabledAutoSaveTimeChecked3 = false;
          IsEnabledAutoSaveTime3 = false;
          IsEnabledAutoSaveTimeChecked4 = false;
          IsEnabledAutoSaveTime4 = false;
          IsEnabledAutoSaveTimeChecked5 = false;
          IsEnabledAutoSaveTime5 = false;
        }
        else
        {
          IsEnabledAutoSaveIntervalTime = false;

          RFChartGrapherSaveSetting.SaveTiming = RFChartGrapherSaveTiming.AbsoluteTime;
          IsEnabledAutoSaveTimeChecked1 = true;
          IsEnabledAutoSaveTimeChecked2 = true;
          IsEnabledAutoSaveTimeChecked3 = true;
          IsEnabledAutoSaveTimeChecked4 = true;
          IsEnabledAutoSaveTimeChecked5 = true;
          if (IsCheckedAutoSaveTimeChecked1)
          {
            IsEnabledAutoSaveTime1 = true;
          }
          if (IsCheckedAutoSaveTimeChecked2)
          {
            IsEnabledAutoSaveTime2 = true;
          }
          if (IsCheckedAutoSaveTimeChecked3)
          {
            IsEnabledAutoSaveTime3 = true;
          }
          if (IsCheckedAutoSaveTimeChecked4)
          {
            IsEnabledAutoSaveTime4 = true;
          }
          if (IsCheckedAutoSaveTimeChecked5)
          {
            IsEnabledAutoSaveTime5 = true;
          }
        }
      }
    }

    /// <summary>
    /// There is no equality check, so every assignment, even of the same text, rebuilds a time info
    /// and writes IntervalTime. How text outside the five-character form is handled is up to the
    /// conversion utility.
    /// </summary>
    public string AutoSaveIntervalTime
    {
      get { return autoSaveIntervalTime; }
      set
      {
        autoSaveIntervalTime = value;
        this.RaisePropertyChanged("AutoSaveIntervalTime");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveIntervalTime), 
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveIntervalTime));
        RFChartGrapherSaveSetting.IntervalTime = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveIntervalTime
    {
      get { return isEnabledAutoSaveIntervalTime; }
      set
      {
        isEnabledAutoSaveIntervalTime = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveIntervalTime");
      }
    }

    /// <summary>
    /// Writes AbsoluteTime1Enabled and enables or disables time box 1 directly, without looking at
    /// IsEnabledAutoSaveTimeChecked1 or the timing mode. Slots 2 to 5 below repeat this pattern.
    /// </summary>
    public bool IsCheckedAutoSaveTimeChecked1
    {
      get { return isCheckedAutoSaveTimeChecked1; }
      set
      {
        isCheckedAutoSaveTimeChecked1 = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveTimeChecked1");

        if (isCheckedAutoSaveTimeChecked1)
        {
          RFChartGrapherSaveSetting.AbsoluteTime1Enabled = true;
          IsEnabledAutoSaveTime1 = true;
        }
        else
        {
          RFChartGrapherSaveSetting.AbsoluteTime1Enabled = false;
          IsEnabledAutoSaveTime1 = false;
        }
      }
    }

    public bool IsEnabledAutoSaveTimeChecked1
    {
      get { return isEnabledAutoSaveTimeChecked1; }
      set
      {
        isEnabledAutoSaveTimeChecked1 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTimeChecked1");
      }
    }

    /// <summary>
    /// Like AutoSaveIntervalTime: every assignment parses the text and overwrites AbsoluteTime1.
    /// Slots 2 to 5 write AbsoluteTime2 to 5 the same way.
    /// </summary>
    public string AutoSaveTime1
    {
      get { return autoSaveTime1; }
      set
      {
        autoSaveTime1 = value;
        this.RaisePropertyChanged("AutoSaveTime1");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveTime1),
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveTime1));
        RFChartGrapherSaveSetting.AbsoluteTime1 = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveTime1
    {
      get { return isEnabledAutoSaveTime1; }
      set
      {
        isEnabledAutoSaveTime1 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTime1");
      }
    }

    /// <summary>
    /// Slot 2 copy of the slot 1 checkbox logic, writing AbsoluteTime2Enabled.
    /// </summary>
    public bool IsCheckedAutoSaveTimeChecked2
    {
      get { return isCheckedAutoSaveTimeChecked2; }
      set
      {
        isCheckedAutoSaveTimeChecked2 = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveTimeChecked2");

        if (isCheckedAutoSaveTimeChecked2)
        {
          RFChartGrapherSaveSetting.AbsoluteTime2Enabled = true;
          IsEnabledAutoSaveTime2 = true;
        }
        else
        {
          RFChartGrapherSaveSetting.AbsoluteTime2Enabled = false;
          IsEnabledAutoSaveTime2 = false;
        }
      }
    }

    public bool IsEnabledAutoSaveTimeChecked2
    {
      get { return isEnabledAutoSaveTimeChecked2; }
      set
      {
        isEnabledAutoSaveTimeChecked2 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTimeChecked2");
      }
    }

    public string AutoSaveTime2
    {
      get { return autoSaveTime2; }
      set
      {
        autoSaveTime2 = value;
        this.RaisePropertyChanged("AutoSaveTime2");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveTime2),
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveTime2));
        RFChartGrapherSaveSetting.AbsoluteTime2 = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveTime2
    {
      get { return isEnabledAutoSaveTime2; }
      set
      {
        isEnabledAutoSaveTime2 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTime2");
      }
    }

    /// <summary>
    /// Slot 3 copy of the slot 1 checkbox logic, writing AbsoluteTime3Enabled.
    /// </summary>
    public bool IsCheckedAutoSaveTimeChecked3
    {
      get { return isCheckedAutoSaveTimeChecked3; }
      set
      {
        isCheckedAutoSaveTimeChecked3 = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveTimeChecked3");

        if (isCheckedAutoSaveTimeChecked3)
        {
          RFChartGrapherSaveSetting.AbsoluteTime3Enabled = true;
          IsEnabledAutoSaveTime3 = true;
        }
        else
        {
          RFChartGrapherSaveSetting.AbsoluteTime3Enabled = false;
          IsEnabledAutoSaveTime3 = false;
        }
      }
    }

    public bool IsEnabledAutoSaveTimeChecked3
    {
      get { return isEnabledAutoSaveTimeChecked3; }
      set
      {
        isEnabledAutoSaveTimeChecked3 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTimeChecked3");
      }
    }

    public string AutoSaveTime3
    {
      get { return autoSaveTime3; }
      set
      {
        autoSaveTime3 = value;
        this.RaisePropertyChanged("AutoSaveTime3");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveTime3),
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveTime3));
        RFChartGrapherSaveSetting.AbsoluteTime3 = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveTime3
    {
      get { return isEnabledAutoSaveTime3; }
      set
      {
        isEnabledAutoSaveTime3 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTime3");
      }
    }

    /// <summary>
    /// Slot 4 copy of the slot 1 checkbox logic, writing AbsoluteTime4Enabled.
    /// </summary>
    public bool IsCheckedAutoSaveTimeChecked4
    {
      get { return isCheckedAutoSaveTimeChecked4; }
      set
      {
        isCheckedAutoSaveTimeChecked4 = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveTimeChecked4");

        if (isCheckedAutoSaveTimeChecked4)
        {
          RFChartGrapherSaveSetting.AbsoluteTime4Enabled = true;
          IsEnabledAutoSaveTime4 = true;
        }
        else
        {
          RFChartGrapherSaveSetting.AbsoluteTime4Enabled = false;
          IsEnabledAutoSaveTime4 = false;
        }
      }
    }

    public bool IsEnabledAutoSaveTimeChecked4
    {
      get { return isEnabledAutoSaveTimeChecked4; }
      set
      {
        isEnabledAutoSaveTimeChecked4 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTimeChecked4");
      }
    }

    public string AutoSaveTime4
    {
      get { return autoSaveTime4; }
      set
      {
        autoSaveTime4 = value;
        this.RaisePropertyChanged("AutoSaveTime4");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveTime4),
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveTime4));
        RFChartGrapherSaveSetting.AbsoluteTime4 = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveTime4
    {
      get { return isEnabledAutoSaveTime4; }
      set
      {
        isEnabledAutoSaveTime4 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTime4");
      }
    }

    /// <summary>
    /// Slot 5 copy of the slot 1 checkbox logic, writing AbsoluteTime5Enabled.
    /// </summary>
    public bool IsCheckedAutoSaveTimeChecked5
    {
      get { return isCheckedAutoSaveTimeChecked5; }
      set
      {
        isCheckedAutoSaveTimeChecked5 = value;
        this.RaisePropertyChanged("IsCheckedAutoSaveTimeChecked5");

        if (isCheckedAutoSaveTimeChecked5)
        {
          RFChartGrapherSaveSetting.AbsoluteTime5Enabled = true;
          IsEnabledAutoSaveTime5 = true;
        }
        else
        {
          RFChartGrapherSaveSetting.AbsoluteTime5Enabled = false;
          IsEnabledAutoSaveTime5 = false;
        }
      }
    }

    public bool IsEnabledAutoSaveTimeChecked5
    {
      get { return isEnabledAutoSaveTimeChecked5; }
      set
      {
        isEnabledAutoSaveTimeChecked5 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTimeChecked5");
      }
    }

    public string AutoSaveTime5
    {
      get { return autoSaveTime5; }
      set
      {
        autoSaveTime5 = value;
        this.RaisePropertyChanged("AutoSaveTime5");

        var saveTimeInfo = new RFChartGrapherSaveTimeInfo(
          TimeAndStringConvertUtility.GetHourValueFrom5DigitString(autoSaveTime5),
          TimeAndStringConvertUtility.GetMinuteValueFrom5DigitString(autoSaveTime5));
        RFChartGrapherSaveSetting.AbsoluteTime5 = saveTimeInfo;
      }
    }

    public bool IsEnabledAutoSaveTime5
    {
      get { return isEnabledAutoSaveTime5; }
      set
      {
        isEnabledAutoSaveTime5 = value;
        this.RaisePropertyChanged("IsEnabledAutoSaveTime5");
      }
    }

    /// <summary>
    /// Default-folder radio. True turns the custom folder off in the model and leaves only the
    /// default path enabled. False turns the custom folder on and enables its box and browse only
    /// while isCheckedAutoSaveOFF holds.
    /// </summary>
    public bool IsCheckedSaveFolderDefault
    {
      get
      {
        return isCheckedSaveFolderDefault;
      }
      set
      {
        isCheckedSaveFolderDefault = value;
        this.RaisePropertyChanged("IsCheckedSaveFolderDefault");
        if (isCheckedSaveFolderDefault)
        {
          RFChartGrapherSaveSetting.CustomSaveFolderEnabled = false;

          IsEnabledSaveFolderDefaultPath = true;
          IsEnabledSaveFolderCustomPath = false;
          IsEnabledBrowseCommand = false;
        }
        else
        {
          RFChartGrapherSaveSetting.CustomSaveFolderEnabled = true;

          IsEnabledSaveFolderDefaultPath = false;
          // Reads the field rather than the property; both give the same value, and reading the
          // field raises no notification.
          if (isCheckedAutoSaveOFF)
          {
            IsEnabledSaveFolderCustomPath = true;
            IsEnabledBrowseCommand = true;
          }
        }
      }
    }

    /// <summary>
    /// The equality check suppresses redundant notifications; this value only comes from the
    /// model's DefaultSaveFolder.
    /// </summary>
    public string SaveFolderDefaultPath
    {
      get { return saveFolderDefaultPath; }
      set
      {
        if (saveFolderDefaultPath != value)
        {
          saveFolderDefaultPath = value;
          this.RaisePropertyChanged("SaveFolderDefaultPath");
        }
      }
    }

    public bool IsEnabledSaveFolderDefaultPath
    {
      get
      {
        return isEnabledSaveFolderDefaultPath;
      }
      set
      {
        isEnabledSaveFolderDefaultPath = value;
        this.RaisePropertyChanged("IsEnabledSaveFolderDefaultPath");
      }
    }

    /// <summary>
    /// The model's CustomSaveFolder is written only on an actual change. Reassigning the current
    /// path, for example when browse returns the same folder, touches neither the view nor the
    /// model.
    /// </summary>
    public string SaveFolderCustomPath
    {
      get { return saveFolderCustomPath; }
      set
      {

        if (saveFolderCustomPath != value)
        {
          saveFolderCustomPath = value;
          this.RaisePropertyChanged("SaveFolderCustomPath");
          RFChartGrapherSaveSetting.CustomSaveFolder = saveFolderCustomPath;
        }
      }
    }

    public bool IsEnabledSaveFolderCustomPath
    {
      get { return isEnabledSaveFolderCustomPath; }
      set
      {
        isEnabledSaveFolderCustomPath = value;
        this.RaisePropertyChanged("IsEnabledSaveFolderCustomPath");
      }
    }

    public bool IsEnabledBrowseCommand
    {
      get { return isEnabledBrowseCommand; }
      set
      {
        isEnabledBrowseCommand = value;
        this.RaisePropertyChanged("IsEnabledBrowseCommand");
      }
    }

    /// <summary>
    /// There is no equality check here, so every assignment writes
    /// ClearGraphAfterSavingFilesEnabled. Contrast this with the CSV flag below.
    /// </summary>
    public bool IsCheckedClearGraphAfterSave
    {
      get { return _isCheckedClearGraphAfterSave; }
      set
      {
        _isCheckedClearGraphAfterSave = value;
        this.RaisePropertyChanged("IsCheckedClearGraphAfterSave");
        RFChartGrapherSaveSetting.ClearGraphAfterSavingFilesEnabled = value;
      }
    }

    /// <summary>
    /// Notifies and writes the model only on change. In the constructor, if the model value equals
    /// the field's initial false, nothing is raised or written.
    /// </summary>
    public bool IsCheckedOutputCSVFiles
    {
      get { return _isCheckedOutputCSVFiles; }
      set
      {
        if(_isCheckedOutputCSVFiles != value)
        {
          _isCheckedOutputCSVFiles = value;
          this.RaisePropertyChanged("IsCheckedOutputCSVFiles");
          RFChartGrapherSaveSetting.OutputCSVFilesEnabled = value;
        }
      }
    }

    /// <summary>
    /// A plain auto-property with no change notification; it serves as BrowseCommand's can-execute
    /// state and blocks a second dialog while one is open.
    /// </summary>
    public bool IsOpenSelectDialogShown { get; set; }

    /// <summary>
    /// Builds a new RelayCommand on every get, so the only state shared between instances is
    /// IsOpenSelectDialogShown.
    /// </summary>
    public ICommand BrowseCommand
    {
      get
      {
        return new RelayCommand(() =>
        {
          LogOP.Info("@OPERATION RFChartGrapherSaveSettings/Browse");
          // Set before sending so that the can-execute predicate returns false for any re-entrant
          // browse while the dialog is up.
          IsOpenSelectDialogShown = true;
          var message = new OpenSelectFolderDialogMessage()
          {
            InitialDirectory = this.SaveFolderCustomPath,
          };
          // Messenger.Default.Send delivers synchronously to recipients registered under this
          // token. By the time it returns, the recipient has filled in Result and FolderPath, so
          // the message object serves as the reply.
          Messenger.Default.Send<OpenSelectFolderDialogMessage>(message, OpenSelectFolderDialogMessage.Token);
          if (message.Result)
          {
            // Goes through the setter, so the model's CustomSaveFolder is updated only if the
            // chosen path differs.
            SaveFolderCustomPath = message.FolderPath;
          }
          IsOpenSelectDialogShown = false;
        },
          () => !IsOpenSelectDialogShown,
          false);
      }
    }

    /// <summary>
    /// Called by the view when the window closes. The setters above only assign model properties;
    /// this logs the close and then makes the one other model call, PutDwlNc.
    /// </summary>
    public void OnWindowClosing()
    {
      LogOP.Info("@OPERATION RFChartGrapherSaveSettings/Close");
      RFChartGrapherSaveSetting.PutDwlNc();
    }
  }
}
