/*
 * Checks the address in an IP address box and reports the first problem found in an error message
 * box. The caption and owner window are replaced only when the caller passes them. An empty field
 * is reported, while a missing value or byte array fails without a message. A first or last byte
 * outside its allowed range is reported and then replaced in the box with that range's maximum.
 * Each failure returns false.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using System.Net;
using System.Windows;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class IPAddressBoxUtility
    {
        public static bool VerifyAndCorrectIPAddress(IIPAddressBoxViewModel ipAddressBoxViewModel, string messageBoxCaption = null, Window messageBoxOwner = null)
        {
            // The message box is built once; each check only sets its text before sending it.
            var openMessageBox = new OpenMessageBoxMessage().Do(x => x.Caption = messageBoxCaption != null ? messageBoxCaption : x.Caption)
                .Do(x => x.Image = MessageBoxImage.Error)
                .Do(x => x.OwnerWindow = messageBoxOwner != null ? messageBoxOwner : x.OwnerWindow);
                
            if (ipAddressBoxViewModel.ContainsEmptyElement)
            {
                openMessageBox.MessageText = "Input IP Address.";
                openMessageBox.Send();
                return false;
            }

            var address = ipAddressBoxViewModel.Value;
            if (address == null)
            {
                return false;
            }

            var bytes = address.GetAddressBytes();
            if (bytes == null)
            {
                return false;
            }

            // Only the first and fourth bytes are range checked. If the first byte fails, the
            // fourth is not examined in this call.
            if ((bytes[0] < IPAddressConstants.MSByteMin) || (IPAddressConstants.MSByteMax < bytes[0]))
            {
                string message = string.Format("IP Address(Field1) MSByte Error.\n{0} is not a valid entry.\nPlease specify a value between {1} and {2}.", bytes[0], IPAddressConstants.MSByteMin, IPAddressConstants.MSByteMax);
                openMessageBox.MessageText = message;
                openMessageBox.Send();

                // The corrected address is written back before returning false, so the box now
                // holds the first-byte maximum in that field.
                bytes[0] = IPAddressConstants.MSByteMax;
                ipAddressBoxViewModel.Value = new IPAddress(bytes);
                return false;
            }

            if ((bytes[3] < IPAddressConstants.LSByteMin) || (IPAddressConstants.LSByteMax < bytes[3]))
            {
                string message = string.Format("IP Address(Field4) LSByte Error.\n{0} is not a valid entry.\nPlease specify a value between {1} and {2}.", bytes[3], IPAddressConstants.LSByteMin, IPAddressConstants.LSByteMax);
                openMessageBox.MessageText = message;
                openMessageBox.Send();

                bytes[3] = IPAddressConstants.LSByteMax;
                ipAddressBoxViewModel.Value = new IPAddress(bytes);

                return false;
            }

            return true;
        }
    }
}
