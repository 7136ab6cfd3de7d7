using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides the load settings scheme.
    /// </summary>
    internal class LoadSettingsScheme : Sony.WirelessStudio.ModelInterfaces.ILoadSettingsScheme
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LoadSettingsScheme class.
        /// </summary>
        /// <param name="items">The items of the load settings scheme.  The items will be copied
        /// internally.</param>
        /// <exception cref="ArgumentNullException"><paramref name="items"/> is null.</exception>
        public LoadSettingsScheme(IEnumerable<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> items)
        {
            // A null sequence is rejected here; an empty one is accepted and yields a scheme with
            // no items.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // The list is copied so later changes to the caller's sequence do not alter the
            // scheme; Items exposes this copy.
            this.InternalItems = new List<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem>(items);
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the items of the load settings scheme.
        /// </summary>
        private List<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> InternalItems { get; }
        #endregion

        #region ILoadSettingsScheme Members
        /// <summary>
        /// Gets the items of the load settings scheme.
        /// </summary>
        public IEnumerable<Sony.WirelessStudio.ModelInterfaces.ILoadSettingsSchemeItem> Items { get { return InternalItems; } }
        #endregion
    }
}
