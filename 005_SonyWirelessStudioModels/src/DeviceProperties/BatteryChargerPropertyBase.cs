/*
 * Adds battery-charger handling to the generic device property base by keeping the charger command
 * object next to the status passed to the base and by listening for property changes on the
 * status's CommonStatus. Starting observation first makes the base subscriptions and then adds
 * this one. Stopping removes it before the base unsubscribes, the reverse order. Each incoming
 * change is first checked by a virtual predicate. If it passes, the virtual handler runs inside
 * UpdateAndRaiseAllProperties, so subclasses only override those two hooks to react to the names
 * they care about.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class BatteryChargerPropertyBase : DevicePropertyBase<IBatteryChargerStatus>
    {
        // コンストラクタ
        public BatteryChargerPropertyBase(
            IConfiguration configuration, IBatteryChargerStatus batteryChargerStatus, IBatteryChargerCommand batteryChargerCommand) :
                base(configuration, batteryChargerStatus)
        {
            // The command is checked here because only the configuration and status go to the base
            // constructor; a null command throws before the property is stored.
            if (batteryChargerCommand == null)
            {
                throw new ArgumentNullException("batteryChargerCommand");
            }

            BatteryChargerCommand = batteryChargerCommand;
        }

        // デバイスステータスへのアクセス
        protected IBatteryChargerStatus BatteryChargerStatus
        {
            get { return DeviceStatus; }
        }

        // デバイスコマンドへのアクセス
        protected IBatteryChargerCommand BatteryChargerCommand { get; }

        // オーバーライド
        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();

            ObservePropertyChanged(BatteryChargerStatus.CommonStatus, BatteryChargerCommonStatus_PropertyChanged);
        }

        // オーバーライド
        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(BatteryChargerStatus.CommonStatus, BatteryChargerCommonStatus_PropertyChanged);

            base.StopObservingEvents();
        }
        
        // バッテリーチャージャ共通ステータスプロパティ変更に関する入口
        protected virtual bool ShouldHandleBatteryChargerCommonStatusPropertyChanged(string propertyName)
        {
            return true;
        }

        // バッテリーチャージャ共通ステータスプロパティ変更に関する入口
        protected virtual void OnBatteryChargerCommonStatusPropertyChanged(string propertyName)
        {
        }

        // バッテリーチャージャ共通ステータスプロパティ変更に関する入口
        private void BatteryChargerCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the predicate returns false, the update wrapper is skipped entirely, so that
            // property name causes no refresh and no notification.
            if (!ShouldHandleBatteryChargerCommonStatusPropertyChanged(e.PropertyName))
            {
                return;
            }

            UpdateAndRaiseAllProperties(
                () =>
                {
                    OnBatteryChargerCommonStatusPropertyChanged(e.PropertyName);
                });
        }
    }
}
