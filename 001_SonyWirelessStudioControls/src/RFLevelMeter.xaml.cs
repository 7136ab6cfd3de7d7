/*
 * Shows two received-signal levels, RssiA and RssiB, as eight-segment bar meters, and marks which
 * diversity branch is selected. Each of the three dependency properties has its own change
 * callback. The callback either queues this control with MeterRunner.Instance.Add, tagged with a
 * PropKind for that property, or calls the matching UpdateUI method at once. The choice comes from
 * a flag read from Developer.ini in the constructor. OnDraw turns the PropKind tag back into the
 * same UpdateUI call, so only the changed part is redrawn.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Sony.WirelessStudio.Fundamental.Constants;

namespace Sony.WirelessStudio.Controls
{
    public partial class RFLevelMeter : UserControl, IMeterRunnerContext
    {
        // KERNEL32.DLLをインポートして、GetPrivateProfileIntを使う
        [DllImport("KERNEL32.DLL")]
        private static extern uint GetPrivateProfileInt(
            string lpAppName,
            string lpKeyName,
            int nDefault,
            string lpFileName);

        private readonly bool IsMeterRunnerUsed = true;

        public RFLevelMeter()
        {
            InitializeComponent();

            // With a default of 1, a missing file or key keeps MeterRunner in use; any value other
            // than exactly 1 selects direct updates.
            IsMeterRunnerUsed =
                GetPrivateProfileInt("StatusViewer", "MeterRunnerUsed", 1, ".\\Developer.ini") == 0x01;
        }

        public DiversitySel DiversitySel
        {
            get
            {
                return (DiversitySel)GetValue(DiversitySelProperty);
            }
            set
            {
                SetValue(DiversitySelProperty, value);
            }
        }

        public byte RssiA
        {
            get
            {
                return (byte)GetValue(RssiAProperty);
            }
            set
            {
                SetValue(RssiAProperty, value);
            }
        }

        public byte RssiB
        {
            get
            {
                return (byte)GetValue(RssiBProperty);
            }
            set
            {
                SetValue(RssiBProperty, value);
            }
        }

        /// <summary>
        /// The default, NoFunction, falls into the default branch of UpdateUI_DiversitySel, which
        /// hides both branch markers.
        /// </summary>
        public static readonly DependencyProperty DiversitySelProperty =
            DependencyProperty.Register(
                "DiversitySel",
                typeof(DiversitySel),
                typeof(RFLevelMeter),
                new FrameworkPropertyMetadata(DiversitySel.NoFunction, OnDiversitySelChanged));

        public static readonly DependencyProperty RssiAProperty =
            DependencyProperty.Register(
                "RssiA",
                typeof(byte),
                typeof(RFLevelMeter),
                new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiAChanged));

        public static readonly DependencyProperty RssiBProperty =
            DependencyProperty.Register(
                "RssiB",
                typeof(byte),
                typeof(RFLevelMeter),
                new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiBChanged));

        private static void OnDiversitySelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as RFLevelMeter;
            if(s == null)
                return;

            // Only the PropKind tag is queued, not the new value, so the redraw reads whatever
            // DiversitySel holds when it runs.
            if (s.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(s, PropKind.DIVERSITYSEL);
            }
            else
            {
                s.UpdateUI_DiversitySel();
            }
        }

        private static void OnRssiAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as RFLevelMeter;
            if(s == null)
                return;

            if (s.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(s, PropKind.RSSIA);
            }
            else
            {
                s.UpdateUI_RssiA();
            }
        }

        private static void OnRssiBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as RFLevelMeter;
            if(s == null)
                return;

            if (s.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(s, PropKind.RSSIB);
            }
            else
            {
                s.UpdateUI_RssiB();
            }
        }

        /// <summary>
        /// At most one marker is visible. Hidden rather than Collapsed keeps the layout space of
        /// the unselected marker.
        /// </summary>
        private void UpdateUI_DiversitySel()
        {
            switch(DiversitySel)
            {
                case DiversitySel.ABranch:
                    diversityBranchA.Visibility = Visibility.Visible;
                    diversityBranchB.Visibility = Visibility.Hidden;
                    break;
                case DiversitySel.BBranch:
                    diversityBranchA.Visibility = Visibility.Hidden;
                    diversityBranchB.Visibility = Visibility.Visible;
                    break;
                default:
                    diversityBranchA.Visibility = Visibility.Hidden;
                    diversityBranchB.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Both loops share i. With 3 segments, A1 to A3 are made visible and A4 to A8 are hidden,
        /// so every call sets all eight segments.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            int segments = CalculateNumberOfSegments(RssiA);
            int i = 1;
            for(; i <= segments; i++)
            {
                var e = FindAElement(i);
                if(e != null)
                    e.Visibility = Visibility.Visible;
            }
            for(; i <= 8; i++)
            {
                var e = FindAElement(i);
                if(e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Does the same as UpdateUI_RssiA but for the B elements, so a change to RssiB leaves the
        /// A bar untouched.
        /// </summary>
        private void UpdateUI_RssiB()
        {
            int segments = CalculateNumberOfSegments(RssiB);
            int i = 1;
            for (; i <= segments; i++)
            {
                var e = FindBElement(i);
                if(e != null)
                    e.Visibility = Visibility.Visible;
            }
            for(; i <= 8; i++)
            {
                var e = FindBElement(i);
                if(e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Works in steps of 10 on the raw byte. For example, 0 to 9 gives 0 segments, 57 gives 5,
        /// 80 to 109 gives the full 8, and 110 to 255 gives 0, so very high readings show an empty
        /// bar.
        /// </summary>
        private int CalculateNumberOfSegments(int rssi)
        {
            // valuesを10で割った数が有効になる
            // 具体的には各ビットを10dBに視覚化している
            rssi /= 10;
            if(rssi >= 0 && rssi <= 7)
            {
                return rssi;
            }
            // 8以上10以下は8になる
            else if(rssi <= 10)
            {
                return 8;
            }
            // 異常の場合は0を返す
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Maps a segment position from 1 to 8 to its named element. Any other position gives null,
        /// which the update loops skip.
        /// </summary>
        private UIElement FindAElement(int numberOfSegments)
        {
            switch(numberOfSegments)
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

        private UIElement FindBElement(int numberOfSegments)
        {
            switch(numberOfSegments)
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
        /// Tags the queued work with the property that changed, so OnDraw can redraw only that part
        /// of the meter.
        /// </summary>
        private enum PropKind
        {
            DIVERSITYSEL,
            RSSIA,
            RSSIB,
        }

        /// <summary>
        /// メータから高速に呼び出される描画メソッド
        /// 原則として、最小の処理時間で利用すること
        /// </summary>
        /// <param name="param">更新する項目（PropKind）</param>
        public void OnDraw(object param)
        {
            // param must be a boxed PropKind, as passed by the three change callbacks; unboxing
            // null or another type throws. An unlisted PropKind value does nothing.
            switch((PropKind)param)
            {
                case PropKind.DIVERSITYSEL: UpdateUI_DiversitySel(); break;
                case PropKind.RSSIA: UpdateUI_RssiA(); break;
                case PropKind.RSSIB: UpdateUI_RssiB(); break;
            }
        }
    }
}
