/*
 * Lets the user edit an IPv4 address as four decimal octet text boxes and keeps that in two-way
 * sync with the IPAddress dependency property. Writing IPAddress runs OnIPAddressChanged, then
 * UpdateUI, which splits the address into bytes and fills the boxes with the text-change handler
 * detached. Typing runs txtIP_Changed. That strips non-digits, caps the value at 255, and advances
 * focus after three digits. It then refreshes IsExistEmpty and writes the rebuilt address back to
 * IPAddress, but only when no box is empty.
 */
namespace Sony.WirelessStudio.Controls
{
    using System.Net;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class IPAddressBox : UserControl
    {
        /// <summary>
        /// Value 0 gives 0.0.0.0. It is the property's initial value and the fallback UpdateUI
        /// shows when IPAddress is null.
        /// </summary>
        private static readonly IPAddress IPAddressDefault = new IPAddress(0);
        public static readonly DependencyProperty IPAddressProperty =
            DependencyProperty.Register("IPAddress",
                                        typeof(IPAddress),
                                        typeof(IPAddressBox),
                                        new FrameworkPropertyMetadata(IPAddressDefault, OnIPAddressChanged));

        /// <summary>
        /// True while at least one of the four boxes is empty. Only UpdateIsExistEmpty sets it, so
        /// it serves as a read-out for bindings.
        /// </summary>
        public static readonly DependencyProperty IsExistEmptyProperty =
            DependencyProperty.Register("IsExistEmpty",
                                        typeof(bool),
                                        typeof(IPAddressBox),
                                        new FrameworkPropertyMetadata(false));

        public IPAddressBox()
        {
            InitializeComponent();
        }

        public IPAddress IPAddress
        {
            get { return (IPAddress)GetValue(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }

        public bool IsExistEmpty
        {
            get { return (bool)GetValue(IsExistEmptyProperty); }
            set { SetValue(IsExistEmptyProperty, value); }
        }

        private static void OnIPAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IPAddressBox box = d as IPAddressBox;
            if (box == null)
            {
                return;
            }

            box.UpdateUI();
        }

        private void UpdateUI()
        {
            var ip = IPAddress ?? IPAddressDefault;
            var bytes = ip.GetAddressBytes();

            // The handlers are detached while writing. Otherwise each single write would rebuild
            // an address from a mix of new and old box texts and push it back into IPAddress.
            txtboxFirstPart.TextChanged -= txtIP_Changed;
            txtboxSecondPart.TextChanged -= txtIP_Changed;
            txtboxThridPart.TextChanged -= txtIP_Changed;
            txtboxFourthPart.TextChanged -= txtIP_Changed;

            // Each box shows one byte in decimal, with the first box holding the first octet.
            txtboxFirstPart.Text = bytes[0].ToString();
            txtboxSecondPart.Text = bytes[1].ToString();
            txtboxThridPart.Text = bytes[2].ToString();
            txtboxFourthPart.Text = bytes[3].ToString();

            txtboxFirstPart.TextChanged += txtIP_Changed;
            txtboxSecondPart.TextChanged += txtIP_Changed;
            txtboxThridPart.TextChanged += txtIP_Changed;
            txtboxFourthPart.TextChanged += txtIP_Changed;
        }

        private void UpdateIsExistEmpty()
        {
            bool isExistEmpty = string.IsNullOrEmpty(txtboxFirstPart.Text) || 
                                string.IsNullOrEmpty(txtboxSecondPart.Text) ||
                                string.IsNullOrEmpty(txtboxThridPart.Text) || 
                                string.IsNullOrEmpty(txtboxFourthPart.Text);

            // Writing only on a real change keeps bindings from being notified when nothing
            // changed.
            if (IsExistEmpty != isExistEmpty)
            {
                IsExistEmpty = isExistEmpty;
            }
        }

        private void UpdateIPAddress()
        {
            IPAddress ip = GetIPAddressFromUI();
            // Only a different address is written. When one is, the change callback rewrites all
            // boxes. For example, typing "010" parses to 10, so the box is rewritten as "10".
            if (!ip.Equals(IPAddress))
            {
                IPAddress = ip;
            }
        }

        private IPAddress GetIPAddressFromUI()
        {
            var newIPAddress = new byte[4];
            byte.TryParse(txtboxFirstPart.Text, out newIPAddress[0]);
            byte.TryParse(txtboxSecondPart.Text, out newIPAddress[1]);
            byte.TryParse(txtboxThridPart.Text, out newIPAddress[2]);
            byte.TryParse(txtboxFourthPart.Text, out newIPAddress[3]);

            // A four-byte array makes an IPv4 address, in box order.
            return new IPAddress(newIPAddress);
        }

        public void txtIP_Changed(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Cleaning comes first, so the rest of the handler sees text that holds only
                // digits and is capped at 255.
                txtIP_Check(sender);
                TextBox txt = (TextBox)sender;
                // Three digits fill an octet, so focus moves to the next box. For example, "19"
                // stays put and "192" moves on. The fourth box is excluded by its name, so focus
                // stays there.
                if ((txt.Name.IndexOf("FourthPart") == -1) && (txt.Text.Length >= 3))
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
				
                UpdateIsExistEmpty();

                // While any box is empty, IPAddress keeps its last complete value.
                if (!IsExistEmpty && txt.Text.Length >= 1)
                {
                    UpdateIPAddress();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are written to the console and swallowed, and the box keeps its text.
                System.Console.WriteLine(ex.ToString());
            }
        }

        public void txtIP_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets the next keystroke replace the whole octet.
            try
            {
                ((TextBox)sender).SelectAll();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        public static void txtIP_Check(object sender)
        {
            TextBox txt = (TextBox)sender;
            // Example: "3a00" becomes "300", which is over 255 and so becomes "255".
            txt.Text = GetNumberFromString(txt.Text);
            if (!string.IsNullOrWhiteSpace(txt.Text))
            {
                if (System.Convert.ToInt32(txt.Text) > 255)
                {
                    txt.Text = "255";
                }
                else if (System.Convert.ToInt32(txt.Text) < 0)
                {
                    txt.Text = "0";
                }
            }

            // The caret is put after the last digit so typing continues at the end of the
            // rewritten text.
            txt.CaretIndex = txt.Text.Length;
        }

        private static string GetNumberFromString(string str)
        {
            var sb = new StringBuilder();

            foreach (char ch in str)
            {
                // Only the ASCII digits 0–9 are kept.
                if (ch >= '0' && ch <= '9')
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString();
        }
    }
}
