/*
 * A TextBox that records its text and caret position when focus is lost, and sets HasError if the
 * data context reports a validation error during that focus-loss handling. The subscription to
 * ErrorOccurred lasts only for the base OnLostFocus call, where a Text binding with the default
 * LostFocus trigger pushes the text to its source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.Views.Controls
{
    internal class IPAddressRangeTextBox : TextBox
    {
        /// <summary>
        /// Stays -1 until focus is first lost.
        /// </summary>
        public int LastCaretIndex { get; set; } = -1;

        /// <summary>The text which prev-edited and updated. The text may be equals to current text.</summary>
        public string LastEditedText { get; set; }

        /// <summary>The text has error.</summary>
        public bool HasError { get; set; }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            LastEditedText = this.Text;
            LastCaretIndex = this.CaretIndex;
            var validationErrorSource = DataContext as INotifyValidationError;
            if (validationErrorSource != null)
            {
                validationErrorSource.ErrorOccurred += ValidationErrorSource_ErrorOccurred;
            }
            // The finally block unsubscribes even if the base handler throws, so errors raised at
            // any other time are not recorded.
            try
            {
                base.OnLostFocus(e);
            }
            finally
            {
                if (validationErrorSource != null)
                {
                    validationErrorSource.ErrorOccurred -= ValidationErrorSource_ErrorOccurred;
                }
            }
        }

        private void ValidationErrorSource_ErrorOccurred(object sender, EventArgs e)
        {
            HasError = true;
        }
    }
}
