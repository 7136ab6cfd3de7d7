using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Instance which has INotifyError has a event to notify that error occurred on the Instance.
    /// </summary>
    public interface INotifyError
    {
        /// <summary>
        /// Occurs when an error is occurred.
        /// </summary>
        event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;
    }
}
