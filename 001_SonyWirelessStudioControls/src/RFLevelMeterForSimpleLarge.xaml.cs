/*
 * Draws a two-column segmented level bar: the byte properties RssiAForSimple and RssiBForSimple
 * each drive their own column of eight Grid segments from the markup. A property change runs a
 * static callback, which calls that column's update method. The method turns the value into a
 * count with CalculateNumberOfSegments. It lights segments 1 up to that count and darkens the
 * rest, finding them through FindAElement or FindBElement. The two brushes are created once per
 * instance and shared by all sixteen segments.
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
    /// RFLevelMeterForSimpleLarge.xaml の相互作用ロジック
    /// </summary>
    public partial class RFLevelMeterForSimpleLarge : UserControl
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
        /// Initializes a new instance of the <see cref="RFLevelMeterForSimpleLarge"/> class.
        /// </summary>
        public RFLevelMeterForSimpleLarge()
        {
            // InitializeComponent has to run first because it connects the ElementA1 to ElementB8
            // fields that the update methods paint.
            this.InitializeComponent();

            // Dark grey (30, 30, 30) marks an unlit segment and light grey (220, 220, 220) a lit
            // one. Each brush is a single instance reused by every segment of this control.
            this.OffMeterBrush = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            this.OnMeterBrush = new SolidColorBrush(Color.FromRgb(220, 220, 220));
        }

        #region Dependency Property Declaration

        /// <summary>
        /// The registered name must match the wrapper RssiAForSimple, and the default must be a
        /// byte. WPF does not call the callback for the default value itself, so the segments keep
        /// their markup backgrounds until the first change.
        /// </summary>
        public static readonly DependencyProperty RssiAProperty = DependencyProperty.Register(
                             "RssiAForSimple",
                             typeof(byte),
                             typeof(RFLevelMeterForSimpleLarge),
                             new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiAChanged)));

        public static readonly DependencyProperty RssiBProperty = DependencyProperty.Register(
                             "RssiBForSimple",
                             typeof(byte),
                             typeof(RFLevelMeterForSimpleLarge),
                             new FrameworkPropertyMetadata(Defaults.Rssi, new PropertyChangedCallback(OnRssiBChanged)));
        #endregion

        #region Public / Internal Dependency property
        /// <summary>
        /// Bindings set the value through SetValue and bypass this wrapper, so the redraw has to
        /// live in the callback.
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
        #endregion

        #region CallBacks
        /// <summary>
        /// Runs only when the effective value changes. The as-cast with the null check ignores
        /// owners of any other type.
        /// </summary>
        private static void OnRssiAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RFLevelMeterForSimpleLarge meter = d as RFLevelMeterForSimpleLarge;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiA();
        }

        private static void OnRssiBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RFLevelMeterForSimpleLarge meter = d as RFLevelMeterForSimpleLarge;
            if (meter == null)
            {
                return;
            }
            meter.UpdateUI_RssiB();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Update UI by the RSSI.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            // Example: a value of 34 gives 34 / 10 = 3, so segments 1 to 3 are lit and 4 to 8 are
            // dark.
            int numberOfSegments = this.CalculateNumberOfSegments(this.RssiAForSimple);

            // The shared counter lets the second loop start right after the last lit segment.
            // Together the two loops repaint all 8 segments, so a drop in value clears the
            // segments that were lit before.
            int i = 1;
            for (; i <= numberOfSegments; i++)
            {
                Grid elem = this.FindAElement(i);
                if (elem != null)
                {
                    elem.Background = this.OnMeterBrush;
                }
            }

            // A count of 0 skips the first loop and darkens all 8 segments. A count of 8 skips
            // this loop.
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
        /// Same steps as UpdateUI_RssiA, applied to the B property and the B segments.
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
        /// Integer division by 10 gives 0 to 7 lit segments for values 0 to 79. Values 80 to 109
        /// give 8 segments, and values 110 to 255 give 0.
        /// </summary>
        private int CalculateNumberOfSegments(int rssi)
        {
            rssi = (int)rssi / 10;

            if (rssi >= 0 && rssi <= 7)
            {
                return (int)rssi;
            }
            else if (rssi <= 10)
            {
                // Quotients 8 to 10 all give the full bar. Example: 95 / 10 = 9, so the count is
                // 8.
                return 8;
            }
            else
            {
                // Quotients above 10 give an empty bar. Example: 150 / 10 = 15, so the count is 0.
                return 0;
            }
        }

        /// <summary>
        /// Maps a 1-based position to the A column's Grid. Positions outside 1 to 8 return null,
        /// and the callers skip null.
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
        /// B column version of FindAElement, with the same range and the same null result.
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
        #endregion
    }
}
