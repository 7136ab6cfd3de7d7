namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// A message with one button that closes it.
    /// </summary>
    public partial class SingleMessageWindow : WindowBase
    {
        public SingleMessageWindow(string caption, string messageText, string buttonText)
        {
            this.InitializeComponent();
            this.SetWindowTitle(caption);
            this.textBlockMessage.Text = messageText;
            this.buttonClose.Content = buttonText;
        }
    }
}
