/*
 * Groups the auto-save settings: an on/off switch, a timing choice, an interval, five absolute
 * times each with its own enabled flag, a default folder and a custom folder, and post-save
 * options for clearing the graph and writing CSV files.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IRFChartGrapherSaveSetting
    {
        void PutDwlNc();
        bool AutoSaveEnabled { get; set; }
        RFChartGrapherSaveTiming SaveTiming { get; set; }
        RFChartGrapherSaveTimeInfo IntervalTime { get; set; }
        /// <summary>
        /// Each AbsoluteTimeN value pairs with its own enabled flag as separate properties, so
        /// adding a sixth time slot means adding two new members here.
        /// </summary>
        bool AbsoluteTime1Enabled { get; set; }
        RFChartGrapherSaveTimeInfo AbsoluteTime1 { get; set; }
        bool AbsoluteTime2Enabled { get; set; }
        RFChartGrapherSaveTimeInfo AbsoluteTime2 { get; set; }
        bool AbsoluteTime3Enabled { get; set; }
        RFChartGrapherSaveTimeInfo AbsoluteTime3 { get; set; }
        bool AbsoluteTime4Enabled { get; set; }
        RFChartGrapherSaveTimeInfo AbsoluteTime4 { get; set; }
        bool AbsoluteTime5Enabled { get; set; }
        RFChartGrapherSaveTimeInfo AbsoluteTime5 { get; set; }
        bool CustomSaveFolderEnabled { get; set; }
        string DefaultSaveFolder { get; set; }
        string CustomSaveFolder { get; set; }
        bool ClearGraphAfterSavingFilesEnabled { get; set; }
        bool OutputCSVFilesEnabled { get; set; }
    }
}
