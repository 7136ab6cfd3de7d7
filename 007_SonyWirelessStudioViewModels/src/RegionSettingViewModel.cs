/*
 * Lets the user pick a region and applies it through a restart. On construction it loads the
 * stored location, preselects it in LocationSource, and sets OfflineMode from the configuration.
 * On OK with a changed selection, it records the old location, stores the new one and asks whether
 * to restart. Yes saves open work and shuts down with ShouldRestartApp set, while No calls
 * RestoreLocation. The window is closed at the end either way.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;


namespace Sony.WirelessStudio.ViewModels
{
  public class RegionSettingViewModel : ViewModelBase
  {
    // NOTE Common Static Class members
    public static bool ShouldRestartApp { get; set; }= false;

    /// <summary>
    /// Resolves the location setting from the model locator, so this form needs Context to be
    /// initialized.
    /// </summary>
    public RegionSettingViewModel() : this(Context.Instance.ModelLocator.GetInstance<ILocationSetting>()) { }

    public RegionSettingViewModel(ILocationSetting locationSetting)
    {
      if (locationSetting == null)
      {
        throw new ArgumentNullException(nameof(locationSetting));
      }

      LocationSetting = locationSetting;
      // Loaded first so that Location and the preselected value reflect the stored setting.
      LocationSetting.LoadLocation();
      LocationSource = new LocationItemsSource();
      LocationSource.SelectedValue = LocationSetting.Location;

      var configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
      // OfflineMode is simply the inverse of the configuration's OnlineMode.
      OfflineMode = configuration.OnlineMode ? false : true;
    }
    private ILocationSetting LocationSetting { get; set; }

    // NOTE ToolKit
    private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    // NOTE DataSources
    public LocationItemsSource LocationSource { get; }

    private bool offlineMode;

    public bool OfflineMode
    {
      get
      {
        // The getter and setter lock on this instance, and change notification is raised only when
        // the value actually changes.
        lock (this) { return offlineMode;  }
      }
      set
      {
        lock (this)
        {
          if (offlineMode != value)
          {
            offlineMode = value;
            RaisePropertyChanged();
          }
        }
      }
    }

    // NOTE Buttons
    public ICommand OKCommand => new RelayCommand<Window>(
      (window) =>
      {
        LogOP.Info("@OPERATION RegionSetting/OK");

        // When the selection is unchanged, nothing is stored and the window just closes.
        if (LocationSetting.Location != LocationSource.SelectedValue)
        {
          // The previous location is kept in OldLocation before it is overwritten.
          LocationSetting.OldLocation = LocationSetting.Location;
          LocationSetting.Location = LocationSource.SelectedValue;

          string msg = "It is necessary to restart the WirelessStudio to reflect a change of region setting.\nDo you restart the WirelessStudio?\nClick Yes to restart now or No if you plan to restart later.";
          string cap = "Region setting";
          var messageBox = new OpenMessageBoxMessage(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

          // Result is read right after Send, so the handler registered for this token must fill it
          // in before returning. Yes is the default result.
          Messenger.Default.Send(messageBox, OpenMessageBoxMessage.Token);
          if(messageBox.Result == MessageBoxResult.Yes)
          {      
            RestartApplication();
          }
          else
          {
            LocationSetting.RestoreLocation();
          }
        }

        // Sent on every path, including after RestartApplication has called Shutdown.
        new CloseWindowMessage(window).Send();

      }
      , keepTargetAlive: false);

    // NOTE RestartApplication
    private static void RestartApplication()
    {
      // Open chart and project contents are saved before shutdown so that no changes are lost.
      RFChartAnalyzerActivity.SaveAllContentsIfDirty();
      RFChartGrapherActivity.SaveAllContentsIfDirty();
      SaveProjectActivity.SaveCurrentProjectIfNecessary(out _);
      // Set before Shutdown so that code running during exit sees true.
      ShouldRestartApp = true;
      Application.Current.Shutdown();
    }
  }
}
