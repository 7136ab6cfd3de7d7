/*
 * Holds the state of an IP-address editing dialog: window title, address, a flag for an empty
 * address part, and the OK button caption. Each setter acts only when the value actually changes.
 * The address, flag and caption raise PropertyChanged for binding. The title raises no
 * PropertyChanged; it is broadcast through the default Messenger under a dedicated token. The
 * constructor sets the title and caption, so the title message is sent as soon as an instance is
 * built.
 */
using System;
using System.Net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// EditIPAddressViewModel class
    /// </summary>
    public class EditIPAddressViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts null, so the constructor's first title assignment always fails the equality check
        /// and sends the message.
        /// </summary>
        private string windowTitle;
        private bool isExistEmpty;
        private string okButtonContent;

        /// <summary>
        /// Starts from the shared default constant rather than null, so bindings read that address
        /// until something assigns another.
        /// </summary>
        private IPAddress ipAddress = IPAddressConstants.IPAddressDefault;

        /// <summary>
        /// EditIPAddressViewModel default constructor
        /// </summary>
        public EditIPAddressViewModel()
        {
            this.WindowTitle = "Edit IP Address";
            this.OKButtonContent = "Apply";
        }

        /// <summary>
        /// WindowTitle propetry
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return windowTitle;
            }
            set
            {
                if (!string.Equals(this.windowTitle, value))
                {
                    this.windowTitle = value;
                    // Sent with SetEditIPAddressWindowTitleMessage.Token, so only recipients
                    // registered for that token receive the new title.
                    Messenger.Default.Send<SetEditIPAddressWindowTitleMessage>(
                        new SetEditIPAddressWindowTitleMessage(this.windowTitle),
                        SetEditIPAddressWindowTitleMessage.Token);
                }
            }
        }

        /// <summary>
        /// IP address propetry
        /// </summary>
        public IPAddress IPAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                // IPAddress does not overload the != operator, so this compares references. A
                // different IPAddress object holding the same address still counts as a change and
                // raises PropertyChanged.
                if (this.ipAddress != value)
                {
                    this.ipAddress = value;
                    RaisePropertyChanged("IPAddress");
                }
            }
        }


        /// <summary>
        /// Check whether the Ip address contain empty value propetry
        /// </summary>
        public bool IsExistEmpty
        {
            get { return isExistEmpty; }
            set
            {
                if (isExistEmpty != value)
                {
                    isExistEmpty = value;
                    RaisePropertyChanged("IsExistEmpty");
                }
            }
        }

        public string OKButtonContent
        {
            get { return okButtonContent; }
            set
            {
                if (!string.Equals(okButtonContent, value))
                {
                    okButtonContent = value;
                    RaisePropertyChanged("OKButtonContent");
                }
            }
        }


        public ICommand OKCommand
        {
            get
            {
                // A new RelayCommand is built on every get. The false argument is MvvmLight's
                // keepTargetAlive flag, so the command references the delegate's target only
                // weakly.
                return new RelayCommand(delegate ()
                {
                }
                , false);
            }
        }
    }
}
