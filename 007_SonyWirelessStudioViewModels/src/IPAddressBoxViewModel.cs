/*
 * Holds an IP address and a flag for an address with an empty element; Set raises a change
 * notification only when the new value differs.
 */
using GalaSoft.MvvmLight;
using System.Net;

namespace Sony.WirelessStudio.ViewModels
{
    public class IPAddressBoxViewModel : ViewModelBase, IIPAddressBoxViewModel
    {
        #region Field
        IPAddress _value;
        bool _containsEmptyElement;
        #endregion

        #region Property
        public IPAddress Value
        {
            get { return _value; }
            set { Set(ref _value, value); }
        }

        public bool ContainsEmptyElement
        {
            get { return _containsEmptyElement; }
            set { Set(ref _containsEmptyElement, value); }
        }
        #endregion
    }
}
