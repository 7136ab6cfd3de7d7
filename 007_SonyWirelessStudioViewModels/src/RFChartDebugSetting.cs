using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Singleton object used to set various debug RF Ploting Options
    /// </summary>
    internal class RFChartDebugSetting : ObservableObject, IRFChartDebugSetting
    {
        #region Member variables
        private static RFChartDebugSetting instance;
        #endregion

        #region Properties

        /// <summary>
        /// Singleton property
        /// </summary>
        internal static RFChartDebugSetting Instance
        {
            get
            {
                // Created on first read; later reads return this same object.
                if (instance == null)
                {
                    instance = new RFChartDebugSetting();
                }

                return instance;
            }
        }

        private bool graphReduceModeEnabled;
        /// <summary>
        /// Inidcates whether Graph Reduce Mode is enabled.
        /// </summary>
        public bool GraphReduceModeEnabled
        {
            get { return graphReduceModeEnabled; }
            set
            {
                // Assigning the current value again is ignored, so no change notification is
                // raised.
                if (graphReduceModeEnabled != value)
                {
                    this.graphReduceModeEnabled = value;
                    // The string must match the property name exactly, or bound views will not
                    // refresh when the switch changes.
                    this.RaisePropertyChanged("GraphReduceModeEnabled");
                }
            }
        }

        
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of this class
        /// </summary>
        public RFChartDebugSetting() { }
        #endregion
    }

}
