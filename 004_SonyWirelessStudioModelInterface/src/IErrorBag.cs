using System;
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides a read-only collection of errors and an event notification to notify when errors change.
    /// This provide the way to access state of the collection reacting to its change.
    /// </summary>
    public interface IErrorBag
    {
        /// <summary>
        /// Gets the read-only collection of errors.
        /// </summary>
        IEnumerable<IError> Errors { get; }

        /// <summary>
        /// Occurs when a new error is added to or removed from the bag.
        /// </summary>
        event EventHandler ErrorsChanged;
    }
}
