/*
 * A WindowBase dialog that loads its XAML layout when constructed and, once closed, passes
 * whatever view-model it is bound to into CleanupUtility.Cleanup.
 */
using System;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Shows the network settings of a receiver (ViewAdvancedSettingsViewModel).
    /// </summary>
    public partial class ViewAdvancedSettingsWindow : WindowBase
    {
        public ViewAdvancedSettingsWindow()
        {
            this.InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Cleanup runs before base.OnClosed raises the Closed event, so Closed handlers run
            // only after Cleanup has already been called on the data context.
            CleanupUtility.Cleanup(this.DataContext);
            base.OnClosed(e);
        }
    }
}
