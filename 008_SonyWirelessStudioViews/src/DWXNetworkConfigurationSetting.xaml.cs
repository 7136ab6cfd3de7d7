using System.Windows;
using System.Text.RegularExpressions;
using Sony.WirelessStudio.Views.Controls;
using Sony.WirelessStudio.Views.Utilities;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// DWXNetworkConfigurationSetting.xaml 
    /// </summary>
    public partial class DWXNetworkConfigurationSetting
    {
        /// <summary>
        /// Regular expression of invalid character
        /// </summary>
        private static readonly Regex _prohibitedRegex = new Regex("[^0-9.-]");

        /// <summary>
        /// IPAddressRangeTextBox manager
        /// </summary>
        private IPAddressRangeTextBoxManager _textboxManager;

        /// <summary>
        /// Constructor
        /// </summary>
        public DWXNetworkConfigurationSetting()
        {
            InitializeComponent();
            _textboxManager = new IPAddressRangeTextBoxManager(this._datagrid);
        }

        /// <summary>
        /// Handler method of ComboBox's DropDownOpened handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParticularComboBox_DropDownOpened(object sender, System.EventArgs e)
        {
            var vm = this.DataContext as DWXNetworkConfigurationSettingViewModel;
            // Refreshes the interface list each time the drop-down opens, so adapters added since
            // the view loaded appear in it.
            vm?.UpdateNetworkInterfaces(true);
        }

        /// <summary>
        /// Handler method of IPAddressRangeTextBox's PreviewTextInput handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = DWXNetworkConfigurationSetting._prohibitedRegex.IsMatch(e.Text);
        }

        /// <summary>
        /// Handler method of IPAddressRangeTextBox's PreviewKeyDown handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is blocked in the preview stage because it can reach the box without passing
            // through PreviewTextInput.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handler method of IPAddressRangeTextBox's PreviewCanExecute handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeTextBox_PreviewCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (e.Command == System.Windows.Input.ApplicationCommands.Paste)
            {
                // Any prohibited character on the clipboard marks the command handled and blocks
                // the whole paste. Text that passes is not checked for being a well-formed range.
                e.Handled = DWXNetworkConfigurationSetting._prohibitedRegex.IsMatch(Clipboard.GetText());
            }
        }

        /// <summary>
        /// Handler method of IPAddressRangeDataGridComboBox's SelectionChanged handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeDataGridComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // If the item of combobox is changed, call CommitEdit
            if ((e.AddedItems.Count == 1) && (e.RemovedItems.Count == 1) &&
                (e.AddedItems[0] != e.RemovedItems[0]))
            {
                // Commits the whole row at once so the new combo value reaches the bound item
                // without the user leaving the row.
                this._datagrid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row, true);
            }
        }

        /// <summary>
        /// Handler method of IPAddressRangeTextBox's LostFocus handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handler method of IPAddressRangeTextBox's Loaded handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPAddressRangeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textbox = sender as IPAddressRangeTextBox;
            if (textbox == null)
                return;

            // Each range text box starts its edit as soon as it loads in the grid.
            _textboxManager.BeginEdit(textbox);
        }
    }
}
