/*
 * Holds the auto-connect status shown to users: a brief state and a detail text, each read and
 * written under one private lock. A setter stores the value and, only when it differs from the
 * current one, logs it and raises Changed once. Changed is raised outside the lock, so handlers
 * run without holding it.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    class AutoConnectStatus : IAutoConnectStatus
    {
        #region Constructors

        public AutoConnectStatus()
        { }

        #endregion

        #region IAutoConnectStatus Members

        public AutoConnectStatusBrief Brief
        {
            get
            {
                lock (_sync)
                {
                    return _brief;
                }
            }
            set
            {
                bool changed;
                lock (_sync)
                {
                    if (_brief != value)
                    {
                        _brief = value;
                        changed = true;
                    }
                    else
                        changed = false;
                }
                if (changed)
                {
                    Log.Info(string.Format("{0}", value));
                    this.Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string DetailText
        {
            get
            {
                lock (_sync)
                {
                    return _detailText;
                }
            }
            set
            {
                // Null is stored as an empty string, so setting null when the text is already
                // empty counts as no change and raises nothing.
                string str = (value != null) ? value : string.Empty;
                bool changed;
                lock (_sync)
                {
                    if (_detailText != str)
                    {
                        _detailText = str;
                        changed = true;
                    }
                    else
                        changed = false;
                }
                if (changed)
                {
                    Log.Info(value ?? "");
                    this.Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised for a change to either property, with no indication of which one changed.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Fields

        private static readonly ILog Log = LogUtility.GetLogger(
                MethodBase.GetCurrentMethod().DeclaringType);

        private AutoConnectStatusBrief _brief;
        /// <summary>
        /// Starts empty rather than null, matching the setter's handling of null.
        /// </summary>
        private string _detailText = string.Empty;

        private readonly object _sync = new object();

        #endregion
    }
}
