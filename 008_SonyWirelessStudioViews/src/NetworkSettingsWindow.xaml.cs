/*
 * Gives the settings window its own maximize handling through a native message hook. When
 * WM_GETMINMAXINFO arrives, the hook places the maximized window and sizes it to the working area
 * of whichever monitor holds the window, and records that area's size. When WM_SIZE reports a
 * maximize, MaxWidth and MaxHeight are clamped to the recorded size. window_StateChanged lifts the
 * clamp when the window leaves the maximized state, and both buttons just close the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// NetworkSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkSettingsWindow : WindowBase
    {
        private const int WM_SIZE = 0x0005;
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int SIZE_MAXIMIZED = 2;

        private double MaximizeLimitWidth;
        private double MaximizeLimitHeight;

        public NetworkSettingsWindow()
        {
            InitializeComponent();
            // The hook needs the native window handle, which exists only from SourceInitialized
            // on, not in the constructor.
            SourceInitialized += window_SourceInitialized;
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    
        private void window_SourceInitialized(object sender, EventArgs e)
        {
            var hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // Without an HwndSource, no hook is added and the window keeps the default maximize
            // behaviour.
            if (hwndSource == null) { return; }
            hwndSource.AddHook(WindowProc);
        }

        
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SIZE)
            {
                // Windows sends WM_GETMINMAXINFO before sizing a window, so the limits recorded
                // there are normally in place when the maximize arrives.
                if(wParam.ToInt32() == SIZE_MAXIMIZED)
                {
                    this.MaxWidth = MaximizeLimitWidth;
                    this.MaxHeight = MaximizeLimitHeight;
                }
            }
            else if (msg == (int)WM_GETMINMAXINFO)
            {
                WmGetMinMaxInfo(hwnd, lParam);
            }
            // handled is never set, so WPF still processes both messages after this hook runs.
            return (IntPtr)0;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            System.Windows.Forms.Screen objScrn = System.Windows.Forms.Screen.FromHandle(hwnd);
            System.Drawing.Rectangle objWorkingRect = objScrn.WorkingArea;
            System.Drawing.Rectangle objScreenRect = objScrn.Bounds;
            // スタートバーの一体型対応のため、マルチディスプレイのそれぞれのサイズから最大化サイズを計算する。
            mmi.ptMaxPosition.x = Math.Abs(objWorkingRect.Left - objScreenRect.Left);
            mmi.ptMaxPosition.y = Math.Abs(objWorkingRect.Top - objScreenRect.Top);
            mmi.ptMaxSize.x = Math.Abs(objWorkingRect.Right - objWorkingRect.Left);
            mmi.ptMaxSize.y = Math.Abs(objWorkingRect.Bottom - objWorkingRect.Top);

            // Windows only uses the new values once the changed structure is written back through
            // lParam.
            Marshal.StructureToPtr(mmi, lParam, true);

            // Kept for the WM_SIZE branch, which applies these values as MaxWidth and MaxHeight.
            MaximizeLimitWidth = objWorkingRect.Width;
            MaximizeLimitHeight = objWorkingRect.Height;
        }

        /// <summary>
        /// 最大化ボタンが押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_StateChanged(object sender, EventArgs e)
        {
            // Restoring or minimizing sets both limits back to infinity, so the clamp from
            // maximizing does not restrict normal resizing.
            if (this.WindowState != WindowState.Maximized)
            {
                this.MaxWidth = double.PositiveInfinity;
                this.MaxHeight = double.PositiveInfinity;
            }
        }

    }
}
