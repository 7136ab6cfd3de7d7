/*
 * Wraps a child meter layer for the simple status view, passes Scale and AFLevel down to it, and
 * shows overlay layers for unsupported encryption, codec mismatch and muting. Each dependency
 * property has a static callback that casts the sender and forwards to an instance handler. Most
 * handlers end in UpdateMeter, which copies Scale and AFLevel into meterLayer unless IsFrozen is
 * set. Scale also chooses the encryption image resource and the wording of the codec-mismatch
 * text. The constructor sets both once for the default Tiny scale, and only later Scale changes
 * refresh them.
 */
using System.Windows;
using System.Windows.Controls;
using Sony.WirelessStudio.Fundamental.Constants;

namespace Sony.WirelessStudio.Controls
{
    public partial class AFLevelMeterForSimple : UserControl
    {
        /// <summary>
        /// Scale starts at Tiny. Its handler refreshes the meter, the image and the text together,
        /// so all three stay in the same size class.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(nameof(Scale), typeof(SimpleStatusViewerScale), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(defaultValue: SimpleStatusViewerScale.Tiny, propertyChangedCallback: new PropertyChangedCallback(OnScaleChanged)));
        public static readonly DependencyProperty AFLevelProperty = DependencyProperty.Register(nameof(AFLevel), typeof(int), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(Defaults.AFLevel, new PropertyChangedCallback(OnAFLevelChanged)));
        public static readonly DependencyProperty IsFrozenProperty = DependencyProperty.Register(nameof(IsFrozen), typeof(bool), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsFrozenChanged)));
        public static readonly DependencyProperty IsMeterVisibleProperty = DependencyProperty.Register(nameof(IsMeterVisible), typeof(bool), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsMeterVisibleChanged)));
        public static readonly DependencyProperty IsEncryptionAlertVisibleProperty = DependencyProperty.Register(nameof(IsEncryptionAlertVisible), typeof(bool), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsEncryptionAlertVisibleChanged)));
        public static readonly DependencyProperty IsCodecUnmatchVisibleProperty = DependencyProperty.Register(nameof(IsCodecUnmatchVisible), typeof(bool), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsCodecUnmatchVisibleChanged)));
        public static readonly DependencyProperty IsMutingVisibleProperty = DependencyProperty.Register(nameof(IsMutingVisible), typeof(bool), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsMutingVisibleChanged)));
        /// <summary>
        /// The two font sizes default to 1.0, but WPF runs no change callback for a default value.
        /// The font sizes from the XAML therefore stay in effect until these properties are set
        /// explicitly.
        /// </summary>
        public static readonly DependencyProperty CodecUnmatchTextFontSizeProperty = DependencyProperty.Register(nameof(CodecUnmatchTextFontSize), typeof(double), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(1.0, new PropertyChangedCallback(OnCodecUnmatchTextFontSizeChanged)));
        public static readonly DependencyProperty MutingTextFontSizeProperty = DependencyProperty.Register(nameof(MutingTextFontSize), typeof(double), typeof(AFLevelMeterForSimple), new FrameworkPropertyMetadata(1.0, new PropertyChangedCallback(OnMutingTextFontSizeChanged)));

        /// <summary>
        /// The image and text depend only on Scale, so they are set here for the default. The meter
        /// layer itself gets no values until some property first changes, because the constructor
        /// does not call UpdateMeter.
        /// </summary>
        public AFLevelMeterForSimple()
        {
            InitializeComponent();
            this.UpdateEncryptionUnmachImage();
            this.UpdateCodecUnmatchText();
        }

        /// <summary>
        /// 表示スケール
        /// </summary>
        public SimpleStatusViewerScale Scale
        {
            get { return (SimpleStatusViewerScale)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// If the sender is not this control type, the null-conditional call does nothing. Every
        /// callback in this class uses the same guard.
        /// </summary>
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnScaleChanged(e);
        }

        /// <summary>
        /// A Scale change while frozen still swaps the image and the text at once. The meter layer
        /// keeps its old scale until IsFrozen is cleared.
        /// </summary>
        private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            this.UpdateMeter();
            this.UpdateEncryptionUnmachImage();
            this.UpdateCodecUnmatchText();
        }

        /// <summary>
        /// AFレベル
        /// </summary>
        public int AFLevel
        {
            get { return (int)GetValue(AFLevelProperty); }
            set { SetValue(AFLevelProperty, value); }
        }

        private static void OnAFLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnAFLevelChanged(e);
        }

        /// <summary>
        /// The raw level is passed on unchanged. Any conversion to segments happens inside
        /// meterLayer.
        /// </summary>
        private void OnAFLevelChanged(DependencyPropertyChangedEventArgs e)
        {
            this.UpdateMeter();
        }

        /// <summary>
        /// 動作一時停止するか
        /// </summary>
        public bool IsFrozen
        {
            get { return (bool)GetValue(IsFrozenProperty); }
            set { SetValue(IsFrozenProperty, value); }
        }

        private static void OnIsFrozenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnIsFrozenChanged(e);
        }

        /// <summary>
        /// Unfreezing pushes the current Scale and AFLevel, so the meter catches up with any values
        /// that changed while it was frozen. Freezing also calls UpdateMeter, which then writes
        /// nothing.
        /// </summary>
        private void OnIsFrozenChanged(DependencyPropertyChangedEventArgs e)
        {
            this.UpdateMeter();
        }

        /// <summary>
        /// レベルメータ表示するか。コンテナへの割り当て場所はそのままで、描画自体はさせたくないとき用
        /// 未指定時は表示（true）を採用
        /// </summary>
        public bool IsMeterVisible
        {
            get { return (bool)GetValue(IsMeterVisibleProperty); }
            set { SetValue(IsMeterVisibleProperty, value); }
        }

        private static void OnIsMeterVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnIsMeterVisibleChanged(e);
        }

        private void OnIsMeterVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
            // The meter layer keeps receiving values while hidden, since UpdateMeter checks only
            // IsFrozen. When it is shown again it already holds current data.
            this.meterLayer.Visibility = this.IsMeterVisible ? Visibility.Visible : Visibility.Hidden;
            this.UpdateMeter();
        }

        /// <summary>
        /// レベルメータのアラートとして、暗号化非対応を表示するか
        /// </summary>
        public bool IsEncryptionAlertVisible
        {
            get { return (bool)GetValue(IsEncryptionAlertVisibleProperty); }
            set { SetValue(IsEncryptionAlertVisibleProperty, value); }
        }

        private static void OnIsEncryptionAlertVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnIsEncryptionAlertVisibleChanged(e);
        }

        private void OnIsEncryptionAlertVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
            // The alert layers are toggled here whatever IsFrozen is, because the freeze flag only
            // gates UpdateMeter.
            this.encryptionAlertLayer.Visibility = this.IsEncryptionAlertVisible ? Visibility.Visible : Visibility.Hidden;
            this.UpdateMeter();
        }

        /// <summary>
        /// レベルメータのアラートとして、コーデック不整合を表示するか
        /// </summary>
        public bool IsCodecUnmatchVisible
        {
            get { return (bool)GetValue(IsCodecUnmatchVisibleProperty); }
            set { SetValue(IsCodecUnmatchVisibleProperty, value); }
        }

        private static void OnIsCodecUnmatchVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnIsCodecUnmatchVisibleChanged(e);
        }

        private void OnIsCodecUnmatchVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
            this.codecUnmatchLayer.Visibility = this.IsCodecUnmatchVisible ? Visibility.Visible : Visibility.Hidden;
            this.UpdateMeter();
        }

        /// <summary>
        /// レベルメータのアラートとして、ミュートを表示するか
        /// </summary>
        public bool IsMutingVisible
        {
            get { return (bool)GetValue(IsMutingVisibleProperty); }
            set { SetValue(IsMutingVisibleProperty, value); }
        }

        private static void OnIsMutingVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnIsMutingVisibleChanged(e);
        }

        private void OnIsMutingVisibleChanged(DependencyPropertyChangedEventArgs e)
        {
            this.mutingLayer.Visibility = this.IsMutingVisible ? Visibility.Visible : Visibility.Hidden;
            this.UpdateMeter();
        }

        /// <summary>
        /// コーデック不整合の表示する文言の文字サイズ
        /// </summary>
        public double CodecUnmatchTextFontSize
        {
            get { return (double)GetValue(CodecUnmatchTextFontSizeProperty); }
            set { SetValue(CodecUnmatchTextFontSizeProperty, value); }
        }

        private static void OnCodecUnmatchTextFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnCodecUnmatchTextFontSizeChanged(e);
        }

        private void OnCodecUnmatchTextFontSizeChanged(DependencyPropertyChangedEventArgs e)
        {
            // The new value is written straight to the text block, with no range check. Any double
            // the property accepts becomes the FontSize.
            this.codecUnmatchText.FontSize = (double)e.NewValue;
        }

        /// <summary>
        /// ミュートの表示する文言の文字サイズ
        /// </summary>
        public double MutingTextFontSize
        {
            get { return (double)GetValue(MutingTextFontSizeProperty); }
            set { SetValue(MutingTextFontSizeProperty, value); }
        }

        private static void OnMutingTextFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AFLevelMeterForSimple)?.OnMutingTextFontSizeChanged(e);
        }

        private void OnMutingTextFontSizeChanged(DependencyPropertyChangedEventArgs e)
        {
            this.mutingText.FontSize = (double)e.NewValue;
        }

        /// <summary>
        /// 表示を更新する
        /// </summary>
        private void UpdateMeter()
        {
            // When frozen, both writes are skipped and the layer keeps its last values. Otherwise
            // Scale is written before AFLevel, so the level is applied to a layer already at the
            // current scale.
            if (!this.IsFrozen)
            {
                this.meterLayer.Scale = this.Scale;
                this.meterLayer.AFLevel = this.AFLevel;
            }
        }

        /// <summary>
        /// 暗号化非対応を表示するイメージを更新する
        /// </summary>
        private void UpdateEncryptionUnmachImage()
        {
            string resourceKeyName = null;

            // Tiny, Small and Medium share one image resource, and Large has its own. Any other
            // Scale value leaves the key null and clears the image instead of keeping the old one.
            switch (this.Scale)
            {
                case SimpleStatusViewerScale.Tiny:
                case SimpleStatusViewerScale.Small:
                case SimpleStatusViewerScale.Medium:
                    resourceKeyName = "EncryptionUnmatch_tsm";
                    break;
                case SimpleStatusViewerScale.Large:
                    resourceKeyName = "EncryptionUnmatch_l";
                    break;
                default:
                    break;
            }

            System.Windows.Media.ImageSource image = null;

            if (resourceKeyName != null)
            {
                // FindResource searches this control's resources and then up the tree, and throws
                // if the key is not found. Both keys must therefore exist in scope for the scales
                // that use them.
                image = (System.Windows.Media.ImageSource)this.FindResource(resourceKeyName);
            }

            this.encryptionUnmatchImage.Source = image;
        }

        /// <summary>
        /// コーデック不整合を表示する文言を更新する
        /// </summary>
        private void UpdateCodecUnmatchText()
        {
            string text = string.Empty;

            // Tiny and Small split the wording over two lines with a newline, and Medium and Large
            // keep it on one line. Any unlisted Scale leaves the text empty.
            switch (this.Scale)
            {
                case SimpleStatusViewerScale.Tiny:
                case SimpleStatusViewerScale.Small:
                    text = "CODEC\nUNMATCH";
                    break;
                case SimpleStatusViewerScale.Medium:
                case SimpleStatusViewerScale.Large:
                    text = "CODEC UNMATCH";
                    break;
                default:
                    break;
            }

            this.codecUnmatchText.Text = text;
        }
    }
}
