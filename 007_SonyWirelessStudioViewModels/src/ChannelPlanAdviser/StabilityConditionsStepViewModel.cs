/*
 * Lets the user pick one of four guard-band presets: Stable, Standard, More Frequency or an
 * editable Custom. Each preset holds an enable flag and a guard band for active TV channels, other
 * wireless devices and detected spectrum. The chosen type, and Custom's own values, are written
 * into an AvoidCondition that is read from and pushed back to the CPADataManager, with
 * ShouldAffectAvailableChannels raised after each push. The shared GuardBandsForGraph collection
 * receives the selected guard bands in MHz at slots 0, 1 and 2. Guard band values snap to a
 * 125-step grid from 0 to 1000.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Step 6. Design your Wireless System - Stability conditions
    /// </summary>
    public class StabilityConditionsStepViewModel : StepViewModel
    {
        /// <summary>
        /// Logger instance for current static type.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Logger instance for current static type with OPERATION output
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// GuardBandsForGraph Index of ActiveTVGuardBand.
        /// </summary>
        private static readonly int GUARDBAND_INDEX_ACTIVE_TV = 0;

        /// <summary>
        /// GuardBandsForGraph Index of OtherWirelessGuardBand.
        /// </summary>
        private static readonly int GUARDBAND_INDEX_OTHER_WIRELESS = 1;

        /// <summary>
        /// GuardBandsForGraph Index of DetectedSpectrumGuardBand.
        /// </summary>
        private static readonly int GUARDBAND_INDEX_DETECTED_SPECTRUM = 2;

        /// <summary>
        /// Working copy of the manager's avoid condition: changed in place by the setters and
        /// handlers below, then handed to SetAvoidCondition; OnLoadedCPAFile replaces it with a
        /// freshly read one.
        /// </summary>
        private AvoidCondition AvoidCondition;

        /// <summary>
        /// Private field of the selected index of StabilityConditions.
        /// </summary>
        private int selectedIndexOfStabilityConditions = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">CPACommonData instance</param>
        /// <param name="cpaDataManager">CPADataManager instance</param>
        /// <param name="guardBands">guard bands for graph instance</param>
        public StabilityConditionsStepViewModel(CPACommonData data, ICPADataManager cpaDataManager, ObservableCollection<double> guardBands)
            : base(data, cpaDataManager)
        {
            // Selectable only in advanced mode, kept in sync by OnDataPropertyChanged.
            this.IsSelectable = this.CPACommonData.AdvancedMode;

            // Entries are added in the order Stable, Standard, More Frequency, Custom, which is
            // the 0 to 3 order that ConvertTypeToIndex and ConvertIndexToType assume.
            this.StabilityConditions = new List<StabilityCondition>();

            // Read before Custom is seeded, since Custom takes its flags and guard bands from it.
            this.AvoidCondition = CPADataManager.GetAvoidCondition();
            this.GuardBandsForGraph = guardBands;

            // The three presets are fixed: not editable, not observed, and left at the default
            // enable flag of true.
            var stable = new StabilityCondition("Stable", false);
            stable.ActiveTVChannels.GuardBand = 375;
            stable.OtherWirelessDevices.GuardBand = 750;
            stable.DetectedSpectrum.GuardBand = 250;
            this.StabilityConditions.Add(stable);
            var standard = new StabilityCondition("Standard", false);
            standard.ActiveTVChannels.GuardBand = 250;
            standard.OtherWirelessDevices.GuardBand = 500;
            standard.DetectedSpectrum.GuardBand = 125;
            this.StabilityConditions.Add(standard);
            var moreFrequency = new StabilityCondition("More Frequency", false);
            moreFrequency.ActiveTVChannels.GuardBand = 125;
            moreFrequency.OtherWirelessDevices.GuardBand = 375;
            moreFrequency.DetectedSpectrum.GuardBand = 125;
            this.StabilityConditions.Add(moreFrequency);
            this.ConditionCustom = new StabilityCondition("Custom", true);
            // Stored guard values pass through the GuardBand setter and are snapped to the grid,
            // so a stored 300 shows as 250. Seeding happens before the Observe calls, so it does
            // not run the Custom handlers.
            this.ConditionCustom.ActiveTVChannels.GuardBand = this.AvoidCondition.GuardTV;
            this.ConditionCustom.OtherWirelessDevices.GuardBand = this.AvoidCondition.GuardOther;
            this.ConditionCustom.DetectedSpectrum.GuardBand = this.AvoidCondition.GuardScan;
            this.ConditionCustom.ActiveTVChannels.IsEnabled = this.AvoidCondition.CheckTV;
            this.ConditionCustom.OtherWirelessDevices.IsEnabled = this.AvoidCondition.CheckOther;
            this.ConditionCustom.DetectedSpectrum.IsEnabled = this.AvoidCondition.CheckScan;
            this.StabilityConditions.Add(this.ConditionCustom);
            // From here on, any IsEnabled or GuardBand change on Custom's parameters writes
            // through to AvoidCondition and the manager.
            PropertyChangedEventHelper.Observe(this.ConditionCustom.ActiveTVChannels, this.ConditionCustom_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ConditionCustom.OtherWirelessDevices, this.ConditionCustom_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ConditionCustom.DetectedSpectrum, this.ConditionCustom_PropertyChanged);
            // The backing index starts at -1, so this first assignment always differs and runs the
            // full setter, even for Stable at index 0: it writes the type back, raises
            // ShouldAffectAvailableChannels and fills the graph slots.
            this.SelectedIndexOfStabilityConditions = this.ConvertTypeToIndex(this.AvoidCondition.ConditionType);
        }

        #region Property
        /// <summary>
        /// StabilityConditions property.
        /// </summary>
        public List<StabilityCondition> StabilityConditions { get; }

        /// <summary>
        /// Private property ConditionCustom.
        /// </summary>
        private StabilityCondition ConditionCustom { get; }

        /// <summary>
        /// Private property GuardBandsForGraph
        /// </summary>
        private ObservableCollection<double> GuardBandsForGraph { get; set; }

        /// <summary>
        /// Complete の変更。CPADataManager にプロパティを同期する
        /// </summary>
        public override bool Complete
        {
            get
            {
                return base.Complete;
            }

            set
            {
                // The manager is updated before the base property, on every assignment.
                CPADataManager.SetProgressStatusStep6(value);
                base.Complete = value;
            }
        }

        /// <summary>
        /// For Binding SelectedIndexOfStabilityConditions
        /// </summary>
        public int SelectedIndexOfStabilityConditions
        {
            get
            {
                return this.selectedIndexOfStabilityConditions;
            }

            set
            {
                // Selecting the current index again returns here, so neither the manager nor the
                // graph is rewritten.
                if (this.selectedIndexOfStabilityConditions == value)
                {
                    return;
                }

                this.selectedIndexOfStabilityConditions = value;
                this.RaisePropertyChanged(nameof(this.SelectedIndexOfStabilityConditions));
                // SelectedStabilityCondition is derived from the index, so its change is raised
                // too.
                this.RaisePropertyChanged(nameof(this.SelectedStabilityCondition));

                // Indexes outside 0 to 3 map to Stable. For a preset only the type changes, and
                // the guard values in AvoidCondition keep Custom's entries; for Custom, its three
                // enable flags are copied in before the push.
                this.AvoidCondition.ConditionType = this.ConvertIndexToType(this.SelectedIndexOfStabilityConditions);
                if (this.AvoidCondition.ConditionType == ConditionType.Custom)
                {
                    this.AvoidCondition.CheckTV = this.ConditionCustom.ActiveTVChannels.IsEnabled;
                    this.AvoidCondition.CheckOther = this.ConditionCustom.OtherWirelessDevices.IsEnabled;
                    this.AvoidCondition.CheckScan = this.ConditionCustom.DetectedSpectrum.IsEnabled;
                }
                CPADataManager.SetAvoidCondition(this.AvoidCondition);

                // Every selection change asks for the available channels to be recalculated.
                this.CPACommonData.ShouldAffectAvailableChannels = true;
                // The collection passed to the constructor must already hold at least three items,
                // since these are index assignments. Each slot gets the selected entry's guard
                // band in MHz, whether or not that source is enabled.
                this.GuardBandsForGraph[GUARDBAND_INDEX_ACTIVE_TV] = this.SelectedStabilityCondition.ActiveTVChannels.GuardBand.ConvertToMHz();
                this.GuardBandsForGraph[GUARDBAND_INDEX_OTHER_WIRELESS] = this.SelectedStabilityCondition.OtherWirelessDevices.GuardBand.ConvertToMHz();
                this.GuardBandsForGraph[GUARDBAND_INDEX_DETECTED_SPECTRUM] = this.SelectedStabilityCondition.DetectedSpectrum.GuardBand.ConvertToMHz();
            }
        }

        /// <summary>
        /// For Binding SelectedStabilityCondition
        /// </summary>
        public StabilityCondition SelectedStabilityCondition
        {
            get
            {
                // Valid only while the index is within 0 to 3, which the constructor establishes
                // through ConvertTypeToIndex.
                return this.StabilityConditions[this.SelectedIndexOfStabilityConditions];
            }
        }
        #endregion

        /// <summary>
        /// Handle data property changed events
        /// </summary>
        /// <param name="propertyName">Changed property name</param>
        protected override void OnDataPropertyChanged(string propertyName)
        {
            // Only AdvancedMode matters here; other property names are ignored.
            if (propertyName == nameof(this.CPACommonData.AdvancedMode))
            {
                this.IsSelectable = this.CPACommonData.AdvancedMode;
            }
        }

        #region Private helpers

        /// <summary>
        /// Private helper method.
        /// </summary>
        private int ConvertTypeToIndex(ConditionType type)
        {
            // Maps a type to its position in StabilityConditions; an unknown type falls back to 0,
            // Stable.
            switch (type)
            {
                case ConditionType.Stable:
                    return 0;
                case ConditionType.Standard:
                    return 1;
                case ConditionType.More_Frequency:
                    return 2;
                case ConditionType.Custom:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Private helper method.
        /// </summary>
        private ConditionType ConvertIndexToType (int index)
        {
            // Inverse of ConvertTypeToIndex; any index outside 0 to 3 becomes Stable, so for
            // example 5 maps to Stable and back to 0.
            switch (index)
            {
                case 0:
                    return ConditionType.Stable;
                case 1:
                    return ConditionType.Standard;
                case 2:
                    return ConditionType.More_Frequency;
                case 3:
                    return ConditionType.Custom;
                default:
                    return ConditionType.Stable;
            }
        }
        /// <summary>
        /// Routes the two observed property changes of Custom's parameters; any other property name
        /// is ignored.
        /// </summary>
        private void ConditionCustom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(StabilityConditionParameter.IsEnabled):
                    this.ConditionCustom_IsEnabledChanged(sender as StabilityConditionParameter);
                    break;
                case nameof(StabilityConditionParameter.GuardBand):
                    this.ConditionCustom_GuardBandChanged(sender as StabilityConditionParameter);
                    break;
            }
        }

        /// <summary>
        /// Private helper method.
        /// </summary>
        private void ConditionCustom_IsEnabledChanged(StabilityConditionParameter sender)
        {
            bool IsChanged = false;

            // The sender is identified by reference among Custom's three parameters, the only
            // objects observed.
            if (object.ReferenceEquals(sender, this.ConditionCustom.ActiveTVChannels))
            {
                this.AvoidCondition.CheckTV = sender.IsEnabled;
                IsChanged = true;
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.OtherWirelessDevices))
            {
                this.AvoidCondition.CheckOther = sender.IsEnabled;
                IsChanged = true;
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.DetectedSpectrum))
            {
                this.AvoidCondition.CheckScan = sender.IsEnabled;
                IsChanged = true;
            }

            // The flag is written and pushed even when Custom is not the selected condition;
            // enable changes never touch the graph.
            if (IsChanged == true)
            {
                CPADataManager.SetAvoidCondition(this.AvoidCondition);
                this.CPACommonData.ShouldAffectAvailableChannels = true;
            }
        }

        /// <summary>
        /// Private helper method.
        /// </summary>
        private void ConditionCustom_GuardBandChanged(StabilityConditionParameter sender)
        {
            bool IsChanged = false;

            // Uses the same dispatch by reference as the IsEnabled handler; the already snapped
            // GuardBand value is stored in the matching Guard field.
            if (object.ReferenceEquals(sender, this.ConditionCustom.ActiveTVChannels))
            {
                this.AvoidCondition.GuardTV = sender.GuardBand;
                IsChanged = true;
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.OtherWirelessDevices))
            {
                this.AvoidCondition.GuardOther = sender.GuardBand;
                IsChanged = true;
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.DetectedSpectrum))
            {
                this.AvoidCondition.GuardScan = sender.GuardBand;
                IsChanged = true;
            }

            // Pushed and flagged whichever condition is selected, so Custom's values stay stored
            // while a preset is active.
            if (IsChanged == true)
            {
                CPADataManager.SetAvoidCondition(this.AvoidCondition);
                this.CPACommonData.ShouldAffectAvailableChannels = true;
            }

            // The graph is updated from the Custom value only while Custom is selected.
            if (this.selectedIndexOfStabilityConditions != this.ConvertTypeToIndex(ConditionType.Custom))
            {
                return;
            }

            // Only the slot that belongs to the changed parameter is refreshed, converted to MHz.
            if (object.ReferenceEquals(sender, this.ConditionCustom.ActiveTVChannels))
            {
                this.GuardBandsForGraph[GUARDBAND_INDEX_ACTIVE_TV] = this.ConditionCustom.ActiveTVChannels.GuardBand.ConvertToMHz();
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.OtherWirelessDevices))
            {
                this.GuardBandsForGraph[GUARDBAND_INDEX_OTHER_WIRELESS] = this.ConditionCustom.OtherWirelessDevices.GuardBand.ConvertToMHz();
            }
            else if (object.ReferenceEquals(sender, this.ConditionCustom.DetectedSpectrum))
            {
                this.GuardBandsForGraph[GUARDBAND_INDEX_DETECTED_SPECTRUM] = this.ConditionCustom.DetectedSpectrum.GuardBand.ConvertToMHz();
            }
        }

        /// <summary>
        /// Clear contents and settings of Step.
        /// </summary>
        public override void RevertEdit()
        {
            base.RevertEdit();
            // Custom is reset to the Standard preset's values with every source enabled. Each
            // assignment runs the Custom handlers, so the values reach AvoidCondition and the
            // manager one field at a time, and reach the graph as well if Custom is selected.
            this.ConditionCustom.ActiveTVChannels.IsEnabled = true;
            this.ConditionCustom.ActiveTVChannels.GuardBand = 250;
            this.ConditionCustom.OtherWirelessDevices.IsEnabled = true;
            this.ConditionCustom.OtherWirelessDevices.GuardBand = 500;
            this.ConditionCustom.DetectedSpectrum.IsEnabled = true;
            this.ConditionCustom.DetectedSpectrum.GuardBand = 125;
            // Then Standard is selected; if it already is, the setter returns early and nothing
            // more is written.
            this.SelectedIndexOfStabilityConditions = this.ConvertTypeToIndex(ConditionType.Standard);
        }
        #endregion

        /// <summary>
        /// Reload of step applied to .cpa file.
        /// </summary>
        public override void OnLoadedCPAFile()
        {
            // Goes through the Complete setter, which writes the value back with
            // SetProgressStatusStep6.
            this.Complete = CPADataManager.GetProgressStatusStep6();

            // The object is replaced before Custom is updated, so the handlers fired by the
            // assignments below write into the loaded condition and push it back piece by piece.
            this.AvoidCondition = CPADataManager.GetAvoidCondition();
            this.ConditionCustom.ActiveTVChannels.IsEnabled = this.AvoidCondition.CheckTV;
            this.ConditionCustom.ActiveTVChannels.GuardBand = this.AvoidCondition.GuardTV;
            this.ConditionCustom.OtherWirelessDevices.IsEnabled = this.AvoidCondition.CheckOther;
            this.ConditionCustom.OtherWirelessDevices.GuardBand = this.AvoidCondition.GuardOther;
            this.ConditionCustom.DetectedSpectrum.IsEnabled = this.AvoidCondition.CheckScan;
            this.ConditionCustom.DetectedSpectrum.GuardBand = this.AvoidCondition.GuardScan;
            // Selects the loaded type; if the index is unchanged the setter returns early, and
            // with Custom selected the graph was already refreshed by the GuardBand changes above.
            this.SelectedIndexOfStabilityConditions = this.ConvertTypeToIndex(this.AvoidCondition.ConditionType);
        }

        #region Nested classes

        /// <summary>
        /// StabilityCondition contains settings of (activeTVChannels, OtherWirelessDevices, DetectedSpectrum)
        /// </summary>
        public class StabilityCondition : ObservableObject
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="name">
            /// name of condition.
            /// </param>
            /// <param name="isEditable">
            /// true of the settings is editable, otherwise false.
            /// </param>
            public StabilityCondition(string name, bool isEditable)
            {
                this.Name = name;
                this.IsEditable = isEditable;
                // Each of the three sources gets its own parameter object, starting enabled with a
                // guard band of 0.
                this.ActiveTVChannels = new StabilityConditionParameter();
                this.OtherWirelessDevices = new StabilityConditionParameter();
                this.DetectedSpectrum = new StabilityConditionParameter();
            }

            #region Property
            /// <summary>
            /// Name property.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// IsEditable property.
            /// </summary>
            public bool IsEditable { get; }

            /// <summary>
            /// ActiveTVChannels property.
            /// </summary>
            public StabilityConditionParameter ActiveTVChannels { get; }

            /// <summary>
            /// OtherWirelessDevices property.
            /// </summary>
            public StabilityConditionParameter OtherWirelessDevices { get; }

            /// <summary>
            /// DetectedSpectrum property.
            /// </summary>
            public StabilityConditionParameter DetectedSpectrum { get; }
            #endregion
        }

        /// <summary>
        /// StabilityConditionParameter contains colction parameter for Active TV, Other Wireless, and Detected.
        /// </summary>
        public class StabilityConditionParameter : ObservableObject
        {
            /// <summary>
            /// Private field of IsEnabled property.
            /// </summary>
            private bool isEnabled;

            /// <summary>
            /// Private field of GuardBand property.
            /// </summary>
            private int guardBand;
            
            /// <summary>
            /// 受け入れ可能なガードバンド設定値
            /// </summary>
            private int[] UsableGuardBandValues = new int[]{0, 125, 250, 375, 500, 625, 750, 875, 1000};

            /// <summary>
            /// Constructor
            /// </summary>
            public StabilityConditionParameter()
            {
                this.isEnabled = true;
                this.guardBand = 0;
            }

            /// <summary>
            /// Public property IsEnabled.
            /// </summary>
            public bool IsEnabled
            {
                get
                {
                    return this.isEnabled;
                }

                set
                {
                    // MVVM Light's Set raises IsEnabled only when the value actually changes.
                    this.Set(ref this.isEnabled, value);
                }
            }

            /// <summary>
            /// Pubilc property GuardBand.
            /// </summary>
            public int GuardBand
            {
                get
                {
                    return this.guardBand;
                }
                set
                {
                    // The check uses the raw value before snapping, so assigning 300 while at 250
                    // snaps back to 250 but still raises GuardBand, which reruns the Custom
                    // handlers.
                    if (this.guardBand != value)
                    {
                        // Off-grid values are clamped to 0 or 1000 when outside the grid and
                        // otherwise rounded to the nearest step; the literal 8 is the last index
                        // of the nine-entry table.
                        if (Array.IndexOf(UsableGuardBandValues, value) == -1)
                        {
                            if (value < UsableGuardBandValues[0])
                            {
                                this.guardBand = UsableGuardBandValues[0];
                            }
                            else if (value > UsableGuardBandValues[8])
                            {
                                this.guardBand = UsableGuardBandValues[8];
                            }
                            else
                            {
                                for (int i = 0; i < 8; ++i)
                                {
                                    if (UsableGuardBandValues[i] < value && value < UsableGuardBandValues[i+1])
                                    {
                                        // The integer midpoint (a+b+1)/2 rounds ties up: between
                                        // 125 and 250 it is 188, so 187 becomes 125 and 188
                                        // becomes 250.
                                        if (value < (UsableGuardBandValues[i]+UsableGuardBandValues[i+1]+1) / 2)
                                        {
                                            this.guardBand = UsableGuardBandValues[i];
                                        }
                                        else
                                        {
                                            this.guardBand = UsableGuardBandValues[i+1];
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.guardBand = value;
                        }

                        // Raised once, after snapping, so listeners only ever see grid values.
                        this.RaisePropertyChanged(nameof(this.GuardBand));
                    }
                }
            }

            /// <summary>
            /// Pubilc property UpCommand.
            /// </summary>
            public ICommand UpCommand
            {
                get
                {
                    // A new command is built on every read. It moves to the next grid value
                    // through the GuardBand setter, so the usual notification and Custom handlers
                    // run.
                    return new RelayCommand(() =>
                    {
                        // Each press writes an operation log line before acting.
                        LogOP.Info("@OPERATION ChannelPlanAdviser/StabilityConditionsStep/Up");
                        // 受け入れ可能なガードバンド設定値のindexを取得
                        int guardBandIndex = Array.IndexOf(UsableGuardBandValues, this.guardBand);
                        // At 1000 (index 8) there is no higher step and nothing happens; an
                        // off-grid index of -1 cannot occur, because the setter only stores grid
                        // values.
                        if (0 <= guardBandIndex && guardBandIndex < 8)
                        {
                            this.GuardBand = UsableGuardBandValues[guardBandIndex + 1];
                        }
                    });
                }
            }

            /// <summary>
            /// Pubilc property DownCommand
            /// </summary>
            public ICommand DownCommand
            {
                get
                {
                    return new RelayCommand(() =>
                    {
                        LogOP.Info("@OPERATION ChannelPlanAdviser/StabilityConditionsStep/Down");
                        // 受け入れ可能なガードバンド設定値のindexを取得
                        int guardBandIndex = Array.IndexOf(UsableGuardBandValues, this.guardBand);
                        // Mirrors Up: at 0 (index 0) the command does nothing, otherwise it moves
                        // one step down.
                        if (1 <= guardBandIndex && guardBandIndex < 9)
                        {
                            this.GuardBand = UsableGuardBandValues[guardBandIndex - 1];
                        }
                    });
                }
            }
        }
        #endregion
    }
}
