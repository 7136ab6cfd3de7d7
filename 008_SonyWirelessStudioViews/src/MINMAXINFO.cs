/*
 * Managed layout of the Win32 MINMAXINFO structure; the five POINT fields must stay in this order
 * to marshal correctly.
 */
using System.Windows;
using System.Windows.Interop;

namespace Sony.WirelessStudio.Views
{
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}
