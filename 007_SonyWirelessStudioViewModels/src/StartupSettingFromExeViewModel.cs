/*
 * Backs a dialog that picks the mode used when the application starts from the executable. The
 * constructor receives the preselected mode and checks exactly one of the offline and online
 * options, with the "always" option unchecked. The OK command writes the startup flag and mode
 * into DwlNc.General, saves, and then sends the token-scoped close message, so settings are stored
 * before the window goes away.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Reflection;
using System.Windows.Threading;
using Sony.WirelessStudio.Localization.Properties;

namespace Sony.WirelessStudio.ViewModels
{
    public class StartupSettingFromExeViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A null dwlNc is rejected before any state is set.
        /// </summary>
        public StartupSettingFromExeViewModel(bool isStartupOfflineMode, IDwlNc dwlNc)
        {
            if(dwlNc == null)
            {
                throw new ArgumentNullException(nameof(dwlNc));
            }

            this.DwlNc = dwlNc;

            if (isStartupOfflineMode)
            {
                this.IsCheckedOffline = true;
                this.IsCheckedOnline = false;
            }
            else
            {
                this.IsCheckedOffline = false;
                this.IsCheckedOnline = true;
            }

            // Set initial value for Exe of OtherSettings
            this.IsCheckedAlwaysSetting = false;
        }

        private IDwlNc DwlNc
        {
            get; set;
        }
        public bool IsCheckedAlwaysSetting { get; set; }

        public bool IsCheckedOffline { get; set; }

        public bool IsCheckedOnline { get; set; }

        /// <summary>
        /// Each read of this property builds a new RelayCommand around the same action.
        /// </summary>
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StartupSettingFromExe/OK");
                    // A checked "always" box saves AutoStartup; otherwise ModeSelectStartup is
                    // saved.
                    this.DwlNc.General.FlgStartupEXE = ((this.IsCheckedAlwaysSetting == true) ? (int)FlgStartup.AutoStartup : (int)FlgStartup.ModeSelectStartup);
                    // If neither option is checked, StartupEXE keeps its previous value. Offline
                    // wins if both are checked.
                    if (this.IsCheckedOffline == true)
                    {
                        this.DwlNc.General.StartupEXE = (int)StartupModeFromEXE.Offline;
                    }
                    else if (this.IsCheckedOnline == true)
                    {
                        this.DwlNc.General.StartupEXE = (int)StartupModeFromEXE.Online;
                    }

                    // Save the setting
                    this.DwlNc.Save();

                    // Close StartupSettingFromExe window
                    Messenger.Default.Send(new CloseStartupSettingFromExeWindowMessage(), CloseStartupSettingFromExeWindowMessage.Token);
                });
            }
        }
    }
}
