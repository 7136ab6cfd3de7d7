/*
 * Base for window view models; its closing hook returns true unless overridden.
 */
namespace Sony.WirelessStudio.ViewModels
{
    public class WindowViewModelBase : ViewModelBase
    {
        public virtual bool OnClosingWindow()
        {
            return true;
        }
    }
}
