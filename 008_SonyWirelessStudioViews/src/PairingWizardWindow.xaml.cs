using System;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The pages of the pairing wizard (PairingWizardViewModel, which closes the window).
    /// </summary>
    public partial class PairingWizardWindow : WindowBase
    {
        public PairingWizardWindow()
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
