/*
 * Holds one RF chart mark: its type, number and enabled flag are fixed when it is built, while its
 * time and description can change and raise PropertyChanged.
 */
using log4net;
using Sony.WirelessStudio.Models.Internal;
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RF Chart の Mark
    /// </summary>
    internal class RFChartMark : ObservableObject, Internal.IRFChartMark
    {
        #region Internal Methods

        /// <summary />
        internal RFChartMark(RFChartMarkType type, DateTime dateTime, string description, int number)
            : this(type, dateTime, description, number, true)
        {
        }

        /// <summary />
        internal RFChartMark(RFChartMarkType type, DateTime dateTime, string description, int number, bool isEnabled)
        {
            // The shorter constructor passes true, so marks are enabled unless the caller says
            // otherwise.
            this.Type = type;
            this.DateTime = dateTime;
            this.Description = description;
            this.Number = number;
            this.IsEnabled = isEnabled;
        }
        #endregion

        #region IRFChartMark Members

        /// <summary />
        public RFChartMarkType Type { get; }

        /// <summary />
        public DateTime DateTime
        {
            get
            {
                lock (this)
                {
                    return this.dateTime;
                }
            }
            set
            {
                // The field is compared and written under the lock, and PropertyChanged is raised
                // after the lock is released and only when the value changed; setting the same
                // time again raises nothing.
                bool isRaisePropertyChanged = false;
                lock (this)
                {
                    if (this.dateTime != value)
                    {
                        this.dateTime = value;
                        isRaisePropertyChanged = true;
                    }
                }
                if (isRaisePropertyChanged)
                {
                    this.RaisePropertyChanged(nameof(this.DateTime));
                }
            }
        }

        /// <summary>
        /// Backing field of DateTime; it is read and written only under lock(this).
        /// </summary>
        private DateTime dateTime;

        /// <summary />
        public string Description
        {
            get
            {
                lock (this)
                {
                    return this.description;
                }
            }
            set
            {
                bool isRaisePropertyChanged = false;
                lock (this)
                {
                    // String comparison here is by value, so assigning an equal string that is a
                    // different instance raises no notification.
                    if (this.description != value)
                    {
                        this.description = value;
                        isRaisePropertyChanged = true;
                    }
                }
                if (isRaisePropertyChanged)
                {
                    this.RaisePropertyChanged(nameof(this.Description));
                }
            }
        }
        /// <summary>
        /// Backing field of Description, guarded by the same lock as dateTime.
        /// </summary>
        private string description;

        /// <summary />
        public int Number { get; }

        /// <summary />
        public bool IsEnabled { get; }

        #endregion
    }
}
