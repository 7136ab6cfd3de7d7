/*
 * Code-behind for a dialog that edits an IP address held by an EditIPAddressViewModel and accepts
 * it only after validation. The window title arrives as a messenger message and is stored for use
 * as the caption of error message boxes. OK runs CheckIPAddress, which sets DialogResult to true
 * on success; on failure it sends an OpenMessageBoxMessage and leaves the window open. Closing
 * cleans up the data context and unregisters from the messenger.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Extensions;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    public partial class EditIPAddressWindow : WindowBase
    {
        /// <summary>
        /// Caption for validation message boxes; it stays null until a title message has been
        /// received.
        /// </summary>
        private string TitleString { get; set; }

        public EditIPAddressWindow()
        {
            InitializeComponent();

            GalaSoft.MvvmLight.Messaging.Messenger
                .Default
                .Register<SetEditIPAddressWindowTitleMessage>(this, SetEditIPAddressWindowTitleMessage.Token, (message) => 
                { 
                    this.SetWindowTitle(message.TitleString);
                    this.TitleString = message.TitleString;
                });
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // Moves focus to the first part of the address box once the content is rendered; this
            // is skipped if no TextBox by that name is found.
            if (this.ipAddressBox.FindName("txtboxFirstPart") is TextBox textBox)
                textBox.Focus();
        }

        protected override void OnClosed(System.EventArgs e)
        {
            CleanupUtility.Cleanup(this.DataContext);

            // Unregisters so that later title messages no longer reach this closed window.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<SetEditIPAddressWindowTitleMessage>(this);
            base.OnClosed(e);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // IPアドレスの有効性をチェック
            if (!this.CheckIPAddress())
                return;
            // Reports acceptance to the code that opened the dialog.
            this.DialogResult = true;
            this.Close();
        }

        // IPアドレスの有効性チェック
        private bool CheckIPAddress()
        {
            EditIPAddressViewModel viewModel = this.DataContext as EditIPAddressViewModel;
            if (viewModel == null)
                return false;

            // テキスト未入力
            if (viewModel.IsExistEmpty)
            {
                // Empty input is reported and rejected before the address bytes are examined.
                new OpenMessageBoxMessage()
                    .Do(x => x.Caption = this.TitleString)
                    .Do(x => x.MessageText = "Input IP Address.")
                    .Do(x => x.Image = MessageBoxImage.Hand)
                    .Send();
                return false;
            }

            IPAddress iPAddress = viewModel.IPAddress;
            if (iPAddress == null)
                return false;

            // GetAddressBytes yields 4 bytes for IPv4, so indexes 0 and 3 below are the first and
            // last fields of the dotted address.
            var ip = iPAddress.GetAddressBytes();
            if (ip == null)
                return false;

            // 最上位バイト範囲チェック
            {
                if ((ip[0] < Constants.IPAddressConstants.MSByteMin) || (Constants.IPAddressConstants.MSByteMax < ip[0]))
                {
                    var messageText = string.Format("IP Address(Field1) MSByte Error.\n{0} is not a valid entry.\nPlease specify a value between {1} and {2}.", ip[0], Constants.IPAddressConstants.MSByteMin, Constants.IPAddressConstants.MSByteMax);
                    new OpenMessageBoxMessage()
                        .Do(x => x.Caption = this.TitleString)
                        .Do(x => x.MessageText = messageText)
                        .Do(x => x.Image = MessageBoxImage.Hand)
                        .Send();
                    // After the error, the first byte is replaced with MSByteMax and written back
                    // to the view model, so the dialog stays open showing a corrected first field.
                    ip[0] = Constants.IPAddressConstants.MSByteMax;
                    viewModel.IPAddress = new IPAddress(ip);
                    return false;
                }
            }

            // 最下位バイト範囲チェック
            {
                if ((ip[3] < Constants.IPAddressConstants.LSByteMin) || (Constants.IPAddressConstants.LSByteMax < ip[3]))
                {
                    var messageText = string.Format("IP Address(Field4) LSByte Error.\n{0} is not a valid entry.\nPlease specify a value between {1} and {2}.", ip[3], Constants.IPAddressConstants.LSByteMin, Constants.IPAddressConstants.LSByteMax);
                    new OpenMessageBoxMessage()
                        .Do(x => x.Caption = this.TitleString)
                        .Do(x => x.MessageText = messageText)
                        .Do(x => x.Image = MessageBoxImage.Hand)
                        .Send();
                    // Same correction for the last field: it becomes LSByteMax and the view model
                    // is updated before rejecting.
                    ip[3] = Constants.IPAddressConstants.LSByteMax;
                    viewModel.IPAddress = new IPAddress(ip);
                    return false;
                }
            }

            // Both end bytes are in range here; the two middle bytes are never range-checked.
            return true;
        }
    }
}
