/*
 * Shows two eight-segment level meters, A and B, each driven by its own byte dependency property.
 * When a value changes, a static callback calls that meter's repaint method. The repaint turns the
 * value into a segment count, then colours each segment grid light or dark. Both meters share one
 * pair of brushes and one segment-count calculation.
 */
namespace Sony.WirelessStudio.Controls
{
    using Sony.WirelessStudio.Fundamental.Constants;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class RFLevelMeterForSimpleSmall : UserControl
    {
        /// <summary>
        /// Both meters share these brushes: dark grey for unlit segments and light grey for lit
        /// ones, built once in the constructor.
        /// </summary>
        private SolidColorBrush OffMeterBrush;
        private SolidColorBrush OnMeterBrush;

        /// <summary>
        /// The registered name matches the wrapper property. Bindings and XAML call SetValue
        /// directly and skip the wrapper, so the repaint has to live in the change callback. A
        /// value that never differs from Defaults.Rssi raises no callback.
        /// </summary>
        public static readonly DependencyProperty RssiAProperty = DependencyProperty.Register("RssiAForSimple", typeof(byte), typeof(RFLevelMeterForSimpleSmall), new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiAChanged));
        public static readonly DependencyProperty RssiBProperty = DependencyProperty.Register("RssiBForSimple", typeof(byte), typeof(RFLevelMeterForSimpleSmall), new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiBChanged));

        public RFLevelMeterForSimpleSmall()
        {
            this.InitializeComponent();

            this.OffMeterBrush = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            this.OnMeterBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220));
        }

        public byte RssiAForSimple
        {
            get { return (byte)this.GetValue(RssiAProperty); }
            set { this.SetValue(RssiAProperty, value); }
        }

        public byte RssiBForSimple
        {
            get { return (byte)this.GetValue(RssiBProperty); }
            set { this.SetValue(RssiBProperty, value); }
        }

        /// <summary>
        /// This runs only on an actual value change. The type check skips repainting if the
        /// property is set on some other object.
        /// </summary>
        private static void OnRssiAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as RFLevelMeterForSimpleSmall;

            if (null == uc) return;

            uc.UpdateUI_RssiA();
        }

        private static void OnRssiBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as RFLevelMeterForSimpleSmall;

            if (null == uc) return;

            uc.UpdateUI_RssiB();
        }

        /// <summary>
        /// Lights segments 1 through N in order, then darkens the rest, so every segment is
        /// repainted on each change.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            var numberOfSegments = this.CalculateNumberOfSegments(this.RssiAForSimple);
            int i;

            for (i = 1; i <= numberOfSegments; i++)
            {
                var elm = this.FindAElement(i);

                if (null != elm)
                {
                    elm.Background = this.OnMeterBrush;
                }
            }

            // Here i continues from the first loop. With N = 3 it runs from 4 to 8, and with N = 0
            // it darkens all eight segments.
            for (; i <= 8; i++)
            {
                var elm = this.FindAElement(i);

                if (null != elm)
                {
                    elm.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Mirrors UpdateUI_RssiA, but for the B segments and RssiBForSimple.
        /// </summary>
        private void UpdateUI_RssiB()
        {
            var numberOfSegments = this.CalculateNumberOfSegments(this.RssiBForSimple);
            int i;

            for (i = 1; i <= numberOfSegments; i++)
            {
                var elm = this.FindBElement(i);

                if (null != elm)
                {
                    elm.Background = this.OnMeterBrush;
                }
            }
            for (; i <= 8; i++)
            {
                var elm = this.FindBElement(i);

                if (null != elm)
                {
                    elm.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// The input comes from a byte, so after integer division it lies between 0 and 25 and is
        /// never negative. For example, 57 becomes 5 and lights five segments.
        /// </summary>
        private int CalculateNumberOfSegments(int rssi)
        {
            rssi /= 10;

            if ((0 <= rssi) && (rssi <= 7))
            {
                return rssi;
            }

            // Raw values 80 through 109 become 8, 9 or 10 and light all eight segments.
            if (rssi <= 10)
            {
                return 8;
            }

            // Raw values of 110 and above end here and light no segments.
            return 0;
        }

        /// <summary>
        /// Maps a 1-based segment index to its named grid. The update loops skip the null returned
        /// for any other index.
        /// </summary>
        private Grid FindAElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1:
                    return this.ElementA1;
                case 2:
                    return this.ElementA2;
                case 3:
                    return this.ElementA3;
                case 4:
                    return this.ElementA4;
                case 5:
                    return this.ElementA5;
                case 6:
                    return this.ElementA6;
                case 7:
                    return this.ElementA7;
                case 8:
                    return this.ElementA8;
                default:
                    return null;
            }
        }

        private Grid FindBElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1:
                    return this.ElementB1;
                case 2:
                    return this.ElementB2;
                case 3:
                    return this.ElementB3;
                case 4:
                    return this.ElementB4;
                case 5:
                    return this.ElementB5;
                case 6:
                    return this.ElementB6;
                case 7:
                    return this.ElementB7;
                case 8:
                    return this.ElementB8;
                default:
                    return null;
            }
        }
    }
}
