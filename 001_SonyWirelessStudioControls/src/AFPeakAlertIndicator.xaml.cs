/*
 * Shows an AF peak alert as a lamp: setting AFPeakAlert runs the change callback, which repaints
 * the border with one of two resource brushes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sony.WirelessStudio.Fundamental;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// Interaction logic for AFPeakAlertIndicator.xaml
    /// </summary>
    public partial class AFPeakAlertIndicator : UserControl
    {
        /// <summary>
        /// Defaults to false, and the callback runs only when the value changes, so no brush is set
        /// from code until AFPeakAlert is first set to true.
        /// </summary>
        public static readonly DependencyProperty AFPeakAlertProperty =
            DependencyProperty.Register("AFPeakAlert", typeof(bool), typeof(AFPeakAlertIndicator),
            new FrameworkPropertyMetadata(false, OnAFPeakAlertChanged));


        public AFPeakAlertIndicator()
        {
            InitializeComponent();
        }

        public bool AFPeakAlert
        {
            get { return (bool)GetValue(AFPeakAlertProperty); }
            set { SetValue(AFPeakAlertProperty, value); }
        }

        #region Property Accessors

        private static void OnAFPeakAlertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFPeakAlertIndicator afPeakAlertIndicator = d as AFPeakAlertIndicator;
            // A call for any other object type is ignored.
            if (afPeakAlertIndicator == null)
            {
                return;
            }

            afPeakAlertIndicator.UpdateUI();
        }

        #endregion

        private void UpdateUI()
        {
            if (this.AFPeakAlert)
            {
                // FindResource searches up the element tree to the application resources and
                // throws if the key is not found.
                border.Background = (Brush)FindResource("OnBackgroundBrush");
            }
            else
            {
                border.Background = (Brush)FindResource("BasicBackgroundBrush");
            }
        }
    }
}
