/*
 * Edits both sets of startup settings held in DwlNc.General: the executable options and the DWL
 * options. The constructor rejects a null or Unknown-location DwlNc and then loads each stored
 * flag and mode into checkboxes. An unrecognised mode falls back to Offline, so exactly one option
 * per group starts checked. The OK command writes both groups back in the same order, saves, and
 * sends the token-scoped close message. IsLocationJapan is read once at construction and cannot be
 * set from outside.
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
    public class StartupSettingsViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Both argument checks run before any field is assigned, so a rejected DwlNc leaves no
        /// partly built state.
        /// </summary>
        public StartupSettingsViewModel(IDwlNc dwlNc)
        {
            if (dwlNc == null)
            {
                throw new ArgumentNullException(nameof(dwlNc));
            }
            // An Unknown location is rejected before anything is read, so the Japan flag always
            // comes from Japan or another concrete location.
            if (dwlNc.General.Location == Location.Unknown)
            {
                throw new ArgumentException("The location in DwlNc is not valid.", nameof(dwlNc));
            }

            this.DwlNc = dwlNc;

            // Set initial value for Location of OtherSettings
            this.IsLocationJapan = false;

            if (this.DwlNc.General.Location == Location.Japan)
            {
                this.IsLocationJapan = true;
            }

            // Only AutoStartup checks the "always" box; any other stored value leaves it
            // unchecked.
            var flgStartupExe = (FlgStartup)this.DwlNc.General.FlgStartupEXE;
            this.IsCheckedAlwaysSettingExe = (flgStartupExe == FlgStartup.AutoStartup) ? true : false;
            // The stored int is cast to the enum, so a value matching no listed case, for example
            // one never written by this dialog, takes the default branch and shows Offline.
            switch ((StartupModeFromEXE)this.DwlNc.General.StartupEXE)
            {
                case StartupModeFromEXE.Offline:
                    this.IsCheckedOfflineExe = true;
                    this.IsCheckedOnlineExe = false;
                    break;
                case StartupModeFromEXE.Online:
                    this.IsCheckedOfflineExe = false;
                    this.IsCheckedOnlineExe = true;
                    break;
                default:
                    this.IsCheckedOfflineExe = true;
                    this.IsCheckedOnlineExe = false;
                    break;
            }
            var flgStartupDwl = (FlgStartup)this.DwlNc.General.FlgStartupDWL;
            this.IsCheckedAlwaysSettingDwl = (flgStartupDwl == FlgStartup.AutoStartup) ? true : false;
            // The same rule applies to the three DWL options: one recognised value checks its
            // option, and anything else checks Offline.
            switch ((StartupModeFromDWL)this.DwlNc.General.StartupDWL)
            {
                case StartupModeFromDWL.Offline:
                    this.IsCheckedOfflineDwl = true;
                    this.IsCheckedOnlineDwl = false;
                    this.IsCheckedOnlineWithTransmitterDwl = false;
                    break;
                case StartupModeFromDWL.LoadSettingsAndOnline:
                    this.IsCheckedOfflineDwl = false;
                    this.IsCheckedOnlineDwl = true;
                    this.IsCheckedOnlineWithTransmitterDwl = false;
                    break;
                case StartupModeFromDWL.LoadSettingsWithTXAndOnline:
                    this.IsCheckedOfflineDwl = false;
                    this.IsCheckedOnlineDwl = false;
                    this.IsCheckedOnlineWithTransmitterDwl = true;
                    break;
                default:
                    this.IsCheckedOfflineDwl = true;
                    this.IsCheckedOnlineDwl = false;
                    this.IsCheckedOnlineWithTransmitterDwl = false;
                    break;
            }
        }

        private IDwlNc DwlNc
        {
            get; set;
        }

        public bool IsLocationJapan { get; private set; }

        public bool IsCheckedAlwaysSettingExe { get; set; }

        public bool IsCheckedOfflineExe { get; set; }

        public bool IsCheckedOnlineExe { get; set; }

        public bool IsCheckedAlwaysSettingDwl { get; set; }

        public bool IsCheckedOfflineDwl { get; set; }

        public bool IsCheckedOnlineDwl { get; set; }

        public bool IsCheckedOnlineWithTransmitterDwl { get; set; }

        /// <summary>
        /// Each read returns a new RelayCommand around the same action.
        /// </summary>
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StartupSettings/OK");

                    // For Exe of OtherSettings
                    this.DwlNc.General.FlgStartupEXE = ((this.IsCheckedAlwaysSettingExe == true) ? (int)FlgStartup.AutoStartup : (int)FlgStartup.ModeSelectStartup);
                    // Offline takes priority over Online. With neither checked, StartupEXE is left
                    // unchanged.
                    if (this.IsCheckedOfflineExe == true)
                    {
                        this.DwlNc.General.StartupEXE = (int)StartupModeFromEXE.Offline;
                    }
                    else if (this.IsCheckedOnlineExe == true)
                    {
                        this.DwlNc.General.StartupEXE = (int)StartupModeFromEXE.Online;
                    }

                    // For Dwl of OtherSettings
                    this.DwlNc.General.FlgStartupDWL = ((this.IsCheckedAlwaysSettingDwl == true) ? (int)FlgStartup.AutoStartup : (int)FlgStartup.ModeSelectStartup);
                    // The first checked option in the order Offline, Online, Online with
                    // transmitter decides StartupDWL. With none checked, the stored value stays.
                    if (this.IsCheckedOfflineDwl == true)
                    {
                        this.DwlNc.General.StartupDWL = (int)StartupModeFromDWL.Offline;
                    }
                    else if (this.IsCheckedOnlineDwl == true)
                    {
                        this.DwlNc.General.StartupDWL = (int)StartupModeFromDWL.LoadSettingsAndOnline;
                    }
                    else if (this.IsCheckedOnlineWithTransmitterDwl == true)
                    {
                        this.DwlNc.General.StartupDWL = (int)StartupModeFromDWL.LoadSettingsWithTXAndOnline;
                    }

                    // Save the setting
                    this.DwlNc.Save();

                    // Close StartupSettings window
                    Messenger.Default.Send(new CloseStartupSettingsWindowMessage(), CloseStartupSettingsWindowMessage.Token);
                });
            }
        }
    }
}
