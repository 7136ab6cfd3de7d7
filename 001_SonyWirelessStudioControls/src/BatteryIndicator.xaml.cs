/*
 * Draws a battery state on a canvas. Four dependency properties each trigger the same UpdateUI
 * redraw when their value changes: the charge percent, the display mode, a packed remaining time
 * and an external-power flag. UpdateUI gives external power priority and shows a USB image;
 * otherwise it picks one of three renderers by mode. Each renderer sets the canvas background to
 * an ImageBrush found in resources and shows or hides the text block and the eight gauge borders,
 * so the renderer that ran last decides what is visible. The constructor draws nothing; the first
 * image appears only when one of the properties changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// BatteryIndicator.xaml の相互作用ロジック
    /// </summary>
    public partial class BatteryIndicator : UserControl
    {
        /// <summary>
        /// 電池マークのjページャ配列
        /// </summary>
        private Border[] IconBorders;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BatteryIndicator()
        {
            // InitializeComponent must run first, because the named borders collected below are
            // only assigned once the XAML is loaded; before that the array would hold nulls.
            InitializeComponent();

            // Order matters: index 0 is the lowest bar, because UpdateIcon turns on the first N
            // entries for a gauge level of N.
            this.IconBorders = new Border[]
            {
                this.borderLevel1,
                this.borderLevel2,
                this.borderLevel3,
                this.borderLevel4,
                this.borderLevel5,
                this.borderLevel6,
                this.borderLevel7,
                this.borderLevel8
            };
        }

        /// <summary>
        /// The change callback runs only when the effective value changes, so assigning the same
        /// percent again does not redraw.
        /// </summary>
        public static readonly DependencyProperty BatteryStatusProperty =
            DependencyProperty.Register(
                "BatteryStatus",
                typeof(byte),
                typeof(BatteryIndicator),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.BatteryStatus, OnBatteryStatusChanged));

        /// <summary>
        /// Selects Icon, Percent or RemainTime rendering in UpdateUI, and has no effect while
        /// PowerSourceExternal is true.
        /// </summary>
        public static readonly DependencyProperty BatteryDisplayModeProperty =
            DependencyProperty.Register(
                "BatteryDisplayMode",
                typeof(BatteryDisplayMode),
                typeof(BatteryIndicator),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.BatteryDisplayMode, OnBatteryDisplayModeChanged));

        /// <summary>
        /// Hours sit in the high byte and minutes in the low byte (see UpdateRemainTime), so the
        /// default 0 reads as 00:00.
        /// </summary>
        public static readonly DependencyProperty RemainTimeProperty =
            DependencyProperty.Register(
                "RemainTime",
                typeof(short),
                typeof(BatteryIndicator),
                new FrameworkPropertyMetadata((short)0, OnRemainTimeChanged));

        /// <summary>
        /// When true this flag overrides every display mode and only the USB image is shown.
        /// </summary>
        public static readonly DependencyProperty PowerSourceExternalProperty =
            DependencyProperty.Register(
                "PowerSourceExternal",
                typeof(bool),
                typeof(BatteryIndicator),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.PowerSourceExternal, OnPowerSourceExternalChanged));

        /// <summary>
        /// UIに設定されるバッテリー残量（パーセント）を設定or取得します。（default：0）
        /// </summary>
        /// <remarks>
        /// ※BatteryDisplayModeプロパティがBatteryDisplayMode.BatteryDisplayETCの状態には無効
        /// </remarks>
        public byte BatteryStatus
        {
            get { return (byte)this.GetValue(BatteryStatusProperty); }
            // Going through SetValue, not a field, is what lets the registered callback fire and
            // redraw.
            set { this.SetValue(BatteryStatusProperty, value); }
        }

        /// <summary>
        /// 表示モード切替
        /// </summary>
        public BatteryDisplayMode BatteryDisplayMode
        {
            get { return (BatteryDisplayMode)this.GetValue(BatteryDisplayModeProperty); }
            set { this.SetValue(BatteryDisplayModeProperty, value); }
        }

        /// <summary>
        /// 表示する残時間
        /// </summary>
        /// <remarks>
        /// ※BatteryDisplayModeプロパティがBatteryDisplayMode.RemainTimeの状態には無効
        /// </remarks>
        public short RemainTime
        {
            get { return (short)this.GetValue(RemainTimeProperty); }
            set { this.SetValue(RemainTimeProperty, value); }
        }

        /// <summary>
        /// 外部電源接続フラグ
        /// </summary>
        public bool PowerSourceExternal
        {
            get { return (bool)this.GetValue(PowerSourceExternalProperty); }
            set { this.SetValue(PowerSourceExternalProperty, value); }
        }

        /// <summary>
        /// UIに設定されているバッテリー残量を変更
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnBatteryStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A sender of any other type is ignored; otherwise the whole display is redrawn, even
            // if only the percent changed.
            var control = d as BatteryIndicator;
            if (control == null)
            {
                return;
            }
            control.UpdateUI();
        }

        /// <summary>
        /// 表示モードの切替
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnBatteryDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BatteryIndicator;
            if (control == null)
            {
                return;
            }
            // A mode change reruns the full redraw, which also hides elements the previous mode
            // showed; for example, switching from Percent to Icon hides the text.
            control.UpdateUI();
        }

        /// <summary>
        /// 残時間が変わった
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnRemainTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BatteryIndicator;
            if (control == null)
            {
                return;
            }
            // The time triggers a redraw even when the mode is not RemainTime; UpdateUI then
            // simply renders the active mode.
            control.UpdateUI();
        }

        /// <summary>
        /// 外部電源の接続が切り替わった
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnPowerSourceExternalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as BatteryIndicator;
            if (control == null)
            {
                return;
            }
            // Clearing the flag hands drawing back to the mode renderer chosen in UpdateUI.
            control.UpdateUI();
        }

        /// <summary>
        /// UIを更新する
        /// </summary>
        private void UpdateUI()
        {
            // External power is checked before the mode, so Percent mode with PowerSourceExternal
            // true still shows only the USB image. A mode value outside the three cases leaves the
            // display unchanged.
            if (this.PowerSourceExternal)
            {
                UpdateUSBIcon();
            }
            else
            {
                switch (this.BatteryDisplayMode)
                {
                    case BatteryDisplayMode.Icon:
                        UpdateIcon();
                        break;
                    case BatteryDisplayMode.Percent:
                        UpdatePercent();
                        break;
                    case BatteryDisplayMode.RemainTime:
                        UpdateRemainTime();
                        break;
                }
            }
        }

        /// <summary>
        /// アイコンの表示を更新
        /// </summary>
        private void UpdateIcon()
        {
            // The text is hidden before the brush check. So even at 11–14 percent, when the method
            // returns early, text left by another mode disappears, while the previous background
            // and bars stay.
            this.txtRemainString.Visibility = System.Windows.Visibility.Hidden;

            ImageBrush brush = null;
            if (this.BatteryStatus <= 10)
            {
                // 10%以下は赤色で表示
                brush = (ImageBrush)FindResource("IconRedBrush");
            }
            else if (this.BatteryStatus >= 15 && this.BatteryStatus <= 100)
            {
                // 15%以上は白色で表示
                brush = (ImageBrush)FindResource("IconNormalBrush");
            }
            else
            {
                // 11%～14%は色指定なし
            }

            // Returning here keeps the previous background and gauge, so for 11–14, or any value
            // over 100, the last drawn state remains.
            if (brush == null) return;

            this.canvasBattery.Background = brush;

            // 一旦、全アイテムを非表示
            foreach (var border in this.IconBorders)
            {
                // Every bar is reset first so that lowering the level turns bars off; for example,
                // going from 80 to 50 turns off bars 6 and 7.
                border.Visibility = System.Windows.Visibility.Hidden;
            }

            // 表示レベルのアイテムを表示
            for (int index = 0; index < GetGaugeLevel(); index++)
            {
                // GetGaugeLevel is evaluated again on each loop check. At 50 percent the level is
                // 5, so borders 1 to 5 become visible. At 10 percent or below the red image shows
                // with no bars, because the level is 0.
                this.IconBorders[index].Visibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// バッテリー残量を更新
        /// </summary>
        private void UpdatePercent()
        {
            // There are three bands. Exactly 100 uses the full image with black text, 15 and above
            // the normal image with light grey text, and 0–14 the error image with white text. A
            // byte is never negative, so every value under 15 reaches the third branch, and values
            // above 100 land in the 15+ branch.
            ImageBrush brush = null;

            if (this.BatteryStatus == 100)
            {
                brush = (ImageBrush)FindResource("StringFullBrush");
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            else if (this.BatteryStatus >= 15)
            {
                brush = (ImageBrush)FindResource("StringNormalBrush");
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xD6, 0xD6, 0xD6));
            }
            else if (this.BatteryStatus >= 0)
            {
                brush = (ImageBrush)FindResource("StringErrorBrush");
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
            }

            if (brush == null) return;

            // The bars are hidden because the percent view uses only the background image and the
            // text.
            foreach (var border in this.IconBorders)
            {
                border.Visibility = System.Windows.Visibility.Hidden;
            }

            this.canvasBattery.Background = brush;
            this.txtRemainString.Visibility = System.Windows.Visibility.Visible;
            // Shown as the raw number, so 42 becomes "42%".
            this.txtRemainString.Text = string.Format("{0}%", this.BatteryStatus);
        }

        /// <summary>
        /// 残時間を更新
        /// </summary>
        private void UpdateRemainTime()
        {
            // RemainTime packs hours in bits 8–15 and minutes in bits 0–7; for example, 0x0205
            // gives Hour 2 and Minute 5, shown as "02:05". Masking with 0xFF00 after promotion to
            // int keeps only those eight bits, so even a negative short yields an hour from 0 to
            // 255.
            int Hour = (this.RemainTime & 0xFF00) >> 8;
            int Minute = this.RemainTime & 0x00FF;

            // D2 pads each part to at least two digits, so 1 hour 5 minutes prints "01:05".
            this.txtRemainString.Text = string.Format("{0:D2}:{1:D2}", Hour, Minute);

            ImageBrush brush = null;

            // Thirty minutes or more counts as normal: 00:30 uses the normal image, 00:29 the
            // error image, and any non-zero hour is always normal.
            if (Hour > 0 || Minute >= 30)
            {
                brush = (ImageBrush)FindResource("StringNormalBrush");
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xD6, 0xD6, 0xD6));
            }
            else
            {
                brush = (ImageBrush)FindResource("StringErrorBrush");
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
            }

            if (brush == null) return;

            foreach (var border in this.IconBorders)
            {
                border.Visibility = System.Windows.Visibility.Hidden;
            }

            this.canvasBattery.Background = brush;
            this.txtRemainString.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// USBアイコンを更新
        /// </summary>
        private void UpdateUSBIcon()
        {
            // Hides both the text and every bar so only the USB image is left, whatever the
            // previous mode drew.
            this.txtRemainString.Visibility = System.Windows.Visibility.Hidden;

            foreach (var border in this.IconBorders)
            {
                border.Visibility = System.Windows.Visibility.Hidden;
            }

            this.canvasBattery.Background = (ImageBrush)FindResource("IconUsbBrush");
        }

        /// <summary>
        /// 表示するレベル数を取得
        /// </summary>
        /// <returns></returns>
        private int GetGaugeLevel()
        {
            // Maps the percent to a bar count: 90+ gives 8, 75+ gives 7, 60+ gives 6, 45+ gives 5,
            // 35+ gives 4, 25+ gives 3, 15+ gives 2, and below 15 gives 0. Level 1 is never
            // returned, so the gauge shows either no bars or at least two; for example, 30 returns
            // 3.
            if (this.BatteryStatus >= 90)
            {
                return 8;
            }
            else if (this.BatteryStatus >= 75)
            {
                return 7;
            }
            else if (this.BatteryStatus >= 60)
            {
                return 6;
            }
            else if (this.BatteryStatus >= 45)
            {
                return 5;
            }
            else if (this.BatteryStatus >= 35)
            {
                return 4;
            }
            else if (this.BatteryStatus >= 25)
            {
                return 3;
            }
            else if (this.BatteryStatus >= 15)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }
    }
}
