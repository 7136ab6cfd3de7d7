/*
 * Turns the stored startup mode of an IDwlNc (0, 1 or 2) into three check flags for a dialog, and
 * on OK writes the checked flag back as that number, together with the always-use flag, and then
 * saves. The constructor reads the stored values once and the OK command writes them. Between the
 * two, the flags are plain auto-properties that raise no change notification, so the view must set
 * them through two-way bindings.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;


namespace Sony.WirelessStudio.ViewModels
{
    public class StartupSettingFromDwlViewModel : ViewModelBase
    {
        #region Private variables

        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructor

        public StartupSettingFromDwlViewModel(IDwlNc dwlNc)
        {
            if (dwlNc == null)
            {
                throw new ArgumentNullException(nameof(dwlNc));
            }
            DwlNc = dwlNc;

            // Fixed at construction: true only when the stored location is Japan, and it never
            // updates afterwards.
            IsForJ = DwlNc.General.Location == Location.Japan;

            // A stored value other than 0, 1 or 2 leaves all three flags false; OK then leaves
            // StartupDWL unchanged but still saves the always-use flag.
            if (DwlNc.General.StartupDWL == 0)
            {
                IsCheckedOffline = true;
            }
            else if (DwlNc.General.StartupDWL == 1)
            {
                IsCheckedOnlineAndLoadReceiversSettings = true;
            }
            else if (DwlNc.General.StartupDWL == 2)
            {
                IsCheckedOnlineAndLoadReceiversAndTransmittersSettings = true;
            }

            // Always starts unchecked, whatever FlgStartupDWL held before, so OK writes 0 unless
            // the user ticks it.
            IsCheckedAlwaysSetting = false;
        }

        private IDwlNc DwlNc { get; }

        #endregion

        #region Properties

        public bool IsForJ { get; }

        public bool IsCheckedAlwaysSetting { get; set; }
        public bool IsCheckedOffline { get; set; }
        public bool IsCheckedOnlineAndLoadReceiversSettings { get; set; }
        public bool IsCheckedOnlineAndLoadReceiversAndTransmittersSettings { get; set; }

        #endregion
        #region Command

        public ICommand OKCommand
        {
            get
            {
                // A new RelayCommand is built on every get; the window argument is passed in but
                // not used in the body.
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand<Window>(
                    (Window window) =>
                    {
                        LogOP.Info("@OPERATION StartupSettingFromDwl/OK");

                        // Pop-up display flag
                        DwlNc.General.FlgStartupDWL = (IsCheckedAlwaysSetting) ? 1 : 0;

                        // Checked in this order, so if more than one flag is true the first one
                        // wins: offline beats either online choice.
                        if (IsCheckedOffline)
                        {
                            DwlNc.General.StartupDWL = 0;
                        }
                        else if (IsCheckedOnlineAndLoadReceiversSettings)
                        {
                            DwlNc.General.StartupDWL = 1;
                        }
                        else if (IsCheckedOnlineAndLoadReceiversAndTransmittersSettings)
                        {
                            DwlNc.General.StartupDWL = 2;
                        }

                        DwlNc.Save();
                    });
            }
        }

        #endregion
    }
}
