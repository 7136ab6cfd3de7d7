/*
 * Builds a one-line auto-connect status text, such as "Auto connect: Connecting, <detail>", from
 * the model's auto-connect status and keeps it current. Two settings are read once in the
 * constructor: whether the status is visible at all, and whether the Suspended state gets its own
 * word. When the status is not visible, Value stays empty and no change handler is attached.
 * Otherwise the handler attached in the constructor rebuilds the text on the UI thread on each
 * Changed event, and Cleanup detaches it.
 */
#nullable enable
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class AutoConnectStatusViewModel : ViewModelBase
    {
        public AutoConnectStatusViewModel()
        {
            var serviceLocator = Context.Instance.ModelLocator;

            _autoConnectStatus = serviceLocator.GetInstance<IAutoDeviceConnector>().Status;

            _visible = serviceLocator.GetInstance<IDwlNc>().General.AutoConnectVisible;

            var dc = serviceLocator.GetInstance<IDeveloperConfiguration>();
            // Suspended is shown as its own word only when this developer flag is set; the flag
            // defaults to false when it is not configured.
            if (dc.GetBool("AutoConnect", "SuspendedStatusEnabled", false))
            {
                _visibleSuspended = true;
            }

            _value = CreateValue();
            if (_visible) // Weak-Event-Pattern でTextを書き換えるので。
            {
                WeakEventManager<IAutoConnectStatus, EventArgs>.AddHandler(_autoConnectStatus, nameof(_autoConnectStatus.Changed), AutoConnectStatus_Changed);
            }
        }

        /// <inheritdoc/>
        public override void Cleanup()
        {
            if (_visible)
            {
                WeakEventManager<IAutoConnectStatus, EventArgs>.RemoveHandler(_autoConnectStatus, nameof(_autoConnectStatus.Changed), AutoConnectStatus_Changed);
            }

            base.Cleanup();
        }

        /// <summary>
        /// テキストを設定／取得します。（checked）
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;

                    RaisePropertyChanged(nameof(Value));
                }
            }
        }

        /// <summary>
        /// Example: Brief Suspended with the flag off and DetailText "scan" gives "Auto connect:
        /// Idle, scan". A null or empty DetailText adds nothing. A Brief value outside the four
        /// cases leaves just "Auto connect: ".
        /// </summary>
        private string CreateValue()
        {
            string value = string.Empty;
            if (_visible)
            {
                value = "Auto connect: ";

                switch (_autoConnectStatus.Brief)
                {
                    case AutoConnectStatusBrief.Disabled:
                        value += "Disabled";
                        break;
                    case AutoConnectStatusBrief.Idle:
                        value += "Idle";
                        break;
                    case AutoConnectStatusBrief.Connecting:
                        value += "Connecting";
                        break;
                    case AutoConnectStatusBrief.Suspended:
                        if (_visibleSuspended)
                        {
                            value += "Suspended";
                        }
                        else
                        {
                            value += "Idle";
                        }
                        break;
                }
                var detailText = _autoConnectStatus.DetailText;
                if (!string.IsNullOrEmpty(detailText))
                {
                    value += $", {detailText}";
                }
            }
            return value;
        }

        private void UpdateValue()
        {
            // Assigning through the setter means PropertyChanged is raised only when the rebuilt
            // text differs from the current one.
            Value = CreateValue();
        }

        /// <summary>
        /// Rebuilding is queued to the UI thread, because Value raises PropertyChanged for
        /// bindings.
        /// </summary>
        private void AutoConnectStatus_Changed(object? sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => UpdateValue());
        }

        private readonly IAutoConnectStatus _autoConnectStatus;
        /// <summary>
        /// _visible is fixed at construction, so the handler is added in the constructor and
        /// removed in Cleanup under the same condition.
        /// </summary>
        private readonly bool _visible;
        private readonly bool _visibleSuspended;
        private string _value = string.Empty;
    }
}
