/*
 * Shows an RF power level as the background of a canvas defined in the control's XAML. Setting
 * RFPower runs the change callback, which calls UpdateUI to pick a brush resource for that level
 * and apply it.
 */
using Sony.WirelessStudio.Fundamental;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// RFPowerIndicator.xaml 的交互逻辑
    /// </summary>
    public partial class RFPowerIndicator : UserControl
    {
        /// <summary>
        /// Defaults to Unknown, so the callback only runs once a different value is set; until
        /// then the canvas keeps its XAML background.
        /// </summary>
        public static readonly DependencyProperty RFPowerProperty = DependencyProperty.Register("RFPower", typeof(RFPower), typeof(RFPowerIndicator), new FrameworkPropertyMetadata(RFPower.Unknown, OnRFPowerChanged));
        public RFPower RFPower
        {
            get =>(RFPower)GetValue(RFPowerProperty);
            set => SetValue(RFPowerProperty, value);
        }

        public RFPowerIndicator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so setting the same level
        /// twice does not redraw.
        /// </summary>
        static void OnRFPowerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 更新UI显示
            if (!(d is RFPowerIndicator indicator)) return;
            indicator.UpdateUI();
        }

        /// <summary>
        /// MidPlus and any unlisted value return early and leave the last applied brush, so going
        /// from High to MidPlus keeps the High brush.
        /// </summary>
        void UpdateUI()
        {
            string resourceKey = null;
            switch (RFPower)
            {
                case RFPower.Low:
                    resourceKey = "RFPowerLBrush";
                    break;
                case RFPower.Mid:
                    resourceKey = "RFPowerMBrush";
                    break;
                case RFPower.High:
                    resourceKey = "RFPowerHBrush";
                    break;
                case RFPower.Unknown:
                    resourceKey = "RFPowerBrush";
                    break;
                case RFPower.MidPlus:
                    return;
                default:
                    return;
            }

            // FindResource throws when the key is not found, so this null check only covers a
            // resource whose value is null.
            Brush brush = (Brush)FindResource(resourceKey);
            if (brush == null) return;
            this.canvas.Background = brush;
        }
    }
}
