/*
 * Works out whether one receiver channel is monitored over Dante, from the device's Dante state
 * and its diversity setting. The constructor computes the first status and then subscribes weakly
 * to Dante StateChanged and to diversity Value changes. Each event recomputes the status through
 * GetCurrentStatus and assigns it to Status, whose setter raises StatusChanged only when the value
 * differs. The status is held as an int so Interlocked can read and swap it. ChangeAsync only asks
 * the device to toggle monitoring, and Cleanup removes both subscriptions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
#pragma warning disable CS0067
namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Dante Monitoring service
    /// </summary>
    internal class DanteMonitoringSetting : ObservableObject, IDanteMonitoringSetting, ICleanup
    {
        /// <summary>
        /// Compared with ChannelType values and with the device's MonitoredChannelIndex, so it uses
        /// the same numbering.
        /// </summary>
        private readonly int _receiverChannelIndex;
        private readonly IDeviceProperty<DiversitySetting> _diversitySettingProperty;
        private readonly IDeviceDanteSetting _deviceDanteSetting;
        /// <summary>
        /// Current status
        /// </summary>
        private int _statusAsInt;

        /// <summary>
        /// Fields are set before GetCurrentStatus reads them, and the first status is computed
        /// before subscribing, so no StatusChanged is raised for it.
        /// </summary>
        public DanteMonitoringSetting(int receiverChannelIndex, IDeviceProperty<DiversitySetting> diversitySettingProperty, IDeviceDanteSetting deviceDanteSetting) 
        {
            if (diversitySettingProperty == null)
            {
                throw new ArgumentNullException(nameof(diversitySettingProperty));
            }
            if (deviceDanteSetting == null)
            {
                throw new ArgumentException(nameof(deviceDanteSetting));
            }

            _receiverChannelIndex = receiverChannelIndex;
            _diversitySettingProperty = diversitySettingProperty;
            _deviceDanteSetting = deviceDanteSetting;
            // set current status
            _statusAsInt = ToInt(GetCurrentStatus());
            // observe dante setting changes
            WeakEventManager<IDeviceDanteStatus, GenericEventArgs<DeviceDanteState>>.AddHandler((IDeviceDanteStatus)_deviceDanteSetting, "StateChanged", DeviceDanteSetting_StateChanged);
            // observe diversity setting changes
            PropertyChangedEventHelper.ObserveWeakly(_diversitySettingProperty, DiversitySettingProperty_PropertyChanged);
        }

        /// <see cref="IDanteMonitoringSetting.Cleanup"/>
        public void Cleanup()
        {
            // Removes the same two handlers the constructor added; after this, Status stops
            // following the device.
            WeakEventManager<IDeviceDanteStatus, GenericEventArgs<DeviceDanteState>>.RemoveHandler((IDeviceDanteStatus)_deviceDanteSetting, "StateChanged", DeviceDanteSetting_StateChanged);
            PropertyChangedEventHelper.UnobserveWeakly(_diversitySettingProperty, DiversitySettingProperty_PropertyChanged);
        }

        /// <see cref="IDanteMonitoringSetting.Status"/>
        public DanteMonitoringStatus Status
        {
            get
            {
                // CompareExchange with value and comparand both 0 leaves the field as it was and
                // returns it, which gives an atomic read.
                return ToDanteMonitoringStatus(Interlocked.CompareExchange(ref _statusAsInt, 0, 0));
            }
            set
            {
                int newStatusAsInt = ToInt(value);
                // Returns the previous value, so the event fires only on a real change: Off
                // followed by Off raises nothing, Off followed by On raises it once.
                int oldStatusAsInt = Interlocked.CompareExchange(ref _statusAsInt, newStatusAsInt, _statusAsInt);
                if (newStatusAsInt != oldStatusAsInt)
                {
                    StatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <see cref="IDanteMonitoringSetting.StatusChanged"/>
        public event EventHandler StatusChanged;

        /// <see cref="IDanteMonitoringSetting.ChangeAsync"/>
        public Task<ITaskResult> ChangeAsync()
        {
            // Status is not set here; it changes only when the device later raises StateChanged.
            return _deviceDanteSetting.ToggleMonitoredChannelAsync(_receiverChannelIndex);
        }

        private DanteMonitoringStatus GetCurrentStatus()
        {
            // Checked before the link state, so channel B reports Disabled in 1ch 4-diversity even
            // while Dante is enabled.
            if (_receiverChannelIndex == (int)ChannelType.B && _diversitySettingProperty.Value == DiversitySetting._1Ch4Diver)
            {
                return DanteMonitoringStatus.Disabled;
            }
            DeviceDanteState danteState = _deviceDanteSetting.State;
            if (!danteState.Enabled)
            {
                return DanteMonitoringStatus.Disabled;
            }

            // Example with receiver index 0 and Dante enabled: monitored index 2 gives On, 0 gives
            // On, 1 gives Off, and -1 gives Off.
            switch (danteState.MonitoredChannelIndex)
            {
                // Diversity covers both channels, so every receiver channel reports On.
                case (int)ChannelType.Diversity:
                    // special case
                    return DanteMonitoringStatus.On;

                default:
                    if (danteState.MonitoredChannelIndex < 0 || danteState.MonitoredChannelIndex != _receiverChannelIndex)
                    {
                        return DanteMonitoringStatus.Off;
                    }
                    break;
            }
            return DanteMonitoringStatus.On;
        }

        /// <summary>
        /// The enum is converted to int because the Interlocked calls above work on an int field.
        /// </summary>
        private static int ToInt(DanteMonitoringStatus status)
        {
            return (int)status;
        }

        private static DanteMonitoringStatus ToDanteMonitoringStatus(int statusAsInt)
        {
            return (DanteMonitoringStatus)statusAsInt;
        }

        private void DeviceDanteSetting_StateChanged(object sender, GenericEventArgs<DeviceDanteState> e)
        {
            // Assigns through the setter so that an unchanged result raises no StatusChanged.
            Status = GetCurrentStatus();
        }

        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes affect the result, so other property notifications are ignored.
            if (e.PropertyName == nameof(IDeviceProperty<DiversitySetting>.Value))
            {
                Status = GetCurrentStatus();
            }
        }

  }

    /// <summary>
    /// Channel indexes of a receiver as Dante monitoring counts them; Diversity stands for both
    /// channels of one device together.
    /// </summary>
    internal enum ChannelType
    {
        /// <summary>
        /// Cast to int and compared with the receiver index and MonitoredChannelIndex, so these
        /// numbers follow the device's channel indexing.
        /// </summary>
        A = 0,
        B = 1,
        Diversity = 2,
    }
}
