/*
 * Reports which destination codes the channel plan data offers, resolving the
 * IChannelPlanDataProvider from the service locator and querying it on every call.
 */
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class CommonUtility
    {
        #region Public Methods

        public static IEnumerable<DestinationCode> AvailableDestinationCodes()
        {
            // Several entries can share a code, and Distinct yields each code once.
            return ServiceLocator.GetInstance<IChannelPlanDataProvider>().GetAllAvailableSimukeInfos()
                .Select(x => x.Code).Distinct();
        }

        public static bool SupportsDestination(DestinationCode destination)
        {
            return ServiceLocator.GetInstance<IChannelPlanDataProvider>().GetAllAvailableSimukeInfos()
                .Exists(x => x.Code == destination);
        }

        #endregion
    }
}
