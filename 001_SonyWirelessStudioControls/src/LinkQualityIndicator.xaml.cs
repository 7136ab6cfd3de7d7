/*
 * Shows a signal-quality image for the LinkQuality value and hides itself when no image applies.
 * Every change of LinkQuality goes through OnLinkQualityChanged to UpdateUI. UpdateUI picks one of
 * five ImageBrush resources by key and paints canvasLink with it.
 */
namespace Sony.WirelessStudio.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for LinkQualityIndicator.xaml
    /// </summary>
    public partial class LinkQualityIndicator : UserControl
    {
        public static readonly DependencyProperty LinkQualityProperty =
            DependencyProperty.Register("LinkQuality",
                                        typeof(LinkQuality),
                                        typeof(LinkQualityIndicator),
                                        new FrameworkPropertyMetadata(LinkQuality.None, OnLinkQualityChanged));

        public LinkQualityIndicator()
        {
            this.InitializeComponent();
            // The default None does not fire the change callback, so UpdateUI is called here to
            // start in the matching hidden state.
            this.UpdateUI();
        }

        public LinkQuality LinkQuality
        {
            get { return (LinkQuality)GetValue(LinkQualityProperty); }
            set { SetValue(LinkQualityProperty, value); }
        }

        private static void OnLinkQualityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinkQualityIndicator indicator = d as LinkQualityIndicator;
            if (indicator == null)
            {
                return;
            }

            indicator.UpdateUI();
        }

        private void UpdateUI()
        {
            ImageBrush brush = null;

            // None, and any value without a case here, leaves brush null.
            switch (this.LinkQuality)
            {
                case LinkQuality.Level0:
                    // FindResource throws if the key cannot be found in the resources this control
                    // can reach.
                    brush = (ImageBrush)this.FindResource("Link0Brush");
                    break;
                case LinkQuality.Level1:
                    brush = (ImageBrush)this.FindResource("Link1Brush");
                    break;
                case LinkQuality.Level2:
                    brush = (ImageBrush)this.FindResource("Link2Brush");
                    break;
                case LinkQuality.Level3:
                    brush = (ImageBrush)this.FindResource("Link3Brush");
                    break;
                case LinkQuality.Lost:
                    brush = (ImageBrush)this.FindResource("LinkLostBrush");
                    break;
            }

            if (brush != null)
            {
                canvasLink.Background = brush;
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the control's layout space, so nearby elements
                // do not shift when the level drops to None.
                this.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }
}
