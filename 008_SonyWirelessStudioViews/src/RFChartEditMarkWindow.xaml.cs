namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Edits the text of an RF chart mark; OK closes it with true.
    /// </summary>
    public partial class RFChartEditMarkWindow : WindowBase
    {
        public RFChartEditMarkWindow(string text)
        {
            this.InitializeComponent();
            this.textBoxMark.Text = text;
            this.textBoxMark.Focus();
        }

        /// <summary>
        /// The text as edited.
        /// </summary>
        public string Text => this.textBoxMark.Text;
    }
}
