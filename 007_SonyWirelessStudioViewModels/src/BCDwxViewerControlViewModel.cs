/*
 * Presents one battery charger with two slots as bindable state for one viewer row: a display
 * name, an IP address, a charge-mode source and, for each slot, a status keyword and a status
 * text. The full constructor rejects null inputs and reads each slot's status once through the two
 * status helpers. It then weakly observes the configuration, both slots' charge status, the
 * charger, its name property, the setting lock and the charge-mode source. Each handler recomputes
 * or re-raises only the properties tied to the property that changed. Cleanup drops those same
 * observations and cleans up the charge-mode source that the constructor created. Slot 1 is always
 * SlotAt(0) and slot 2 is SlotAt(1).
 */
#nullable enable
using System.Net;
using Sony.WirelessStudio.ViewModels.DataSources;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using System;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.Localization;
using System.Net.NetworkInformation;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using System.ComponentModel;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// BC-DWX Viewer表示内容用ViewModelクラス
    /// </summary>
    public class BCDwxViewerControlViewModel : ViewModelBase
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCDwxViewerControlViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="batteryCharger"></param>
        public BCDwxViewerControlViewModel(IBatteryCharger batteryCharger, IConfiguration configuration)
        {
            // Null arguments fail fast. The charger must also expose a device-name property, and
            // the model locator must supply a setting-lock setting; otherwise construction throws
            // ArgumentNullException naming the missing piece.
            if (batteryCharger == null)
            {
                throw new ArgumentNullException(nameof(batteryCharger));
            }
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }
            this.DeviceNameProperty = batteryCharger.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty;
            if (this.DeviceNameProperty == null)
            {
                throw new ArgumentNullException(nameof(this.DeviceNameProperty));
            }
            var settingLockSetting = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
            if (settingLockSetting == null)
            {
                throw new ArgumentNullException(nameof(settingLockSetting));
            }
            this.BatteryCharger = batteryCharger;
            // Configuration must be assigned before the status text setters below run, because
            // those setters read OnlineMode from it; moving this assignment later would throw a
            // NullReferenceException inside the setter.
            this.Configuration = configuration;
            this.ChargeModeSource = new BCChargeModeSource(this.BatteryCharger);
            this.IPAddress = batteryCharger.IPAddress;
            this.SettingLockSetting = settingLockSetting;

            // SlotStatus_1 and SlotStatus_2 keep the status objects read here. This way the
            // observers registered below and removed in Cleanup refer to the same ChargeStatus
            // instances, while recomputation re-reads SlotAt(n).Status each time.
            this.SlotStatus_1 = this.BatteryCharger.SlotAt(0).Status;
            this.BCDwxReceiverStatus1 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(0).Status);
            this.BCDwxReceiverStatusText1 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(0).Status);

            this.SlotStatus_2 = this.BatteryCharger.SlotAt(1).Status;
            this.BCDwxReceiverStatus2 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(1).Status);
            this.BCDwxReceiverStatusText2 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(1).Status);

            this.onlineMode = this.Configuration.OnlineMode;

            // Weak event-handlers
            PropertyChangedEventHelper.ObserveWeakly(this.Configuration, this.Configuration_PropertyChanged);
            // Slot refreshes are driven by ChargeStatus notifications only. SlotError is read at
            // those moments rather than observed on its own.
            PropertyChangedEventHelper.ObserveWeakly(this.SlotStatus_1.ChargeStatus, this.BatteryChargerSlotStatus_1_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.SlotStatus_2.ChargeStatus, this.BatteryChargerSlotStatus_2_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.BatteryCharger, this.BatteryCharger_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DeviceNameProperty, this.DeviceNameProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.SettingLockSetting, this.SettingLockSetting_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ChargeModeSource, this.BCChargeModeSource_PropertyChanged);

            this.RaisePropertyChanged(nameof(this.IsChargeModeChangeable));
        }

        /// <summary>
        /// Each UnobserveWeakly call mirrors an ObserveWeakly call in the full constructor, with
        /// the same source and handler. The slots are unobserved through the stored SlotStatus
        /// objects, so removal targets exactly what was observed.
        /// </summary>
        public override void Cleanup()
        {
            // Weak event-handlers
            PropertyChangedEventHelper.UnobserveWeakly(this.Configuration, this.Configuration_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SlotStatus_1.ChargeStatus, this.BatteryChargerSlotStatus_1_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SlotStatus_2.ChargeStatus, this.BatteryChargerSlotStatus_2_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.BatteryCharger, this.BatteryCharger_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DeviceNameProperty, this.DeviceNameProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SettingLockSetting, this.SettingLockSetting_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ChargeModeSource, this.BCChargeModeSource_PropertyChanged);


           // The charge-mode source was created by this view model, so it is cleaned up here,
           // after its observation is removed and before the base cleanup.
           this.ChargeModeSource.Cleanup();
            base.Cleanup();
        }


        #region 内部フィールド

        private IPAddress? ipAddress = null;

        private bool isSelected = false;

        private bool onlineMode = false;

        private string bcDwxReceiverStatus1 = "";

        private string bcDwxReceiverStatusText1 = "";

        private bool bcDwxReceiverIsSelected2 = true;

        private string bcDwxReceiverStatus2 = "";

        private string bcDwxReceiverStatusText2 = "";

        #endregion

        #region 内部プロパティ

        private IDeviceNameProperty DeviceNameProperty {get; }

        private IBatteryChargerSlotStatus SlotStatus_1 {get;}

        private IBatteryChargerSlotStatus SlotStatus_2 { get; }

        private ISettingLockSetting SettingLockSetting { get; }

        /// <summary>
        /// Maps a slot status to a colour keyword with this priority: no battery, then error flags,
        /// then full charge, then charging. Only the four masked bits of SlotError count; any other
        /// bits are ignored. Example: with Battery true and both ConnectorOpen and
        /// OverCurrentProtection set, the result is "ERROR", because the overcurrent or
        /// illegal-mode test runs first; with only ConnectorOpen set, the result is "WARNING".
        /// </summary>
        private string BatteryChargerStatusMode(IBatteryChargerSlotStatus status)
        {
            string textStatus = "ERROR";        // "ERROR"（赤）, "WARNING"（橙）, "CHARGING"（青）, "FINISHEDCHARGE"（緑）, "NOBATTERY"（灰）

            int errBase = (status.SlotError & (int)BatteryChargerSlotErrorCode.Base);
            int errConnectorOpen = (status.SlotError & (int)BatteryChargerSlotErrorCode.ConnectorOpen);
            int errOverCurrentProtection = (status.SlotError & (int)BatteryChargerSlotErrorCode.OverCurrentProtection);
            int errIllegalChargeMode = (status.SlotError & (int)BatteryChargerSlotErrorCode.IllegalChargeMode);

            // A missing battery wins over any error bits, so an empty slot reports NOBATTERY even
            // while SlotError is non-zero.
            if (status.ChargeStatus.Battery == false)
            {
                // バッテリ無しの場合
                textStatus = "NOBATTERY";
            }
            else if ((errBase + errConnectorOpen + errOverCurrentProtection + errIllegalChargeMode) > 0)
            {
                if ((errOverCurrentProtection > 0) || (errIllegalChargeMode > 0))
                {
                    textStatus = "ERROR";
                }
                else if ((errBase > 0) || (errConnectorOpen > 0))
                {
                    textStatus = "WARNING";
                }
            }
            else if (status.ChargeStatus.Percent == 100)
            {
                // Only exactly 100 counts as finished; 99 with no error bits stays CHARGING.
                textStatus = "FINISHEDCHARGE";
            }
            else
            {
                textStatus = "CHARGING";
            }
            return textStatus;
        }

        /// <summary>
        /// Uses the same precedence and masks as BatteryChargerStatusMode, so the keyword and the
        /// text for one status agree. Only the no-error, not-full case differs: it formats the
        /// percentage, so Percent 57 gives "57%".
        /// </summary>
        private string BatteryChargerStatusText(IBatteryChargerSlotStatus status)
        {
            string textStatus = "Error";        // "Error"（赤）, "xx%"（緑）, "Warning"（橙）, "100%"（緑）, "No Battery"（灰）

            int errBase = (status.SlotError & (int)BatteryChargerSlotErrorCode.Base);
            int errConnectorOpen = (status.SlotError & (int)BatteryChargerSlotErrorCode.ConnectorOpen);
            int errOverCurrentProtection = (status.SlotError & (int)BatteryChargerSlotErrorCode.OverCurrentProtection);
            int errIllegalChargeMode = (status.SlotError & (int)BatteryChargerSlotErrorCode.IllegalChargeMode);

            if (status.ChargeStatus.Battery == false)
            {
                // バッテリ無しの場合
                textStatus = "No Battery";
            }
            else if ((errBase + errConnectorOpen + errOverCurrentProtection + errIllegalChargeMode) > 0)
            {
                if ((errOverCurrentProtection > 0) || (errIllegalChargeMode > 0))
                {
                    textStatus = "Error";
                }
                else if ((errBase > 0) || (errConnectorOpen > 0))
                {
                    textStatus = "Warning";
                }
            }
            else if(status.ChargeStatus.Percent == 100)
            {
                textStatus = "100%";
            }
            else
            {
                // Percent is printed as reported, with no clamping, so any value, including 0,
                // appears followed by a percent sign.
                textStatus = status.ChargeStatus.Percent.ToString() + "%";
            }

            return textStatus;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// IPアドレスを取得します。
        /// </summary>
        public IPAddress? IPAddress
        {
            get { return this.ipAddress; }
            set
            {
                if (value != this.ipAddress)
                {
                    this.ipAddress = value;
                    this.RaisePropertyChanged(nameof(this.IPAddress));
                }
            }
        }


        /// <summary>
        /// 選択状態を取得または設定します。
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (value != this.isSelected)
                {
                    this.isSelected = value;
                    this.RaisePropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        /// <summary>
        /// BC-DWXの名称を取得します。
        /// </summary>
        public string BCDwxChargerName
        {
            get
            {
                // The parameterless constructor leaves DeviceNameProperty unset, so this getter
                // returns an empty name instead of dereferencing null. The full constructor
                // guarantees a non-null value.
                if (this.DeviceNameProperty == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.DeviceNameProperty.DisplayName;
                }
            }
        }


        /// <summary>
        /// Created by this view model from the charger and cleaned up in Cleanup. Its IsEnabled
        /// feeds IsChargeModeChangeable.
        /// </summary>
        public BCChargeModeSource ChargeModeSource{ get; }

        /// <summary> BCDwxReceiverStatus1　を 設定／取得します </summary>
        public string BCDwxReceiverStatus1
        {
            get { return this.bcDwxReceiverStatus1; }
            set
            {
                if (value != this.bcDwxReceiverStatus1)
                {
                    this.bcDwxReceiverStatus1 = value;
                    this.RaisePropertyChanged(nameof(BCDwxReceiverStatus1));
                }
            }
        }

        /// <summary> BCDwxReceiverStatusText1　を 設定／取得します </summary>
        public string BCDwxReceiverStatusText1
        {
            get { return this.bcDwxReceiverStatusText1; }
            set
            {
                // While offline, the text is forced to empty whatever value is passed in.
                // PropertyChanged is raised on every set, even when nothing changed. The keyword
                // in BCDwxReceiverStatus1 is not blanked this way.
                if (OnlineMode == true)
                {
                    if (value != this.bcDwxReceiverStatusText1)
                    {
                        this.bcDwxReceiverStatusText1 = value;
                    }
                }
                else
                {
                    this.bcDwxReceiverStatusText1 = "";
                }
                this.RaisePropertyChanged(nameof(BCDwxReceiverStatusText1));
            }
        }

        /// <summary> BCDwxReceiverIsSelected2　を 設定／取得します </summary>
        public bool BCDwxReceiverIsSelected2
        {
            get { return this.bcDwxReceiverIsSelected2; }
            set
            {
                if (value != this.bcDwxReceiverIsSelected2)
                {
                    this.bcDwxReceiverIsSelected2 = value;
                    this.RaisePropertyChanged(nameof(BCDwxReceiverIsSelected2));
                }
            }
        }

        /// <summary> BCDwxReceiverStatus2　を 設定／取得します </summary>
        public string BCDwxReceiverStatus2
        {
            get { return this.bcDwxReceiverStatus2; }
            set
            {
                if (value != this.bcDwxReceiverStatus2)
                {
                    this.bcDwxReceiverStatus2 = value;
                    this.RaisePropertyChanged(nameof(BCDwxReceiverStatus2));
                }
            }
        }

        /// <summary> BCDwxReceiverStatusText2　を 設定／取得します </summary>
        public string BCDwxReceiverStatusText2
        {
            get { return this.bcDwxReceiverStatusText2; }
            set
            {
                // Same offline blanking and unconditional notification as
                // BCDwxReceiverStatusText1, applied to slot 2.
                if (OnlineMode == true)
                {
                    if (value != this.bcDwxReceiverStatusText2)
                    {
                        this.bcDwxReceiverStatusText2 = value;
                    }
                }
                else
                {
                    this.bcDwxReceiverStatusText2 = "";
                }
                this.RaisePropertyChanged(nameof(BCDwxReceiverStatusText2));
            }
        }

        /// <summary> OnlineModeを 取得します </summary>
        public bool OnlineMode
        {
            // Read from Configuration on every access, so the text setters and bindings see the
            // mode as soon as it changes.
            get { return Configuration.OnlineMode; }
        }

        public IBatteryCharger BatteryCharger { get;}

        /// <summary> Configurationを 取得します </summary>
        public IConfiguration Configuration { get; }

        /// <summary> CC等で英字のModeが選択可能になるかどうか </summary>
        public bool IsChargeModeChangeable
        {
            // True only when the charge-mode source is enabled and the setting lock is off. It has
            // no backing field, so the IsLocked and IsEnabled handlers raise its change
            // notification.
            get { return this.ChargeModeSource.IsEnabled && !this.SettingLockSetting.IsLocked; }
        }
        #endregion

        #region コマンド

        /// <summary>Blinkコマンド (checked)</summary>
        public ICommand BlinkSlot1
        {
            // Each access returns a new RelayCommand. Execute logs the operation, runs slot 1's
            // identification operation with a null argument, and calls WaitUntilDone on the
            // returned task before returning. A missing operation or a null task ends the action
            // with nothing done. CanExecute mirrors the operation's IsEnabled and is false when
            // there is no operation.
            get
            {
                return new RelayCommand
                (
                    () =>
                    {
                        LogOP.Info("@OPERATION BC-DWX Viewer/Slot1/Blink");

                        var ope = this.BatteryCharger?.SlotAt(0).IdentificationOperation;
                        if (ope == null) return;

                        var task = ope.Execute(null);
                        if (task == null) return;

                        task.WaitUntilDone();
                    },
                    () =>
                    {
                        var ope = this.BatteryCharger?.SlotAt(0).IdentificationOperation;
                        if (ope == null) return false;

                        return ope.IsEnabled;
                    },
                    false
                );
            }
        }

        /// <summary>Blinkコマンド (checked)</summary>
        public ICommand BlinkSlot2
        {
            // Same as BlinkSlot1, but for the second slot, SlotAt(1).
            get
            {
                return new RelayCommand
                (
                    () =>
                    {
                        LogOP.Info("@OPERATION BC-DWX Viewer/Slot2/Blink");

                        var ope = this.BatteryCharger?.SlotAt(1).IdentificationOperation;
                        if (ope == null) return;

                        var task = ope.Execute(null);
                        if (task == null) return;

                        task.WaitUntilDone();
                    },
                    () =>
                    {
                        var ope = this.BatteryCharger?.SlotAt(1).IdentificationOperation;
                        if (ope == null) return false;

                        return ope.IsEnabled;
                    },
                    false
                );
            }
        }

        #endregion

        #region 内部メソッド（イベントハンドラ）

        /// <summary>
        /// The work is passed to CheckBeginInvokeOnUI, which runs it inline on the UI thread or
        /// queues it there. On an OnlineMode change, both slots are recomputed, so the text setters
        /// restore the real text when online and blank it when offline.
        /// </summary>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if(e.PropertyName == nameof(this.Configuration.OnlineMode))
                {
                    this.RaisePropertyChanged(nameof(this.OnlineMode));

                    this.BCDwxReceiverStatus1 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(0).Status);
                    this.BCDwxReceiverStatusText1 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(0).Status);
                    this.BCDwxReceiverStatus2 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(1).Status);
                    this.BCDwxReceiverStatusText2 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(1).Status);

                    // These raises follow the setters' own notifications, so bindings are told
                    // about each property at least once, even when a keyword setter skipped an
                    // unchanged value.
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatus1));
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatusText1));
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatus2));
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatusText2));
                }
            });
        }

        /// <summary>
        /// Only Battery and Percent changes in slot 1's charge status refresh slot 1. Both values
        /// are recomputed from the current SlotAt(0).Status, which also picks up the current
        /// SlotError bits.
        /// </summary>
        private void BatteryChargerSlotStatus_1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.SlotStatus_1.ChargeStatus.Battery):
                case nameof(this.SlotStatus_1.ChargeStatus.Percent):
                    this.BCDwxReceiverStatus1 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(0).Status);
                    this.BCDwxReceiverStatusText1 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(0).Status);
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatus1));
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatusText1));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Slot 2 counterpart of the slot 1 handler, reading SlotAt(1).
        /// </summary>
        private void BatteryChargerSlotStatus_2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.SlotStatus_2.ChargeStatus.Battery):
                case nameof(this.SlotStatus_2.ChargeStatus.Percent):
                    this.BCDwxReceiverStatus2 = this.BatteryChargerStatusMode(this.BatteryCharger.SlotAt(1).Status);
                    this.BCDwxReceiverStatusText2 = this.BatteryChargerStatusText(this.BatteryCharger.SlotAt(1).Status);
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatus2));
                    this.RaisePropertyChanged(nameof(this.BCDwxReceiverStatusText2));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the charger's new address into IPAddress, whose setter notifies only when the
        /// address differs from the stored one.
        /// </summary>
        private void BatteryCharger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IBatteryCharger.IPAddress):
                    this.IPAddress = this.BatteryCharger.IPAddress;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// BCDwxChargerName has no backing field, so a DisplayName change only needs a re-raise.
        /// </summary>
        private void DeviceNameProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDeviceNameProperty.DisplayName):
                    this.RaisePropertyChanged(nameof(this.BCDwxChargerName));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lock changes here and IsEnabled changes in the next handler both re-raise
        /// IsChargeModeChangeable, the only property derived from them.
        /// </summary>
        private void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(ISettingLockSetting.IsLocked):
                    this.RaisePropertyChanged(nameof(this.IsChargeModeChangeable));
                    break;
                default:
                    break;
            }
        }

        private void BCChargeModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(this.ChargeModeSource.IsEnabled):
                    this.RaisePropertyChanged(nameof(this.IsChargeModeChangeable));
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
