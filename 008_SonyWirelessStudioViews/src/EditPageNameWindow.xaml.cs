/*
 * Dialog for entering a page name that limits typed, composed and pasted text to the characters
 * the shared regex accepts, and closes with a true result only when the name is non-empty and not
 * in conflict. Validation reads the name from the bound view model, so the OK handler pushes the
 * text box value into the binding before checking. Rejections are reported by sending a
 * message-box request through the default messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// EditPageNameWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditPageNameWindow : WindowBase
    {
        //最初からオーバーラップすると思われるキャラクタを検知したい
        //こんなでいいだろう
        static Regex regex = new Regex("^[a-zA-Z0-9!-/:-@¥[-`{-~]+$");

        public EditPageNameWindow()
        {
            InitializeComponent();

            // The paste handler is attached to the whole window, so a paste into any control
            // inside it goes through the same regex check.
            DataObject.AddPastingHandler(this, PastingHandler); //Ctrl+Vを押されるとき、チェックする
            // Registering for composition updates lets partial input-method text be rejected while
            // it is still being composed, before PreviewTextInput sees the final text.
            TextCompositionManager.AddPreviewTextInputUpdateHandler(this.pageNameTextBox, pageNameTextBox_PreviewTextInputUpdateHandler);//TextBoxに文字を入力するとき、入力しているextの正当性をチェックする
        }

        /// <summary>
        /// Returns false with no message when the DataContext is not an EditPageNameViewModel. A
        /// null or empty name, or a name the view model reports as conflicting, each sends a
        /// warning under the message's own token.
        /// </summary>
        private bool CheckPageName()
        {
            var editPageNameViewModel = this.DataContext as EditPageNameViewModel;
            if (editPageNameViewModel == null)
            {
                return false;
            }
            var pageName = editPageNameViewModel.PageName;
            if (string.IsNullOrEmpty(pageName))
            {
                string message = "The input page name is null.";
                var toSend = new OpenMessageBoxMessage(this, message, this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                if (toSend != null)
                {
                    Messenger.Default.Send<OpenMessageBoxMessage>(toSend, toSend.MessageToken);
                }
                return false;
            }

            if (editPageNameViewModel.ConflictsName(pageName))
            {
                string message = "The input page name exist. Please input another name.";
                var toSend = new OpenMessageBoxMessage(this, message, this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                if (toSend != null)
                {
                    Messenger.Default.Send<OpenMessageBoxMessage>(toSend, toSend.MessageToken);
                }
                return false;
            }
            return true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.pageNameTextBox.SelectAll();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the current text into PageName first, so the check below does not read a
            // stale value when the binding would otherwise update later.
            this.pageNameTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            if (!CheckPageName())
            {
                return;
            }
            // Setting DialogResult tells the caller of ShowDialog that a valid name was accepted.
            this.DialogResult = true;
            this.Close();
        }


        private void PageNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.pageNameTextBox.SelectAll();
        }

        private void pageNameTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern is anchored at both ends, so every character must be in the allowed set:
            // "a1" passes, while "aé" is blocked.
            var result = regex.IsMatch(e.Text);
            e.Handled = !result;
        }

        private void pageNameTextBox_PreviewTextInputUpdateHandler(object sender, TextCompositionEventArgs e)
        {
            // An empty composition string also fails the match, because the pattern needs at least
            // one character.
            if (!regex.IsMatch(e.TextComposition.CompositionText))
            {
                e.Handled = true;
            }
        }

        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes that carry no Unicode text are left to the default paste behaviour.
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return;
            }

            string text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            // The whole pasted string is tested at once, so a single disallowed character cancels
            // the entire paste.
            if (!regex.IsMatch(text))
            {
                e.CancelCommand();
                e.Handled = true;
            }
        }
    }
}
