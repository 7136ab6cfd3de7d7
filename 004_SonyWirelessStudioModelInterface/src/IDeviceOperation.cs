using System.ComponentModel;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// An operation on a device; IsEnabled tells whether it can be executed now, and changes of it
    /// are notified.
    /// </summary>
    public interface IDeviceOperation : IDeviceFeature, INotifyPropertyChanged
    {
    }
}
