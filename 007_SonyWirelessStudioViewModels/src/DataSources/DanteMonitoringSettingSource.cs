/*
 * Exposes an on/off switch and an enabled flag for monitoring one receiver channel. Both follow
 * the monitoring setting the provider returns for that channel, and the global setting lock.
 * setChannelAndEvent must be called first: it wires weak handlers for the setting's StatusChanged
 * event and the lock's PropertyChanged. Both handlers lead to CheckLockSettingStatus, which either
 * disables the switch under a lock or reads the device status. Writing IsMonitorOn starts an
 * asynchronous change and then re-reads the status.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Constants;
using GalaSoft.MvvmLight.Threading;
using System;
using Sony.WirelessStudio.Toolkit;
using System.ComponentModel;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class DanteMonitoringSettingSource : ViewModelBase
    {
        /// <summary>
        /// Null until setChannelAndEvent is given a channel. The IsMonitorOn setter and both status
        /// checks do nothing while it is null.
        /// </summary>
        private IReceiverChannel Channel { get; set; }
        private bool _isMonitorOn = false;
        private bool _isEnabled = false;
        private IDanteMonitoringSettingProvider _monitoringSettingProvider;

        public bool IsEnabled { get { return _isEnabled; } }

        public bool IsMonitorOn
        {
            get
            {
                return _isMonitorOn;
            }
            set
            {
                // Without a channel the write is dropped and no notification is raised.
                if (Channel != null)
                {
                    if (_isMonitorOn != value)
                    {
                        // The asynchronous change starts before the field is set. When it
                        // finishes, CheckDanteStatus replaces _isMonitorOn with the status read
                        // back, which can undo the value set here.
                        UpdateUIStatus( value );
                        _isMonitorOn = value;
                        RaisePropertyChanged( "IsMonitorOn" );
                    }
                }
            }
        }

        public void setChannelAndEvent( IReceiverChannel ReceiverChannel )
        {
            _monitoringSettingProvider = Context.Instance.ModelLocator.GetInstance<IDanteMonitoringSettingProvider>();
            var settingLockSetting = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();

            // A null channel detaches the handlers from the previous channel and clears Channel.
            // IsMonitorOn and IsEnabled keep their last values.
            if (ReceiverChannel == null)
            {
                if (Channel != null)
                {
                    WeakEventManager<IDanteMonitoringSetting, EventArgs>.RemoveHandler( _monitoringSettingProvider.Request( Channel ), "StatusChanged", DanteMonitoringSetting_StatusChanged );
                    PropertyChangedEventHelper.UnobserveWeakly( settingLockSetting, SettingLockSetting_PropertyChanged );
                }
                Channel = ReceiverChannel;
                return;
            }

            if (Channel != null)
            {
                // Handlers for the previous channel are removed before the new ones are added, so
                // one instance does not listen to two channels.
                WeakEventManager<IDanteMonitoringSetting, EventArgs>.RemoveHandler( _monitoringSettingProvider.Request( Channel ), "StatusChanged", DanteMonitoringSetting_StatusChanged );
                PropertyChangedEventHelper.UnobserveWeakly( settingLockSetting, SettingLockSetting_PropertyChanged );
            }
            Channel = ReceiverChannel;
            WeakEventManager<IDanteMonitoringSetting, EventArgs>.AddHandler( _monitoringSettingProvider.Request( Channel ), "StatusChanged", DanteMonitoringSetting_StatusChanged );
            PropertyChangedEventHelper.ObserveWeakly( settingLockSetting, SettingLockSetting_PropertyChanged );
            // Brings both flags in line with the new channel at once instead of waiting for the
            // next event.
            CheckLockSettingStatus();
        }

        private void DanteMonitoringSetting_StatusChanged( object sender, EventArgs e )
        {
            // StatusChanged is handled on the UI thread and goes through the lock check. A locked
            // setting therefore stays disabled even when the device status changes.
            DispatcherHelper.CheckBeginInvokeOnUI( () =>
            {
                CheckLockSettingStatus();
            } );
        }

        private void CheckDanteStatus()
        {
            bool danteStatus = false;
            bool isEnable = false;

            if (Channel == null)
            {
                return;
            }

            // Mapping: On means on and enabled; Off means off but enabled;
            // anything else means off and disabled.
            switch (_monitoringSettingProvider.Request( Channel ).Status)
            {
                case DanteMonitoringStatus.Disabled:
                    danteStatus = false;
                    isEnable = false;
                    break;
                case DanteMonitoringStatus.Off:
                    danteStatus = false;
                    isEnable = true;
                    break;
                case DanteMonitoringStatus.On:
                    danteStatus = true;
                    isEnable = true;
                    break;
                default:
                    danteStatus = false;
                    isEnable = false;
                    break;
            }

            // Each flag raises its notification only when its value actually changes.
            if (danteStatus != _isMonitorOn)
            {
                _isMonitorOn = danteStatus;
                RaisePropertyChanged( "IsMonitorOn" );
            }
            if (isEnable != _isEnabled)
            {
                _isEnabled = isEnable;
                RaisePropertyChanged( "IsEnabled" );
            }
        }

        private async void UpdateUIStatus( bool changeValue )
        {
            // After the await, the status is re-read whether or not the change succeeded. An Error
            // result also shows a message box.
            var result = await _monitoringSettingProvider.Request( Channel ).ChangeAsync();
            CheckDanteStatus();

            if (result.Code == TaskResultCode.Error)
            {
                var sendMessage = new OpenMessageBoxMessage().MakeSimpleError().MessageText( "Wireless Studio failed to change Dante audio \nmonitoring channel." );
                sendMessage.Send();
            }
        }

        /// <summary>
        /// Does nothing without a registered lock setting or a channel.
        /// </summary>
        private void CheckLockSettingStatus()
        {
            var lockSetting = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
            if (lockSetting == null)
            {
                return;
            }

            if (Channel == null)
            {
                return;
            }

            if (lockSetting.IsLocked)
            {
                // When monitoring itself is locked, the switch is disabled without reading the
                // device, and IsMonitorOn keeps its last value.
                if (lockSetting.IsLockedDanteAudioMonitoring)
                {
                    _isEnabled = false;
                    // Raised even if IsEnabled was already false.
                    RaisePropertyChanged( "IsEnabled" );
                }
                else
                {
                    CheckDanteStatus();
                }
            }
            else
            {
                CheckDanteStatus();
            }
        }

        /// <summary>
        /// Only the two lock properties trigger a re-check. The method is virtual, so a derived
        /// class can change this reaction.
        /// </summary>
        protected virtual void SettingLockSetting_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            switch (e.PropertyName)
            {
                case "IsLockedDanteAudioMonitoring":
                case "IsLocked":
                    CheckLockSettingStatus();
                    break;
                default:
                    break;
            }
        }
    }
}
