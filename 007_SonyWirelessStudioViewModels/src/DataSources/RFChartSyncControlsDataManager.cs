/*
 * Holds the view state shared by RF charts that scroll and zoom together: a sync switch,
 * auto-scroll, zoom scale and horizontal offset ratio. Each property setter notifies only when the
 * value actually changes. UpdateAndRaiseAll sets three of the values at once before notifying.
 */
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RFChartSyncControlsDataManager : ViewModelBase, IRFChartSyncControlsDataManager
    {
        private bool isSynchronizable;
        private bool autoScrollEnabled;
        private int zoomScaleValue;
        private double horizontalOffsetRatio;

        /// <summary>
        /// Starts with sync and auto-scroll on, zoom scale 7 and the offset at the start (0.0).
        /// </summary>
        public RFChartSyncControlsDataManager()
        {
            this.isSynchronizable = true;
            this.autoScrollEnabled = true;
            this.zoomScaleValue = 7;
            this.horizontalOffsetRatio = 0.0;
        }

        public bool IsSynchronizable
        {
            get
            {
                return this.isSynchronizable;
            }
            set
            {
                if(this.isSynchronizable != value)
                {
                    this.isSynchronizable = value;
                    this.RaisePropertyChanged("IsSynchronizable");
                }
            }
        }

        public bool AutoScrollEnabled
        {
            get
            {
                return this.autoScrollEnabled;
            }
            set
            {
                if(this.autoScrollEnabled != value)
                {
                    this.autoScrollEnabled = value;
                    this.RaisePropertyChanged("AutoScrollEnabled");
                }
            }
        }

        public int ZoomScaleValue
        {
            get
            {
                return this.zoomScaleValue;
            }
            set
            {
                if(this.zoomScaleValue != value)
                {
                    this.zoomScaleValue = value;
                    this.RaisePropertyChanged("ZoomScaleValue");
                }
            }
        }

        public double HorizontalOffsetRatio
        {
            get
            {
                return this.horizontalOffsetRatio;
            }
            set
            {
                // Exact double comparison, so any difference, however small, notifies.
                if(this.horizontalOffsetRatio != value)
                {
                    this.horizontalOffsetRatio = value;
                    this.RaisePropertyChanged("HorizontalOffsetRatio");
                }
            }
        }

        /// <summary>
        /// Writes all three fields before raising any notification, so each listener sees a
        /// consistent set. The three notifications are raised even when nothing changed, and
        /// IsSynchronizable is left untouched.
        /// </summary>
        public void UpdateAndRaiseAll(bool autoScrollEnabled, int zoomScaleValue, double horizontalOffsetRatio)
        {
            this.autoScrollEnabled = autoScrollEnabled;
            this.zoomScaleValue = zoomScaleValue;
            this.horizontalOffsetRatio = horizontalOffsetRatio;

            this.RaisePropertyChanged("ZoomScaleValue");
            this.RaisePropertyChanged("AutoScrollEnabled");
            this.RaisePropertyChanged("HorizontalOffsetRatio");
        }
    }
}
