using System;
using System.Linq;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// IError represents an error that can be used to describe domain-specific errors.
    /// </summary>
    public interface IError
    {
        /// <summary>
        /// Gets the domain of this error. Every IError implementation has its own domain.
        /// </summary>
        String Domain { get; }

        /// <summary>
        /// Gets the error code of this error.
        /// </summary>
        int Code { get; }

        /// <summary>
        /// Gets the additional information for this error. If the information contains extra details about the issue, you can extract the additinal information from AdditionalInfo.
        /// </summary>
        Object AdditionalInfo { get; }
    }
}
