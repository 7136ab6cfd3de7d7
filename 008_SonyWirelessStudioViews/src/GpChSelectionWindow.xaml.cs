using System;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Assigns a group and channel to each of several receiver channels and sends them
    /// (GpChSelectionViewModel, which closes the window).
    /// </summary>
    public partial class GpChSelectionWindow : WindowBase
    {
        public GpChSelectionWindow()
        {
            this.InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            CleanupUtility.Cleanup(this.DataContext);
            base.OnClosed(e);
        }
    }
}
