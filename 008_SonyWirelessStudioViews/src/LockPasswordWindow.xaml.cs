using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// LockPasswordWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LockPasswordWindow : WindowBase
    {
        /// <summary>
        /// template string for check valid text
        /// </summary>
        private static Regex regex = new Regex("^[a-zA-Z0-9]");

        /// <summary>
        /// Gets or sets unlocked result
        /// </summary>
        public CommonUserAction Result
        {
            get;
            set;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public LockPasswordWindow()
        {
            this.InitializeComponent();
            // Result starts as Cancel so closing the window any other way than the OK button
            // reports Cancel.
            this.Result = CommonUserAction.Cancel;

            // PasswordBoxes cannot be bound: they show the stored password and hand edits back.
            this.DataContextChanged += (s, e) =>
            {
                if (e.NewValue is LockPasswordViewModel viewModel)
                {
                    this.pwdBoxAdmin.Password = viewModel.AdministratorPassword ?? string.Empty;
                    this.pwdBoxConfirm.Password = viewModel.ConfirmPassword ?? string.Empty;
                }
            };
            this.pwdBoxAdmin.PasswordChanged += (s, e) =>
            {
                if (this.DataContext is LockPasswordViewModel viewModel)
                {
                    viewModel.AdministratorPassword = this.pwdBoxAdmin.Password;
                }
            };
            this.pwdBoxConfirm.PasswordChanged += (s, e) =>
            {
                if (this.DataContext is LockPasswordViewModel viewModel)
                {
                    viewModel.ConfirmPassword = this.pwdBoxConfirm.Password;
                }
            };

            // The registration is removed inside the handler, so one close message closes this
            // window once and the messenger keeps no reference to it afterwards.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<CloseLockPasswordWindowMessage>(
               this, CloseLockPasswordWindowMessage.Token, (message) =>
               {
                   this.Close();
                   GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<CloseLockPasswordWindowMessage>(this);
               }
            );
        }

        /// <summary>
        /// Handle "Administrator" password input box KeyDown event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void AdministratorBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return runs the same OK action from either box; with no LockPasswordViewModel as
                // DataContext nothing happens.
                var vm = this.DataContext as LockPasswordViewModel;
                vm?.ExecSettingLockOK();
            }
            // Runs for every key, including Return, so Return is marked handled after the OK
            // action has been started.
            KeyDownHandled(sender, e);
        }

        /// <summary>
        /// Handle "Confirm" password input box KeyDown event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void ConfirmBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var vm = this.DataContext as LockPasswordViewModel;
                vm?.ExecSettingLockOK();
            }
            // Return is then marked handled too, after the OK action.
            KeyDownHandled(sender, e);
        }

        /// <summary>
        /// Handle "Administrator" password input box PreViewKeyDown event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void AdministratorBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked in the preview stage because KeyDownHandled never receives it: the
            // box consumes Space as text input first.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handle "Confirm" password input box PreViewKeyDown event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void ConfirmBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked here for the same reason as in the administrator box.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key down event handling processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void KeyDownHandled(object sender, KeyEventArgs e)
        {
            ModifierKeys modifierKeys = Keyboard.Modifiers;

            // Every key is rejected by default and only letters and digits are let through below,
            // so punctuation, Tab and Backspace are all handled here.
            e.Handled = true;

            // not input or number
            if ((modifierKeys & ModifierKeys.Shift) == 0)
            {
                // Without Shift the top-row digits are allowed; with Shift they would give
                // symbols, so they stay blocked.
                if (e.Key == Key.D0) e.Handled = false;
                if (e.Key == Key.D1) e.Handled = false;
                if (e.Key == Key.D2) e.Handled = false;
                if (e.Key == Key.D3) e.Handled = false;
                if (e.Key == Key.D4) e.Handled = false;
                if (e.Key == Key.D5) e.Handled = false;
                if (e.Key == Key.D6) e.Handled = false;
                if (e.Key == Key.D7) e.Handled = false;
                if (e.Key == Key.D8) e.Handled = false;
                if (e.Key == Key.D9) e.Handled = false;
            }
            // Numpad digits are allowed whatever the modifiers are.
            if (e.Key == Key.NumPad0) e.Handled = false;
            if (e.Key == Key.NumPad1) e.Handled = false;
            if (e.Key == Key.NumPad2) e.Handled = false;
            if (e.Key == Key.NumPad3) e.Handled = false;
            if (e.Key == Key.NumPad4) e.Handled = false;
            if (e.Key == Key.NumPad5) e.Handled = false;
            if (e.Key == Key.NumPad6) e.Handled = false;
            if (e.Key == Key.NumPad7) e.Handled = false;
            if (e.Key == Key.NumPad8) e.Handled = false;
            if (e.Key == Key.NumPad9) e.Handled = false;

            // not input alphabet
            if (e.Key == Key.A) e.Handled = false;
            if (e.Key == Key.B) e.Handled = false;
            if (e.Key == Key.C) e.Handled = false;
            if (e.Key == Key.D) e.Handled = false;
            if (e.Key == Key.E) e.Handled = false;
            if (e.Key == Key.F) e.Handled = false;
            if (e.Key == Key.G) e.Handled = false;
            if (e.Key == Key.H) e.Handled = false;
            if (e.Key == Key.I) e.Handled = false;
            if (e.Key == Key.J) e.Handled = false;
            if (e.Key == Key.K) e.Handled = false;
            if (e.Key == Key.L) e.Handled = false;
            if (e.Key == Key.M) e.Handled = false;
            if (e.Key == Key.N) e.Handled = false;
            if (e.Key == Key.O) e.Handled = false;
            if (e.Key == Key.P) e.Handled = false;
            if (e.Key == Key.Q) e.Handled = false;
            if (e.Key == Key.R) e.Handled = false;
            if (e.Key == Key.S) e.Handled = false;
            if (e.Key == Key.T) e.Handled = false;
            if (e.Key == Key.U) e.Handled = false;
            if (e.Key == Key.V) e.Handled = false;
            if (e.Key == Key.W) e.Handled = false;
            if (e.Key == Key.X) e.Handled = false;
            if (e.Key == Key.Y) e.Handled = false;
            if (e.Key == Key.Z) e.Handled = false;
        }

        /// <summary>
        /// Handle PreviewExecuted event of Password input box 
        /// </summary>
        /// <param name="sender">作成元オブジェクト</param>
        /// <param name="e">Arguments of the event</param>
        private void pwdBoxAdmin_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Only the clipboard text is checked; the current password and the false flag do
                // not change the result.
                this.CheckIsValidPreviewPaste(((System.Windows.Controls.PasswordBox)sender).Password, e, false);
            }
        }

        /// <summary>
        /// Handle PreviewExecuted event of confirm password input box
        /// </summary>
        /// <param name="sender">作成元オブジェクト</param>
        /// <param name="e">Arguments of the event</param>
        private void pwdBoxConfirm_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                this.CheckIsValidPreviewPaste(((System.Windows.Controls.PasswordBox)sender).Password, e, false);
            }
        }

        /// <summary>
        /// Validity check with Paste execution
        /// </summary>
        /// <param name="currentText">
        ///  It is the character string stored in the Control before Paste (copy and paste.)<br />
        ///  Please input a value except null.<br />
        /// </param>
        /// <param name="e">Arguments of an event</param>
        /// <param name="isDanteIdCheck">
        ///  The user ID of Administrator.<br />
        ///  It judges whether it is true at the time of the user ID check of 48 bit.<br />
        /// </param>
        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e, bool isDanteIdCheck)
        {
            // Get clipboard text
            string text = Clipboard.GetText();

            // Imposition check
            for (int i = 0; i < text.Length; i++)
            {
                // Each character is tested alone because the pattern is anchored only at the
                // start; testing the whole text would pass "a!" on its first character.
                char ch = text[i];
                bool flag = false;
                string str = ch.ToString();
                if (regex.IsMatch(str))
                {
                    flag = true;
                }
                if (!flag)
                {
                    // One character outside letters and digits cancels the whole paste; nothing is
                    // inserted. An empty clipboard passes the loop and the paste goes ahead.
                    e.Handled = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Handler event when pushing "OK" button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Only records the choice; closing the window is left to the close message.
            this.Result = CommonUserAction.OK;
        }

        /// <summary>
        /// Handler event when pushing "Cancel" button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event object</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = CommonUserAction.Cancel;
        }
    }
}
