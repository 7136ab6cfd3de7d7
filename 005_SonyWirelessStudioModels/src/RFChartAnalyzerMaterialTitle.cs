/*
 * Holds the two display parts of an analyzer material title plus its file name; the two parts
 * raise PropertyChanged when they change, while FileName is a plain property with no lock and no
 * notification.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RF Chart Analyzer の資料タイトル
    /// </summary>
    internal class RFChartAnalyzerMaterialTitle : ObservableObject, IRFChartAnalyzerMaterialTitle
    {
        #region Internal Methods

        /// <summary />
        internal RFChartAnalyzerMaterialTitle()
        {
        }

        #endregion

        #region ICleanup メンバ

        /// <summary />
        public void Cleanup()
        {
        }

        #endregion

        #region IRFChartAnalyzerMaterialTitle メンバ

        /// <summary />
        public string FileName { get; set; }

        /// <summary />
        private string firstPart = string.Empty;

        /// <summary />
        public string FirstPart
        {
            get
            {
                // Reads take the same lock as the setter, so a reader sees either the whole old
                // string or the whole new one.
                lock (this)
                {
                    return this.firstPart;
                }
            }

            set
            {
                // The setter compares and stores under the lock but raises PropertyChanged only
                // after releasing it, and only when the value really changed; setting the same
                // string twice raises one notification.
                bool shouldRaisePropertyChanged = false;
                lock (this)
                {
                    if (this.firstPart != value)
                    {
                        this.firstPart = value;
                        shouldRaisePropertyChanged = true;
                    }
                }

                if (shouldRaisePropertyChanged)
                {
                    this.RaisePropertyChanged(nameof(FirstPart));
                }
            }
        }

        /// <summary />
        private string secondPart = string.Empty;

        /// <summary />
        public string SecondPart
        {
            get
            {
                lock (this)
                {
                    return this.secondPart;
                }
            }

            // Follows the same pattern as FirstPart: both parts start as empty strings and notify
            // only on a real change.
            set
            {
                bool shouldRaisePropertyChanged = false;
                lock (this)
                {
                    if (this.secondPart != value)
                    {
                        this.secondPart = value;
                        shouldRaisePropertyChanged = true;
                    }
                }

                if (shouldRaisePropertyChanged)
                {
                    this.RaisePropertyChanged(nameof(SecondPart));
                }
            }
        }

        #endregion
    }
}
