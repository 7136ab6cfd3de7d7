/*
 * Looks up the target band items for a given location, as an enumerable.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ITargetBandDatabase
    {
        IEnumerable<ITargetBandItem> Lookup(Location location);
    }
}
