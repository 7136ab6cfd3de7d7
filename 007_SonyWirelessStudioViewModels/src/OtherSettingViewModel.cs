/*
 * Holds editable copies of three display settings for a settings dialog. The constructor reads
 * them from an IOtherSetting as integers and bound controls change the copies. The OK command
 * casts the copies back to their enum types, writes them to the same IOtherSetting and calls Save.
 * The cancel command only logs, so nothing reaches IOtherSetting unless OK runs.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// OtherSettingsViewModel
    /// </summary>
    public class OtherSettingViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private IOtherSetting iotherSetting; // LCOV_EXCL_LINE

        /// <summary>
        /// The two -1 starts make InitDisplay's first assignment raise PropertyChanged unless the
        /// stored value is itself -1; the ATT field starts at 0 instead.
        /// </summary>
        private int selectedAFPeakHoldSetting = -1;
        private int selectedTheUnitofRFLevelSetting = -1;
        private int _selectedATTDisplaySetting;

        /// <summary>
        /// OtherSettingsViewModel
        /// </summary>
        /// <param name="iOtherSetting">IOtherSettings</param>
        public OtherSettingViewModel(IOtherSetting iOtherSetting)
        {
            // The setting object is not null-checked; a null argument fails in InitDisplay with a
            // NullReferenceException.
            this.iotherSetting = iOtherSetting;
            InitDisplay();
        }
        /// <summary>
        /// Init Check Status
        /// </summary>
        private void InitDisplay()
        {
            // Goes through the setters, so the enum values are converted to the int form that the
            // bound controls use.
            SelectedAFPeakHoldSetting = this.iotherSetting.AFPeakHoldSetting;
            SelectedTheUnitofRFLevelSetting = (int)this.iotherSetting.TheUnitofRFLevelSetting;
            SelectedATTDisplaySetting = (int)iotherSetting.ATTDisplayMode;
        }

        public int SelectedAFPeakHoldSetting
        {
            get { return this.selectedAFPeakHoldSetting; }
            set
            {
                if (this.selectedAFPeakHoldSetting != value)
                {
                    this.selectedAFPeakHoldSetting = value;
                    this.RaisePropertyChanged("SelectedAFPeakHoldSetting");
                }
            }
        }

        public int SelectedTheUnitofRFLevelSetting
        {
            get { return this.selectedTheUnitofRFLevelSetting; }
            set
            {
                if (this.selectedTheUnitofRFLevelSetting != value)
                {
                    this.selectedTheUnitofRFLevelSetting = value;
                    this.RaisePropertyChanged("SelectedTheUnitofRFLevelSetting");
                }
            }
        }

        public int SelectedATTDisplaySetting
        {
            get => this._selectedATTDisplaySetting;
            set
            {
                if (this._selectedATTDisplaySetting != value)
                {
                    this._selectedATTDisplaySetting = value;
                    this.RaisePropertyChanged(nameof(this.SelectedATTDisplaySetting));
                }
            }
        }

        /// <summary>
        /// The enum casts do not validate, so an int outside RFLevelUnit or ATTDisplayMode is
        /// written as it is; all three values are assigned before the single Save call.
        /// </summary>
        private void ExecOtherSettingOK()
        {
            this.iotherSetting.AFPeakHoldSetting = this.SelectedAFPeakHoldSetting;
            this.iotherSetting.TheUnitofRFLevelSetting = (RFLevelUnit)this.SelectedTheUnitofRFLevelSetting;
            this.iotherSetting.ATTDisplayMode = (ATTDisplayMode)this.SelectedATTDisplaySetting;
            this.iotherSetting.Save();
        }

        /// <summary>
        /// A new command is returned on each read; it can always run and logs the operation before
        /// writing the edits back.
        /// </summary>
        public ICommand OtherSettingOK
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION OtherSettings/OK");
                        ExecOtherSettingOK();
                    },
                    () =>
                    {
                        return true;
                    },
                    false
                );
            }
        }

        /// <summary>
        /// Leaves IOtherSetting untouched, but it does not reset the edited values either, so a
        /// reused instance keeps them.
        /// </summary>
        public ICommand OtherSettingCANCEL
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION OtherSettings/CANCEL");
                    },
                    () =>
                    {
                        return true;
                    },
                    false
                );
            }
        }
    }
}
