using System.Windows;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Shown on its own thread while the program starts, with the step reached so far.
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow(string version, string copyright)
        {
            this.InitializeComponent();
            this.textBlockVersion.Text = "Version " + version;
            this.textBlockCopyright.Text = copyright;
        }

        /// <summary>
        /// The start-up step, such as "1/3".
        /// </summary>
        public string ProgressStepText
        {
            get { return this.textBlockProgressStep.Text; }
            set { this.textBlockProgressStep.Text = value; }
        }
    }
}
