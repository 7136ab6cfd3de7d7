using System.Collections;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.Internal
{
    /// <summary>
    /// This interface should be implemented by classes which have or want to have recommeded GP CH.
    /// </summary>
    internal interface IRecommendedGpCh : ModelInterfaces.IRecommendedGpCh
    {
        /// <summary>
        /// Update itself.
        /// The method updates its own property from given argument.
        /// </summary>
        /// <param name="channelPlanSummaries">The object contains information which is used for the update.</param>
        void Update( IEnumerable<ChannelPlanSummary> channelPlanSummaries );

        /// <summary>
        /// Clear itself.
        /// </summary>
        void Clear();
    }
}
