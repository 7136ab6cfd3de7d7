/*
 * Drives a nine-step channel planning wizard. It builds one step view model per stage around a
 * shared CPACommonData and the data manager, and moves the selection between steps with the Next
 * and Previous commands. Completion flags flow both ways: saved progress seeds each step's
 * Complete at construction and after a load, and property changes on CPACommonData clear or set
 * the flags of later steps. Graph data is mirrored into bindable lists through change events.
 * Finish, Abort, Clear, Save as and Load ask the user through MvvmLight Messenger messages, and
 * closing either commits the edited graph data or discards it and restores the earlier file name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The ChannelPlanAdviserViewModel class is a view model of ChannelPlanAdviser.
    /// </summary>
    public class ChannelPlanAdviserViewModel : ViewModelBase
    {
        #region Private Members
        private readonly static ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly static ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shown by PrepareToClose with Yes/No/Cancel when the data manager reports pending edits.
        /// </summary>
        private static readonly string CONFIRM_CLOSE_MESSAGE = "A configuration for Channel Plan Adviser has been changed.\nDo you want to update a configuration? If update a configuration,\nreflect this configuration to Spectrum Analyzer.";
        /// <summary>
        /// Shown by ConfirmExecuteClear; only an OK result lets ClearCommand proceed.
        /// </summary>
        private static readonly string CONFIRM_CLEAR_MESSAGE = "Wireless Studio clears a configuration for Channel Plan Adviser.\nIf clear a configuration, a configuration for Spectrum Analyzer is also cleared.\nAre you sure to clear it?";
        /// <summary>
        /// Shown by LoadCommand before the open dialog; only an OK result continues.
        /// </summary>
        private static readonly string CONFIRM_LOAD_MESSAGE = "Wireless Studio load a cpa file to Channel Plan Adviser.\nIf load a cpa file, a configuration for Spectrum Analyzer\nis also changed. Are you sure to load it?";
        /// <summary>
        /// Used both by the Finish confirmation and by ConfirmSaveWorkFile during close.
        /// </summary>
        private static readonly string CONFIRM_SAVE_WORKFILE_MESSAGE = "Would you save the current work file?";
        /// <summary>
        /// Starts at 0, which is the position of IntroductionStep in Steps, matching its IsSelected
        /// = true in the constructor.
        /// </summary>
        private int selectedStepIndex;
        private int frequencyScale;
        /// <summary>
        /// Index into FrequencyScales; the constructor and OnFrequencyScaleSliderValueChanged keep
        /// frequencyScale equal to FrequencyScales at this index.
        /// </summary>
        private int frequencyScaleSliderValue;
        /// <summary>
        /// Highest valid slider index, FrequencyScales.Length - 1.
        /// </summary>
        private int frequencyScaleMax;
        private RFLevelUnit rfLevelUnit;
        /// <summary>
        /// The four lists below mirror CPAGraphData; the event handlers at the end of the class
        /// replace them with copies.
        /// </summary>
        private List<double> otherWirelessSystemFrequencies;
        private List<ScanResult> detectedScanResults;
        private List<double> availableChannelFrequencies;
        private List<double> disabledChannelFrequencies;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ChannelPlanAdviserViewModel class.
        /// </summary>
        /// <param name="configuration">A configuration of CPA</param>
        /// <param name="tvChannelDatabase">A TV channel database</param>
        /// <param name="targetBandDatabase">A target band database</param>
        /// <param name="scanParameterDatabase">A scan parameter database</param>
        /// <param name="cpaFormatDatabase">A CPA format database</param>
        /// <param name="cpaDataManager">A CPA data manager</param>
        /// <param name="cpaFormatDataProvider">A CPA format data provider</param>
        public ChannelPlanAdviserViewModel(IConfiguration configuration, ITVChannelDatabase tvChannelDatabase, ITargetBandDatabase targetBandDatabase, IScanParameterDatabase scanParameterDatabase, ICPAFormatDatabase cpaFormatDatabase, ICPADataManager cpaDataManager, ICPAFormatDataProvider cpaFormatDataProvider, IOtherSetting otherSetting)
        {
            // Every dependency is checked up front, so a missing one fails here with its parameter
            // name rather than later inside a step.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (tvChannelDatabase == null)
            {
                throw new ArgumentNullException("tvChannelDatabase");
            }
            if (targetBandDatabase == null)
            {
                throw new ArgumentNullException("targetBandDatabase");
            }
            if (scanParameterDatabase == null)
            {
                throw new ArgumentNullException("scanParameterDatabase");
            }
            if (cpaFormatDatabase == null)
            {
                throw new ArgumentNullException("cpaFormatDatabase");
            }
            if (cpaDataManager == null) throw new ArgumentNullException("cpaDataManager");
            if (cpaFormatDataProvider == null) throw new ArgumentNullException("cpaFormatDataProvider");
            if (otherSetting == null) throw new ArgumentNullException("otherSetting");

            TVChannelItems = new List<TVChannelItem>();
            // TV channels and target bands are looked up for configuration.Location, so the whole
            // wizard works on one location's data.
            TVChannelItems.AddRange(tvChannelDatabase.Lookup(configuration.Location));
            TargetBandItems = new List<ITargetBandItem>();
            TargetBandItems = targetBandDatabase.Lookup(configuration.Location);

            CPADataManager = cpaDataManager;
            // One CPACommonData instance is passed to every step; steps share flags such as
            // IsTargetBandChanged and the completion values observed below through it.
            CPACommonData = new CPACommonData(TVChannelItems, TargetBandItems, configuration);

            // These three are resolved from the global model locator rather than injected; Finish,
            // Clear and PrepareToClose use them to switch the recommended channel display.
            GpChDisplaySetting = Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>();
            RecommendedGpCh = Context.Instance.ModelLocator.GetInstance<IRecommendedGpCh>();
            RecommendedGpChManager = Context.Instance.ModelLocator.GetInstance<IRecommendedGpChManager>();

            // The introduction step starts selected and complete, matching selectedStepIndex 0.
            IntroductionStep = new IntroductionStepViewModel(CPACommonData, cpaDataManager) { IsSelected = true, Complete = true };
            IDeviceRepository repository = Context.Instance.ModelLocator.GetInstance<IDeviceRepository>();

            // The lists are taken once here for the initial binding; each Changed event later
            // swaps in a fresh copy.
            CPAGraphData = cpaDataManager.GetCPAGraphData();
            OtherWirelessSystemFrequencies = CPAGraphData.OtherWirelessSystemFrequencies;
            CPAGraphData.OtherWirelessSystemFrequenciesChanged += CPAGraphData_OtherWirelessSystemFrequenciesChanged;
            DetectedScanResults = CPAGraphData.DetectedScanResults;
            CPAGraphData.DetectedScanResultsChanged += CPAGraphData_DetectedScanResultsChanged; ;
            AvailableChannelFrequencies = CPAGraphData.AvailableChannelFrequencies;
            DisabledChannelFrequencies = CPAGraphData.DisabledChannelFrequencies;
            CPAGraphData.AvailableOrDisabledChannelFrequenciesChanged += CPAGraphData_AvailableOrDisabledChannelFrequenciesChanged; ;
            // Saved progress for steps 2 to 7 seeds the Complete flags; the introduction,
            // assignment and complete steps have no stored flag.
            var isChecked_Step2 = CPADataManager.GetProgressStatusStep2();
            var isChecked_Step3 = CPADataManager.GetProgressStatusStep3();
            var isChecked_Step4 = CPADataManager.GetProgressStatusStep4();
            var isChecked_Step5 = CPADataManager.GetProgressStatusStep5();
            var isChecked_Step6 = CPADataManager.GetProgressStatusStep6();
            var isChecked_Step7 = CPADataManager.GetProgressStatusStep7();

            SelectTargetBandsStep = new SelectTargetBandsStepViewModel(CPACommonData, targetBandDatabase, repository, cpaDataManager) { Complete = isChecked_Step2 };
            // The flag is also copied into CPACommonData, where CPACommonData_PropertyChanged
            // reacts to completion values.
            CPACommonData.SelectTargetBandsStepComplete = isChecked_Step2;
            
            // Steps 3 to 7 receive the parts of CPAGraphData they use, alongside the shared data
            // and the data manager.
            ActiveTVChannelsStep = new ActiveTVChannelsStepViewModel(CPACommonData, cpaDataManager, CPAGraphData.ActiveTVChannels) { Complete = isChecked_Step3 };
            OtherWirelessSystemStep = new OtherWirelessSystemStepViewModel(CPACommonData, cpaDataManager, CPAGraphData) { Complete = isChecked_Step4 };
            DetectOccupiedChannelsStep = new DetectOccupiedChannelsStepViewModel(CPACommonData, targetBandDatabase, repository, cpaDataManager, CPAGraphData) { Complete = isChecked_Step5 };
            // Detection completion also goes into CPACommonData, as for step 2.
            CPACommonData.DetectOccupiedChannelsStepComplete = isChecked_Step5;
            StabilityConditionsStep = new StabilityConditionsStepViewModel(CPACommonData, cpaDataManager, CPAGraphData.GuardBands) { Complete = isChecked_Step6 };
            SelectAvailableChannelsStep = new SelectAvailableChannelsStepViewModel(CPACommonData, cpaDataManager, CPAGraphData) { Complete = isChecked_Step7 };
            // The step 7 flag initialises SelectAvailableChannelsStepComplete from saved progress.
            CPACommonData.SelectAvailableChannelsStepComplete = isChecked_Step7;
            // The assignment and complete steps get no saved Complete flag here.
            AssignChannelsToReceiversStep = new AssignChannelsToReceiversStepViewModel(CPACommonData, repository, cpaDataManager, CPAGraphData);
            CompleteStep = new CompleteStepViewModel(CPACommonData, cpaDataManager);
            
            // List order fixes each step's index, 0 for the introduction through 8 for the
            // complete step; CanFinish tests for the last index and the progress switch in
            // LoadCPAFile relies on indexes 1 to 6.
            Steps = new List<StepViewModel>();
            Steps.Add(IntroductionStep);
            Steps.Add(SelectTargetBandsStep);
            Steps.Add(ActiveTVChannelsStep);
            Steps.Add(OtherWirelessSystemStep);
            Steps.Add(DetectOccupiedChannelsStep);
            Steps.Add(StabilityConditionsStep);
            Steps.Add(SelectAvailableChannelsStep);
            Steps.Add(AssignChannelsToReceiversStep);
            Steps.Add(CompleteStep);

            // Reset before the handler is attached, so it does not trigger the invalidation in
            // CPACommonData_PropertyChanged.
            CPACommonData.IsTargetBandChanged = false;
            PropertyChangedEventHelper.Observe(CPACommonData, CPACommonData_PropertyChanged);

            // Get FrequencyScale from IDwlNcGeneral
            IDwlNcGeneral general = Context.Instance.ModelLocator.GetInstance<IDwlNc>().General;
            // Scale choices and the stored index come from the General settings; the slider runs
            // over indexes 0 to frequencyScaleMax.
            this.FrequencyScales = SpectrumAnalyzerUtility.GetFrequencyScales(general);

            this.frequencyScaleMax = this.FrequencyScales.Length - 1;
            this.frequencyScaleSliderValue = SpectrumAnalyzerUtility.GetFrequencyScaleIndex(general);
            // A stored index beyond the array is clamped to the last entry: with five scales and a
            // stored index of 7, the slider starts at 4.
            if(this.FrequencyScales.Length <= this.frequencyScaleSliderValue)
            {
                this.frequencyScaleSliderValue = this.FrequencyScales.Length - 1;
            }
            this.frequencyScale = FrequencyScales[this.frequencyScaleSliderValue];
            // Assigned through the property so the RF level unit raises a change notification.
            this.RFLevelUnit = otherSetting.TheUnitofRFLevelSetting;

            // The backup keeps the file name as it was on opening; PrepareToClose restores it when
            // the window closes without committing.
            CPADataManager.CPAFileNameForWindowTitleBackup = CPADataManager.CPAFileNameForWindowTitle;
            // The title shows the file name already held by the data manager, or the plain title
            // when there is none.
            this.UpdateWindowTitle(CPADataManager.CPAFileNameForWindowTitle);
            
            // Preparation for editing CPA by CPA Worker
            CPADataManager.PrepareEditCPA();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the introduction step view model.
        /// </summary>
        public StepViewModel IntroductionStep { get; private set; }

        /// <summary>
        /// Gets the step2 of select target bands step view model.
        /// </summary>
        public StepViewModel SelectTargetBandsStep { get; private set; }

        /// <summary>
        /// Gets the step3 of get active TV channels and frequency step view model.
        /// </summary>
        public StepViewModel ActiveTVChannelsStep { get; private set; }

        /// <summary>
        /// Gets the step4 of enter other wireless system signals step view model.
        /// </summary>
        public StepViewModel OtherWirelessSystemStep { get; private set; }

        /// <summary>
        /// Gets the step5 of detect occupied channels and guard bands step view model.
        /// </summary>
        public StepViewModel DetectOccupiedChannelsStep { get; private set; }

        /// <summary>
        /// Gets the step6 of set stability conditions step view model.
        /// </summary>
        public StepViewModel StabilityConditionsStep { get; private set; }

        /// <summary>
        /// Gets the step7 of select available radio frequencies within selected frequency rnages step view model.
        /// </summary>
        public StepViewModel SelectAvailableChannelsStep { get; private set; }

        /// <summary>
        /// Gets the step8 of assign frequencies to receivers step view model.
        /// </summary>
        public StepViewModel AssignChannelsToReceiversStep { get; private set; }

        /// <summary>
        /// Gets the step9 of complete step view model.
        /// </summary>
        public StepViewModel CompleteStep { get; private set; }

        /// <summary>
        /// Graph data obtained from the data manager at construction; PrepareToClose hands it back
        /// through SetCPAGraphData when the user commits.
        /// </summary>
        public ICPAGraphData CPAGraphData { get; private set; }

        /// <summary>
        /// Gets or sets the index of the selected step.
        /// </summary>
        public int SelectedStepIndex
        {
            get
            {
                return this.selectedStepIndex;
            }
            set
            {
                // Setting the same index does nothing, so the hooks below fire only on real moves.
                if (this.selectedStepIndex != value)
                {
                    // Runs before the field changes so SelectedStep still resolves to the old step
                    // and it can be deselected; OnSelectedStepIndexChanged then works on the new
                    // one.
                    OnSelectedStepIndexChanging();
                    this.selectedStepIndex = value;
                    this.RaisePropertyChanged("SelectedStepIndex");
                    OnSelectedStepIndexChanged();
                }
            }
        }

        /// <summary>
        /// Gets the (TVChannelItem) items of the tv channel database.
        /// </summary>
        public List<TVChannelItem> TVChannelItems { get; private set; }

        /// <summary>
        /// Gets the (TargetBand) items of the TargetBand database.
        /// </summary>
        public IEnumerable<ITargetBandItem> TargetBandItems { get; private set; }

        /// <summary>
        /// Current frequency scale value; normally set through FrequencyScaleSliderValue rather
        /// than directly.
        /// </summary>
        public int FrequencyScale
        {
            get
            {
                return frequencyScale;
            }
            set
            {
                if (this.frequencyScale != value)
                {
                    this.frequencyScale = value;
                    this.RaisePropertyChanged("FrequencyScale");
                }
            }
        }

        /// <summary>
        /// Available scale values; FrequencyScaleSliderValue indexes into this array.
        /// </summary>
        private int[] FrequencyScales { get; set; }

        /// <summary>
        /// Bound to the slider; each change recomputes FrequencyScale from FrequencyScales.
        /// </summary>
        public int FrequencyScaleSliderValue
        {
            get
            {
                return this.frequencyScaleSliderValue;
            }
            set
            {
                if (this.frequencyScaleSliderValue != value)
                {
                    this.frequencyScaleSliderValue = value;
                    this.RaisePropertyChanged("FrequencyScaleSliderValue");
                    OnFrequencyScaleSliderValueChanged();
                }
            }
        }

        public int FrequencyScaleMax
        {
            get
            {
                return this.frequencyScaleMax;
            }
            set
            {
                if (this.frequencyScaleMax != value)
                {
                    this.frequencyScaleMax = value;
                    this.RaisePropertyChanged("FrequencyScaleMax");
                }
            }
        }

        /// <summary>
        /// Raises a change notification on every assignment, even for the same value.
        /// </summary>
        public RFLevelUnit RFLevelUnit
        {
            get
            {
                return this.rfLevelUnit;
            }
            set
            {
                this.rfLevelUnit = value;
                this.RaisePropertyChanged("RFLevelUnit");
            }
        }

        /// <summary>
        /// Gets or sets other wireless system's center RF.
        /// </summary>
        public List<double> OtherWirelessSystemFrequencies
        {
            get
            {
                return this.otherWirelessSystemFrequencies;
            }
            set
            {
                // Reference comparison: only a new list instance raises the notification, which is
                // why the graph data handlers assign copies.
                if (this.otherWirelessSystemFrequencies != value)
                {
                    this.otherWirelessSystemFrequencies = value;
                    this.RaisePropertyChanged("OtherWirelessSystemFrequencies");
                }
            }
        }

        /// <summary>
        /// Gets or sets the detected scan results.
        /// </summary>
        public List<ScanResult> DetectedScanResults
        {
            get
            {
                return this.detectedScanResults;
            }
            set
            {
                // Unlike the other lists, this setter raises a change on every assignment.
                this.detectedScanResults = value;
                this.RaisePropertyChanged("DetectedScanResults");
            }
        }

        /// <summary>
        /// Frequencies CPAGraphData marks available; refreshed together with
        /// DisabledChannelFrequencies by one handler.
        /// </summary>
        public List<double> AvailableChannelFrequencies
        {
            get
            {
                return this.availableChannelFrequencies;
            }
            set
            {
                if (this.availableChannelFrequencies != value)
                {
                    this.availableChannelFrequencies = value;
                    this.RaisePropertyChanged("AvailableChannelFrequencies");
                }
            }
        }

        public List<double> DisabledChannelFrequencies
        {
            get
            {
                return this.disabledChannelFrequencies;
            }
            set
            {
                if (this.disabledChannelFrequencies != value)
                {
                    this.disabledChannelFrequencies = value;
                    this.RaisePropertyChanged("DisabledChannelFrequencies");
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets a RelayCommand to a wizard next button of this view model.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Next");
                        // Skips steps that are not IsSelectable: from index 2, with steps 3 and 4
                        // unselectable and step 5 selectable, the selection moves to 5; if no
                        // selectable step follows, nothing changes.
                        int stepIndex = IndexOfStep(this.FindNextSelectableStep());
                        if(stepIndex == -1)
                        {
                            return;
                        }
                        this.SelectedStepIndex = stepIndex;
                    },
                    () =>
                    {
                        // Disabled on the last step and whenever the current step vetoes moving
                        // forward through CanMoveNextStep.
                        if (this.SelectedStepIndex >= this.Steps.Count - 1)
                        {
                            return false;
                        }
                        StepViewModel selectedStep = this.SelectedStep;
                        return selectedStep == null ? false : selectedStep.CanMoveNextStep;
                    },
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to a wizard Previous button.
        /// </summary>
        public ICommand PreviousCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Previous");
                        // Mirrors Next: walks back to the nearest selectable step, or stays put if
                        // there is none.
                        int stepIndex = IndexOfStep(this.FindPreviousSelectableStep());
                        if (stepIndex == -1)
                        {
                            return;
                        }
                        this.SelectedStepIndex = stepIndex;
                    },
                    () =>
                    {
                        // Disabled on the first step and whenever the current step's
                        // CanMovePreviousStep is false.
                        if (this.SelectedStepIndex <= 0)
                        {
                            return false;
                        }
                        StepViewModel selectedStep = this.SelectedStep;
                        return selectedStep == null ? false : selectedStep.CanMovePreviousStep;
                    },
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to a wizard Finish button.
        /// </summary>
        public ICommand FinishCommand
        {
            get
            {
                // Enabled only while the last step is selected, through CanFinish.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Finish");
                        // The confirmation returns Save, DontSave or another action; only Save and
                        // DontSave go on to closing, and anything else leaves the wizard open on
                        // the last step.
                        var confirmResult = MessageExtension.Send(new OpenSaveConfirmationWindowMessage
                        {
                            Title = "Channel Plan Adviser",
                            MessageText = CONFIRM_SAVE_WORKFILE_MESSAGE
                        }).UserAction;
                        if (confirmResult == SaveConfirmationUserAction.Save)
                        {
                            this.SaveCPAFile();
                        }
                        if (confirmResult == SaveConfirmationUserAction.Save || confirmResult == SaveConfirmationUserAction.DontSave)
                        {
                            // The complete step's checkbox decides the display type below.
                            var viewModel = CompleteStep as CompleteStepViewModel;
                            // Send UpdateRecommendedGpCh message and CloseChannelPlanAdviserWindow message to MainViewModel
                            RecommendedGpChManager.UpdateRecommendedGpChWithCPAResult();
                            
                            // Regional Frequency List: START
                            // According to user's request, refer to the new rule to switch GpChDisplaySetting.DisplayType.
                            // Switch GpChDisplaySetting.DisplayType according to the check box of the completion screen in Channel Plan Adviser and availability of RecommendedGpCh feature.
                            if (viewModel.ReflectRecommendedGpChChecked && RecommendedGpCh.IsEnabled)
                            {
								// Only-recommended display is chosen when the user ticked the
								// option and the recommended list is enabled; otherwise all
								// channels are shown.
								GpChDisplaySetting.DisplayType = GpChDisplayType.OnlyRecommendedGpCh;
							}
							else
							{
								GpChDisplaySetting.DisplayType = GpChDisplayType.AllGpCh;
							}
                            // Regional Frequency List: END
                            
                            // Send close message and request to save model data.
                            Messenger.Default.Send(new CloseChannelPlanAdviserWindowMessage(true), CloseChannelPlanAdviserWindowMessage.Token);
                        }
                    },
                    () => this.CanFinish,
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to an abort button.
        /// </summary>
        public ICommand AbortCommand
        {
            get
            {
                // Enabled on every step except the last, the exact opposite of Finish.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Abort");
                        // PrepareToClose may ask the user; it reports through isCloseWithUpdate
                        // whether edits were committed, and the close message carries that value.
                        var isCloseWithUpdate = false;
                        if (this.PrepareToClose(ref isCloseWithUpdate))
                        {
                            Messenger.Default.Send(new CloseChannelPlanAdviserWindowMessage(isCloseWithUpdate), CloseChannelPlanAdviserWindowMessage.Token);
                        }
                    },
                    () => !this.CanFinish,
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to a clear command for clearring user's input.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Clear");
                        // Any result other than OK leaves everything untouched.
                        if (this.ConfirmExecuteClear() != MessageBoxResult.OK)
                        {
                            return;
                        }

                        // Clear all data
                        CPADataManager.ClearCPAData();
                        // Advanced mode is switched off as part of the reset.
                        this.CPACommonData.AdvancedMode = false;

                        // The visible title, the stored name and its backup are all reset, so a
                        // later close without update restores no file name.
                        this.UpdateWindowTitle(string.Empty);
                        CPADataManager.CPAFileNameForWindowTitle = null;
                        CPADataManager.CPAFileNameForWindowTitleBackup = null;

                        // Tells the spectrum analyzer side to refresh its copy of the cleared
                        // data.
                        Messenger.Default.Send(new UpdateCPADataOfSpectrumAnalyzerMessage(), UpdateCPADataOfSpectrumAnalyzerMessage.Token);

                        // The introduction step is skipped; every other step reverts its edits.
                        foreach (var step in this.Steps)
                        {
                            if (!(step is IntroductionStepViewModel))
                            {
                                step.RevertEdit();
                            }
                        }
                        // Selection returns to the introduction, which deselects the previous step
                        // and marks the introduction complete through OnSelectedStepIndexChanged.
                        this.SelectedStepIndex = this.Steps.IndexOf(this.IntroductionStep);
                        
                        // Regional Frequency List: START
                        // Clear Recommended GpCh and switch GpChDisplaySetting.DisplayType.
                        RecommendedGpChManager.ClearRecommendedGpCh();
                        // With recommendations cleared, the display falls back to all channels.
                        GpChDisplaySetting.DisplayType = GpChDisplayType.AllGpCh;
                        // Regional Frequency List: END

                        // Preparation for editing CPA by CPA Worker
                        CPADataManager.PrepareEditCPA();
                    },
                    () => true,
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to a saveAs command for saving a file of CPA.
        /// </summary>
        public ICommand SaveAsCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Save as");
                        // Goes through the same save dialog as Finish; a dismissed dialog leaves
                        // the state unchanged.
                        this.SaveCPAFile();
                    },
                    () => true,
                    false);
            }
        }

        /// <summary>
        /// Gets a RelayCommand to a load command for loading a file of CPA.
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION Channel Plan Adviser/Load");
                        var openMessageBoxMessage = new OpenMessageBoxMessage(CONFIRM_LOAD_MESSAGE, "Channel plan adviser", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                        Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
                        // Only an explicit OK result continues to the open dialog.
                        if (openMessageBoxMessage.Result == MessageBoxResult.OK)
                        {
                            // Load CPA file
                            this.LoadCPAFile();
                        }
                    },
                    () => true,
                    false);
            }
        }
        #endregion

        #region Internal Properties
        private StepViewModel SelectedStep
        {
            get
            {
                // Returns null for an index outside Steps, so the commands and the selection hooks
                // check for null before using it.
                return (this.SelectedStepIndex < 0 || this.Steps.Count <= this.selectedStepIndex) ? null : this.Steps[this.SelectedStepIndex];
            }
        }

        private bool CanFinish
        {
            get
            {
                // True only on the last step, index 8 with the nine steps added in the
                // constructor.
                return this.SelectedStepIndex == this.Steps.Count - 1;
            }
        }

        /// <summary>
        /// Shared state passed to every step; observed for property changes except while a file is
        /// loading.
        /// </summary>
        private CPACommonData CPACommonData { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the list of step view model.
        /// </summary>
        public List<StepViewModel> Steps { get; private set; }

        /// <summary>
        /// Holds CPA data and progress flags, as well as the window-title file name and its backup.
        /// </summary>
        private ICPADataManager CPADataManager { get; set; }

        // Regional Frequency List: START
        private IGpChDisplaySetting GpChDisplaySetting { get; set; }
        private IRecommendedGpCh RecommendedGpCh { get; set; }
        private IRecommendedGpChManager RecommendedGpChManager { get; set; }
        // Regional Frequency List: END

        /// <summary>
        /// Cleanup unmanaged resources.
        /// </summary>
        public override void Cleanup()
        {
            // Every step is cleaned up before the base class runs its own cleanup.
            foreach (var step in this.Steps)
            {
                step.Cleanup();
            }

            base.Cleanup();
        }

        /// <summary>
        /// Close this view model.
        /// </summary>
        public void Close()
        {
            // Forwards Close to every step in wizard order.
            foreach (var step in this.Steps)
            {
                step.Close();
            }
        }

        private void UpdateWindowTitle(string fileName)
        {
            // A null or empty name gives the plain title; "hall.cpa" gives "hall.cpa - Channel
            // Plan Adviser". The title is sent by message, addressed to the CPA window by its
            // identifier.
            string title = string.IsNullOrEmpty(fileName) ? "Channel Plan Adviser" : string.Format("{0} - Channel Plan Adviser", fileName);

            Messenger.Default.Send(new SetWindowTitleMessage(title, WindowIdentifiers.ChannelPlanAdviser), SetWindowTitleMessage.Token);
        }

        private void OnSelectedStepIndexChanging()
        {
            StepViewModel selectedStep = this.SelectedStep;
            if (selectedStep != null)
            {
                // Only the selection flag is cleared; Complete stays as it was.
                selectedStep.IsSelected = false;
            }
        }

        private void OnSelectedStepIndexChanged()
        {
            StepViewModel selectedStep = this.SelectedStep;
            if (selectedStep != null)
            {
                // Visiting a step marks it complete, so any step the user has reached counts as
                // done.
                selectedStep.IsSelected = true;
                selectedStep.Complete = true;
                if (selectedStep is SelectTargetBandsStepViewModel)
                {
                    // The target bands step also mirrors its completion into CPACommonData.
                    CPACommonData.SelectTargetBandsStepComplete = true;
                }
                else if (selectedStep is CompleteStepViewModel)
                {
                    var assignChannelsToDevicesStepVM = AssignChannelsToReceiversStep as AssignChannelsToReceiversStepViewModel;
                    // Reaching the final step makes the assignment step send its configuration.
                    assignChannelsToDevicesStepVM.OnNextClickedToSendConfig();
                }
            }
        }

        private void OnFrequencyScaleSliderValueChanged()
        {
            this.FrequencyScale = this.FrequencyScales[this.FrequencyScaleSliderValue];
        }

        private int IndexOfStep(StepViewModel stepViewModel)
        {
            // Null from the Find methods maps to -1, which the Next and Previous actions treat as
            // no move.
            if (stepViewModel == null)
            {
                return -1;
            }

            var length = this.Steps.Count;
            for (var i = 0; i < length; i++)
            {
                // Matches by reference, so only the exact instances held in Steps are found.
                if (this.Steps[i] == stepViewModel)
                {
                    return i;
                }
            }

            return -1;
        }

        private StepViewModel FindNextSelectableStep()
        {
            var length = this.Steps.Count;
            // Starts just after the current step; the search ends at the last step without
            // wrapping.
            for (var i = this.SelectedStepIndex + 1; i < length; i++)
            {
                if (this.Steps[i].IsSelectable)
                {
                    return this.Steps[i];
                }
            }
            return null;
        }

        private StepViewModel FindPreviousSelectableStep()
        {
            var length = this.Steps.Count;
            // Walks backwards from just before the current step down to index 0.
            for (var i = this.SelectedStepIndex - 1; i >= 0; i--)
            {
                if (this.Steps[i].IsSelectable)
                {
                    return this.Steps[i];
                }
            }
            return null;
        }
                
        private bool IsChangedConfiguration()
        {
            // Pending edits are judged solely by the data manager, not by the steps' Complete
            // flags.
            return CPADataManager.IsDirty();
        }

        private MessageBoxResult ConfirmAbortWithUpdate()
        {
            // Yes/No/Cancel: in PrepareToClose, Yes commits, No discards and Cancel keeps the
            // window open.
            var openMessageBoxMessage = new OpenMessageBoxMessage(CONFIRM_CLOSE_MESSAGE, "Channel plan adviser", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
            Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
            return openMessageBoxMessage.Result;
        }

        private MessageBoxResult ConfirmExecuteClear()
        {
            var openMessageBoxMessage = new OpenMessageBoxMessage(CONFIRM_CLEAR_MESSAGE, "Channel plan adviser", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
            Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
            return openMessageBoxMessage.Result;
        }

        private MessageBoxResult ConfirmSaveWorkFile()
        {
            // Custom labels for the two buttons; the caller treats a Yes result as a request to
            // save.
            var options = new List<string>
            {
                "Save",
                "Don't save"
            };
            var openMessageBoxMessage = new OpenMessageBoxMessage(null, CONFIRM_SAVE_WORKFILE_MESSAGE, "Channel plan adviser", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, options);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
            return openMessageBoxMessage.Result;
        }

        /// <summary>
        /// Return whether if the conditions for closing this window are full-filled.
        /// </summary>
        /// <returns>True if it can close this window, False if not.</returns>
        public bool IsWindowClosable(out bool isCloseWithUpdate)
        {
            // Runs the same close logic as AbortCommand and returns the commit flag through the
            // out parameter.
            isCloseWithUpdate = false;
            return PrepareToClose(ref isCloseWithUpdate);
        }

        private bool PrepareToClose(ref bool isCloseWithUpdate)
        {
            // Starts false, so every path except the Yes branch reports a close without update.
            isCloseWithUpdate = false;
            bool isOk = false;
            // Nothing to commit: the edit session ends and closing is allowed.
            if (!IsChangedConfiguration())
            {
                // There is no change value from when the screen was opened.
                // Decide that it can close this window.
                CPADataManager.OnFinishedEditCPA(true);
                isOk = true;
            }
            else
            {
                // With edits pending the user decides; Cancel or any other result leaves isOk
                // false and the window open.
                MessageBoxResult result = ConfirmAbortWithUpdate();
                if (result == MessageBoxResult.Yes)
                {
                    isOk = true;
                    isCloseWithUpdate = true;
                    // Commits the edited graph data back to the data manager.
                    CPADataManager.SetCPAGraphData(this.CPAGraphData);

                    // Update RecommendedGpCh
                    if (SelectAvailableChannelsStep.Complete)
                    {
                        // Select available channels step complete
                        RecommendedGpChManager.UpdateRecommendedGpChWithCPAResult();
                    }
                    else
                    {
                        // Select available channels step incomplete
                        RecommendedGpChManager.ClearRecommendedGpCh();
                    }

                    // If the recommended list ended up disabled, an only-recommended display is
                    // switched back to all channels.
                    if (GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh && !RecommendedGpCh.IsEnabled)
                    {
                        GpChDisplaySetting.DisplayType = GpChDisplayType.AllGpCh;
                    }
                    // Because this is the commit path, the name is not restored from the backup
                    // below.
                    CPADataManager.CPAFileNameForWindowTitle = null;

                    // Saving is offered after committing; SaveCPAFile sets the stored file name
                    // again if a file is chosen.
                    MessageBoxResult result2 = ConfirmSaveWorkFile();
                    if (result2 == MessageBoxResult.Yes)
                    {
                        SaveCPAFile();
                    }
                }
                else if (result == MessageBoxResult.No)
                {
                    // No closes without committing, and the received data is discarded.
                    isOk = true;

                    // Discard the received CPA data
                    CPADataManager.OnFinishedEditCPA(true);
                }
            }

            // Any close that did not commit, including the unchanged case, restores the file name
            // captured at opening or at the last load.
            if (isOk && !isCloseWithUpdate)
            {
                CPADataManager.CPAFileNameForWindowTitle = CPADataManager.CPAFileNameForWindowTitleBackup;
            }

            return isOk;
        }

        private void SaveCPAFile()
        {
            var openSaveFileDialogMessage = MessageExtension.Send(new OpenSaveFileDialogMessage
            {
                Title = "Save a CPA file",
                Filter = "Channel plan adviser file (*.cpa)|*.cpa",
                FileName = "NewFile" + ".cpa"
            });
            // A cancelled dialog leaves the data, the title and the stored name unchanged.
            if (!openSaveFileDialogMessage.Result)
            {
                // Do nothing
                return;
            }

            // Save CPA file
            CPADataManager.SaveToCPAFile(openSaveFileDialogMessage.FileName);

            // Only the file name part is kept: "C:\plans\hall.cpa" becomes "hall.cpa". The backup
            // is not touched, so a later close without update restores the earlier name.
            this.UpdateWindowTitle(System.IO.Path.GetFileName(openSaveFileDialogMessage.FileName));
            CPADataManager.CPAFileNameForWindowTitle = System.IO.Path.GetFileName(openSaveFileDialogMessage.FileName);
        }

        private void LoadCPAFile()
        {
            var openOpenFileDialogMessage = MessageExtension.Send(new OpenOpenFileDialogMessage
                                            {
                                                Title = "Open a CPA file",
                                                Filter = "Channel plan adviser file (*.cpa)|*.cpa"
                                            });
            // A cancelled dialog returns before the observer is detached, so the handler stays
            // attached.
            if (!openOpenFileDialogMessage.Result)
            {
                // Do nothing
                return;
            }

            // Detached while loading so that property changes caused by the load do not run
            // CPACommonData_PropertyChanged and clear step completion; reattached at the end after
            // both success and failure.
            PropertyChangedEventHelper.Unobserve(CPACommonData, CPACommonData_PropertyChanged);

            // Load CPA file
            CPAFileIOResult result = CPADataManager.LoadFromCPAFile(openOpenFileDialogMessage.FileName);

            if (result == CPAFileIOResult.Succeeded)
            {
                // Progress is read right after loading, and these values are written back step by
                // step below.
                bool isStep2Completed = CPADataManager.GetProgressStatusStep2();
                bool isStep3Completed = CPADataManager.GetProgressStatusStep3();
                bool isStep4Completed = CPADataManager.GetProgressStatusStep4();
                bool isStep5Completed = CPADataManager.GetProgressStatusStep5();
                bool isStep6Completed = CPADataManager.GetProgressStatusStep6();
                bool isStep7Completed = CPADataManager.GetProgressStatusStep7();

                this.UpdateWindowTitle(System.IO.Path.GetFileName(openOpenFileDialogMessage.FileName));
                CPADataManager.CPAFileNameForWindowTitle = System.IO.Path.GetFileName(openOpenFileDialogMessage.FileName);
                // The backup follows the loaded file, so a later close without update restores
                // this name.
                CPADataManager.CPAFileNameForWindowTitleBackup = CPADataManager.CPAFileNameForWindowTitle;

                // Reselecting the introduction runs the selection hooks before the steps reload.
                this.SelectedStepIndex = this.Steps.IndexOf(this.IntroductionStep);
                var index = 0;
                foreach (StepViewModel step in this.Steps)
                {
                    // The step's position picks the progress setter: indexes 1 to 6 are steps 2 to
                    // 7, while the introduction, assignment and complete steps only get
                    // OnLoadedCPAFile.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        switch (index)
                        {
                            case 1:
                                CPADataManager.SetProgressStatusStep2(isStep2Completed);
                                break;
                            case 2:
                                CPADataManager.SetProgressStatusStep3(isStep3Completed);
                                break;
                            case 3:
                                CPADataManager.SetProgressStatusStep4(isStep4Completed);
                                break;
                            case 4:
                                CPADataManager.SetProgressStatusStep5(isStep5Completed);
                                break;
                            case 5:
                                CPADataManager.SetProgressStatusStep6(isStep6Completed);
                                break;
                            case 6:
                                CPADataManager.SetProgressStatusStep7(isStep7Completed);
                                break;
                            default:
                                break;
                        }

                        step.OnLoadedCPAFile();
                    });
                    ++index;
                }

                // Cleared while the observer is detached, so no invalidation runs for it.
                this.CPACommonData.IsTargetBandChanged = false;

                // Channel assignment starts incomplete after every successful load.
                AssignChannelsToReceiversStep.Complete = false;

                // Preparation for editing CPA by CPA Worker
                CPADataManager.PrepareEditCPA();
                
                // The spectrum analyzer side is told to pick up the loaded data.
                Messenger.Default.Send(new UpdateCPADataOfSpectrumAnalyzerMessage(), UpdateCPADataOfSpectrumAnalyzerMessage.Token);
            }
            else
            {
                string messageText = string.Empty;
                // Only format and region errors have text; any other failed result shows the error
                // box with an empty message.
                switch (result)
                {
                    case CPAFileIOResult.FileFormatError:
                        messageText = "Wireless Studio detected CPAfile format error.";
                        break;
                    case CPAFileIOResult.RegionError:
                        messageText = "Wireless Studio detected region error.\nPlease select the correct region from \"Region setting\".";
                        break;
                    default:
                        break;
                }

                var openMessageBoxMessage = new OpenMessageBoxMessage
                {
                    MessageText = messageText,
                    Caption = "Wireless Studio",
                    Image = MessageBoxImage.Error
                };
                MessageExtension.Send(openMessageBoxMessage);
                
            }
            // Reattached on both branches, so the handler is active again after any load attempt
            // that reached the open dialog.
            PropertyChangedEventHelper.Observe(CPACommonData, CPACommonData_PropertyChanged);
        }

        /// <summary>
        /// Keeps the steps' Complete flags in line with changes reported through CPACommonData.
        /// </summary>
        private void CPACommonData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsTargetBandChanged":
                    {
                        // A target band change invalidates each step that depends on the bands:
                        // detection, available channels and assignment.
                        if (CPACommonData.IsTargetBandChanged)
                        {
                            CPADataManager.GetProgressStatusStep7();

                            this.DetectOccupiedChannelsStep.Complete = false;
                            this.SelectAvailableChannelsStep.Complete = false;
                            this.AssignChannelsToReceiversStep.Complete = false;
                            (this.DetectOccupiedChannelsStep as DetectOccupiedChannelsStepViewModel).OnTargetBandChanged();

                            // Resetting the flag raises this handler again, but with the flag
                            // false it does nothing.
                            CPACommonData.IsTargetBandChanged = false;
                        }
                    }
                    break;
                case "DetectOccupiedChannelsStepComplete":
                    {
                        if (CPACommonData.DetectOccupiedChannelsStepComplete)
                        {
                            // Completed detection also marks the target bands step complete.
                            this.SelectTargetBandsStep.Complete = true;
                        }
                    }
                    break;
                case "SelectAvailableChannelsStepComplete":
                    {
                        if (CPACommonData.SelectAvailableChannelsStepComplete)
                        {
                            this.SelectTargetBandsStep.Complete = true;

                            // Within this branch, assignment is reset when its Complete is set
                            // while the available channels step's own flag is not.
                            if (!this.SelectAvailableChannelsStep.Complete && this.AssignChannelsToReceiversStep.Complete)
                            {
                                this.AssignChannelsToReceiversStep.Complete = false;
                            }
                        }
                    }
                    break;
                case "AssignChannelsToReceiversStepComplete":
                    {
                        if (CPACommonData.AssignChannelsToReceiversStepComplete)
                        {
                            this.SelectTargetBandsStep.Complete = true;
                        }
                        else
                        {
                            // A false value in CPACommonData resets the assignment step's flag.
                            this.AssignChannelsToReceiversStep.Complete = false;
                        }
                    }
                    break;
                case "ShouldAffectAvailableChannels":
                    {
                        // Available channel lists are rebuilt only if that step was already
                        // complete; assignment is reset either way.
                        if (this.SelectAvailableChannelsStep.Complete)
                        {
                            (this.SelectAvailableChannelsStep as SelectAvailableChannelsStepViewModel).InitializeListItems(true);
                        }

                        this.AssignChannelsToReceiversStep.Complete = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void CPAGraphData_OtherWirelessSystemFrequenciesChanged(object sender, EventArgs e)
        {
            // A copy is assigned so the reference differs and the setter raises its change
            // notification; assigning the same list would be ignored by the reference check.
            this.OtherWirelessSystemFrequencies = new List<double>(CPAGraphData.OtherWirelessSystemFrequencies);
        }

        private void CPAGraphData_DetectedScanResultsChanged(object sender, EventArgs e)
        {
            // Copied like the other lists, keeping the bound list separate from CPAGraphData's
            // instance.
            this.DetectedScanResults = new List<ScanResult>(CPAGraphData.DetectedScanResults);
        }

        private void CPAGraphData_AvailableOrDisabledChannelFrequenciesChanged(object sender, EventArgs e)
        {
            // Both lists are refreshed on the one combined event.
            this.AvailableChannelFrequencies = new List<double>(CPAGraphData.AvailableChannelFrequencies);
            this.DisabledChannelFrequencies = new List<double>(CPAGraphData.DisabledChannelFrequencies);
        }
    }
}
