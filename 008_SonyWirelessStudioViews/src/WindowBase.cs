using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Base of the program's dialogs: the title bar of WindowBaseTemplate (WindowBaseResourceClass.xaml),
    /// moved by dragging anywhere on the window.
    /// </summary>
    public class WindowBase : Window
    {
        /// <summary>
        /// Whether the user may close the window with its close button, menu or Alt+F4.
        /// </summary>
        public static readonly DependencyProperty IsClosableProperty =
            DependencyProperty.Register("IsClosable", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));

        /// <summary>
        /// A fixed-size window that fits its content.
        /// </summary>
        public WindowBase()
            : this(false, true)
        {
        }

        /// <summary>
        /// Initializes the window.
        /// </summary>
        /// <param name="isResizable">whether the user may resize the window</param>
        /// <param name="isSizeToContent">whether the window fits its content</param>
        public WindowBase(bool isResizable, bool isSizeToContent)
        {
            this.ResizeMode = isResizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            this.SizeToContent = isSizeToContent ? SizeToContent.WidthAndHeight : SizeToContent.Manual;
            this.ShowInTaskbar = false;
            this.SetResourceReference(StyleProperty, "WindowBaseStyle");
        }

        public bool IsClosable
        {
            get { return (bool)this.GetValue(IsClosableProperty); }
            set { this.SetValue(IsClosableProperty, value); }
        }

        /// <summary>
        /// Sets the title shown in the title bar.
        /// </summary>
        public void SetWindowTitle(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Leaves closing to the window's own code: the title bar's close controls are disabled and the
        /// system menu removed.
        /// </summary>
        public void SetUnClosable()
        {
            this.IsClosable = false;
            this.DisableSystemMenu();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            if (!this.IsClosable)
            {
                this.DisableSystemMenu();
            }
        }

        /// <summary>
        /// An OK button of a dialog: the dialog closes with true; the button's command, if any,
        /// runs after this.
        /// </summary>
        protected void DialogOKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// A view-model of a window may keep it open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && this.DataContext is WindowViewModelBase viewModel && !viewModel.OnClosingWindow())
            {
                e.Cancel = true;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled && e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
