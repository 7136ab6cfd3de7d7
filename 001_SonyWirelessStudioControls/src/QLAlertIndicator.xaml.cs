/*
 * Switches a border between two background brush resources according to QLLow. True selects
 * OnBackgroundBrush and false selects BasicBackgroundBrush. Each change runs OnQLLowChanged, then
 * UpdateUI.
 */
namespace Sony.WirelessStudio.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for QLAlertIndicator.xaml
    /// </summary>
    public partial class QLAlertIndicator : UserControl
    {
        public static readonly DependencyProperty QLLowProperty =
            DependencyProperty.Register("QLLow",
                                        typeof(bool),
                                        typeof(QLAlertIndicator),
                                        new FrameworkPropertyMetadata(false, OnQLLowChanged));

        public QLAlertIndicator()
        {
            // UpdateUI is not called here, so the border keeps its XAML background until QLLow
            // first changes.
            this.InitializeComponent();
        }

        public bool QLLow
        {
            get { return (bool)GetValue(QLLowProperty); }
            set { SetValue(QLLowProperty, value); }
        }

        private static void OnQLLowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QLAlertIndicator indicator = d as QLAlertIndicator;
            if (indicator == null)
            {
                return;
            }

            indicator.UpdateUI();
        }

        private void UpdateUI()
        {
            if (QLLow)
                border.Background = (Brush)this.FindResource("OnBackgroundBrush");
            else
                border.Background = (Brush)this.FindResource("BasicBackgroundBrush");
        }
    }
}
