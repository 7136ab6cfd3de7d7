using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// Helpers for windows.
    /// </summary>
    public static class WindowExtension
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Shows the window as a modal dialog and keeps it on DialogStack while it is open. It leaves
        /// the stack as soon as it is closed, so a dialog its view-model opens while closing it is not
        /// given a closed owner.
        /// </summary>
        public static bool? ShowDialogEx(this Window window)
        {
            EventHandler closed = (sender, e) => RemoveFromDialogStack(window);
            DialogStack.Instance.Push(window);
            window.Closed += closed;
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                window.Closed -= closed;
                RemoveFromDialogStack(window);
            }
        }

        private static void RemoveFromDialogStack(Window window)
        {
            if (DialogStack.Instance.Count > 0 && DialogStack.Instance.Peek() == window)
            {
                DialogStack.Instance.Pop();
            }
        }

        /// <summary>
        /// Removes the system menu, and with it the caption's close button and Alt+F4. Needs the
        /// window handle, so it is called from OnSourceInitialized or later.
        /// </summary>
        public static void DisableSystemMenu(this Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~WS_SYSMENU);
        }

        /// <summary>
        /// The window's type and title, for the log.
        /// </summary>
        public static string ToLogString(this Window window)
        {
            return string.Format("{0}[{1}]", window.GetType().Name, window.Title);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
