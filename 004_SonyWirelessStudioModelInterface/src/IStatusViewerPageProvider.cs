using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Page provider interface of simple status viewer.
    /// </summary>
    public interface IStatusViewerPageProvider
    {
        /// <summary>
        /// Page element.
        /// If property 'Available' of receiver is true, then channel is added as an item, otherwise not.
        /// </summary>
        IEnumerable<IStatusViewerPage> Pages { get; }

        /// <summary>
        /// Page for all devices.
        /// </summary>
        IStatusViewerPage AllTunersPage { get; }
    }


    /// <summary>
    /// This Enumeration defines scale mode for tuners of simple status viewer.
    /// </summary>
    public enum SimpleStatusViewerScaleMode
    {
        /// <summary>
        /// Mode is none. ( No assignment to scale)
        /// </summary>
        None = -1,

        /// <summary>
        /// Scale for tuners is all same.
        /// </summary>
        AllSame = 0,

        /// <summary>
        /// Each tuners has own scale.
        /// </summary>
        Individual = 1,
    }
}
