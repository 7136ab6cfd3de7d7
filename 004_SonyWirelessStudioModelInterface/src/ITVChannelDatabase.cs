/*
 * Looks up the TV channel items for a given location, as an enumerable.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ITVChannelDatabase
    {
        IEnumerable<TVChannelItem> Lookup(Location location);
    }
}
