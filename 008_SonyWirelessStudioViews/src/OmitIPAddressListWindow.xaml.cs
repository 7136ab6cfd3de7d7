/*
 * Lets the user add, edit and delete entries in a list of omitted IP addresses. The list is held
 * by OmitIPAddressListViewModel, which the window creates as its own DataContext. Add and Edit
 * both open a modal EditIPAddressWindow through OpenEditIPAddressWindow, which hands back the
 * entered address by ref only when the dialog is accepted. A new or changed address is rejected
 * with a message box if it is already in the omit list or belongs to a registered device;
 * otherwise the view model is updated. Every message box is requested by sending an
 * OpenMessageBoxMessage on the default messenger, not by calling MessageBox directly.
 */
using System.Net;
using System.Windows;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Utilities;
using Messaging = GalaSoft.MvvmLight.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// OmitIPAddressListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class OmitIPAddressListWindow : WindowBase
    {
        public OmitIPAddressListWindow()
        {
            // The view model is assigned before InitializeComponent so it is already in place when
            // the XAML is loaded; every handler below casts DataContext back to this type.
            DataContext = new OmitIPAddressListViewModel();
            InitializeComponent();
        }

        ~OmitIPAddressListWindow()
        {
        }

        #region event handler

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            IPAddress ipAddress = null;
            // ipAddress stays null unless the dialog is accepted; the null check below also covers
            // an accepted dialog that produced no address.
            if (OpenEditIPAddressWindow(true, ref ipAddress))
            {
                if (ipAddress != null)
                {
                    var vm = DataContext as OmitIPAddressListViewModel;
                    // Duplicates in the omit list are checked before addresses of registered
                    // devices, so at most one error message is shown and nothing is added after
                    // either one.
                    if (vm.ConflictsIPAddress(ipAddress))
                    {
                        var message = ErrorMessage_ConflictIPAddress;
                        var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                        Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                    }
                    else if(vm.CheckIPAddressExistsInRegisteredDevices(ipAddress))
                    {
                        var message = ErrorMessage_ExistsInDeviceList;
                        var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                        Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                    }
                    else
                    {
                        vm.AddOmittedIPAddress(ipAddress);
                    }
                }
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as OmitIPAddressListViewModel;

            // An empty list is reported before the selection is checked, so the user sees the
            // no-address message rather than the please-select message.
            if (vm.OmittedIPAddresses.Count == 0)
            {
                var message = "There is no IP Address.";
                var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                return;
            }
            else if (vm.SelectedIPAddress != null)
            {
                // A local copy is passed by ref so the dialog's result does not overwrite the
                // selection; vm.SelectedIPAddress therefore still names the original entry when
                // EditOmittedIPAddress replaces it with the new value.
                var selectedIpAddress = vm.SelectedIPAddress;

                if (OpenEditIPAddressWindow(false, ref selectedIpAddress))
                {
                    if (selectedIpAddress != null)
                    {
                        if (vm.ConflictsIPAddress(selectedIpAddress))
                        {
                            var message = ErrorMessage_ConflictIPAddress;
                            var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                            Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                        }
                        else if (vm.CheckIPAddressExistsInRegisteredDevices(selectedIpAddress))
                        {
                            var message = ErrorMessage_ExistsInDeviceList;
                            var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                            Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                        }
                        else
                        {
                            vm.EditOmittedIPAddress(vm.SelectedIPAddress, selectedIpAddress);
                            return;
                        }
                    }
                    return;
                }
            }
            else
            {
                var message = "Please select one from IP Address list.";
                var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as OmitIPAddressListViewModel;

            if (vm.OmittedIPAddresses.Count == 0)
            {
                var message = "There is no IP Address.";
                var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
                return;
            }
            else if (vm.SelectedIPAddress != null)
            {
                var message = "Delete selected Omit IP Address OK?";
                var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                // Result is read straight after Send, so the entry is deleted only if whatever
                // handles the message has set Result to OK by the time Send returns.
                Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);

                if (omb.Result == MessageBoxResult.OK)
                {
                    vm.DeleteOmittedIPAddress(vm.SelectedIPAddress);
                }
            }
            else
            {
                var message = "Please select one from IP Address list.";
                var omb = new OpenMessageBoxMessage(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Messaging.Messenger.Default.Send(omb, OpenMessageBoxMessage.Token);
            }
        }
        #endregion

        #region

        private const string ErrorMessage_ConflictIPAddress = "Inputted IP Address exists already in Omit IP List.\nPlease input another IP Address.";
        private const string ErrorMessage_ExistsInDeviceList = "Inputted IP Address has been already existed in Device list.\nPlease input another IP Address.";

        /// <summary>
        /// Opens the modal address dialog owned by this window. With toAdd true it starts empty
        /// with Add labels; otherwise it is seeded with ipAddress and shows Edit and Apply labels.
        /// Only when ShowDialogEx returns true is ipAddress overwritten with the dialog's value and
        /// true returned; false or null leaves ipAddress unchanged and returns false.
        /// </summary>
        private bool OpenEditIPAddressWindow(bool toAdd, ref IPAddress ipAddress)
        {
            var eiw = new EditIPAddressWindow();
            var eiavm = new EditIPAddressViewModel();
            if (toAdd)
            {
                eiavm.WindowTitle = "Add IP Address";
                eiavm.OKButtonContent = "OK";
            }
            else
            {
                eiavm.IPAddress = ipAddress;
                eiavm.WindowTitle = "Edit IP Address";
                eiavm.OKButtonContent = "Apply";
            }
            eiw.DataContext = eiavm;
            eiw.Owner = this;
            bool? result = eiw.ShowDialogEx();

            // A null dialog result counts as cancelled.
            if (result ?? false)
            {
                ipAddress = eiavm.IPAddress;
                return true;
            }
            return false;
        }

        #endregion
    }
}
