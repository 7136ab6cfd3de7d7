/*
 * Offers only IsDirty, a Boolean method, for callers to query.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPBConfigurationManager
    {
        Boolean IsDirty();
    }
}
