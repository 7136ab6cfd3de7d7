/*
 * Tracks whether one receiver's Dante device is disabled, unmonitored or monitoring a channel, and
 * reports each change through StateChanged. The constructor subscribes to the controller, the
 * Dante ID property and the receiver status, then finds the device through the provider. Those
 * notifications, and the device's Enabled, channel and IP events, all lead to UpdateState, which
 * rebuilds the state from scratch. Shared fields are guarded by _sync, while events and alerts are
 * raised outside the lock. ToggleMonitoredChannelAsync asks the controller for a new channel and
 * waits for its completion event, and Cleanup detaches everything once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class DeviceDanteSetting : IDeviceDanteSetting
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly object _sync = new object();
        private readonly IDanteController _danteController;
        private readonly IDanteDeviceProvider _danteDeviceProvider;
        /// <summary>
        /// Disabled matches what CreateNewState returns while no usable device is known.
        /// </summary>
        private DeviceDanteState _state = DeviceDanteState.Disabled;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "")]
        private readonly IReceiverStatus _deviceStatus;
        private readonly IDeviceProperty<string> _danteIDProperty;
        private readonly IDeviceNameProperty _deviceNameProperty;
        /// <summary>
        /// This flag turns true the first time the state becomes enabled while the controller is
        /// online. ChangingOnlineModeEnded re-adds the monitoring-disabled alert only after that
        /// has happened.
        /// </summary>
        private bool _becomeEnabledOnce = false;

        public DeviceDanteSetting(IReceiverStatus deviceStatus, IDeviceProperty<string> danteIDProperty, IDeviceNameProperty deviceNameProperty)
        {
            if (deviceStatus == null)
            {
                throw new ArgumentNullException("deviceStatus");
            }
            if (danteIDProperty == null)
            {
                throw new ArgumentNullException("danteIDProperty");
            }
            if (deviceNameProperty == null)
            {
                throw new ArgumentNullException("deviceNameProperty");
            }

            _deviceStatus = deviceStatus;
            _danteIDProperty = danteIDProperty;
            _deviceNameProperty = deviceNameProperty;
            _danteController = ServiceLocator.GetInstance<IDanteController>();
            _danteDeviceProvider = ServiceLocator.GetInstance<IDanteDeviceProvider>();

            // WeakEventManager keeps the subscription without letting the controller hold this
            // object alive.
            WeakEventManager<IDanteController, EventArgs>.AddHandler(_danteController, "ChangingOnlineModeEnded", DanteController_ChangingOnlineModeEnded);
            PropertyChangedEventHelper.ObserveWeakly(_danteIDProperty, DanteIDProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(_deviceStatus, DeviceStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(_deviceStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);

            // If the provider returns null here, DanteDevice stays null and nothing changes, so
            // the state stays Disabled. Otherwise the setter computes the first real state.
            UpdateDanteDevice();
        }

        public event EventHandler<GenericEventArgs<DeviceDanteState>> StateChanged;

        public DeviceDanteState State
        {
            get
            {
                lock (_sync)
                {
                    return _state;
                }
            }
            // Only the swap runs under the lock. The comparison, logging, StateChanged and alert
            // work run after it, so subscribers are not called while _sync is held.
            private set
            {
                DeviceDanteState oldState;
                lock (_sync)
                {
                    oldState = _state;
                    _state = value;
                }

                if (oldState != value)
                {
                    Log.Info(string.Format("{{ {0} }} -> {{ {1} }}", oldState, value));

                    StateChanged?.Invoke(this, new GenericEventArgs<DeviceDanteState>(value));

                    // If Enabled is the same on both sides, for example when only the channel
                    // moves, StateChanged still fires but the alert and news below are skipped.
                    if (oldState.Enabled != value.Enabled)
                    {
                        // The alert is only kept in step while the controller is online and the
                        // Dante system is available. Otherwise it is left as it is.
                        if (_danteController.Online && _danteController.DanteSystemStatus == DanteSystemStatus.Available)
                        {
                            // Passing !value.Enabled raises the DanteMonitoringDisabled alert when
                            // monitoring turns off and clears it when monitoring turns on.
                            _deviceStatus.AlertStatus.Update(DeviceAlertType.DanteMonitoringDisabled, !value.Enabled);
                            if (value.Enabled)
                            {
                                SendNews(MessageLogEventType.DanteTransmitterSettingEnabledChangedToOn);
                            }
                        }

                        if (_becomeEnabledOnce == false && value.Enabled && _danteController.Online)
                        {
                            _becomeEnabledOnce = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order, and the first failure returns Disabled: receiver not alive, no
        /// device, device not enabled, no IP address, or an IP that matches neither receiver
        /// address. Only a device that passes every check becomes Unmonitored or Monitored.
        /// </summary>
        private DeviceDanteState CreateNewState()
        {
            if (_deviceStatus.Alive == false)
            {
                return DeviceDanteState.Disabled;
            }

            var device = DanteDevice;
            if (device == null)
            {
                return DeviceDanteState.Disabled;
            }

            if (device.Enabled == false)
            {
                return DeviceDanteState.Disabled;
            }

            var myAddr = device.IPAddress;
            if (myAddr == null)
            {
                // The device is asked to fetch its address. If it then raises IPAddressChanged,
                // the handler rebuilds the state.
                device.StartUpdateIPAddress();
                return DeviceDanteState.Disabled;
            }

            if (!DanteIPAddressMatch(myAddr))
            {
                return DeviceDanteState.Disabled;
            }

            var channelIndex = device.MonitoredChannelIndex;
            // For example, -1 gives Unmonitored and 2 gives Monitored(2).
            if (channelIndex < 0)
            {
                return DeviceDanteState.Unmonitored;
            }
            else
            {
                return DeviceDanteState.Monitored(channelIndex);
            }
        }

        /// <summary>
        /// Every change handler ends here. The state is always rebuilt in full rather than adjusted
        /// from the old one.
        /// </summary>
        private void UpdateState()
        {
            State = CreateNewState();
        }

        private bool DanteIPAddressMatch(string ipAddress)
        {
            if (ipAddress == null || ipAddress == string.Empty || ipAddress == "0.0.0.0" || ipAddress == "255.255.255.255" )
            {
                return false;
            }

            var danteIPAddress = _deviceStatus.CommonStatus.DanteIPAddress?.ToString() ?? string.Empty;
            if (ipAddress == danteIPAddress)
            {
                return true;
            }

            var redundantIPAddress = _deviceStatus.CommonStatus.RedundantIPAddress?.ToString() ?? string.Empty;
            return ipAddress == redundantIPAddress;
        }

        public Task<ITaskResult> ToggleMonitoredChannelAsync(int channelIndex)
        {
            // The Dante name is read on the calling thread, before the task starts.
            var channel = new DanteChannelInfo
            {
                DanteName = _danteIDProperty.Value,
                ChannelIndex = channelIndex
            };

            // The body runs on the thread pool. The handler is attached before the request, so an
            // end event raised during RequestSetChannel is still caught.
            return Task.Run<ITaskResult>(() =>
            {
                var coreTaskEnd = false;
                var coreTaskResult = false;
                EventHandler<GenericEventArgs<bool>> handler = (s, e) =>
                {
                    coreTaskResult = e.Content;
                    coreTaskEnd = true;
                };

                try
                {
                    _danteController.SetChannelEnded += handler;

                    var res = _danteController.RequestSetChannel(channel);
                    if (res == RequestSetChannelResult.Success)
                    {
                        // After a successful request, the loop polls every 10 ms and returns only
                        // once SetChannelEnded has reported.
                        while (!coreTaskEnd)
                        {
                            System.Threading.Thread.Sleep(10);
                        }

                        // A false completion result falls through to the error news below.
                        if (coreTaskResult)
                        {
                            return TaskResultConstants.Complete;
                        }
                    }
                    else if (res == RequestSetChannelResult.Busy)
                    {
                        // Busy returns Ignored without any news. Any other request result, like a
                        // failed completion, sends an error naming the channel and returns
                        // UnspecifiedError.
                        return TaskResultConstants.Ignored;
                    }

                    SendNews(MessageLogEventType.DanteTransmitterMonitoringChannelChangedToSpecifiedChannelMonitoringError, channelIndex);
                    return TaskResultConstants.UnspecifiedError;
                }
                finally
                {
                    // The handler is detached on every path, so this call's closure is not left on
                    // the controller.
                    _danteController.SetChannelEnded -= handler;
                }
            });
        }

        private bool _disposed;
        private bool IsDisposed
        {
            get
            {
                lock (_sync)
                {
                    return _disposed;
                }
            }
        }

        #region ICleanup メンバー

        /// <summary>
        /// The flag is set under the lock, so a second call returns early. Clearing DanteDevice
        /// afterwards unsubscribes the device events, and the setter skips UpdateState because the
        /// object is already disposed.
        /// </summary>
        public void Cleanup()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
            }

            DanteDevice = null;

            WeakEventManager<IDanteController, EventArgs>.RemoveHandler(_danteController, "ChangingOnlineModeEnded", DanteController_ChangingOnlineModeEnded);
            PropertyChangedEventHelper.UnobserveWeakly(_danteIDProperty, DanteIDProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(_deviceStatus, DeviceStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(_deviceStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
        }

        #endregion

        private IDanteDevice _danteDevice;
        /// <summary>
        /// The setter moves the three device event subscriptions from the old device to the new one
        /// under the lock. It then rebuilds the state outside the lock, unless the object is
        /// disposed.
        /// </summary>
        private IDanteDevice DanteDevice
        {
            get
            {
                lock (_sync)
                {
                    return _danteDevice;
                }
            }
            set
            {
                var changed = false;
                lock (_sync)
                {
                    // Assigning the same instance again changes nothing and does not rebuild the
                    // state.
                    if (_danteDevice != value)
                    {
                        changed = true;
                        if (_danteDevice != null)
                        {
                            _danteDevice.EnabledChanged        -= DanteDevice_EnabledChanged;
                            _danteDevice.MonitoredChannelIndexChanged -= DanteDevice_MonitoredChannelIndexChanged;
                            _danteDevice.IPAddressChanged      -= DanteDevice_IPAddressChanged;
                        }
                        _danteDevice = value;
                        if (_danteDevice != null)
                        {
                            _danteDevice.EnabledChanged        += DanteDevice_EnabledChanged;
                            _danteDevice.MonitoredChannelIndexChanged += DanteDevice_MonitoredChannelIndexChanged;
                            _danteDevice.IPAddressChanged      += DanteDevice_IPAddressChanged;
                        }
                    }
                }

                if (changed)
                {
                    if (!IsDisposed)
                    {
                        UpdateState();
                    }
                }
            }
        }

        private void UpdateDanteDevice()
        {
            // An empty Dante ID, or one marked IsNoFunction, means there is no device. This runs
            // again whenever the ID's Value or IsNoFunction changes.
            if (_danteIDProperty.IsNoFunction == false && _danteIDProperty.Value != string.Empty)
            {
                DanteDevice = _danteDeviceProvider.GetDevice(_danteIDProperty.Value);
            }
            else
            {
                DanteDevice = null;
            }
        }

        /// <summary>
        /// Going online re-adds the alert only if the state is disabled, it was enabled online
        /// before, and the device is missing or not enabled. Going offline always removes the
        /// alert.
        /// </summary>
        private void DanteController_ChangingOnlineModeEnded(object sender, EventArgs e)
        {
            if (_danteController.Online)
            {
                if (!State.Enabled && _becomeEnabledOnce && DanteDevice?.Enabled != true)
                {
                    _deviceStatus.AlertStatus.Add(DeviceAlertType.DanteMonitoringDisabled);
                }
            }
            else
            {
                _deviceStatus.AlertStatus.Remove(DeviceAlertType.DanteMonitoringDisabled);
            }
        }

        private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Among receiver status changes, only Alive affects the state.
            if (e.PropertyName == "Alive")
            {
                UpdateState();
            }
        }

        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both addresses feed DanteIPAddressMatch, so a change to either one can switch
                // the state.
                case "DanteIPAddress":
                case "RedundantIPAddress":
                    UpdateState();
                    break;
            }
        }

        private void DanteIDProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                case "IsNoFunction":
                    UpdateDanteDevice();
                    break;
            }
        }

        /// <summary>
        /// The three device handlers ignore their payload and rebuild the state from the device's
        /// current values.
        /// </summary>
        private void DanteDevice_EnabledChanged(object sender, GenericEventArgs<bool> e)
        {
            UpdateState();
        }

        private void DanteDevice_MonitoredChannelIndexChanged(object sender, GenericEventArgs<int> e)
        {
            UpdateState();
        }

        private void DanteDevice_IPAddressChanged(object sender, GenericEventArgs<string> e)
        {
            UpdateState();
        }

        private void SendNews(MessageLogEventType eventType)
        {
            // The messenger is resolved on each call, and the message carries the device's display
            // name.
            var newsMessenger = ServiceLocator.GetInstance<INewsMessenger>();
            newsMessenger.SendNow(eventType, _deviceNameProperty.DisplayName);
        }

        private void SendNews(MessageLogEventType eventType, int channelIndex)
        {
            var newsMessenger = ServiceLocator.GetInstance<INewsMessenger>();
            // AlertLogUtility formats the channel index into the text that goes with the message.
            newsMessenger.SendNow(eventType, _deviceNameProperty.DisplayName, AlertLogUtility.MakeChannelString(channelIndex));
        }
    }
}
