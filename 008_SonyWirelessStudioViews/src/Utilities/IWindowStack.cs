/*
 * Contract for a last-in-first-out collection of WPF windows, with Push, Pop and Peek.
 */
using System.Windows;
using System.Windows.Threading;

namespace Sony.WirelessStudio.Views.Utilities
{
    public interface IWindowStack
    {
        void Push(Window window);

        void Pop();

        Window Peek();
    }
}
