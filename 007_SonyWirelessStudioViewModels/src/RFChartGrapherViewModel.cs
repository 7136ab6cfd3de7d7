/*
 * View model for the grapher chart. It extends RFChartMainViewModel with a grapher manager, the
 * display setting registered under the Grapher key, and a factory that wraps each monitor in an
 * RFChartGrapherMonitorViewModel. It mirrors the save setting's AutoSaveEnabled into its own
 * bindable property by observing the setting weakly and re-reading the value on the UI thread.
 * Settings windows are opened by sending messenger messages and tracked with shown flags, which
 * are cleared when the matching closed messages arrive. Cleanup stops the observation and cleans
 * up only those commands that were created.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    public class RFChartGrapherViewModel : RFChartMainViewModel<IRFChartGrapherManager>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The parameterless constructor resolves all three dependencies from the shared locators,
        /// and looks up the sync-controls manager under the Grapher key.
        /// </summary>
        public RFChartGrapherViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>(),
                   Context.Instance.ModelLocator.GetInstance<IRFChartGrapherSaveSetting>(),
                   Context.Instance.ViewModelLocator.GetInstance<IRFChartSyncControlsDataManager>(ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher))
        { }

        public RFChartGrapherViewModel(IRFChartGrapherManager manager, IRFChartGrapherSaveSetting saveSetting, IRFChartSyncControlsDataManager syncControlsDataManager)
            : base(manager, Context.Instance.ModelLocator.GetInstance<IRFChartDisplaySetting>(ModelInterfaces.Constants.RFChartIdentificationKeys.Grapher),
                   CreateMonitorViewModel, syncControlsDataManager)
        {
            // The base constructor has already run with the other arguments by this point, so only
            // saveSetting is checked here.
            if (saveSetting == null) throw new ArgumentNullException("saveSetting");

            this.SaveSetting = saveSetting;

            // The flag is seeded before observing starts, so it matches the setting even if no
            // change event ever fires.
            this.AutoSaveEnabled = this.SaveSetting.AutoSaveEnabled;

            Toolkit.PropertyChangedEventHelper.ObserveWeakly(this.SaveSetting, this.SaveSetting_PropertyChanged);

            // The display-settings closed message is shared, and only messages flagged for the
            // grapher reset this flag. The save-settings closed message below resets its flag with
            // no check.
            Messenger.Default.Register<OnClosedRFChartDisplaySettingViewMessage>(this, OnClosedRFChartDisplaySettingViewMessage.Token, (message) =>
            {
                if (message.IsForGrapher)
                {
                    this.IsDisplaySettingsShown = false;
                }
            });

            Messenger.Default.Register<OnClosedRFChartGrapherSaveSettingViewMessage>(this, OnClosedRFChartGrapherSaveSettingViewMessage.Token, (message) =>
            {
                this.IsSaveSettingsShown = false;
            });
        }

        private IRFChartGrapherSaveSetting SaveSetting { get; }

        public override void Cleanup()
        {
            // The property-change observation is removed before base cleanup. The null-conditional
            // calls skip commands whose getters were never read.
            Toolkit.PropertyChangedEventHelper.UnobserveWeakly(this.SaveSetting, this.SaveSetting_PropertyChanged);

            this.captureCommand?.Cleanup();
            this.quitCommand?.Cleanup();
            this.clearAllCommand?.Cleanup();

            base.Cleanup();
        }

        /// <summary>
        /// Static because it is passed as a method group in the base constructor call, where
        /// instance members cannot be referenced.
        /// </summary>
        private static RFChartGrapherMonitorViewModel CreateMonitorViewModel(IRFChartManager manager, IRFChartMonitor monitor)
        {
            return new RFChartGrapherMonitorViewModel(manager) { Monitor = monitor };
        }

        /// <summary>
        /// These flags raise no PropertyChanged. They only feed the CanExecute checks of the two
        /// settings commands.
        /// </summary>
        public bool IsDisplaySettingsShown { get; set; }

        public bool IsSaveSettingsShown { get; set; }

        private RFChartGrapherCaptureCommand captureCommand;
        /// <summary>
        /// The command is created on first read and reused afterwards, so Cleanup reaches the same
        /// instance that bindings hold.
        /// </summary>
        public ICommand CaptureCommand
        {
            get
            {
                if (this.captureCommand == null)
                {
                    this.captureCommand = new RFChartGrapherCaptureCommand(this.Manager);
                }

                return this.captureCommand;
            }
        }

        private RFChartGrapherQuitCommand quitCommand;
        public ICommand QuitCommand
        {
            get
            {
                if (this.quitCommand == null)
                {
                    this.quitCommand = new RFChartGrapherQuitCommand(this.Manager);
                }

                return this.quitCommand;
            }
        }

        private RFChartGrapherClearAllCommand clearAllCommand;
        public ICommand ClearAllCommand
        {
            get
            {
                if (this.clearAllCommand == null)
                {
                    this.clearAllCommand = new RFChartGrapherClearAllCommand(this.Manager);
                }

                return this.clearAllCommand;
            }
        }

        private bool autoSaveEnabled;
        public bool AutoSaveEnabled
        {
            get { return this.autoSaveEnabled; }
            set
            {
                // PropertyChanged is raised only on a real change, so mirroring an unchanged value
                // from the save setting stays silent.
                if (this.autoSaveEnabled != value)
                {
                    this.autoSaveEnabled = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// This is expression-bodied, so every read builds a new RelayCommand. Once the window is
        /// opened, CanExecute returns false until the closed message clears the flag.
        /// </summary>
        public ICommand SaveSettingsCommand =>
            new RelayCommand(() =>
            {
                LogOP.Info("@OPERATION RFChartGrapher/SaveSettings");
                Messenger.Default.Send(new OpenRFChartGrapherSaveSettingWindowMessage(), OpenRFChartGrapherSaveSettingWindowMessage.Token);
                this.IsSaveSettingsShown = true;
            }, () => !this.IsSaveSettingsShown);

        public ICommand DisplaySettingsCommand =>
            new RelayCommand(() =>
            {
                LogOP.Info("@OPERATION RFChartGrapher/DisplaySettings");
                Messenger.Default.Send(new OpenRFChartDisplaySettingWindowMessage(true), OpenRFChartDisplaySettingWindowMessage.Token);
                this.IsDisplaySettingsShown = true;
            }, () => !this.IsDisplaySettingsShown);

        private void SaveSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CheckBeginInvokeOnUI runs the callback at once on the UI thread, otherwise it posts
            // it to the dispatcher, so the bound property is always set on the UI thread. Other
            // property names are ignored.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.PropertyName == nameof(IRFChartGrapherSaveSetting.AutoSaveEnabled))
                {
                    this.AutoSaveEnabled = this.SaveSetting.AutoSaveEnabled;
                }
            });
        }

        /// <summary>
        /// Supplies the grapher activity's title to the base class.
        /// </summary>
        protected override string ActivityTitle
        {
            get
            {
                return RFChartGrapherActivity.Title;
            }
        }
    }
}
