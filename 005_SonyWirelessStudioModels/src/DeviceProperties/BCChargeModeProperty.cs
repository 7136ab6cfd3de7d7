/*
 * Exposes a battery charger's charge mode as a selectable, editable device property. Value mirrors
 * Status.CommonStatus.ChargeMode, and IsEnabled is true only while the charger is online and
 * alive. Initialize must run first: it computes both values and then subscribes to the status
 * objects so that later changes keep them current. Cleanup removes those same subscriptions.
 * SetValue sends the mode to the charger through Command and, only when the command succeeds,
 * writes it into the common status; the ChargeMode change handler is what updates Value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using log4net;

using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 充電モードプロパティ。
    /// </summary>
    internal partial class BCChargeModeProperty
        : ObservableObject
        , ISelectableDeviceProperty<BCChargeMode>, IDevicePropertyEditor<BCChargeMode>, IInitialize, GalaSoft.MvvmLight.ICleanup
    {
        #region 定数
        /// <summary>
        /// One logger, shared by all instances and named after the declaring type.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="status"> デバイスステータス。 </param>
        /// <param name="command"> BC 操作コマンド。 </param>
        public BCChargeModeProperty(IBatteryChargerStatus status, IBatteryChargerCommand command)
        {
            // Both dependencies are required; a null throws before any state is set.
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            Status = status;
            Command = command;
            // AvailableValues is built once here and never changes afterwards.
            AvailableValues = CreateAvailableValues();
        }
        #endregion

        #region プライベートプロパティ
        /// <summary>
        /// バインドされているデバイスステータス。
        /// <para>注意: このプロパティはロックしていません。</para>
        /// </summary>
        IBatteryChargerStatus Status { get; }

        /// <summary>
        /// BC 操作コマンド。
        /// <para>注意: このプロパティはロックしていません。</para>
        /// </summary>
        IBatteryChargerCommand Command { get; }
        #endregion

        #region インターフェース: IInitialize
        public void Initialize()
        {
            // Enabled state and value are computed before the handlers are registered, so the
            // Normal default written by InitializeValue does not pass through the change handler.
            UpdateEnabled();
            InitializeValue();

            PropertyChangedEventHelper.Observe(Status, BatteryChargerStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(Status.CommonStatus, BatteryChargerCommonStatus_PropertyChanged);
        }
        #endregion

        #region インターフェース: ICleanup
        public void Cleanup()
        {
            // Reverses both subscriptions made in Initialize; after this, status changes no longer
            // update IsEnabled or Value.
            PropertyChangedEventHelper.Unobserve(Status, BatteryChargerStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(Status.CommonStatus, BatteryChargerCommonStatus_PropertyChanged);
        }
        #endregion

        #region インターフェース: IDeviceProperty
        /// <inheritdoc/>
        public bool IsEnabled
        {
            get
            {
                lock (this)
                {
                    return isEnabled;
                }
            }
            private set
            {
                // The flag records a change made under the lock, so PropertyChanged is raised
                // after the lock is released and subscribers run without holding it.
                var raiseRequired = false;

                lock (this)
                {
                    if (isEnabled != value)
                    {
                        isEnabled = value;
                        raiseRequired = true;
                    }
                }

                if (raiseRequired)
                {
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <inheritdoc/>
        public bool IsNoData => false;

        /// <inheritdoc/>
        public bool IsNoFunction => false;
        #endregion

        #region インターフェース: IDeviceProperty<T>
        /// <inheritdoc/>
        public BCChargeMode Value
        {
            get
            {
                lock (this)
                {
                    return value;
                }
            }
            private set
            {
                // Same pattern as IsEnabled: compare and store under the lock, then notify outside
                // it; an equal value raises nothing.
                var raiseRequired = false;

                lock (this)
                {
                    if (this.value != value)
                    {
                        this.value = value;
                        raiseRequired = true;
                    }
                }

                if (raiseRequired)
                {
                    RaisePropertyChanged(nameof(Value));
                }
            }
        }
        #endregion

        #region インターフェース: IDevicePropertyEditor<T>
        /// <inheritdoc/>
        public IEnumerable<BCChargeMode> AvailableValues { get; }

        /// <inheritdoc/>
        public void SetValue(BCChargeMode value)
        {
            // Unknown marks a missing value and is never sent to the device.
            if (value == BCChargeMode.Unknown)
            {
                Log.ErrorFormat("Not available : [{0}]", value);
                return;
            }

            // A disabled property (offline or not alive) logs and sends nothing to the charger.
            if (!IsEnabled)
            {
                Log.Error("Disabled");
                return;
            }

            // The lock keeps concurrent SetValue calls from sending commands at the same time; it
            // is the same lock that guards the value and isEnabled fields.
            lock (this)
            {
                // A false result leaves the common status unchanged, so Value keeps showing the
                // previous mode.
                if (!Command.CHARGE_MODE(value))
                {
                    Log.ErrorFormat("CHARGE MODE: {0}", value);
                    return;
                }
            }

            // Written only after the charger accepted the mode; Value itself is updated by the
            // ChargeMode change handler, not here.
            Status.CommonStatus.ChargeMode = value;
        }

        private void InitializeValue()
        {
            // An Unknown mode at start-up is replaced with Normal in the shared common status, so
            // Value starts as Normal rather than Unknown.
            if (Status.CommonStatus.ChargeMode == BCChargeMode.Unknown)
            {
                Status.CommonStatus.ChargeMode = BCChargeMode.Normal;
            }

            Value = GetValue();
        }

        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Every charge mode the charger knows; Unknown only marks missing data.
        /// </summary>
        private static IEnumerable<BCChargeMode> CreateAvailableValues()
        {
            return new[] { BCChargeMode.Normal, BCChargeMode.Slow };
        }

        private void UpdateEnabled()
        {
            IsEnabled = CheckEnabled();
        }

        private bool CheckEnabled()
        {
            // Both conditions must hold: for example, Online but not Alive gives false.
            if (Status.RunningMode != RunningMode.Online)
            {
                return false;
            }
            if (!Status.Alive)
            {
                return false;
            }

            return true;
        }

        private BCChargeMode GetValue()
        {
            return Status.CommonStatus.ChargeMode;
        }
        #endregion

        #region イベントハンドラー定義
        private void BatteryChargerStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only RunningMode and Alive affect IsEnabled; other property names are ignored.
                case nameof(Status.RunningMode):
                case nameof(Status.Alive):
                    UpdateEnabled();
                    break;
            }
        }

        private void BatteryChargerCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Value is re-read from the common status whenever ChargeMode changes, including
                // after a successful SetValue.
                case nameof(Status.CommonStatus.ChargeMode):
                    Value = GetValue();
                    break;
            }
        }
        #endregion

        #region プライベートフィールド
        /// <summary>
        /// 使用可能かどうかを示す値。
        /// </summary>
        bool isEnabled;

        /// <summary>
        /// 値。
        /// </summary>
        BCChargeMode value;
        #endregion
    }
}
