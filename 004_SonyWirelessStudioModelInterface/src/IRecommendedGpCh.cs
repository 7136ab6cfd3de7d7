using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Interface to provide details of Recommended GP/CH
    /// </summary>
    public interface IRecommendedGpCh
    {
        /// <summary>
        /// generate Summary
        /// </summary>
        IEnumerable<IBandGpChInfo> GenerateSummary();

        /// <summary>
        /// Check if the target Recommended GP/CH feature is enabled.
        /// </summary>
        bool IsEnabled { get; }
        /// <summary>
        /// The event notifying that Recommended GP/CH has updated.
        /// </summary>
        event EventHandler Updated;
    }
}
