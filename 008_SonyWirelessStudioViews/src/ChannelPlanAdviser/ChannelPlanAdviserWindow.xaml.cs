using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// The steps of the channel plan adviser (ChannelPlanAdviserViewModel).
    /// </summary>
    public partial class ChannelPlanAdviserWindow : WindowBase
    {
        /// <summary>
        /// Whether the view-model asked for the window to close (Finish, Abort), so the user is
        /// not asked again.
        /// </summary>
        private bool isClosingByViewModel;

        public ChannelPlanAdviserWindow()
            : base(true, true)
        {
            this.InitializeComponent();

            Messenger.Default.Register<SetWindowTitleMessage>(this, SetWindowTitleMessage.Token, message =>
            {
                if (message.WindowIdentifier == WindowIdentifiers.ChannelPlanAdviser)
                {
                    this.SetWindowTitle(message.TitleString);
                }
            });
            Messenger.Default.Register<CloseChannelPlanAdviserWindowMessage>(this, CloseChannelPlanAdviserWindowMessage.Token, message =>
            {
                this.IsNeedUpdateSpectrumAnalyzer = message.IsCloseWithUpdate;
                this.isClosingByViewModel = true;
                this.Close();
            });
        }

        /// <summary>
        /// Whether the spectrum analyzer shows data the adviser has changed.
        /// </summary>
        public bool IsNeedUpdateSpectrumAnalyzer { get; private set; }

        private ChannelPlanAdviserViewModel ViewModel => this.DataContext as ChannelPlanAdviserViewModel;

        /// <summary>
        /// Closing the window another way asks the view-model, which may keep it open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && !this.isClosingByViewModel && this.ViewModel != null)
            {
                bool isCloseWithUpdate;
                if (this.ViewModel.IsWindowClosable(out isCloseWithUpdate))
                {
                    this.IsNeedUpdateSpectrumAnalyzer = isCloseWithUpdate;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            this.ViewModel?.Close();
            this.ViewModel?.Cleanup();
            base.OnClosed(e);
        }
    }
}
