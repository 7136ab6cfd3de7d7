using System.Windows.Controls;
using Sony.WirelessStudio.Views.Controls;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// Keeps an address range being edited in a data grid across the editing text boxes the grid
    /// creates: when a range was refused, the next text box of the same row starts with the refused
    /// text and caret, so the user goes on correcting it.
    /// </summary>
    internal class IPAddressRangeTextBoxManager
    {
        private readonly DataGrid dataGrid;

        private IPAddressRangeTextBox lastTextBox;

        public IPAddressRangeTextBoxManager(DataGrid dataGrid)
        {
            this.dataGrid = dataGrid;
        }

        /// <summary>
        /// Called when an editing text box of the grid has loaded.
        /// </summary>
        public void BeginEdit(IPAddressRangeTextBox textBox)
        {
            IPAddressRangeTextBox last = this.lastTextBox;
            this.lastTextBox = textBox;

            if (last != null && last != textBox && last.HasError && last.DataContext == this.dataGrid.CurrentItem
                && last.DataContext == textBox.DataContext && last.LastEditedText != null)
            {
                textBox.Text = last.LastEditedText;
                textBox.CaretIndex = last.LastCaretIndex < 0 ? textBox.Text.Length : last.LastCaretIndex;
            }

            textBox.Focus();
        }
    }
}
