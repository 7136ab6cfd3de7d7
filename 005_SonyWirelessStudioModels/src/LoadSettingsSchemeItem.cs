using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a load settings scheme item.
    /// </summary>
    internal class LoadSettingsSchemeItem : ObservableObject, Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem
    {
        #region Private Field Definitions
        /// <summary>
        /// Indicates whether load settings scheme item is enabled.
        /// </summary>
        private bool isEnabled;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LoadSettingsSchemeItem class.
        /// </summary>
        /// <param name="targetName">The name of the target.</param>
        /// <param name="targetInfo">The information of the target.</param>
        /// <exception cref="ArgumentNullException"><paramref name="targetName"/> is null, or
        /// <paramref name="targetInfo"/> is null.</exception>
        public LoadSettingsSchemeItem(string targetName, LoadSettingsTargetInfo targetInfo) : this(targetName, targetInfo, new Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem[] { }) { }

        /// <summary>
        /// Initializes a new instance of the LoadSettingsSchemeItem class.
        /// </summary>
        /// <param name="targetName">The name of the target.</param>
        /// <param name="targetInfo">The information of the target.</param>
        /// <param name="childItems">The child items of the load settings scheme
        /// item.  The child items will be copied internally.</param>
        /// <exception cref="ArgumentNullException"><paramref name="targetName"/> is null, 
        /// <paramref name="targetInfo"/> is null, or <paramref name="childItems"/> is null.</exception>
        public LoadSettingsSchemeItem(string targetName, LoadSettingsTargetInfo targetInfo, IEnumerable<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> childItems)
        {
            if (targetName == null)
            {
                throw new ArgumentNullException("targetName");
            }

            if (targetInfo == null)
            {
                throw new ArgumentNullException("targetInfo");
            }

            if (childItems == null)
            {
                throw new ArgumentNullException("childItems");
            }

            this.TargetName = targetName;
            this.TargetInfo = targetInfo;
            // Copied so the caller's sequence cannot change the children afterwards; the
            // parameterless overload passes an empty array, so ChildItems is never null.
            this.InternalChildItems = new List<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem>(childItems);
            // Items start enabled, and this assignment raises no PropertyChanged because the field
            // starts false and the setter sees a change before any handler is attached.
            this.IsEnabled = true;
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the child items of the load settings scheme item.
        /// </summary>
        private List<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> InternalChildItems { get; }
        #endregion

        #region ILoadSettingsSchemeItem Members
        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        public string TargetName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the load settings scheme item is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                lock (this)
                {
                    return this.isEnabled;
                }
            }
            set
            {
                bool raisePropertyChanged = false;
                // The field is compared and written under the lock, but the event is raised after
                // leaving it, so handlers that read IsEnabled or lock this object do not run while
                // the lock is held.
                lock (this)
                {
                    // Setting the same value again raises no event.
                    if (this.isEnabled != value)
                    {
                        this.isEnabled = value;
                        raisePropertyChanged = true;
                    }
                }

                if (raisePropertyChanged)
                {
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets the child items of the load settings scheme item.
        /// </summary>
        public IEnumerable<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> ChildItems { get { return this.InternalChildItems; } }

        /// <summary>
        /// Gets or sets the device settings to load.
        /// </summary>
        public object DeviceSettings { get; set; }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the information of the target.
        /// </summary>
        public LoadSettingsTargetInfo TargetInfo { get; }
        #endregion
    }
}
