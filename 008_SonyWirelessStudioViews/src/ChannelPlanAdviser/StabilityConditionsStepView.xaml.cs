/*
 * Restricts the three guard band text boxes to the ASCII digits 0-9 and moves focus on Enter
 * through three text boxes. The boxes are screened in two ways. Typed characters are checked in
 * the PreviewTextInput handlers. Pasted text is checked as a whole through the shared paste check
 * before the TextBox acts on it. Each KeyDown handler hands focus onward from one of three
 * checkboxes, so Enter steps through the sections in a fixed cycle.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Sony.WirelessStudio.ViewModels;
using System.Windows;
using System.Text.RegularExpressions;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// Interaction logic for StabilityConditionsStepView.xaml
    /// </summary>
    public partial class StabilityConditionsStepView : UserControl
    {
        #region [Constructor]

        public StabilityConditionsStepView()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Matches text made only of the digits 0-9, so mixed strings like "5a" and full-width
        /// digits are refused.
        /// </summary>
        private static Regex InputRegex = new Regex("^[0-9]+$");

        /// <summary>
        /// Setting Handled stops the typed text from reaching the box, so a "7" goes in while "-",
        /// "." or a space is dropped; negative and decimal values cannot be typed.
        /// </summary>
        private void txtActiveTVGuardBand_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (InputRegex.IsMatch(e.Text) == false)
            {
                e.Handled = true;
            }
        }

        private void txtOtherWirelessGuardBand_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (InputRegex.IsMatch(e.Text) == false)
            {
                e.Handled = true;
            }
        }


        private void txtDetectedSpectrumGuardBand_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (InputRegex.IsMatch(e.Text) == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the Paste command is screened; other editing commands such as Cut or Undo pass
        /// through unchanged.
        /// </summary>
        private void txtActiveTVGuardBand_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        private void txtOtherWirelessGuardBand_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        private void txtDetectedSpectrumGuardBand_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                CheckIsValidPreviewPaste(((TextBox)sender).Text, e);
            }
        }

        /// <summary>
        /// Judges the clipboard text on its own, not combined with the box's current text: "12"
        /// pastes, while "1 2" or an empty clipboard fails the anchored pattern and the paste is
        /// cancelled.
        /// </summary>
        private void CheckIsValidPreviewPaste(string currentText, ExecutedRoutedEventArgs e)
        {
            string textToPaste = Clipboard.GetText();
            if (InputRegex.IsMatch(textToPaste) == false || Regex.IsMatch(textToPaste, "\\D"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter asks the other-wireless checkbox to move focus to the element after it in tab
        /// order, so focus leaves this box rather than staying put.
        /// </summary>
        private void textBox_ActiveTVChannels_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                if (tRequest != null)
                {
                    this.checkbox_OtherWirelessDevices.MoveFocus(tRequest);
                }
            }
        }

        private void textBox_OtherWirelessDevicies_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                if (tRequest != null)
                {
                    this.checkbox_DetectedSpectrum.MoveFocus(tRequest);
                }
            }
        }

        /// <summary>
        /// The last box hands focus past the active TV channels checkbox, so repeated Enter presses
        /// cycle through the three sections back to the first.
        /// </summary>
        private void textBox_DetectedSpectrum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                if (tRequest != null)
                {
                    this.checkbox_ActiveTVChannels.MoveFocus(tRequest);
                }
            }
        }
    }
}
