/*
 * Draws a 32-segment level meter in which AFLevel sets how many segments are lit and AFLevelPeak
 * lights one more segment as a peak mark. Overlay layers show encryption, codec-mismatch and
 * muting alerts. Every property change takes one of two paths. If IsMeterRunnerUsed is false, the
 * change redraws at once through UpdateUI. If it is true, the meter is handed to
 * MeterRunner.Instance.Add, and OnDraw, the IMeterRunnerContext entry point, runs the same
 * UpdateUI. The overlay flags set their layer's Visibility at once. Segment visibility changes
 * only inside UpdateUI, which does nothing while IsFreeze is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Sony.WirelessStudio.Fundamental.Constants;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// AFLevelMeter.xaml の相互作用ロジック
    /// </summary>
    public partial class AFLevelMeter : UserControl, IMeterRunnerContext
    {
        /// <summary>
        /// The level is turned into a segment count only at draw time, so this property accepts any
        /// int. The default comes from Defaults.AFLevel.
        /// </summary>
        public static readonly DependencyProperty AFLevelProperty = DependencyProperty.Register("AFLevel", typeof(int), typeof(AFLevelMeter), new FrameworkPropertyMetadata(Defaults.AFLevel, new PropertyChangedCallback(OnAFLevelChanged)));
        public int AFLevel
        {
            get { return (int)GetValue(AFLevelProperty); }
            set { SetValue(AFLevelProperty, value); }
        }

        /// <summary>
        /// The peak uses the same default and the same conversion as AFLevel, but it marks only one
        /// segment. Of the layer flags, only the bright meter layer starts visible.
        /// </summary>
        public static readonly DependencyProperty AFLevelPeakProperty = DependencyProperty.Register("AFLevelPeak", typeof(int), typeof(AFLevelMeter), new FrameworkPropertyMetadata(Defaults.AFLevel, new PropertyChangedCallback(OnAFLevelPeakChanged)));
        public static readonly DependencyProperty IsFreezeProperty = DependencyProperty.Register("IsFreeze", typeof(bool), typeof(AFLevelMeter), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsFreezeChanged)));
        public static readonly DependencyProperty IsBrightMeterVisibleProperty = DependencyProperty.Register("IsBrightMeterVisible", typeof(bool), typeof(AFLevelMeter), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsBrightMeterVisibleChanged)));
        public static readonly DependencyProperty IsEncryptionAlertVisibleProperty = DependencyProperty.Register("IsEncryptionAlertVisible", typeof(bool), typeof(AFLevelMeter), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsEncryptionAlertVisibleChanged)));
        public static readonly DependencyProperty IsCodecUnmatchVisibleProperty = DependencyProperty.Register("IsCodecUnmatchVisible", typeof(bool), typeof(AFLevelMeter), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsCodecUnmatchVisibleChanged)));
        public static readonly DependencyProperty IsMutingVisibleProperty = DependencyProperty.Register("IsMutingVisible", typeof(bool), typeof(AFLevelMeter), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsMutingVisibleChanged)));
        /// <summary>
        /// InitializeComponent must run first because UpdateUI and the callbacks use the named
        /// segments and layers it creates. Any callback fired before the last line still sees
        /// IsMeterRunnerUsed at its initializer value, true.
        /// </summary>
        public AFLevelMeter()
        {
            InitializeComponent();
            this.UpdateUI();
            // Reads key MeterRunnerUsed from section StatusViewer. A missing key or file yields
            // the default 1, so only an explicit value other than 1 switches to direct redrawing.
            this.IsMeterRunnerUsed = GetPrivateProfileInt("StatusViewer", "MeterRunnerUsed", 1, ".\\Developer.ini") == 1 ? true : false;
        }
        /// <summary>
        /// Win32 INI reader. It returns the integer stored under the key, or nDefault when the key
        /// or file is absent.
        /// </summary>
        [DllImport("KERNEL32.DLL")]
        private static extern UInt32 GetPrivateProfileInt(String lpAppName, String lpKeyName, Int32 nDefault, String lpFileName);

        /// <summary>
        /// While true, UpdateUI returns without touching any segment, so the last drawn level stays
        /// on screen. Setting it back to false triggers a redraw with the current AFLevel and
        /// AFLevelPeak.
        /// </summary>
        public bool IsFreeze
        {
            get { return (bool)GetValue(IsFreezeProperty); }
            set { SetValue(IsFreezeProperty, value); }
        }

        public bool IsBrightMeterVisible
        {
            get { return (bool)GetValue(IsBrightMeterVisibleProperty); }
            set { SetValue(IsBrightMeterVisibleProperty, value); }
        }
        
        public bool IsEncryptionAlertVisible
        {
            get { return (bool)GetValue(IsEncryptionAlertVisibleProperty); }
            set { SetValue(IsEncryptionAlertVisibleProperty, value); }
        }

        public bool IsCodecUnmatchVisible
        {
            get { return (bool)GetValue(IsCodecUnmatchVisibleProperty); }
            set { SetValue(IsCodecUnmatchVisibleProperty, value); }
        }

        public bool IsMutingVisible
        {
            get { return (bool)GetValue(IsMutingVisibleProperty); }
            set { SetValue(IsMutingVisibleProperty, value); }
        }        

        public int AFLevelPeak
        {
            get { return (int)GetValue(AFLevelPeakProperty); }
            set { SetValue(AFLevelPeakProperty, value); }
        }        

        /// <summary>
        /// All change callbacks follow one pattern. A sender that is not an AFLevelMeter is
        /// ignored. Otherwise the meter is queued on MeterRunner with a null parameter, which
        /// OnDraw ignores, or it is redrawn synchronously.
        /// </summary>
        private static void OnAFLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;

            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        private static void OnAFLevelPeakChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;

            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        private static void OnIsFreezeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;
            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        /// <summary>
        /// Only the outer MeterLayer visibility changes here. The segments inside it keep their own
        /// state and are then redrawn as usual.
        /// </summary>
        private static void OnIsBrightMeterVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;
            // Hidden, unlike Collapsed, keeps the layer's layout space, so toggling it does not
            // move the rest of the control.
            meter.MeterLayer.Visibility = meter.IsBrightMeterVisible ? Visibility.Visible : Visibility.Hidden;
            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        private static void OnIsEncryptionAlertVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;
            // The alert layer is toggled directly rather than through UpdateUI, so it changes even
            // while IsFreeze is true.
            meter.EncryptionAlertLayer.Visibility = meter.IsEncryptionAlertVisible ? Visibility.Visible : Visibility.Hidden;
            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        private static void OnIsCodecUnmatchVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;
            meter.CodecUnmatchLayer.Visibility = meter.IsCodecUnmatchVisible ? Visibility.Visible : Visibility.Hidden;
            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        private static void OnIsMutingVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFLevelMeter meter = d as AFLevelMeter;
            if (meter == null)
                return;
            meter.MutingLayer.Visibility = meter.IsMutingVisible ? Visibility.Visible : Visibility.Hidden;
            if (meter.IsMeterRunnerUsed)
            {
                MeterRunner.Instance.Add(meter, null);
            }
            else
            {
                meter.UpdateUI();
            }
        }

        /// <summary>
        /// The constructor overwrites this value from Developer.ini. Because the field is readonly,
        /// the chosen drawing path is fixed for the control's lifetime.
        /// </summary>
        private readonly bool IsMeterRunnerUsed = true;

        /// <summary>
        /// Example: a level count of 10 and a peak count of 20 show segments 1 to 10 plus segment
        /// 20 on its own. A peak count of 10 or less adds nothing new. A peak count of 0 shows no
        /// peak, because FindElement(0) returns null.
        /// </summary>
        private void UpdateUI()
        {
            if (this.IsFreeze)
            {
                return;
            }

            // A count of zero or less skips the first loop and hides all segments. A count above
            // 32 lets the first loop run past 32 with FindElement returning null, and the second
            // loop then does not run, so all 32 are lit.
            int AFLevelStep = AFLevelMeterUtils.GetBrightSegmentCountFor32Steps(this.AFLevel);
            int i = 1;
            for (; i <= AFLevelStep; ++i)
            {
                var ltElement = FindElement(i);
                if (ltElement != null)
                {
                    ltElement.Visibility = Visibility.Visible;
                }
            }
            // i continues from count + 1, so every segment from 1 to 32 is set on each draw and
            // none keeps a stale state from an earlier, higher level.
            for (; i <= 32; ++i)
            {
                var ltElement = FindElement(i);
                if (ltElement != null)
                {
                    ltElement.Visibility = Visibility.Hidden;
                }
            }
            // This runs after the hide pass, so a peak above the current level is shown even
            // though the loop above just hid it.
            var ltPeakElement = FindElement(AFLevelMeterUtils.GetBrightSegmentCountFor32Steps(this.AFLevelPeak));
            if (ltPeakElement != null)
            {
                ltPeakElement.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Maps 1 to 32 onto the named segment elements. Any other number yields null, which every
        /// caller checks before use.
        /// </summary>
        private UIElement FindElement(int segmentNumber)
        {
            switch (segmentNumber)
            {
                case 1:
                    return this.Element1;
                case 2:
                    return this.Element2;
                case 3:
                    return this.Element3;
                case 4:
                    return this.Element4;
                case 5:
                    return this.Element5;
                case 6:
                    return this.Element6;
                case 7:
                    return this.Element7;
                case 8:
                    return this.Element8;
                case 9:
                    return this.Element9;
                case 10:
                    return this.Element10;
                case 11:
                    return this.Element11;
                case 12:
                    return this.Element12;
                case 13:
                    return this.Element13;
                case 14:
                    return this.Element14;
                case 15:
                    return this.Element15;
                case 16:
                    return this.Element16;
                case 17:
                    return this.Element17;
                case 18:
                    return this.Element18;
                case 19:
                    return this.Element19;
                case 20:
                    return this.Element20;
                case 21:
                    return this.Element21;
                case 22:
                    return this.Element22;
                case 23:
                    return this.Element23;
                case 24:
                    return this.Element24;
                case 25:
                    return this.Element25;
                case 26:
                    return this.Element26;
                case 27:
                    return this.Element27;
                case 28:
                    return this.Element28;
                case 29:
                    return this.Element29;
                case 30:
                    return this.Element30;
                case 31:
                    return this.Element31;
                case 32:
                    return this.Element32;
            }
            return null;
        }

        /// <summary>
        /// IMeterRunnerContext callback for the deferred path. param is not used, and the result is
        /// the same as a direct redraw.
        /// </summary>
        public void OnDraw(object param)
        {
            this.UpdateUI();
        }
    }
}
