/*
 * Hosts a progress dialog that blocks the usual ways of closing it. The system menu is disabled
 * once the window handle exists, and a message hook added on Loaded swallows Alt+F4. While the
 * window is open, SetProgressWindowTitleMessage retitles it. On close it cleans up its DataContext
 * and drops that registration. Size changes shift Top and Left by half the change, so the window
 * stays centred.
 */
using log4net;
using log4net.Config;
using Sony.WirelessStudio.Views.Utilities;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : WindowBase
    {
        static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        // ※visual studio で　#region コメントによる折り畳み機能を使ったままにしておくと、構文解釈に不具合が出るみたいなので、折り畳みはせずに残しておく。

        #region Method

        // public --------------------------------
        public ProgressWindow() : base(false, true)
        {
            Log.Info("");
            this.InitializeComponent();
            // The registration is keyed to this window and the message token, and it is removed in
            // OnClosed so the messenger stops calling a closed window.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ViewModels.Messaging.SetProgressWindowTitleMessage>(
                this, ViewModels.Messaging.SetProgressWindowTitleMessage.Token, (message) =>
                {
                    SetWindowTitle(message.TitleString);
                    SetUnClosable();
                });
        }

        // protected -------------------------------

        protected override void OnClosed(EventArgs e)
        {
            Utilities.CleanupUtility.Cleanup(this.DataContext);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<ViewModels.Messaging.SetProgressWindowTitleMessage>(this);
            base.OnClosed(e);
            Log.Info("OnClosed");
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            Sony.WirelessStudio.Views.Utilities.WindowExtension.DisableSystemMenu(this);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if (sizeInfo.HeightChanged)
            {
                // Moving by half the size difference keeps the centre fixed: growing from 200 to
                // 300 high reduces Top by 50.
                this.Top += (sizeInfo.PreviousSize.Height - sizeInfo.NewSize.Height) / 2.0;
            }
            if (sizeInfo.WidthChanged)
            {
                this.Left += (sizeInfo.PreviousSize.Width - sizeInfo.NewSize.Width) / 2.0;
            }
        }
        // internal -------------------------------
        // private --------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // The hook is added on Loaded, once the window's handle exists.
            source.AddHook(WndProc);
        }

        private const int WM_SYSKEYDOWN = 260;
        private const int VK_F4 = 115;
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSKEYDOWN)
            {
                // Alt+F4 arrives as WM_SYSKEYDOWN with VK_F4 in wParam. Setting handled stops WPF
                // from processing it, so that key does not close the window.
                if (wParam.ToInt32() == VK_F4)
                {
                    handled = true;
                }
            }
            return IntPtr.Zero;
        }

        #endregion
    }
}
