/*
 * Exposes a settable SimpleStatusControlScale on a type that must implement
 * INotifyPropertyChanged, so listeners can subscribe to its change events.
 */
using System.ComponentModel;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ISimpleStatusViewerData : INotifyPropertyChanged
    {
        SimpleStatusControlScale SimpleControlScale { get; set; }
    }
}
