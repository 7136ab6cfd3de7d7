/*
 * Presents the settings of an RF chart display as bindable checkboxes and selection indexes, and
 * writes each user change straight back to the injected IRFChartDisplaySetting object. The
 * constructor copies the current values into the properties through InitDisplay, then subscribes
 * to the shared RFChartDebugSetting instance so that its graph reduce mode flag and this view
 * model's copy follow each other in both directions. Cleanup removes that subscription. On/off
 * options use a selection index where 1 means on and any other value means off. A close command
 * sends a message that carries whether this instance was built for the grapher.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class RFChartDisplaySettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Two separate loggers are kept; LogOP is the one CloseCommand uses to record a user
        /// operation.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rejects a null setting object with ArgumentNullException before any property is touched,
        /// because every setter below writes through to it. isForGrapher is only read later by
        /// CloseCommand.
        /// </summary>
        public RFChartDisplaySettingViewModel(IRFChartDisplaySetting rfChartDisplaySetting, bool isForGrapher)
        {
            if (rfChartDisplaySetting == null)
            {
                throw new ArgumentNullException("rfChartDisplaySetting");
            }

            this.RFChartDisplaySetting = rfChartDisplaySetting;

            // Called before InitDisplay, so anything this call does to the setting object happens
            // before its values are copied into the properties.
            this.RFChartDisplaySetting.GetDwlNc();

            // InitDisplay assigns through the public setters, not the fields, so each assignment
            // can also write the same value back to RFChartDisplaySetting and raise change
            // notifications.
            this.InitDisplay();

            this.IsForGrapher = isForGrapher;
            // A single shared instance, so a change made through it by any other holder reaches
            // this view model through the observer registered below.
            this.DebugSetting = RFChartDebugSetting.Instance;

            // Starts false on every construction, and nothing else in this class assigns it.
            this.DebugSettingEnabled = false;
            // Seeded before Observe is called. If the singleton holds true, the setter sees a
            // change from the field's default of false and writes true back to the singleton
            // before this instance is listening to it.
            this.GraphReduceModeEnabled = this.DebugSetting.GraphReduceModeEnabled;
            // Registers DebugSetting_PropertyChanged with the long-lived singleton. Cleanup must
            // undo this, or the singleton keeps calling into a view model whose window is gone.
            PropertyChangedEventHelper.Observe(this.DebugSetting, this.DebugSetting_PropertyChanged);

            // MvvmLight's Messenger delivers this only to recipients registered for
            // SetWindowTitleMessage with the same token. The window identifier lets the receiver
            // pick the settings window.
            Messenger.Default.Send(
                new SetWindowTitleMessage(string.Empty, WindowIdentifiers.RFChartDisplaySetting),
                SetWindowTitleMessage.Token);
        }

        /// <summary>
        /// Unobserve runs first, so no further debug-setting events arrive during teardown.
        /// MvvmLight's base Cleanup then unregisters this instance from its messenger.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.DebugSetting, this.DebugSetting_PropertyChanged);
            base.Cleanup();
        }

        /// <summary>
        /// Copies every display flag from the setting object into the bound properties. Checkbox
        /// setters with an equality guard skip a false value, because their fields already start
        /// false. The index properties start at -1, so each of their assignments here counts as a
        /// change and is written back.
        /// </summary>
        private void InitDisplay()
        {
            ////Initialize RF Level Setting Area //////////////////////////
            this.IsCheckedRFLevelOverviewDiversityAveLevel = this.RFChartDisplaySetting.RFLevelOverviewDiversityAveLevel;
            this.IsCheckedRFLevelOverviewDiversityMaxLevel = this.RFChartDisplaySetting.RFLevelOverviewDiversityMaxLevel;
            this.IsCheckedRFLevelOverviewDiversityMinLevel = this.RFChartDisplaySetting.RFLevelOverviewDiversityMinLevel;
            this.IsCheckedRFLevelDetailIndividualMaxABranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMaxABranch;
            this.IsCheckedRFLevelDetailIndividualMaxBBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMaxBBranch;
            this.IsCheckedRFLevelDetailIndividualMaxCBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMaxCBranch;
            this.IsCheckedRFLevelDetailIndividualMaxDBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMaxDBranch;
            this.IsCheckedRFLevelDetailIndividualMaxDiversity =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMaxDiversity;
            this.IsCheckedRFLevelDetailIndividualMinABranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMinABranch;
            this.IsCheckedRFLevelDetailIndividualMinBBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMinBBranch;
            this.IsCheckedRFLevelDetailIndividualMinCBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMinCBranch;
            this.IsCheckedRFLevelDetailIndividualMinDBranch =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMinDBranch;
            this.IsCheckedRFLevelDetailIndividualMinDiversity =
                this.RFChartDisplaySetting.RFLevelDetailIndividualMinDiversity;

            // Both of these setters have no equality guard, so they always write back and always
            // refresh the two enable-state properties. After both assignments the enable states
            // match the final pair of values, whatever order they are assigned in.
            this.IsCheckedDetailIndividualMin = this.RFChartDisplaySetting.IsIndividualMin;
            this.IsCheckedRFLevelDetail = this.RFChartDisplaySetting.IsDetailRFLevel;

            ////Initialize Other Parameter Graph Area //////////////////////////
            if (this.RFChartDisplaySetting.QLIsOn)
            {
                // For each on/off graph option, index 1 stands for on and index 0 for off.
                this.QLSelectedIndex = 1;
            }
            else
            {
                this.QLSelectedIndex = 0;
            }

            // Same 1 = on, 0 = off mapping as QL above, in conditional form.
            this.AFSelectedIndex = this.RFChartDisplaySetting.AFIsOn ? 1 : 0;
            this.BatterySelectedIndex = this.RFChartDisplaySetting.BatteryIsOn ? 1 : 0;
            this.RFRemoteSelectedIndex = this.RFChartDisplaySetting.RFRemoteIsOn ? 1 : 0;
            // The cast must stay in step with TimeSelectedIndex, which treats 1 as Relative and any
            // other value as Absolute. If Relative's enum number is not 1, the index shown here
            // and the mode written back will disagree.
            this.TimeSelectedIndex = (int)this.RFChartDisplaySetting.TimeMode;

            // Alert and mark lists follow the same two-index mapping as the graph options.
            if (this.RFChartDisplaySetting.AlertAndAlertListIsOn)
            {
                this.AlertListSelectedIndex = 1;
            }
            else
            {
                this.AlertListSelectedIndex = 0;
            }

            if (this.RFChartDisplaySetting.MarkListIsOn)
            {
                this.MarkListSelectedIndex = 1;
            }
            else
            {
                this.MarkListSelectedIndex = 0;
            }

            ////Mark/////////////////////////////
            this.IsCheckedMarkDiversityMaxHoldDiversityMinHold =
                this.RFChartDisplaySetting.MarkDiversityMaxHoldDiversityMinHold;

            //Legends//////////////////////
            this.IsCheckedGraphLegends = this.RFChartDisplaySetting.GraphLegends;
        }

        /// <summary>
        /// The object every setter writes through to. It is assigned only in the constructor and
        /// cannot be swapped afterwards.
        /// </summary>
        public IRFChartDisplaySetting RFChartDisplaySetting { get; }

        /// <summary>
        /// Passed on to CloseRFChartDisplaySettingViewMessage when the close command runs.
        /// </summary>
        private bool IsForGrapher { get; }

        /// <summary>
        /// Held so that Cleanup unsubscribes from the same instance the constructor observed.
        /// </summary>
        private RFChartDebugSetting DebugSetting { get; }

        #region RFLevel

        /// <summary>
        /// Read directly by both enable-state getters, so it must be set before their change
        /// notifications are raised.
        /// </summary>
        private bool isCheckedRFLevelDetail;

        /// <summary>
        /// Master switch for the detail section. Its setter has no equality guard, so every
        /// assignment notifies and writes to the setting object. It also raises the two
        /// enable-state properties, which are computed from this field.
        /// </summary>
        public bool IsCheckedRFLevelDetail
        {
            get
            {
                return this.isCheckedRFLevelDetail;
            }

            set
            {
                // The field is assigned first because the getters of the enable-state properties
                // read it when the raised notifications make the view re-query them.
                this.isCheckedRFLevelDetail = value;
                this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetail);
                this.RaisePropertyChanged(() => this.IsEnabledChildrenItemsOfIndividualMax);
                this.RaisePropertyChanged(() => this.IsEnabledChildrenItemsOfIndividualMin);
                this.RFChartDisplaySetting.IsDetailRFLevel = this.isCheckedRFLevelDetail;
            }
        }

        private bool isCheckedDetailIndividualMin;

        /// <summary>
        /// Chooses between the Max and Min groups of detail checkboxes. Like the detail switch, it
        /// has no equality guard and refreshes both enable-state properties.
        /// </summary>
        public bool IsCheckedDetailIndividualMin
        {
            get
            {
                return this.isCheckedDetailIndividualMin;
            }

            set
            {
                this.isCheckedDetailIndividualMin = value;
                this.RaisePropertyChanged(() => this.IsCheckedDetailIndividualMin);
                this.RaisePropertyChanged(() => this.IsEnabledChildrenItemsOfIndividualMax);
                this.RaisePropertyChanged(() => this.IsEnabledChildrenItemsOfIndividualMin);
                this.RFChartDisplaySetting.IsIndividualMin = this.isCheckedDetailIndividualMin;
            }
        }

        /// <summary>
        /// True only while detail is on and Min is off. Example: detail true with min false gives
        /// true here and false for the Min group; detail false gives false for both groups. While
        /// detail is on, exactly one group is enabled.
        /// </summary>
        public bool IsEnabledChildrenItemsOfIndividualMax
        {
            get { return this.isCheckedRFLevelDetail && !this.isCheckedDetailIndividualMin; }
        }

        /// <summary>
        /// Mirror of the Max check. With detail true and min true this is true and the Max group is
        /// false.
        /// </summary>
        public bool IsEnabledChildrenItemsOfIndividualMin
        {
            get { return this.isCheckedRFLevelDetail && this.isCheckedDetailIndividualMin; }
        }

        private bool isCheckedRFLevelOverviewDiversityAveLevel;

        /// <summary>
        /// Every checkbox from here on follows one pattern: an equal value does nothing; a
        /// different value is stored, announced, and then copied to the same-named flag on the
        /// setting object.
        /// </summary>
        public bool IsCheckedRFLevelOverviewDiversityAveLevel
        {
            get
            {
                return this.isCheckedRFLevelOverviewDiversityAveLevel;
            }

            set
            {
                if (this.isCheckedRFLevelOverviewDiversityAveLevel != value)
                {
                    this.isCheckedRFLevelOverviewDiversityAveLevel = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelOverviewDiversityAveLevel);
                    this.RFChartDisplaySetting.RFLevelOverviewDiversityAveLevel =
                        this.isCheckedRFLevelOverviewDiversityAveLevel;
                }
            }
        }

        private bool isCheckedRFLevelOverviewDiversityMaxLevel;

        public bool IsCheckedRFLevelOverviewDiversityMaxLevel
        {
            get
            {
                return this.isCheckedRFLevelOverviewDiversityMaxLevel;
            }

            set
            {
                if (this.isCheckedRFLevelOverviewDiversityMaxLevel != value)
                {
                    this.isCheckedRFLevelOverviewDiversityMaxLevel = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelOverviewDiversityMaxLevel);
                    this.RFChartDisplaySetting.RFLevelOverviewDiversityMaxLevel =
                        this.isCheckedRFLevelOverviewDiversityMaxLevel;
                }
            }
        }

        private bool isCheckedRFLevelOverviewDiversityMinLevel;

        public bool IsCheckedRFLevelOverviewDiversityMinLevel
        {
            get
            {
                return this.isCheckedRFLevelOverviewDiversityMinLevel;
            }

            set
            {
                if (this.isCheckedRFLevelOverviewDiversityMinLevel != value)
                {
                    this.isCheckedRFLevelOverviewDiversityMinLevel = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelOverviewDiversityMinLevel);
                    this.RFChartDisplaySetting.RFLevelOverviewDiversityMinLevel =
                        this.isCheckedRFLevelOverviewDiversityMinLevel;
                }
            }
        }

        /// <summary>
        /// The Max group has one flag per branch A to D plus one for diversity. These are enabled
        /// in the view through IsEnabledChildrenItemsOfIndividualMax, but their values are kept and
        /// written back even while disabled.
        /// </summary>
        private bool isCheckedRFLevelDetailIndividualMaxABranch;

        public bool IsCheckedRFLevelDetailIndividualMaxABranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMaxABranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMaxABranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMaxABranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMaxABranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMaxABranch =
                        this.isCheckedRFLevelDetailIndividualMaxABranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMaxBBranch;

        public bool IsCheckedRFLevelDetailIndividualMaxBBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMaxBBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMaxBBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMaxBBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMaxBBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMaxBBranch =
                        this.isCheckedRFLevelDetailIndividualMaxBBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMaxCBranch;

        public bool IsCheckedRFLevelDetailIndividualMaxCBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMaxCBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMaxCBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMaxCBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMaxCBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMaxCBranch =
                        this.isCheckedRFLevelDetailIndividualMaxCBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMaxDBranch;

        public bool IsCheckedRFLevelDetailIndividualMaxDBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMaxDBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMaxDBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMaxDBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMaxDBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMaxDBranch =
                        this.isCheckedRFLevelDetailIndividualMaxDBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMaxDiversity;

        public bool IsCheckedRFLevelDetailIndividualMaxDiversity
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMaxDiversity;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMaxDiversity != value)
                {
                    this.isCheckedRFLevelDetailIndividualMaxDiversity = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMaxDiversity);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMaxDiversity =
                        this.isCheckedRFLevelDetailIndividualMaxDiversity;
                }
            }
        }

        /// <summary>
        /// The Min group repeats the Max group's five flags and is tied to
        /// IsEnabledChildrenItemsOfIndividualMin.
        /// </summary>
        private bool isCheckedRFLevelDetailIndividualMinABranch;

        public bool IsCheckedRFLevelDetailIndividualMinABranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMinABranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMinABranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMinABranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMinABranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMinABranch =
                        this.isCheckedRFLevelDetailIndividualMinABranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMinBBranch;

        public bool IsCheckedRFLevelDetailIndividualMinBBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMinBBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMinBBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMinBBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMinBBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMinBBranch =
                        this.isCheckedRFLevelDetailIndividualMinBBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMinCBranch;

        public bool IsCheckedRFLevelDetailIndividualMinCBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMinCBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMinCBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMinCBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMinCBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMinCBranch =
                        this.isCheckedRFLevelDetailIndividualMinCBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMinDBranch;

        public bool IsCheckedRFLevelDetailIndividualMinDBranch
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMinDBranch;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMinDBranch != value)
                {
                    this.isCheckedRFLevelDetailIndividualMinDBranch = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMinDBranch);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMinDBranch =
                        this.isCheckedRFLevelDetailIndividualMinDBranch;
                }
            }
        }

        private bool isCheckedRFLevelDetailIndividualMinDiversity;

        public bool IsCheckedRFLevelDetailIndividualMinDiversity
        {
            get
            {
                return this.isCheckedRFLevelDetailIndividualMinDiversity;
            }

            set
            {
                if (this.isCheckedRFLevelDetailIndividualMinDiversity != value)
                {
                    this.isCheckedRFLevelDetailIndividualMinDiversity = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRFLevelDetailIndividualMinDiversity);
                    this.RFChartDisplaySetting.RFLevelDetailIndividualMinDiversity =
                        this.isCheckedRFLevelDetailIndividualMinDiversity;
                }
            }
        }

        #endregion

        #region Graph

        /// <summary>
        /// Starts at -1, a value InitDisplay never assigns. Its first assignment, even 0, therefore
        /// passes the inequality check and pushes QLIsOn back to the setting object.
        /// </summary>
        private int qlSelectedIndex = -1;

        /// <summary>
        /// Only index 1 turns QL on. Index 0, the initial -1, or any larger index all store false.
        /// </summary>
        public int QLSelectedIndex
        {
            get
            {
                return this.qlSelectedIndex;
            }

            set
            {
                if (this.qlSelectedIndex != value)
                {
                    this.qlSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.QLSelectedIndex);
                    if (this.qlSelectedIndex == 1)
                    {
                        this.RFChartDisplaySetting.QLIsOn = true;
                    }
                    else
                    {
                        this.RFChartDisplaySetting.QLIsOn = false;
                    }
                }
            }
        }

        private int afSelectedIndex = -1;

        /// <summary>
        /// Same mapping as QL: AFIsOn is true only for index 1.
        /// </summary>
        public int AFSelectedIndex
        {
            get
            {
                return this.afSelectedIndex;
            }

            set
            {
                if (this.afSelectedIndex != value)
                {
                    this.afSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.AFSelectedIndex);
                    this.RFChartDisplaySetting.AFIsOn = this.afSelectedIndex == 1;
                }
            }
        }

        private int batterySelectedIndex = -1;

        /// <summary>
        /// BatteryIsOn is true only for index 1. Any other index, including -1, stores false.
        /// </summary>
        public int BatterySelectedIndex
        {
            get
            {
                return this.batterySelectedIndex;
            }

            set
            {
                if (this.batterySelectedIndex != value)
                {
                    this.batterySelectedIndex = value;
                    this.RaisePropertyChanged(() => this.BatterySelectedIndex);
                    this.RFChartDisplaySetting.BatteryIsOn = this.batterySelectedIndex == 1;
                }
            }
        }

        private int rfRemoteSelectedIndex = -1;

        /// <summary>
        /// RFRemoteIsOn is true only for index 1.
        /// </summary>
        public int RFRemoteSelectedIndex
        {
            get
            {
                return this.rfRemoteSelectedIndex;
            }

            set
            {
                if (this.rfRemoteSelectedIndex != value)
                {
                    this.rfRemoteSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.RFRemoteSelectedIndex);
                    // Compares the incoming value rather than the field. The two are equal here
                    // because the field was assigned just above.
                    this.RFChartDisplaySetting.RFRemoteIsOn = value == 1;
                }
            }
        }

        /// <summary>
        /// Starts at -1, so InitDisplay's cast always counts as a change. The mode written back is
        /// then normalized: a cast value of 1 is stored as Relative, and any other value is stored
        /// as Absolute.
        /// </summary>
        private int timeSelectedIndex = -1;

        public int TimeSelectedIndex
        {
            get
            {
                return this.timeSelectedIndex;
            }

            set
            {
                if (this.timeSelectedIndex != value)
                {
                    this.timeSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.TimeSelectedIndex);
                    // Index 1 selects relative (elapsed) time. Every other index, including 0 and
                    // unexpected values, falls back to absolute time.
                    if (this.timeSelectedIndex == 1)
                    {
                        this.RFChartDisplaySetting.TimeMode = RFChartTimeMode.Relative;
                    }
                    else
                    {
                        this.RFChartDisplaySetting.TimeMode = RFChartTimeMode.Absolute;
                    }
                }
            }
        }

        private int alertListSelectedIndex = -1;

        /// <summary>
        /// AlertAndAlertListIsOn is true only for index 1. The -1 start makes the first assignment
        /// in InitDisplay always write back.
        /// </summary>
        public int AlertListSelectedIndex
        {
            get
            {
                return this.alertListSelectedIndex;
            }

            set
            {
                if (this.alertListSelectedIndex != value)
                {
                    this.alertListSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.AlertListSelectedIndex);
                    if (this.alertListSelectedIndex == 1)
                    {
                        this.RFChartDisplaySetting.AlertAndAlertListIsOn = true;
                    }
                    else
                    {
                        this.RFChartDisplaySetting.AlertAndAlertListIsOn = false;
                    }
                }
            }
        }

        private int markListSelectedIndex = -1;

        /// <summary>
        /// MarkListIsOn is true only for index 1, with the same -1 start as the other indexes.
        /// </summary>
        public int MarkListSelectedIndex
        {
            get
            {
                return this.markListSelectedIndex;
            }

            set
            {
                if (this.markListSelectedIndex != value)
                {
                    this.markListSelectedIndex = value;
                    this.RaisePropertyChanged(() => this.MarkListSelectedIndex);
                    if (this.markListSelectedIndex == 1)
                    {
                        this.RFChartDisplaySetting.MarkListIsOn = true;
                    }
                    else
                    {
                        this.RFChartDisplaySetting.MarkListIsOn = false;
                    }
                }
            }
        }

        #endregion

        #region Mark

        private bool isCheckedMarkDiversityMaxHoldDiversityMinHold;

        /// <summary>
        /// A single checkbox that stands for both the max-hold and min-hold diversity marks in one
        /// setting flag. It uses the same guarded write-through as the other checkboxes.
        /// </summary>
        public bool IsCheckedMarkDiversityMaxHoldDiversityMinHold
        {
            get
            {
                return this.isCheckedMarkDiversityMaxHoldDiversityMinHold;
            }

            set
            {
                if (this.isCheckedMarkDiversityMaxHoldDiversityMinHold != value)
                {
                    this.isCheckedMarkDiversityMaxHoldDiversityMinHold = value;
                    this.RaisePropertyChanged(() => this.IsCheckedMarkDiversityMaxHoldDiversityMinHold);
                    this.RFChartDisplaySetting.MarkDiversityMaxHoldDiversityMinHold =
                        this.isCheckedMarkDiversityMaxHoldDiversityMinHold;
                }
            }
        }

        #endregion

        #region Legends

        private bool isCheckedGraphLegends;

        /// <summary>
        /// Guarded write-through to GraphLegends. A false value from InitDisplay leaves both the
        /// field and the setting object untouched.
        /// </summary>
        public bool IsCheckedGraphLegends
        {
            get
            {
                return this.isCheckedGraphLegends;
            }

            set
            {
                if (this.isCheckedGraphLegends != value)
                {
                    this.isCheckedGraphLegends = value;
                    this.RaisePropertyChanged(() => this.IsCheckedGraphLegends);
                    this.RFChartDisplaySetting.GraphLegends = this.isCheckedGraphLegends;
                }
            }
        }

        #endregion

        /// <summary>
        /// Expression-bodied, so every read of CloseCommand builds a new RelayCommand. The command
        /// logs the operation and then sends the close message under its token, carrying
        /// IsForGrapher so the recipient knows which use of the window to close.
        /// </summary>
        public ICommand CloseCommand =>
            new RelayCommand(
                () =>
                {
                    LogOP.Info("@OPERATION RFChartDisplaySettings/Close");
                    Messenger.Default.Send(
                        new CloseRFChartDisplaySettingViewMessage(this.IsForGrapher),
                        CloseRFChartDisplaySettingViewMessage.Token);
                });

        private bool debugSettingEnabled;

        /// <summary>
        /// Unlike the option properties, this one only notifies. It does not write to the setting
        /// object or to the debug singleton.
        /// </summary>
        public bool DebugSettingEnabled
        {
            get
            {
                return this.debugSettingEnabled;
            }

            set
            {
                if (this.debugSettingEnabled != value)
                {
                    this.debugSettingEnabled = value;
                    this.RaisePropertyChanged(() => this.DebugSettingEnabled);
                }
            }
        }

        private bool graphReduceModeEnabled;

        /// <summary>
        /// Synced both ways with the shared debug setting. Local changes are pushed to the
        /// singleton, and singleton changes arrive through DebugSetting_PropertyChanged. The
        /// inequality check ends the round trip on this side: a value that came from the singleton
        /// equals the field, so repeating it does nothing here.
        /// </summary>
        public bool GraphReduceModeEnabled
        {
            get
            {
                return this.graphReduceModeEnabled;
            }

            set
            {
                if (this.graphReduceModeEnabled != value)
                {
                    this.graphReduceModeEnabled = value;
                    this.RaisePropertyChanged(() => this.GraphReduceModeEnabled);

                    // Pushed after the local notification. Other observers of the singleton, such
                    // as another instance of this view model, then receive the change through
                    // their own handlers.
                    this.DebugSetting.GraphReduceModeEnabled = value;
                }
            }
        }

        /// <summary>
        /// Runs on whatever thread raised the singleton's event. MvvmLight's CheckBeginInvokeOnUI
        /// runs the action at once when already on the UI thread and otherwise queues it to the
        /// dispatcher, so the bound property is always changed on the UI thread.
        /// </summary>
        private void DebugSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    // Only the graph reduce mode is mirrored; notifications for any other property
                    // of the debug setting are ignored.
                    if (e.PropertyName == nameof(this.DebugSetting.GraphReduceModeEnabled))
                    {
                        // Reads the singleton's value when the queued action runs, not when the
                        // event fired. If several changes arrive in quick succession, the last
                        // value wins.
                        this.GraphReduceModeEnabled = this.DebugSetting.GraphReduceModeEnabled;
                    }
                });
        }
    }
}
