/*
 * Battery indicator for a scalable simple view. The same four dependency properties as
 * BatteryIndicator drive one UpdateUI redraw, and a fifth, Scale, sets the canvas size and font
 * size from a static per-scale table and selects "_t"-suffixed resources at Tiny scale. Instead of
 * toggling separate gauge bars, each mode assigns a single ImageBrush, chosen by resource key, as
 * the canvas background; the percent and time modes also show the text block. The constructor
 * applies only the layout, and the battery image is first set when a property changes. Scale
 * changes run UpdateLayouts and then UpdateUI, so both size and image follow the new scale.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// BatteryIndicatorForSimple.xaml の相互作用ロジック
    /// </summary>
    public partial class BatteryIndicatorForSimple : UserControl
    {
        public BatteryIndicatorForSimple()
        {
            InitializeComponent();
            // Layout needs the named canvas and text block created by InitializeComponent, so it
            // must follow it. With the default Small scale this sets the canvas to 78 by 33 and
            // the font to 21.
            UpdateLayouts();
        }

        /// <summary>
        /// These registrations match BatteryIndicator's but are owned by this class, so the
        /// callbacks cast to BatteryIndicatorForSimple.
        /// </summary>
        public static readonly DependencyProperty BatteryStatusProperty =
            DependencyProperty.Register(
                "BatteryStatus",
                typeof(byte),
                typeof(BatteryIndicatorForSimple),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.BatteryStatus, OnBatteryStatusChanged));

        public static readonly DependencyProperty BatteryDisplayModeProperty =
            DependencyProperty.Register(
                "BatteryDisplayMode",
                typeof(BatteryDisplayMode),
                typeof(BatteryIndicatorForSimple),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.BatteryDisplayMode, OnBatteryDisplayModeChanged));

        /// <summary>
        /// The default 0 decodes to 00:00, which takes the error image in RemainTime mode once
        /// drawn.
        /// </summary>
        public static readonly DependencyProperty RemainTimeProperty =
            DependencyProperty.Register(
                "RemainTime",
                typeof(short),
                typeof(BatteryIndicatorForSimple),
                new FrameworkPropertyMetadata((short)0, OnRemainTimeChanged));

        public static readonly DependencyProperty PowerSourceExternalProperty =
            DependencyProperty.Register(
                "PowerSourceExternal",
                typeof(bool),
                typeof(BatteryIndicatorForSimple),
                new FrameworkPropertyMetadata(Sony.WirelessStudio.Fundamental.Constants.Defaults.PowerSourceExternal, OnPowerSourceExternalChanged));

        /// <summary>
        /// Defaults to Small; every change reaches OnScaleChanged, which resizes and redraws.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register(
                "Scale",
                typeof(SimpleStatusViewerScale),
                typeof(BatteryIndicatorForSimple),
                new FrameworkPropertyMetadata(SimpleStatusViewerScale.Small, OnScaleChanged));

        /// <summary>
        /// 拡大率を設定or取得します。
        /// </summary>
        public SimpleStatusViewerScale Scale
        {
            get { return (SimpleStatusViewerScale)this.GetValue(ScaleProperty); }
            set { this.SetValue(ScaleProperty, value); }
        }

        /// <summary>
        ///　拡大率の変更に合わせてUIを更新します
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Senders of another type are ignored; the work is forwarded to the instance overload,
            // which can reach instance members.
            var control = d as BatteryIndicatorForSimple;
            if (control == null)
            {
                return;
            }

            control.OnScaleChanged(e);
        }

        /// <summary>
        ///　拡大率の変更に合わせてUIを更新します
        /// </summary>
        /// <param name="e"></param>
        private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            // Layout runs first, then UpdateUI, so the canvas size and the brush key both reflect
            // the new scale; for example, switching to Tiny shrinks the canvas to 61 by 26 and
            // switches to the "_t" images.
            UpdateLayouts();
            UpdateUI();
        }

        /// <summary>
        /// Keys of the per-scale measurement table: canvas width, canvas height and text font size.
        /// </summary>
        enum MeasureType
        {
            BodyWidth,
            BodyHeight,
            TextFontSize
        }

        /// <summary>
        /// A static cache shared by all instances and filled lazily, so each scale's table is
        /// created once and then reused.
        /// </summary>
        private static Dictionary<SimpleStatusViewerScale, Dictionary<MeasureType, double>> _measureDictionaries = null;
        private static Dictionary<MeasureType, double> _emptyMeasureDictionary = null;
        private static Dictionary<MeasureType, double> GetMeasureDictionary(SimpleStatusViewerScale scale)
        {
            // Created on the first call rather than at type initialization.
            if (_measureDictionaries == null)
            {
                _measureDictionaries = new Dictionary<SimpleStatusViewerScale, Dictionary<MeasureType, double>>();
            }

            // A missing scale is built and stored, and later calls for that scale return the same
            // dictionary instance.
            if (!_measureDictionaries.ContainsKey(scale))
            {
                _measureDictionaries[scale] = CreateMeasureDictionary(scale);
            }

            return _measureDictionaries[scale];
        }

        private static Dictionary<MeasureType, double> CreateMeasureDictionary(SimpleStatusViewerScale scale)
        {
            // Sizes per scale: Tiny is 61×26 with font 13, Small and Medium are both 78×33 with
            // font 21, and Large doubles Small to 156×66 with font 42.
            Dictionary<MeasureType, double> measureDictionary = new Dictionary<MeasureType, double>();
            switch (scale)
            {
                case SimpleStatusViewerScale.Tiny:
                    measureDictionary[MeasureType.BodyWidth] = 61;
                    measureDictionary[MeasureType.BodyHeight] = 26;
                    measureDictionary[MeasureType.TextFontSize] = 13;
                    break;
                case SimpleStatusViewerScale.Small:
                    measureDictionary[MeasureType.BodyWidth] = 78;
                    measureDictionary[MeasureType.BodyHeight] = 33;
                    measureDictionary[MeasureType.TextFontSize] = 21;
                    break;
                case SimpleStatusViewerScale.Medium:
                    measureDictionary[MeasureType.BodyWidth] = 78;
                    measureDictionary[MeasureType.BodyHeight] = 33;
                    measureDictionary[MeasureType.TextFontSize] = 21;
                    break;
                case SimpleStatusViewerScale.Large:
                    measureDictionary[MeasureType.BodyWidth] = 156;
                    measureDictionary[MeasureType.BodyHeight] = 66;
                    measureDictionary[MeasureType.TextFontSize] = 42;
                    break;
                default:
                    if (_emptyMeasureDictionary == null)
                    {
                        _emptyMeasureDictionary = new Dictionary<MeasureType, double>();
                        measureDictionary[MeasureType.BodyWidth] = 0;
                        measureDictionary[MeasureType.BodyHeight] = 0;
                        measureDictionary[MeasureType.TextFontSize] = 0;
                    }
                    measureDictionary = _emptyMeasureDictionary;
                    break;
            }
            return measureDictionary;
        }

        /// <summary>
        /// レイアウトを更新する
        /// </summary>
        private void UpdateLayouts()
        {
            // Reads the table for the current Scale; the font matters only for the text shown in
            // Percent and RemainTime modes.
            var dic = GetMeasureDictionary(Scale);
            txtRemainString.FontSize = dic[MeasureType.TextFontSize];
            // The canvas size is applied separately by UpdateBodySize, which reads the same table
            // again.
            UpdateBodySize();
        }

        /// <summary>
        /// 本体サイズを更新する
        /// </summary>
        private void UpdateBodySize()
        {
            var dic = GetMeasureDictionary(Scale);

            // Width and height are fixed from the table; for example, Large gives 156 by 66.
            canvasBattery.Width = dic[MeasureType.BodyWidth];
            canvasBattery.Height = dic[MeasureType.BodyHeight];
        }

        /// <summary>
        /// UIに設定されるバッテリー残量（パーセント）を設定or取得します。（default：0）
        /// </summary>
        /// <remarks>
        /// ※BatteryDisplayModeプロパティがBatteryDisplayMode.BatteryDisplayETCの状態には無効
        /// </remarks>
        public byte BatteryStatus
        {
            get { return (byte)this.GetValue(BatteryStatusProperty); }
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
            // A sender of another type is ignored; otherwise the whole display is redrawn, even if
            // only the percent changed.
            var control = d as BatteryIndicatorForSimple;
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
            // Switching mode redraws; in Icon mode this hides the text left by Percent or
            // RemainTime.
            var control = d as BatteryIndicatorForSimple;
            if (control == null)
            {
                return;
            }
            control.UpdateUI();
        }

        /// <summary>
        /// 残時間が変わった
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnRemainTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Redraws even outside RemainTime mode, and UpdateUI renders whichever mode is active.
            var control = d as BatteryIndicatorForSimple;
            if (control == null)
            {
                return;
            }
            control.UpdateUI();
        }

        /// <summary>
        /// 外部電源の接続が切り替わった
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnPowerSourceExternalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Turning the flag off returns drawing to the active mode's renderer.
            var control = d as BatteryIndicatorForSimple;
            if (control == null)
            {
                return;
            }
            control.UpdateUI();
        }

        /// <summary>
        /// UIを更新する
        /// </summary>
        private void UpdateUI()
        {
            // External power wins over the mode, so the USB image shows regardless of
            // BatteryDisplayMode, and unknown modes leave the display unchanged.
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
            // Icon mode draws the level as a single image, so the text is hidden and no bars are
            // involved.
            txtRemainString.Visibility = System.Windows.Visibility.Hidden;

            string resourceKey = string.Empty;

            // Uses the same thresholds as BatteryIndicator's gauge, but every value gets an image:
            // below 15 gives Battery1Brush, so there is no separate red band at 10 percent or
            // below. For example, 50 gives Battery5Brush.
            if (this.BatteryStatus >= 90)
            {
                resourceKey = "Battery8Brush";
            }
            else if (this.BatteryStatus >= 75)
            {
                resourceKey = "Battery7Brush";
            }
            else if (this.BatteryStatus >= 60)
            {
                resourceKey = "Battery6Brush";
            }
            else if (this.BatteryStatus >= 45)
            {
                resourceKey = "Battery5Brush";
            }
            else if (this.BatteryStatus >= 35)
            {
                resourceKey = "Battery4Brush";
            }
            else if (this.BatteryStatus >= 25)
            {
                resourceKey = "Battery3Brush";
            }
            else if (this.BatteryStatus >= 15)
            {
                resourceKey = "Battery2Brush";
            }
            else
            {
                resourceKey = "Battery1Brush";
            }

            // At Tiny scale the key gets a "_t" suffix, for example "Battery5Brush_t".
            // FindResource throws when a key is not found, so each suffixed key needs a matching
            // resource.
            if(this.Scale == SimpleStatusViewerScale.Tiny)
            {
                resourceKey = resourceKey + "_t";
            }

            // Replaces the whole background, so the previous mode's image does not linger.
            this.canvasBattery.Background = (ImageBrush)FindResource(resourceKey);
        }

        /// <summary>
        /// バッテリー残量を更新
        /// </summary>
        private void UpdatePercent()
        {
            // The bands are: exactly 100 gives the full image with black text; 15–99, and any
            // value over 100, give the normal image with light grey text; 0–14 gives the error
            // image with white text.
            string resourceKey = null;

            if (this.BatteryStatus == 100)
            {
                resourceKey = "StringFullBrush";
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            else if (this.BatteryStatus >= 15)
            {
                resourceKey = "StringNormalBrush";
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xD6, 0xD6, 0xD6));
            }
            else if (this.BatteryStatus >= 0)
            {
                resourceKey = "StringErrorBrush";
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
            }

            if (resourceKey == null) return;

            // The suffix is added after the band is chosen, so 100 at Tiny looks up
            // "StringFullBrush_t".
            if (this.Scale == SimpleStatusViewerScale.Tiny)
            {
                resourceKey = resourceKey + "_t";
            }

            this.canvasBattery.Background = (ImageBrush)FindResource(resourceKey);
            this.txtRemainString.Visibility = System.Windows.Visibility.Visible;
            // The text is the raw byte followed by a percent sign, for example "7%".
            this.txtRemainString.Text = string.Format("{0}%", this.BatteryStatus);
        }

        /// <summary>
        /// 残時間を更新
        /// </summary>
        private void UpdateRemainTime()
        {
            // Hours are the high byte and minutes the low byte, so 0x011E gives 1 and 30,
            // displayed as "01:30". Masking after int promotion keeps hours within 0–255 even for
            // a negative short.
            int Hour = (this.RemainTime & 0xFF00) >> 8;
            int Minute = this.RemainTime & 0x00FF;

            this.txtRemainString.Text = string.Format("{0:D2}:{1:D2}", Hour, Minute);

            string resourceKey = null;

            // Under thirty minutes with zero hours, for example 0x001D (00:29), uses the error
            // image; 00:30, or any hour above zero, uses the normal one.
            if (Hour > 0 || Minute >= 30)
            {
                resourceKey = "StringNormalBrush";
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xD6, 0xD6, 0xD6));
            }
            else
            {
                resourceKey = "StringErrorBrush";
                this.txtRemainString.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
            }

            if (resourceKey == null) return;

            // Follows the same Tiny rule as the other renderers, giving "StringNormalBrush_t" or
            // "StringErrorBrush_t".
            if (this.Scale == SimpleStatusViewerScale.Tiny)
            {
                resourceKey = resourceKey + "_t";
            }

            this.canvasBattery.Background = (ImageBrush)FindResource(resourceKey);
            this.txtRemainString.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// USBアイコンを更新
        /// </summary>
        private void UpdateUSBIcon()
        {
            // Hides the text; the USB image then replaces the background, using "IconUsbBrush_t"
            // at Tiny scale.
            this.txtRemainString.Visibility = System.Windows.Visibility.Hidden;

            string resourceKey = "IconUsbBrush";

            if (this.Scale == SimpleStatusViewerScale.Tiny)
            {
                resourceKey = resourceKey + "_t";
            }

            this.canvasBattery.Background = (ImageBrush)FindResource(resourceKey);
        }
    }
}
