using System;
using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides editing capability for an error bag.
    /// This provides modifying methods for an error bag.
    /// </summary>
    public interface IErrorBagEditor
    {
        /// <summary>
        /// Add the specified errors to the error bag.
        /// </summary>
        /// <param name="error">The error to add to the error bag.</param>
        void Add(IError error);

        /// <summary>
        /// Remove the specified errors from the error bag.
        /// </summary>
        /// <param name="error">The error to remove to the error bag.</param>
        Boolean Remove(IError error);

        /// <summary>
        /// Clears the error bag.
        /// </summary>
        void Clear();
    }
}
