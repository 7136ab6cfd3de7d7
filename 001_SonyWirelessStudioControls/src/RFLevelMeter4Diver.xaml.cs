/*
 * A WPF user control with four RSSI bars (A to D), each of up to eight segments, and a marker for
 * the selected diversity branch. Each dependency property's change callback either hands the
 * control and a PropKind tag to the shared MeterRunner or redraws at once, depending on
 * IsMeterRunnerUsed, which is read from Developer.ini when the control is built. Deferred work
 * returns through OnDraw, which maps the PropKind tag to the same UpdateUI_ method the direct path
 * calls. Each redraw reads the current property value, not the value carried by the change event.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// RFLevelMeter4Diver.xaml の相互作用ロジック
    /// </summary>
    public partial class RFLevelMeter4Diver : UserControl, IMeterRunnerContext
    {
        /// <summary>
        /// MeterRunnerを使用するか。trueなら使用する。
        /// </summary>
        private readonly bool IsMeterRunnerUsed = true;

        /// <summary>
        /// ファイルから設定を取得する
        /// </summary>
        [DllImport( "KERNEL32.DLL" )]
        static extern uint GetPrivateProfileInt(
          string lpAppName,
          string lpKeyName,
          int nDefault,
          string lpFileName );

        #region Dependency Property

        /// <summary>
        /// The default NoFunction falls to the default branch of UpdateUI_DiversitySel, so no antenna
        /// is marked until a real selection arrives.
        /// </summary>
        public static readonly DependencyProperty DiversitySelProperty = DependencyProperty.Register(
            "DiversitySel", typeof( DiversitySel ), typeof( RFLevelMeter4Diver ),
            new FrameworkPropertyMetadata( DiversitySel.NoFunction, OnDiversitySelChanged ) );

        /// <summary>
        /// RSSI for antenna A; its callback redraws ElementA1 to ElementA8. RssiB, RssiC and RssiD
        /// below follow the same pattern with their own callbacks and elements.
        /// </summary>
        public static readonly DependencyProperty RssiAProperty = DependencyProperty.Register(
            "RssiA", typeof( byte ), typeof( RFLevelMeter4Diver ),
            new FrameworkPropertyMetadata( Fundamental.Constants.Defaults.Rssi, OnRssiAChanged ) );

        public static readonly DependencyProperty RssiBProperty = DependencyProperty.Register(
            "RssiB", typeof( byte ), typeof( RFLevelMeter4Diver ),
            new FrameworkPropertyMetadata( Fundamental.Constants.Defaults.Rssi, OnRssiBChanged ) );

        public static readonly DependencyProperty RssiCProperty = DependencyProperty.Register(
            "RssiC", typeof( byte ), typeof( RFLevelMeter4Diver ),
            new FrameworkPropertyMetadata( Fundamental.Constants.Defaults.Rssi, OnRssiCChanged ) );

        public static readonly DependencyProperty RssiDProperty = DependencyProperty.Register(
            "RssiD", typeof( byte ), typeof( RFLevelMeter4Diver ),
            new FrameworkPropertyMetadata( Fundamental.Constants.Defaults.Rssi, OnRssiDChanged ) );

        #endregion

        #region Properties

        /// <summary>
        /// Antenna diversity data.
        /// </summary>
        public DiversitySel DiversitySel
        {
            get { return (DiversitySel)GetValue( DiversitySelProperty ); }
            set { SetValue( DiversitySelProperty, value ); }
        }

        /// <summary>
        /// RSSI level data of RF receiving Antenna (A side)
        /// </summary>
        public byte RssiA
        {
            get { return (byte)GetValue( RssiAProperty ); }
            set { SetValue( RssiAProperty, value ); }
        }
        /// <summary>
        /// RSSI level data of RF receiving Antenna (B side)
        /// </summary>
        public byte RssiB
        {
            get { return (byte)GetValue( RssiBProperty ); }
            set { SetValue( RssiBProperty, value ); }
        }

        /// <summary>
        /// RSSI level data of RF receiving Antenna (C side)
        /// </summary>
        public byte RssiC
        {
            get { return (byte)GetValue( RssiCProperty ); }
            set { SetValue( RssiCProperty, value ); }
        }
        /// <summary>
        /// RSSI level data of RF receiving Antenna (D side)
        /// </summary>
        public byte RssiD
        {
            get { return (byte)GetValue( RssiDProperty ); }
            set { SetValue( RssiDProperty, value ); }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RFLevelMeter4Diver( )
        {
            // Creates the named XAML elements that the UpdateUI_ methods show and hide. The
            // readonly IsMeterRunnerUsed can still be reassigned here because this is the
            // constructor. GetPrivateProfileInt returns the default of 1 when the key or file is
            // absent, so only a stored value other than 1 switches to direct redraws.
            InitializeComponent();

            // SimpleStatusViewerアプリ上ではオフニークウィスパーで計測が出来ないので、
            // デバッグオプションの設定ファイルを見て「MeterRunnerを使用するか」を切り替える。
            // デバッグオプションがない場合はtrue（従来通りの動作）になるはず。
            IsMeterRunnerUsed = GetPrivateProfileInt( "StatusViewer", "MeterRunnerUsed", 1, @".\Developer.ini" ) == 1;
        }

        /// <summary>
        /// プロパティ更新イベント (ダイバーシティ)
        /// </summary>
        private static void OnDiversitySelChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            // The as-cast with a null check skips any DependencyObject that is not this control.
            RFLevelMeter4Diver c = d as RFLevelMeter4Diver;
            if ( c == null ) {
                return;
            }

            // The mode is fixed once construction ends, so every change on this instance takes the
            // same path.
            if( c.IsMeterRunnerUsed ) {
                // Only the control and a tag are passed on. Whatever DiversitySel holds when
                // OnDraw runs is what gets drawn.
                MeterRunner.Instance.Add( c, PropKind.DIVERSITYSEL );
            }
            else {
                // The direct path redraws synchronously inside the change callback.
                c.UpdateUI_DiversitySel();
            }
        }
        /// <summary>
        /// プロパティ更新イベント (RSSI A側)
        /// </summary>
        private static void OnRssiAChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RFLevelMeter4Diver c = d as RFLevelMeter4Diver;
            if ( c == null ) {
                return;
            }

            if( c.IsMeterRunnerUsed ) {
                // Tag RSSIA makes OnDraw call UpdateUI_RssiA.
                MeterRunner.Instance.Add( c, PropKind.RSSIA );
            }
            else {
                c.UpdateUI_RssiA();
            }
        }
        /// <summary>
        /// プロパティ更新イベント (RSSI B側)
        /// </summary>
        private static void OnRssiBChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RFLevelMeter4Diver c = d as RFLevelMeter4Diver;
            if ( c == null ) {
                return;
            }

            if( c.IsMeterRunnerUsed ) {
                // Tag RSSIB makes OnDraw call UpdateUI_RssiB.
                MeterRunner.Instance.Add( c, PropKind.RSSIB );
            }
            else {
                c.UpdateUI_RssiB();
            }
        }
        /// <summary>
        /// プロパティ更新イベント (RSSI C側)
        /// </summary>
        private static void OnRssiCChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RFLevelMeter4Diver c = d as RFLevelMeter4Diver;
            if ( c == null ) {
                return;
            }

            if( c.IsMeterRunnerUsed ) {
                // Tag RSSIC makes OnDraw call UpdateUI_RssiC.
                MeterRunner.Instance.Add( c, PropKind.RSSIC );
            }
            else {
                c.UpdateUI_RssiC();
            }
        }
        /// <summary>
        /// プロパティ更新イベント (RSSI D側)
        /// </summary>
        private static void OnRssiDChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            RFLevelMeter4Diver c = d as RFLevelMeter4Diver;
            if ( c == null ) {
                return;
            }

            if( c.IsMeterRunnerUsed ) {
                // Tag RSSID makes OnDraw call UpdateUI_RssiD.
                MeterRunner.Instance.Add( c, PropKind.RSSID );
            }
            else {
                c.UpdateUI_RssiD();
            }
        }
        #endregion

        /// <summary>
        /// Leaves exactly one branch marker visible for A to D. NoFunction or any other value hides
        /// all four. Hidden, unlike Collapsed, keeps each marker's layout space, so the meter does
        /// not shift when the selection changes.
        /// </summary>
        private void UpdateUI_DiversitySel()
        {
            switch( DiversitySel ) {
            case DiversitySel.ABranch:
                diversityBranchA.Visibility = Visibility.Visible;
                diversityBranchB.Visibility = Visibility.Hidden;
                diversityBranchC.Visibility = Visibility.Hidden;
                diversityBranchD.Visibility = Visibility.Hidden;
                break;
            case DiversitySel.BBranch:
                diversityBranchA.Visibility = Visibility.Hidden;
                diversityBranchB.Visibility = Visibility.Visible;
                diversityBranchC.Visibility = Visibility.Hidden;
                diversityBranchD.Visibility = Visibility.Hidden;
                break;
            case DiversitySel.CBranch:
                diversityBranchA.Visibility = Visibility.Hidden;
                diversityBranchB.Visibility = Visibility.Hidden;
                diversityBranchC.Visibility = Visibility.Visible;
                diversityBranchD.Visibility = Visibility.Hidden;
                break;
            case DiversitySel.DBranch:
                diversityBranchA.Visibility = Visibility.Hidden;
                diversityBranchB.Visibility = Visibility.Hidden;
                diversityBranchC.Visibility = Visibility.Hidden;
                diversityBranchD.Visibility = Visibility.Visible;
                break;
            default:
                diversityBranchA.Visibility = Visibility.Hidden;
                diversityBranchB.Visibility = Visibility.Hidden;
                diversityBranchC.Visibility = Visibility.Hidden;
                diversityBranchD.Visibility = Visibility.Hidden;
                break;
            }
        }

        /// <summary>
        /// Lights segments 1 to n and hides n+1 to 8, where n comes from CalculateNumberOfSegments.
        /// For example, RssiA 45 gives n = 4, so A1 to A4 are shown and A5 to A8 are hidden; n = 0
        /// hides all eight.
        /// </summary>
        private void UpdateUI_RssiA()
        {
            int numberOfSegments = CalculateNumberOfSegments(RssiA);

            for( int i = 1; i <= numberOfSegments; i++ ) {
                var e = FindAElement(i);
                if (e != null)
                    e.Visibility = Visibility.Visible;
            }
            // Starting right after the last lit segment means all eight segments are set on every
            // call. This clears segments left lit by an earlier, higher value.
            for( int i = numberOfSegments + 1; i <= 8; i++ ) {
                var e = FindAElement(i);
                if (e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same steps as UpdateUI_RssiA, applied to the B bars.
        /// </summary>
        private void UpdateUI_RssiB()
        {
            int numberOfSegments = CalculateNumberOfSegments( RssiB );

            for( int i = 1; i <= numberOfSegments; i++ ) {
                var e = FindBElement(i);
                if (e != null)
                    e.Visibility = Visibility.Visible;
            }
            for( int i = numberOfSegments + 1; i <= 8; i++ ) {
                var e = FindBElement(i);
                if (e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same steps as UpdateUI_RssiA, applied to the C bars.
        /// </summary>
        private void UpdateUI_RssiC()
        {
            int numberOfSegments = CalculateNumberOfSegments( RssiC );

            for( int i = 1; i <= numberOfSegments; i++ ) {
                var e = FindCElement(i);
                if (e != null)
                    e.Visibility = Visibility.Visible;
            }
            for( int i = numberOfSegments + 1; i <= 8; i++ ) {
                var e = FindCElement(i);
                if (e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same steps as UpdateUI_RssiA, applied to the D bars.
        /// </summary>
        private void UpdateUI_RssiD()
        {
            int numberOfSegments = CalculateNumberOfSegments( RssiD );

            for( int i = 1; i <= numberOfSegments; i++ ) {
                var e = FindDElement(i);
                if (e != null)
                    e.Visibility = Visibility.Visible;
            }
            for( int i = numberOfSegments + 1; i <= 8; i++ ) {
                var e = FindDElement(i);
                if (e != null)
                    e.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Rssiから画面に表示するメーターの本数を計算する
        /// </summary>
        /// <param name="rssi">Rssi値</param>
        /// <returns>メータの本数</returns>
        private int CalculateNumberOfSegments( int rssi )
        {
            // Integer division drops the units digit. Callers pass byte values, so the quotient
            // runs from 0 to 25.
            rssi /= 10;
            // Quotients 0 to 7 map straight to that many segments. For example, 0 to 9 gives 0
            // segments and 70 to 79 gives 7.
            if( 0 <= rssi && rssi <= 7 ) {
                return rssi;
            }
            else if( rssi <= 10 ) {
                // Quotients 8 to 10, that is raw values 80 to 109, all give the full eight
                // segments.
                return 8;
            }
            else {
                // Quotients above 10, that is raw values 110 to 255, show an empty bar rather than
                // a full one. For example, 255 gives 25, which draws 0 segments.
                return 0;
            }
        }
        /// <summary>
        /// Maps a 1-based segment index to the matching A element and returns null outside 1 to 8.
        /// The UpdateUI_RssiA loops only ask for 1 to 8.
        /// </summary>
        private UIElement FindAElement( int numberOfSegments )
        {
            switch( numberOfSegments ) {
            case 1:
                return ElementA1;
            case 2:
                return ElementA2;
            case 3:
                return ElementA3;
            case 4:
                return ElementA4;
            case 5:
                return ElementA5;
            case 6:
                return ElementA6;
            case 7:
                return ElementA7;
            case 8:
                return ElementA8;
            default:
                return null;
            }
        }
        /// <summary>
        /// Same mapping as FindAElement for the B elements.
        /// </summary>
        private UIElement FindBElement( int numberOfSegments )
        {
            switch( numberOfSegments ) {
            case 1:
                return ElementB1;
            case 2:
                return ElementB2;
            case 3:
                return ElementB3;
            case 4:
                return ElementB4;
            case 5:
                return ElementB5;
            case 6:
                return ElementB6;
            case 7:
                return ElementB7;
            case 8:
                return ElementB8;
            default:
                return null;
            }
        }
        /// <summary>
        /// Same mapping as FindAElement for the C elements.
        /// </summary>
        private UIElement FindCElement( int numberOfSegments )
        {
            switch( numberOfSegments ) {
            case 1:
                return ElementC1;
            case 2:
                return ElementC2;
            case 3:
                return ElementC3;
            case 4:
                return ElementC4;
            case 5:
                return ElementC5;
            case 6:
                return ElementC6;
            case 7:
                return ElementC7;
            case 8:
                return ElementC8;
            default:
                return null;
            }
        }
        /// <summary>
        /// Same mapping as FindAElement for the D elements.
        /// </summary>
        private UIElement FindDElement( int numberOfSegments )
        {
            switch( numberOfSegments ) {
            case 1:
                return ElementD1;
            case 2:
                return ElementD2;
            case 3:
                return ElementD3;
            case 4:
                return ElementD4;
            case 5:
                return ElementD5;
            case 6:
                return ElementD6;
            case 7:
                return ElementD7;
            case 8:
                return ElementD8;
            default:
                return null;
            }
        }

        /// <summary>
        /// Tag passed to MeterRunner with this control so that OnDraw knows which property to
        /// redraw.
        /// </summary>
        private enum PropKind
        {
            DIVERSITYSEL,
            RSSIA,
            RSSIB,
            RSSIC,
            RSSID,
        };

        /// <summary>
        /// param must be a boxed PropKind, as the change callbacks supply. A null param throws when
        /// unboxed, and an undefined tag value matches no case and draws nothing.
        /// </summary>
        public void OnDraw( object param )
        {
            switch( (PropKind)param ) {
            case PropKind.DIVERSITYSEL:
                UpdateUI_DiversitySel();
                break;
            case PropKind.RSSIA:
                UpdateUI_RssiA();
                break;
            case PropKind.RSSIB:
                UpdateUI_RssiB();
                break;
            case PropKind.RSSIC:
                UpdateUI_RssiC();
                break;
            case PropKind.RSSID:
                UpdateUI_RssiD();
                break;
            }
        }
    }
}
