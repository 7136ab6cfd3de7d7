/*
 * Draws a four-column segmented level bar: the byte properties RssiAForSimple to RssiDForSimple
 * each drive their own column of eight Grid segments from the markup. A change to one property
 * runs its static change callback, which calls that column's update method. The update method
 * turns the value into a segment count with CalculateNumberOfSegments. It then paints segments 1
 * up to that count with the light brush and the rest with the dark brush, finding each Grid
 * through that column's Find method. The two brushes are built once per instance and shared by
 * every segment, and no column touches another column's segments.
 */
#region StyleCopによるVisibility Rules違反の抑制
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "It is worthless to add documentation to a control.")]
#endregion

namespace Sony.WirelessStudio.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Sony.WirelessStudio.Fundamental.Constants;

    /// <summary>
    /// RFLevelMeter4DiverForSimpleSmall.xaml の相互作用ロジック
    /// </summary>
    public partial class RFLevelMeter4DiverForSimpleSmall : UserControl
    {
        /// <summary>
        /// Brush of a segment that is off.
        /// </summary>
        private SolidColorBrush OffMeterBrush;
        /// <summary>
        /// Brush of a segment that is on.
        /// </summary>
        private SolidColorBrush OnMeterBrush;

        /// <summary>
        /// Initializes a new instance of the <see cref="RFLevelMeter4DiverForSimpleSmall"/> class.
        /// </summary>
        public RFLevelMeter4DiverForSimpleSmall()
        {
            // InitializeComponent has to run first because it connects the ElementA1 to ElementD8
            // fields that the update methods paint.
            this.InitializeComponent();

            // Dark grey (30, 30, 30) marks an unlit segment and light grey (220, 220, 220) a lit
            // one. Each brush is one instance reused by all 32 segments, so changing a brush's
            // Color would recolor every segment that holds it.
            this.OffMeterBrush = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            this.OnMeterBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220));
        }

        #region Dependency Property Declaration

        /// <summary>
        /// The registered name must match the wrapper property RssiAForSimple so that XAML and
        /// bindings can find it. The default must be a byte because the property type is byte. WPF
        /// does not call the callback for the default value itself, so until the first change the
        /// segments keep the backgrounds the markup gives them.
        /// </summary>
        public static readonly DependencyProperty RssiAProperty = DependencyProperty.Register(
                             "RssiAForSimple",
                             typeof(byte),
                             typeof(RFLevelMeter4DiverForSimpleSmall),
                             new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiAChanged)));

        /// <summary>
        /// Same registration as A, for the second column.
        /// </summary>
        public static readonly DependencyProperty RssiBProperty = DependencyProperty.Register(
                             "RssiBForSimple",
                             typeof(byte),
                             typeof(RFLevelMeter4DiverForSimpleSmall),
                             new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiBChanged)));

        /// <summary>
        /// Same registration as A, for the third column.
        /// </summary>
        public static readonly DependencyProperty RssiCProperty = DependencyProperty.Register(
                            "RssiCForSimple",
                            typeof(byte),
                            typeof(RFLevelMeter4DiverForSimpleSmall),
                            new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiCChanged)));

        /// <summary>
        /// Same registration as A, for the fourth column.
        /// </summary>
        public static readonly DependencyProperty RssiDProperty = DependencyProperty.Register(
                             "RssiDForSimple",
                             typeof(byte),
                             typeof(RFLevelMeter4DiverForSimpleSmall),
                             new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiDChanged)));
        #endregion

        #region Public / Internal Dependency property
        /// <summary>
        /// Bindings and styles call SetValue directly and bypass this wrapper, so the redraw lives
        /// in the change callback and not in the setter.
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
        #endregion

        #region CallBacks
        /// <summary>
        /// WPF calls this only when the effective value really changes, so setting the same byte
        /// again does not redraw.
        /// </summary>
        private static void OnRssiAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast with the null check skips any owner that is not this control.
            RFLevelMeter4DiverForSimpleSmall meter = d as RFLevelMeter4DiverForSimpleSmall;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiA();
        }

        private static void OnRssiBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RFLevelMeter4DiverForSimpleSmall meter = d as RFLevelMeter4DiverForSimpleSmall;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiB();
        }

        private static void OnRssiCChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RFLevelMeter4DiverForSimpleSmall meter = d as RFLevelMeter4DiverForSimpleSmall;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiC();
        }

        private static void OnRssiDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RFLevelMeter4DiverForSimpleSmall meter = d as RFLevelMeter4DiverForSimpleSmall;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiD();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Update UI by the RSSI.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            // Example: a value of 57 gives 57 / 10 = 5, so segments 1 to 5 are lit and 6 to 8 are
            // dark.
            int numberOfSegments = this.CalculateNumberOfSegments(this.RssiAForSimple);

            // i is declared outside both loops so that the second loop carries on where the first
            // one stopped. Each call repaints all 8 segments, which darkens segments left lit by
            // an earlier, higher value.
            int i = 1;
            for (; i <= numberOfSegments; i++)
            {
                Grid elem = this.FindAElement(i);
                if (elem != null)
                {
                    elem.Background = this.OnMeterBrush;
                }
            }

            // With a count of 0 the first loop does nothing and this loop darkens all 8 segments.
            // With a count of 8 this loop is skipped.
            for (; i <= 8; i++)
            {
                Grid elem = this.FindAElement(i);
                if (elem != null)
                {
                    elem.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Works like UpdateUI_RssiA. The four update methods differ only in the property they read
        /// and the Find method they use.
        /// </summary>
        private void UpdateUI_RssiB()
        {
            int numberOfSegments = this.CalculateNumberOfSegments(this.RssiBForSimple);

            int i = 1;
            for (; i <= numberOfSegments; i++)
            {
                Grid elem = this.FindBElement(i);
                if (elem != null)
                {
                    elem.Background = this.OnMeterBrush;
                }
            }

            for (; i <= 8; i++)
            {
                Grid elem = this.FindBElement(i);
                if (elem != null)
                {
                    elem.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Third column, same steps as UpdateUI_RssiA.
        /// </summary>
        private void UpdateUI_RssiC()
        {
            int numberOfSegments = this.CalculateNumberOfSegments(this.RssiCForSimple);

            int i = 1;
            for (; i <= numberOfSegments; i++)
            {
                Grid elem = this.FindCElement(i);
                if (elem != null)
                {
                    elem.Background = this.OnMeterBrush;
                }
            }

            for (; i <= 8; i++)
            {
                Grid elem = this.FindCElement(i);
                if (elem != null)
                {
                    elem.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Fourth column, same steps as UpdateUI_RssiA.
        /// </summary>
        private void UpdateUI_RssiD()
        {
            int numberOfSegments = this.CalculateNumberOfSegments(this.RssiDForSimple);

            int i = 1;
            for (; i <= numberOfSegments; i++)
            {
                Grid elem = this.FindDElement(i);
                if (elem != null)
                {
                    elem.Background = this.OnMeterBrush;
                }
            }

            for (; i <= 8; i++)
            {
                Grid elem = this.FindDElement(i);
                if (elem != null)
                {
                    elem.Background = this.OffMeterBrush;
                }
            }
        }

        /// <summary>
        /// Converts a value into the number of lit segments, from 0 to 8. Integer division by 10
        /// gives the count directly for 0 to 79, caps 80 to 109 at 8, and gives 0 for 110 and
        /// above.
        /// </summary>
        private int CalculateNumberOfSegments(int rssi)
        {
            // Integer division drops the remainder: 79 / 10 = 7 and 80 / 10 = 8.
            rssi = (int)rssi / 10;

            if (rssi >= 0 && rssi <= 7)
            {
                return (int)rssi;
            }
            else if (rssi <= 10)
            {
                // Quotients 8, 9 and 10, which come from values 80 to 109, all give the full 8
                // segments.
                return 8;
            }
            else
            {
                // Quotients 11 to 25, which come from values 110 to 255, light no segment.
                // Example: 120 / 10 = 12, so the count is 0.
                return 0;
            }
        }

        /// <summary>
        /// Maps a 1-based segment position to the A column's Grid from the markup. Any position
        /// outside 1 to 8 returns null, and the update loops skip null.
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

        /// <summary>
        /// B column version of FindAElement, with the same 1 to 8 range and the same null result
        /// outside it.
        /// </summary>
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

        /// <summary>
        /// C column version of FindAElement.
        /// </summary>
        private Grid FindCElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1:
                    return this.ElementC1;
                case 2:
                    return this.ElementC2;
                case 3:
                    return this.ElementC3;
                case 4:
                    return this.ElementC4;
                case 5:
                    return this.ElementC5;
                case 6:
                    return this.ElementC6;
                case 7:
                    return this.ElementC7;
                case 8:
                    return this.ElementC8;
                default:
                    return null;
            }
        }

        /// <summary>
        /// D column version of FindAElement.
        /// </summary>
        private Grid FindDElement(int numberOfSegments)
        {
            switch (numberOfSegments)
            {
                case 1:
                    return this.ElementD1;
                case 2:
                    return this.ElementD2;
                case 3:
                    return this.ElementD3;
                case 4:
                    return this.ElementD4;
                case 5:
                    return this.ElementD5;
                case 6:
                    return this.ElementD6;
                case 7:
                    return this.ElementD7;
                case 8:
                    return this.ElementD8;
                default:
                    return null;
            }
        }
        #endregion
    }
}
