/*
 * Filters and normalises what is typed or pasted into four frequency text boxes: single, and multi
 * from, to and interval. Keystrokes are screened in PreviewTextInput and pastes in
 * PreviewExecuted. TextChanged then trims the fractional part to three digits, and LostFocus
 * rewrites a parseable value with exactly three decimals. Rejections are reported through the
 * step's view model, which the Loaded handler takes from the parent ChannelPlanAdviserViewModel,
 * so those messages rely on Loaded having run first. A messenger registration lets other code move
 * focus to one of the boxes by a string key.
 */
namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Messaging;
    using Sony.WirelessStudio.ViewCommon;
    using Sony.WirelessStudio.ViewModels;
    using Sony.WirelessStudio.ViewModels.ChannelPlanAdviser;
    using Sony.WirelessStudio.ViewModels.Messaging;

    /// <summary>
    /// Interaction logic for OtherWirelessSystemStep.xaml
    /// </summary>
    public partial class OtherWirelessSystemStepView : UserControl
    {
        /// <summary>
        /// PreviewTextInput delivers one composition at a time, so this only has to match one
        /// allowed character; the anchored match means a multi-character composition passes only if
        /// every character in it is a single-byte digit or point.
        /// </summary>
        private static Regex PreviewInputRegex = new Regex(@"^[0-9\.]+$");

        /// <summary>
        /// Whole-string check for pasted text: digits with at most one point and at least one
        /// digit, so "12", "12.", "12.5" and ".5" pass while "", ".", "1.2.3" and "-1" fail.
        /// </summary>
        private static Regex PreviewPasteRegex = new Regex(@"^(\d+\.?\d*|\.\d+)$");

        /// <summary>
        /// Initializes a new instance of the <see cref="OtherWirelessSystemStepView"/> class.
        /// </summary>
        public OtherWirelessSystemStepView()
        {
            this.InitializeComponent();
            // Only messages sent with this token reach the handler, and each one carries the key
            // that SetFocusToTextBox switches on.
            Messenger.Default.Register<SetOtherWirelessSystemStepViewFocusMessage>(this, SetOtherWirelessSystemStepViewFocusMessage.Token, (message) => this.SetFocusToTextBox(message.TargetControl));
        }

        /// <summary>
        /// Handles the Loaded event of the view.
        /// </summary>
        /// <param name="sender">The source object of the event.</param>
        /// <param name="e">Event data.</param>
        private void view_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is resolved once, on the first Loaded event that finds a DataContext;
            // later Loaded events keep the cached reference.
            if (this.MyViewModel == null && this.DataContext != null)
            {
                var source = this.DataContext as ChannelPlanAdviserViewModel;
                if (source != null)
                {
                    if (source.OtherWirelessSystemStep != null)
                    {
                        // The as-cast leaves MyViewModel null if the step object is of another
                        // type.
                        this.MyViewModel = source.OtherWirelessSystemStep as OtherWirelessSystemStepViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// Cached step view model, used here only to show input error messages.
        /// </summary>
        private OtherWirelessSystemStepViewModel MyViewModel
        {
            get;
            set;
        }

        private void textBoxSingleFreq_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // All four boxes share one check, so a change to the rules applies to every frequency
            // field.
            this.CheckIsValidPreviewInput((sender as TextBox).Text, e);
        }

        private void textBoxMultiFreqFrom_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.CheckIsValidPreviewInput((sender as TextBox).Text, e);
        }

        private void textBoxMultiFreqTo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.CheckIsValidPreviewInput((sender as TextBox).Text, e);
        }

        private void textBoxMultiFreqInterval_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.CheckIsValidPreviewInput((sender as TextBox).Text, e);
        }

        /// <summary>
        /// Check TextCompositionEventArgs with controlled TextBox's Text
        /// </summary>
        /// <param name="currentText">Current TextBox Text</param>
        /// <param name="e">EventArgs</param>
        private void CheckIsValidPreviewInput(string currentText, TextCompositionEventArgs e)
        {
            // allow Console return button which changes new-line.
            if (e.Text == "\r")
            {
                // Enter is tested before the character filter, which would otherwise reject it, so
                // it passes through with no message.
                e.Handled = false;
            }
            // prohibition not-single byte character
            else if (!PreviewInputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
            // prohibition duplicate decimal point
            else if (currentText.Contains(".") && e.Text == ".")
            {
                e.Handled = true;
            }

            // One message covers both rejection reasons, a disallowed character and a second
            // point.
            if (e.Handled)
            {
                this.MyViewModel.ShowInputFrequencyErrorMessageBox("To allow only numbers and decimal point.");
            }
        }

        private void textBoxSingleFreq_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Only Paste is screened; other routed commands such as Copy and Cut run
                // unchecked.
                this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
            }
        }

        private void textBoxMultiFreqFrom_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
            }
        }

        private void textBoxMultiFreqTo_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
            }
        }

        private void textBoxMultiFreqInterval_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                this.CheckIsValidPreviewPaste((sender as TextBox).Text, e);
            }
        }

        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e)
        {
            // The check uses the clipboard text and the whole current text, not the caret position
            // or selection, so a paste containing a point is refused whenever the box already
            // holds one.
            string pasteText = Clipboard.GetText();

            // 許可されていない文字を入力した場合は入力できない
            if (!PreviewPasteRegex.IsMatch(pasteText))
            {
                // Setting Handled stops the paste and leaves the text as it was; unlike typed
                // input, no message box is shown.
                e.Handled = true;
                return;
            }

            // 小数点の連続入力、現在の入力値と併せて2つ以上の小数点を入力した場合は入力できない
            if (currentText.Contains(".") && pasteText.Contains("."))
            {
                e.Handled = true;
                return;
            }
            if (pasteText.Where(c => c == '.').Count() > 1)
            {
                e.Handled = true;
            }
        }

        private void textBoxSingleFreq_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckIsValidChangedText(sender as TextBox, e);
        }

        private void textBoxMultiFreqFrom_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckIsValidChangedText(sender as TextBox, e);
        }

        private void textBoxMultiFreqTo_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckIsValidChangedText(sender as TextBox, e);
        }

        private void textBoxMultiFreqInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckIsValidChangedText(sender as TextBox, e);
        }

        /// <summary>
        /// 入力値の検査（３桁を超えた場合は、超えた部分を削除する）
        /// </summary>
        /// <param name="textBox">TextBox</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void CheckIsValidChangedText(TextBox textBox, TextChangedEventArgs e)
        {
            // Runs after every change, including the change this method makes itself when it trims
            // the text.
            string before = textBox.Text;

            // Text without a point has no fractional part to limit, so it is left alone.
            if (!before.Contains("."))
            {
                return;
            }

            // TextChanged実行前の時点で、小数点のPreviewTextInput⇒Pathは阻止しているので、.は１つしか入力できないはず
            string[] splitString = before.Split('.');

            // 不測の事態が起きるはずはないが、一応、入力文字の切り捨て、入力文字クリアする。
            if (splitString.Length != 2)
            {
                // More than one point, e.g. "1.2.3", splits into three parts and the box is
                // emptied.
                textBox.Text = string.Empty;
                return;
            }

            // Example: "470.12345" splits into "470" and "12345", the fraction is cut to "123" and
            // the box becomes "470.123"; the TextChanged this raises sees three digits and changes
            // nothing.
            if (splitString[1].Length > 3)
            {
                splitString[1] = splitString[1].Remove(3);

                // Assigning Text resets the caret, so its position is saved here and put back
                // after the new text is set.
                int selectionStart = textBox.SelectionStart;

                textBox.Text = splitString[0] + "." + splitString[1];

                textBox.SelectionStart = selectionStart;

                this.MyViewModel.ShowInputFrequencyErrorMessageBox("Three digits of the decimal point are allowed.");
            }
        }

        private void textBoxSingleFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CollectDigitOfFreq(sender as TextBox);
        }

        private void textBoxMultiFreqFrom_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CollectDigitOfFreq(sender as TextBox);
        }

        private void textBoxMultiFreqTo_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CollectDigitOfFreq(sender as TextBox);
        }

        private void textBoxMultiFreqInterval_LostFocus(object sender, RoutedEventArgs e)
        {
            this.CollectDigitOfFreq(sender as TextBox);
        }

        private void CollectDigitOfFreq(TextBox textBox)
        {
            double freq = double.NaN;
            // Text that does not parse is left as it is; a parsed value is rewritten with exactly
            // three decimals and a "." separator whatever the culture, e.g. "470.1" becomes
            // "470.100" and ".5" becomes "0.500".
            if (textBox.Text.TryParseDouble(out freq))
            {
                textBox.Text = freq.ToString("0.000", CultureInfo.InvariantCulture);
            }
        }

        private void SetFocusToTextBox(string targetControl)
        {
            // Keys other than these four are ignored and focus stays where it is.
            switch (targetControl)
            {
                case "SINGLE":
                    this.textBoxSingleFreq.Focus();
                    break;
                case "MULTI_FROM":
                    this.textBoxMultiFreqFrom.Focus();
                    break;
                case "MULTI_TO":
                    this.textBoxMultiFreqTo.Focus();
                    break;
                case "MULTI_INTERVAL":
                    this.textBoxMultiFreqInterval.Focus();
                    break;
                default:
                    break;
            }
        }
    }
}
