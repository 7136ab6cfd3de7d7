using System.ComponentModel;

namespace Sony.WirelessStudio.ViewCommon
{
    /// <summary>
    /// An abortable that also says whether aborting is possible now; the abort command follows its CanAbort changes.
    /// </summary>
    public interface IAbortable : Toolkit.IAbortable, INotifyPropertyChanged
    {
        bool CanAbort { get; }
    }
}
