/*
 * Settings window for the RF chart that reacts to messages on the default MvvmLight messenger: it
 * closes or retitles itself when a matching message arrives, and on closing it reports which of
 * the two variants, grapher or analyzer, went away.
 */
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.Controls;

namespace Sony.WirelessStudio.Views {
    /// <summary>
    /// RFChartDisplaySettingView.xaml
    /// </summary>
    public partial class RFChartDisplaySettingView : WindowBase {
        /// <summary>
        /// constructor
        /// </summary>
        public RFChartDisplaySettingView(bool isForGrapher) {
            this.InitializeComponent();
            this.IsForGrapher = isForGrapher;

            // Both variants receive every close message, so the flag comparison makes only the
            // matching instance close. Passing false means the messenger does not keep this window
            // alive through the handler.
            Messenger.Default.Register<CloseRFChartDisplaySettingViewMessage>(this, CloseRFChartDisplaySettingViewMessage.Token, (message) => {
                if (message.IsForGrapher == this.IsForGrapher) {
                    this.Close();
                }
            }, false);

            Messenger.Default.Register<SetWindowTitleMessage>(this, SetWindowTitleMessage.Token, (message) => {
                if (message.WindowIdentifier == WindowIdentifiers.RFChartDisplaySetting) {
                    string titleTail = this.IsForGrapher ? "RF Chart Grapher" : "RF Chart Analyzer";
                    this.SetWindowTitle(titleTail);
                }
            }, false);
        }

        private bool IsForGrapher {
            get;
        }

        private void window_Closed(object sender, EventArgs e) {
            Messenger.Default.Unregister<SetWindowTitleMessage>(this);
            // The flag goes with the message so listeners can tell which variant closed.
            var message = new OnClosedRFChartDisplaySettingViewMessage(this.IsForGrapher);
            Messenger.Default.Send(message, OnClosedRFChartDisplaySettingViewMessage.Token);
        }
    }
}
