using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Holds the display type, starting at AllGpCh, behind a lock; the setter raises
    /// PropertyChanged for DisplayType only when the value actually changes, and does so after
    /// leaving the lock so handlers run without it held.
    /// </summary>
    public class GpChDisplaySetting : ObservableObject, IGpChDisplaySetting
    {
        private GpChDisplayType displayType = GpChDisplayType.AllGpCh;

        public GpChDisplayType DisplayType
        {
            get
            {
                lock (this)
                {
                    return displayType;
                }
            }

            set
            {
                bool isChanged = false;
                lock (this)
                {
                    if (displayType != value)
                    {
                        displayType = value;
                        isChanged = true;
                    }
                }
                if (isChanged)
                {
                    RaisePropertyChanged("DisplayType");
                }
            }
        }
    }
}
