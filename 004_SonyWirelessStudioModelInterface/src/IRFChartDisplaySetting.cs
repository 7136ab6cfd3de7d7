namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Chart display options. Each Put method stores one option as an int, and GetDwlNc reads the
    /// stored options back.
    /// </summary>
    public interface IRFChartDisplaySetting
    {
        /// <summary>
        /// Reads back all values written by the PutDwlNc_ methods.
        /// </summary>
        void GetDwlNc();
        /// <summary>
        /// Stores the overview/detail choice that IsDetailRFLevel shows in the view.
        /// </summary>
        void PutDwlNc_OverViewDetail(int overview);
        /// <summary>
        /// Stores the individual max/min choice that IsIndividualMin shows in the view.
        /// </summary>
        void PutDwlNc_IndividualMaxMin(int maxMin);
        /// <summary>
        /// The methods from QL to GraphLegends pair with QLIsOn, TimeMode, AlertAndAlertListIsOn,
        /// MarkListIsOn, MarkDiversityMaxHoldDiversityMinHold and GraphLegends.
        /// </summary>
        void PutDwlNc_QL(int ql);
        void PutDwlNc_Alert(int alert);
        void PutDwlNc_Time(int time);
        void PutDwlNc_MarkList(int markList);
        void PutDwlNc_MarkDiversity(int markDiversity);
        void PutDwlNc_GraphLegends(int graphLegends);
        /// <summary>
        /// The average, max and min level methods pair with the RFLevelOverviewDiversity flags.
        /// </summary>
        void PutDwlNc_AveLevel(int aveLevel);
        void PutDwlNc_MaxLevel(int maxLevel);
        void PutDwlNc_MinLevel(int minLevel);
        /// <summary>
        /// The branch methods that follow pair with the RFLevelDetailIndividual flags for branches
        /// A to D and for diversity.
        /// </summary>
        void PutDwlNc_ABranchIndividualMax(int aBranchIndividualMax);
        void PutDwlNc_BBranchIndividualMax(int bBranchIndividualMax);
        void PutDwlNc_DiversityIndividualMax(int diversityIndividualMax);
        void PutDwlNc_ABranchIndividualMin(int aBranchIndividualMin);
        void PutDwlNc_BBranchIndividualMin(int bBranchIndividualMin);
        void PutDwlNc_DiversityIndividualMin(int diversityIndividualMin);
        /// <summary>
        /// The C and D branch methods are grouped after the A, B and diversity ones, so their order
        /// differs from the property list.
        /// </summary>
        void PutDwlNc_CBranchIndividualMax(int cBranchIndividualMax);
        void PutDwlNc_DBranchIndividualMax(int dBranchIndividualMax);
        /// <summary>
        /// The name is spelled CBbranch; an implementation must match it exactly.
        /// </summary>
        void PutDwlNc_CBbranchIndividualMin(int cBbranchIndividualMin);
        void PutDwlNc_DBranchIndividualMin(int dBranchIndividualMin);

        /// <summary>
        /// A flag if the RF level is in the detail view.
        /// </summary>
        bool IsDetailRFLevel { get; set; }

        /// <summary>
        /// A flag if the RFLevel only shows individual min values.
        /// </summary>
        bool IsIndividualMin { get; set; }

        /// <summary>
        /// Indicates the current RF level view mode.
        /// </summary>
        RFChartRFLevelViewMode RFLevelViewMode { get; }

        /// <summary>
        /// A flag if the RF level is in the detail view and AveLevel is displayed.
        /// </summary>
        bool RFLevelOverviewDiversityAveLevel { get; set; }

        /// <summary>
        /// A flag if the RF level is in the detail view and MaxLevel is displayed.
        /// </summary>
        bool RFLevelOverviewDiversityMaxLevel { get; set; }

        /// <summary>
        /// A flag if the RF level is in the detail view and MinLevel is displayed.
        /// </summary>
        bool RFLevelOverviewDiversityMinLevel { get; set; }

        /// <summary>
        /// A flag if A-branch individual max is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMaxABranch { get; set; }

        /// <summary>
        /// A flag if B-branch individual max is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMaxBBranch { get; set; }

        /// <summary>
        /// A flag if C-branch individual max is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMaxCBranch { get; set; }

        /// <summary>
        /// A flag if D-branch individual max is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMaxDBranch { get; set; }

        /// <summary>
        /// A flag if diversity individual max is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMaxDiversity { get; set; }

        /// <summary>
        /// A flag if A-branch individual min is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMinABranch { get; set; }

        /// <summary>
        /// A flag if B-branch individual min is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMinBBranch { get; set; }

        /// <summary>
        /// A flag if C-branch individual min is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMinCBranch { get; set; }

        /// <summary>
        /// A flag if D-branch individual min is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMinDBranch { get; set; }

        /// <summary>
        /// A flag if diversity individual min is displayed.
        /// </summary>
        bool RFLevelDetailIndividualMinDiversity { get; set; }

        /// <summary>
        /// A flag if QL is displayed.
        /// </summary>
        bool QLIsOn { get; set; }

        /// <summary>
        /// A flag if AF is displayed.
        /// </summary>
        bool AFIsOn { get; set; }

        /// <summary>
        /// A flag if battery is displayed.
        /// </summary>
        bool BatteryIsOn { get; set; }

        /// <summary>
        /// A flag if RFRemote is displayed.
        /// </summary>
        bool RFRemoteIsOn { get; set; }

        /// <summary>
        /// Time mode, either Difference or AbsoluteTime.
        /// </summary>
        RFChartTimeMode TimeMode { get; set; }

        /// <summary>
        /// A flag if alert and alert are displayed.
        /// </summary>
        bool AlertAndAlertListIsOn { get; set; }

        /// <summary>
        /// A flag if Mark List is visible.
        /// </summary>
        bool MarkListIsOn { get; set; }

        /// <summary>
        /// A flag if Diversity/MaxHold/MinHold is visible.
        /// </summary>
        bool MarkDiversityMaxHoldDiversityMinHold { get; set; }

        /// <summary>
        /// A flag if GraphLegends is visiable.
        /// </summary>
        bool GraphLegends { get; set; }

    }
}
