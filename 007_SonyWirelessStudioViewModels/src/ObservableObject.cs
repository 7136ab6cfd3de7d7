using GalaSoft.MvvmLight.Messaging;
namespace Sony.WirelessStudio.ViewModels
{
    // Rename the ObservableObject in MvvmLight libraly.
    // Because due to conflictions with name of UWP framework component.

    /// <summary>
    /// ObservableObject For Override MVVMLight's ObservableObject
    /// </summary>
    public class ObservableObject : GalaSoft.MvvmLight.ObservableObject { }
}
