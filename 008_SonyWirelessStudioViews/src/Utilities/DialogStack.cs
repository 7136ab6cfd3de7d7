using System.Collections.Generic;
using System.Windows;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// The modal dialogs open now, the innermost on top. ShowDialogEx pushes a dialog while it is
    /// shown, so a dialog opened from it can take it as owner.
    /// </summary>
    public sealed class DialogStack : IWindowStack
    {
        private readonly Stack<Window> windows = new Stack<Window>();

        private DialogStack()
        {
        }

        public static DialogStack Instance { get; } = new DialogStack();

        public int Count => this.windows.Count;

        public void Push(Window window)
        {
            this.windows.Push(window);
        }

        public void Pop()
        {
            this.windows.Pop();
        }

        public Window Peek()
        {
            return this.windows.Peek();
        }
    }
}
