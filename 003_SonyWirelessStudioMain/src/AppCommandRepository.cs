/*
 * Supplies the WPF commands behind the main window's menu actions. Each one is an MvvmLight
 * RelayCommand: its execute action writes an operation log line and then opens a modal dialog
 * owned by the main window, or starts Explorer on the message log folder. The can-execute checks
 * read IConfiguration through the injected service locator each time they are asked, so enabling
 * follows the current running or online mode. The search and add-device commands are built anew on
 * every property read, while the other five are created on first read and cached in the private
 * fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.Views;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Main
{
    internal class AppCommandRepository : ICommandRepository
    {
        /// <summary>
        /// Lazily created commands. Each is built on the first read of its property, and the same
        /// instance is returned afterwards, so every binding sees one object.
        /// </summary>
        private ICommand omitIPAddressListCommand;
        private ICommand settingLockCommand;
        private ICommand displaySettingsCommand;
        private ICommand regionSettingCommand;
        private ICommand linkToMessageLogCommand;
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Operation logger. Its name carries the OP prefix added by LogUtility.GetLoggerOP, so
        /// these lines can be told apart from ordinary debug logging.
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        public AppCommandRepository(IServiceLocator modelLocator)
        {
            ModelLocator = modelLocator;
        }

        private IServiceLocator ModelLocator { get; }

        public ICommand SearchDevicesCommand
        {
            get
            {
                // A new RelayCommand is returned on each read, so two bindings to this property
                // hold different instances.
                return new RelayCommand(
                        () =>
                        {
                            LogOP.Info("@OPERATION Search devices");
                            new SearchDevicesActivity().Execute();
                        },
                        () =>
                        {
                            // Search is allowed only when the running mode is Online, a device
                            // manager is registered, and the device manager itself agrees. The
                            // first failing check returns false.
                            IConfiguration configuration = ModelLocator.GetInstance<IConfiguration>();

                            if (configuration.RunningMode != RunningMode.Online)
                            {
                                return false;
                            }

                            IDeviceManager deviceManager = ModelLocator.GetInstance<IDeviceManager>();

                            if (deviceManager == null)
                            {
                                return false;
                            }

                            return deviceManager.CanSearchDevices();
                        }
                   );
            }
        }

        public ICommand AddNewDeviceCommand
        {
            get
            {
                return new RelayCommand(
                        () =>
                        {
                            LogOP.Info("@OPERATION Add a new device");
                            // This is resolved through Context.Instance rather than through the
                            // injected ModelLocator.
                            IAutoDeviceConnector autoDeviceConnector = Context.Instance.ModelLocator.GetInstance<IAutoDeviceConnector>();

                            try
                            {
                                // The automatic connector is asked to suspend, and the code blocks
                                // until it is idle before the dialog opens, so the dialog does not
                                // run while automatic connection work is in progress.
                                autoDeviceConnector.RequestSuspend();
                                autoDeviceConnector.WaitForIdle();

                                DeviceInformationWindow window = new DeviceInformationWindow
                                {
                                    Owner = Application.Current.MainWindow,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    DataContext = new DeviceInformationViewModel()
                                };

                                window.ShowDialogEx();
                            }
                            finally
                            {
                                // Resume sits in finally, so the connector is resumed even when
                                // the wait or the dialog throws. It is also called if
                                // RequestSuspend itself threw.
                                autoDeviceConnector.RequestResume();
                            }
                        },
                        () =>
                        {
                            // Unlike search, adding a device is blocked only in ForceOffline mode;
                            // every other running mode allows it.
                            if (ModelLocator.GetInstance<IConfiguration>().RunningMode == RunningMode.ForceOffline)
                            {
                                return false;
                            }

                            return true;
                        }
                   );
            }
        }

        public ICommand OmitIPAddressListCommand
        {
            get
            {
                if (omitIPAddressListCommand == null)
                {
                    this.omitIPAddressListCommand = new RelayCommand(
                            () =>
                            {
                                LogOP.Info("@OPERATION Omit IP address list");
                                OmitIPAddressListWindow window = new OmitIPAddressListWindow() { Owner = Application.Current.MainWindow };
                                window.ShowDialogEx();
                            },
                            () =>
                            {
                                // Enabled only while OnlineMode is false.
                                if (ModelLocator.GetInstance<IConfiguration>().OnlineMode == false)
                                {
                                    return true;
                                }
                                return false;
                            }
                       );
                }

                return omitIPAddressListCommand;
            }
        }

        public ICommand SettingLockCommand
        {
            get
            {
                if (settingLockCommand == null)
                {
                    settingLockCommand = new RelayCommand(
                            () =>
                            {
                                LogOP.Info("@OPERATION Setting lock");
                                SettingLockWindow window = new SettingLockWindow();
                                window.Owner = Application.Current.MainWindow;
                                // The lock window's view model is created first, and its
                                // IsCheckedSettingLockEnable value chooses which path below is
                                // taken.
                                SettingLockViewModel settingLockViewModel = new SettingLockViewModel(ModelLocator.GetInstance<ISettingLockSetting>());
                                window.DataContext = settingLockViewModel;

                                var lockPasswordDwlNc = ModelLocator.GetInstance<ILockPasswordSetting>();

                                // GetDwlNc is called on the lock password setting before
                                // LockPassword is read on the next line.
                                lockPasswordDwlNc.GetDwlNc();
                                 
                                var currentPassword = ModelLocator.GetInstance<ILockPasswordSetting>().LockPassword;

                                if (settingLockViewModel.IsCheckedSettingLockEnable == true)
                                {

                                    PasswordConfirmationWindow passwordConfirmationWindow = new PasswordConfirmationWindow() { Owner = Application.Current.MainWindow };
                                    PasswordConfirmationViewModel passwordConfirmationViewModel = new PasswordConfirmationViewModel();
                                    passwordConfirmationWindow.DataContext = passwordConfirmationViewModel;

                                    // The stored password is handed to the confirmation view
                                    // model. If that dialog ends with PasswordConfirmationEndMode
                                    // false, the lock window is never shown.
                                    passwordConfirmationViewModel.DwlNcPassword = currentPassword;

                                    //  Confirm first
                                    passwordConfirmationWindow.ShowDialogEx();
                                    if (passwordConfirmationViewModel.PasswordConfirmationEndMode)
                                    {
                                        //  IsCheckedSettingLockEnable == true and Confirm successfully
                                        //  show lock window.
                                        window.ShowDialogEx();
                                    }
                                }
                                else
                                {
                                    //  IsCheckedSettingLockEnable == false
                                    //  show lock window.
                                    window.ShowDialogEx();
                                }
                            },
                            () =>
                            {
                                // Setting lock and display settings are available in every mode.
                                return true;
                            }
                       );
                }

                return settingLockCommand;
            }
        }

        public ICommand DisplaySettingsCommand
        {
            get
            {
                if (displaySettingsCommand == null)
                {
                    this.displaySettingsCommand = new RelayCommand(
                            () =>
                            {
                                LogOP.Info("@OPERATION Display settings");
                                DisplaySettingsWindow window = new DisplaySettingsWindow()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = new DisplaySettingsViewModel()
                                };
                                window.ShowDialogEx();
                            },
                            () =>
                            {
                                return true;
                            }
                       );
                }

                return displaySettingsCommand;
            }
        }

        public ICommand RegionSettingCommand
        {
            get
            {
                if (regionSettingCommand == null)
                {
                    this.regionSettingCommand = new RelayCommand(
                            () =>
                            {
                                LogOP.Info("@OPERATION Region setting");
                                RegionSettingWindow window = new RegionSettingWindow()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = new RegionSettingViewModel()
                                };
                                window.ShowDialogEx();
                            },
                            () =>
                            {
                                // Like the IP address list, region setting is enabled only while
                                // OnlineMode is false.
                                if (ModelLocator.GetInstance<IConfiguration>().OnlineMode == false)
                                {
                                    return true;
                                }
                                return false;
                            }
                       );
                }

                return regionSettingCommand;
            }
        }

        public ICommand LinkToMessageLogCommand
        {
            get
            {
                if (linkToMessageLogCommand == null)
                {
                    // Only an execute action is passed, so RelayCommand treats this command as
                    // always executable.
                    this.linkToMessageLogCommand = new RelayCommand(
                            () =>
                            {
                                LogOP.Info("@OPERATION Link to Message Log");
                                // Environment.SpecialFolder.Personal is the user's Documents
                                // folder, so the target is Documents\Wireless Studio\MSG_LOG.
                                var messageLogRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Wireless Studio", "MSG_LOG");
                                // Explorer's /e switch opens the folder tree view, and /root makes
                                // the given folder the root of that view.
                                string option = @"/e, /root, " + messageLogRootPath;
                                Process.Start("EXPLORER.EXE", option);
                            }
                       );
                }

                return linkToMessageLogCommand;
            }
        }
    }
}
