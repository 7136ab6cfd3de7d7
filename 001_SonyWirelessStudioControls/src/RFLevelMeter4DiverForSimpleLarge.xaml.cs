/*
 * Drives four eight-segment bar meters, labelled A to D in the markup, from four byte-valued
 * dependency properties. When a property changes, its static callback forwards to the matching
 * UpdateUI method on the instance. That method converts the value into a segment count with
 * CalculateNumberOfSegments. It then repaints every segment of that meter: the first n get
 * OnMeterBrush and the rest get OffMeterBrush. The Find methods map a 1-based index to a segment
 * Grid created from the markup, and the four meters share nothing but the two brushes.
 */
using Sony.WirelessStudio.Fundamental.Constants;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// Interaction logic for RFLevelMeter4DiverForSimpleLarge.xaml
    /// </summary>
    public partial class RFLevelMeter4DiverForSimpleLarge : UserControl
    {
        /// <summary>
        /// Registered under the same name as the CLR wrapper so bindings and the wrapper address
        /// one value. WPF does not raise the change callback for the metadata default, so segments
        /// keep their markup backgrounds until the first real change.
        /// </summary>
        public static readonly DependencyProperty RssiAProperty =
            DependencyProperty.Register("RssiAForSimple", typeof(byte), typeof(RFLevelMeter4DiverForSimpleLarge), new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.Rssi, OnRssiAChanged));
        /// <summary>
        /// Same pattern for meter B; each property has its own callback, so a change repaints only
        /// its own meter.
        /// </summary>
        public static readonly DependencyProperty RssiBProperty =
            DependencyProperty.Register("RssiBForSimple", typeof(byte), typeof(RFLevelMeter4DiverForSimpleLarge), new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.Rssi, OnRssiBChanged));
        /// <summary>
        /// Same pattern for meter C.
        /// </summary>
        public static readonly DependencyProperty RssiCProperty =
            DependencyProperty.Register("RssiCForSimple", typeof(byte), typeof(RFLevelMeter4DiverForSimpleLarge), new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.Rssi, OnRssiCChanged));
        /// <summary>
        /// Same pattern for meter D.
        /// </summary>
        public static readonly DependencyProperty RssiDProperty =
            DependencyProperty.Register("RssiDForSimple", typeof(byte), typeof(RFLevelMeter4DiverForSimpleLarge), new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.Rssi, OnRssiDChanged));

        /// <summary>
        /// Shared by all four meters; assigned once in the constructor and only read afterwards.
        /// </summary>
        private SolidColorBrush OffMeterBrush;
        private SolidColorBrush OnMeterBrush;

        public RFLevelMeter4DiverForSimpleLarge()
        {
            // Must run before the brushes are used, because it creates the named segment grids
            // that the Find methods return.
            InitializeComponent();

            // Dark brush for unlit segments, light brush for lit ones, both built from fixed RGB
            // values.
            OffMeterBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x1e, 0x1e, 0x1e));
            OnMeterBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xDC, 0xDC, 0xDC));
        }

        /// <summary>
        /// Setting a different value repaints meter A through OnRssiAChanged; setting the same
        /// value does nothing.
        /// </summary>
        public byte RssiAForSimple
        {
            get { return (byte)GetValue(RssiAProperty); }
            set { SetValue(RssiAProperty, value); }
        }

        public byte RssiBForSimple
        {
            get { return (byte)GetValue(RssiBProperty); }
            set { SetValue(RssiBProperty, value); }
        }

        public byte RssiCForSimple
        {
            get { return (byte)GetValue(RssiCProperty); }
            set { SetValue(RssiCProperty, value); }
        }

        public byte RssiDForSimple
        {
            get { return (byte)GetValue(RssiDProperty); }
            set { SetValue(RssiDProperty, value); }
        }

        private static void OnRssiAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast returns null for any other DependencyObject type, and then nothing is
            // repainted.
            var i = d as RFLevelMeter4DiverForSimpleLarge;
            if (i == null)
            {
                return;
            }
            i.UpdateUI_RssiA();
        }

        private static void OnRssiBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as RFLevelMeter4DiverForSimpleLarge;
            if (i == null)
            {
                return;
            }
            i.UpdateUI_RssiB();
        }

        private static void OnRssiCChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as RFLevelMeter4DiverForSimpleLarge;
            if (i == null)
            {
                return;
            }
            i.UpdateUI_RssiC();
        }

        private static void OnRssiDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as RFLevelMeter4DiverForSimpleLarge;
            if (i == null)
            {
                return;
            }
            i.UpdateUI_RssiD();
        }

        /// <summary>
        /// Rebuilds all eight segments from the current value, so the result never depends on what
        /// was lit before.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            var n = CalculateNumberOfSegments(RssiAForSimple);
            // i lives outside both loops so the second loop resumes at n + 1, and indices 1 to 8
            // are each painted exactly once. Example: value 57 gives n = 5, so segments 1 to 5 are
            // lit and 6 to 8 are dark. With n = 0 the first loop is skipped and all eight are
            // darkened.
            var i = 1;
            for (; i <= n; i++)
            {
                var e = FindAElement(i);
                // FindAElement returns null for indices outside 1 to 8, so this check skips them.
                if (e != null)
                {
                    e.Background = OnMeterBrush;
                }
            }
            // Continues from the first unlit index up to the fixed count of eight segments.
            for (; i <= 8; i++)
            {
                var e = FindAElement(i);
                if (e != null)
                {
                    e.Background = OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Same two-loop repaint as meter A, using FindBElement.
        /// </summary>
        private void UpdateUI_RssiB()
        {
            var n = CalculateNumberOfSegments(RssiBForSimple);
            var i = 1;
            for (; i <= n; i++)
            {
                var e = FindBElement(i);
                if (e != null)
                {
                    e.Background = OnMeterBrush;
                }
            }
            for (; i <= 8; i++)
            {
                var e = FindBElement(i);
                if (e != null)
                {
                    e.Background = OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Same two-loop repaint, using FindCElement.
        /// </summary>
        private void UpdateUI_RssiC()
        {
            var n = CalculateNumberOfSegments(RssiCForSimple);
            var i = 1;
            for (; i <= n; i++)
            {
                var e = FindCElement(i);
                if (e != null)
                {
                    e.Background = OnMeterBrush;
                }
            }
            for (; i <= 8; i++)
            {
                var e = FindCElement(i);
                if (e != null)
                {
                    e.Background = OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Same two-loop repaint, using FindDElement.
        /// </summary>
        private void UpdateUI_RssiD()
        {
            var n = CalculateNumberOfSegments(RssiDForSimple);
            var i = 1;
            for (; i <= n; i++)
            {
                var e = FindDElement(i);
                if (e != null)
                {
                    e.Background = OnMeterBrush;
                }
            }
            for (; i <= 8; i++)
            {
                var e = FindDElement(i);
                if (e != null)
                {
                    e.Background = OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Converts a raw value to a lit-segment count in steps of ten. Integer division drops the
        /// last digit, quotients 0 to 7 pass through, and quotients 8 to 10 (inputs 80 to 109)
        /// saturate at 8. Anything higher (110 to 255 for a byte) returns 0, so the whole meter
        /// goes dark. Examples: 79 gives 7, 95 gives 8, 150 gives 0.
        /// </summary>
        private int CalculateNumberOfSegments(int rssi)
        {
            rssi /= 10;
            // Callers pass a byte, so the quotient here is never negative.
            if ((rssi >= 0) && (rssi <= 7))
            {
                return rssi;
            }
            else if (rssi <= 10)
            {
                return 8;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Maps a 1-based segment index to its named Grid from the markup; any index other than 1
        /// to 8 yields null, which callers skip.
        /// </summary>
        private Grid FindAElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1: return ElementA1;
                case 2: return ElementA2;
                case 3: return ElementA3;
                case 4: return ElementA4;
                case 5: return ElementA5;
                case 6: return ElementA6;
                case 7: return ElementA7;
                case 8: return ElementA8;
                default: return null;
            }
        }
        /// <summary>
        /// Same index-to-Grid mapping for meter B.
        /// </summary>
        private Grid FindBElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1: return ElementB1;
                case 2: return ElementB2;
                case 3: return ElementB3;
                case 4: return ElementB4;
                case 5: return ElementB5;
                case 6: return ElementB6;
                case 7: return ElementB7;
                case 8: return ElementB8;
                default: return null;
            }
        }
        /// <summary>
        /// Same mapping for meter C.
        /// </summary>
        private Grid FindCElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1: return ElementC1;
                case 2: return ElementC2;
                case 3: return ElementC3;
                case 4: return ElementC4;
                case 5: return ElementC5;
                case 6: return ElementC6;
                case 7: return ElementC7;
                case 8: return ElementC8;
                default: return null;
            }
        }
        /// <summary>
        /// Same mapping for meter D.
        /// </summary>
        private Grid FindDElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1: return ElementD1;
                case 2: return ElementD2;
                case 3: return ElementD3;
                case 4: return ElementD4;
                case 5: return ElementD5;
                case 6: return ElementD6;
                case 7: return ElementD7;
                case 8: return ElementD8;
                default: return null;
            }
        }
    }
}
