/*
 * Subclasses MVVM Light's ObservableObject without adding members, giving this namespace its own
 * type.
 */
namespace Sony.WirelessStudio.Views
{
    public class ObservableObject : GalaSoft.MvvmLight.ObservableObject
    {
        public ObservableObject()
        {
        }
    }
}
