/*
 * Colours a canvas from the XAML to show whether word sync uses an internal or external source.
 * The sync mode and the lock status are separate dependency properties, and a change to either one
 * goes through its callback to the same UpdateUI. UpdateUI reads both values each time, so setting
 * them in either order ends with the same brush.
 */
using Sony.WirelessStudio.Fundamental;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// WordSyncIndicator.xaml 的交互逻辑
    /// </summary>
    public partial class WordSyncIndicator : UserControl
    {
        public static readonly DependencyProperty WordSyncProperty = DependencyProperty.Register("WordSync", typeof(WordSync), typeof(WordSyncIndicator), new FrameworkPropertyMetadata(WordSync.Unknown, OnWordSyncChanged));

        public WordSync WordSync
        {
            get => (WordSync)GetValue(WordSyncProperty);
            set => SetValue(WordSyncProperty, value);
        }

        /// <summary>
        /// Both properties default to Unknown, so nothing is drawn until one of them is set to a
        /// different value.
        /// </summary>
        public static readonly DependencyProperty WordSyncStatusProperty = DependencyProperty.Register("WordSyncStatus", typeof(WordSyncStatus), typeof(WordSyncIndicator), new FrameworkPropertyMetadata(WordSyncStatus.Unknown, OnWordSyncStatusChanged));

        public WordSyncStatus WordSyncStatus
        {
            get => (WordSyncStatus)GetValue(WordSyncStatusProperty);
            set => SetValue(WordSyncStatusProperty,value);
        }
        public WordSyncIndicator()
        {
            InitializeComponent();
        }

        static void OnWordSyncChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 更新UI显示
            if (!(d is WordSyncIndicator obj)) return;
            obj.UpdateUI();
        }

        static void OnWordSyncStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 更新UI显示
            if (!(d is WordSyncIndicator obj)) return;
            obj.UpdateUI();
        }

        /// <summary>
        /// Internal always gives the internal brush, whatever the status. Auto follows the lock
        /// state: Unlock gives the internal brush and Lock gives the external one. External gives
        /// the external brush whether it is locked or unlocked.
        /// </summary>
        void UpdateUI()
        {
            Brush brush = null;
            if (WordSync == WordSync.Internal)
            {
                brush = (Brush)FindResource("InternalBrush");
            }
            else
            {
                if (WordSync == WordSync.Auto && WordSyncStatus == WordSyncStatus.Unlock)
                {
                    brush = (Brush)FindResource("InternalBrush");
                }
                else if (WordSync == WordSync.Auto && WordSyncStatus == WordSyncStatus.Lock)
                {
                    brush = (Brush)FindResource("ExternalBrush");
                }
                else if (WordSync == WordSync.External && WordSyncStatus == WordSyncStatus.Lock)
                {
                    brush = (Brush)FindResource("ExternalBrush");
                }
                else if(WordSync == WordSync.External && WordSyncStatus == WordSyncStatus.Unlock)
                {
                    brush = (Brush)FindResource("ExternalBrush");
                }
            }
            // Any other pair, such as Auto with status Unknown or mode Unknown, leaves brush null,
            // which clears the background instead of keeping the previous brush.
            this.canvas.Background = brush;
        }
    }
}
