namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Picks one string of a list (StringSelectorViewModel); OK closes it with true.
    /// </summary>
    public partial class SimpleSelectorWindow : WindowBase
    {
        public SimpleSelectorWindow()
        {
            this.InitializeComponent();
        }
    }
}
