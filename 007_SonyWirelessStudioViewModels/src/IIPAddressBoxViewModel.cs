namespace Sony.WirelessStudio.ViewModels
{
    using System.Net;

    /// <summary>
    /// Defines a ViewModel of the <see cref="IPAddressBox" />.
    /// </summary>
    public interface IIPAddressBoxViewModel
    {
        /// <summary>
        /// Gets or sets a value of <see cref="IPAddress" />.
        /// </summary>
        IPAddress Value { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether contains empty element.
        /// </summary>
        bool ContainsEmptyElement { get; set; }
    }
}
