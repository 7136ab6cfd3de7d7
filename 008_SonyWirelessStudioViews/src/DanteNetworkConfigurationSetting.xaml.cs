/*
 * Code-behind for a user control that refreshes the Dante network interface list each time the
 * drop-down wired to this handler opens, by calling the view model set as its DataContext.
 */
using System.Windows.Controls;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// DanteNetworkConfigurationSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class DanteNetworkConfigurationSetting : UserControl
    {
        public DanteNetworkConfigurationSetting()
        {
            InitializeComponent();
        }

        private void ParticularComboBox_DropDownOpened(object sender, System.EventArgs e)
        {
            // When the DataContext is null or another type, the drop-down still opens, but without
            // a refresh.
            if (this.DataContext is DanteNetworkConfigurationSettingViewModel vm)
            {
                vm.UpdateDanteNetworkInterfaces();
            }
        }
    }
}
