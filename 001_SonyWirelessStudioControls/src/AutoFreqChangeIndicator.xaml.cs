using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sony.WirelessStudio.Fundamental;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// Interaction logic for AutoFreqChangeIndicator.xaml
    /// </summary>
    public partial class AutoFreqChangeIndicator : UserControl
    {
        /// <summary>
        /// The default is NoFunction, which maps to no brush. Until another status
        /// is set, the canvas background is left unset and the lamp stays dark.
        /// </summary>
        public static readonly DependencyProperty AutoFreqChangeStatusProperty =
            DependencyProperty.Register("AutoFreqChangeStatus", typeof(AutoFreqChangeStatus), typeof(AutoFreqChangeIndicator),
            new FrameworkPropertyMetadata(AutoFreqChangeStatus.NoFunction, OnAutoFreqChangeStatusChanged));


        public AutoFreqChangeIndicator()
        {
            InitializeComponent();
        }

        public AutoFreqChangeStatus AutoFreqChangeStatus
        {
            get { return (AutoFreqChangeStatus)GetValue(AutoFreqChangeStatusProperty); }
            set { SetValue(AutoFreqChangeStatusProperty, value); }
        }

        #region Property Accessors

        private static void OnAutoFreqChangeStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutoFreqChangeIndicator autoFreqChangeIndicator = d as AutoFreqChangeIndicator;
            if (autoFreqChangeIndicator == null)
            {
                return;
            }

            autoFreqChangeIndicator.UpdateUI();
        }

        #endregion

        /// <summary>
        /// Uses FindResource, which throws if ClientBrush or HostBrush cannot be resolved.
        /// </summary>
        private void UpdateUI()
        {
            Brush newBrush = null;
            switch (this.AutoFreqChangeStatus)
            {
                // Scanning and connecting share one colour, so the lamp cannot tell these two
                // states apart.
                case AutoFreqChangeStatus.ClientSearching:
                case AutoFreqChangeStatus.ClientDetected:
                    newBrush = (Brush)FindResource("ClientBrush");
                    break;
                case AutoFreqChangeStatus.Host:
                    newBrush = (Brush)FindResource("HostBrush");
                    break;
                // The NoFunction value and any unlisted value leave newBrush null, which clears the
                // background.
                case AutoFreqChangeStatus.NoFunction:
                default:
                    break;
            }
            afcCanvas.Background = newBrush;
        }
    }
}
