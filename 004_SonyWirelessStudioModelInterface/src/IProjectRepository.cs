/*
 * Holds the current project as a single settable property.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IProjectRepository
    {
        IProject CurrentProject { get; set; }
    }
}
