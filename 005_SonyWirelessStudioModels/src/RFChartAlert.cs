/*
 * Holds one RF chart alert: its type, time and description, all fixed when it is built and exposed
 * through the internal alert interface. The two-argument constructor takes its description from
 * the type through ToDescription.
 */
using log4net;
using Sony.WirelessStudio.Models.Internal;
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RF Chart のアラート
    /// </summary>
    internal class RFChartAlert : ObservableObject, Internal.IRFChartAlert
    {
        #region Internal Methods

        /// <summary />
        internal RFChartAlert(RFChartAlertType alertType, DateTime dateTime)
            : this(alertType, dateTime, alertType.ToDescription())
        {
        }

        /// <summary />
        internal RFChartAlert(RFChartAlertType alertType, DateTime dateTime, string description)
        {
            // All three values are set once here and the properties have getters only, so an alert
            // never changes after it is created.
            this.DateTime = dateTime;
            this.AlertType = alertType;
            this.Description = description;
        }

        #endregion

        #region IRFChartAlert Members

        /// <summary />
        public DateTime DateTime { get; }

        /// <summary />
        public string Description { get; }

        /// <summary />
        public RFChartAlertType AlertType { get; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", DateTime, AlertType, Description);
        }

        #endregion
    }
}
