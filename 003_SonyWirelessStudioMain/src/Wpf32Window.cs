/*
 * Exposes a WPF window's native handle as a WinForms IWin32Window so it can own WinForms dialogs;
 * the handle is read once, at construction.
 */
using System.Windows;
using System.Windows.Interop;

namespace Sony.WirelessStudio.Main
{
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public nint Handle { get; private set; }

        public Wpf32Window(Window window)
        {
            Handle = new WindowInteropHelper(window).Handle;
        }
    }
}
