/*
 * Represents one slot of a battery charger. It keeps the slot index and slot status, holds only a
 * weak reference to its charger, and builds the slot's alert information and alert updater. The
 * charger must be assigned before Initialize, which reads the charger's device name property and
 * status. Cleanup then releases the updater, the alert information and any identification
 * operation, so it expects Initialize to have run.
 */
using System;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 充電器のスロット情報・機能をアプリケーションのドメインに合わせて変換した充電器スロットモデルです。
    /// </summary>
    internal class BatteryChargerSlot : IBatteryChargerSlot, IDeviceAlertInformationProvider, ICleanup
    {
        #region Constructor

        /// <summary>
        /// Only the status is checked for null; any index is accepted and used as given for the
        /// slot string and the identification operation.
        /// </summary>
        public BatteryChargerSlot(int index, IBatteryChargerSlotStatus status)
        {
            if (status == null)
                throw new ArgumentNullException("status");
            this.SlotIndex = index;
            this.Status = status;
        }

        #endregion

        #region Methods

        public void Initialize()
        {
            // A charger that is not yet assigned, or already collected, yields null here, and the
            // GetProperty call below then throws.
            var batteryCharger = BatteryCharger;
            AlertInformation = new DeviceAlertInformation(
                batteryCharger.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty,
                AlertLogUtility.MakeSlotString(SlotIndex));

            // The updater follows the slot's alert status, limited to the four alert types in
            // SupportedAlertTypes, and writes into AlertInformation; the charger's status is
            // passed alongside.
            AlertUpdater = new DeviceAlertUpdater(
                Status.AlertStatus, AlertInformation,
                SupportedAlertTypes, batteryCharger.Status);
        }

        public void Cleanup()
        {
            AlertUpdater.Cleanup();
            CleanupUtility.Cleanup(AlertInformation);

            CleanupUtility.Cleanup(this.identificationOperation);
        }

        #endregion

        #region Properties

        private DeviceAlertUpdater AlertUpdater { get; set; }

        public int SlotIndex { get; }

        /// <summary>
        /// スロットの状態
        /// </summary>
        public IBatteryChargerSlotStatus Status { get; }

        public IBatteryCharger BatteryCharger
        {
            get
            {
                lock (this)
                {
                    IBatteryCharger batteryCharger;
                    // Returns null both when no charger was assigned and when the charger has been
                    // garbage-collected, so callers must handle null.
                    if ((this.weakBatteryCharger != null) &&
                        this.weakBatteryCharger.TryGetTarget(out batteryCharger))
                        return batteryCharger;
                    else
                        return null;
                }
            }
            set
            {
                lock (this)
                {
                    if (value == null)
                        this.weakBatteryCharger = null;
                    else
                        this.weakBatteryCharger = new WeakReference<IBatteryCharger>(value);
                }
            }
        }

        /// <summary>
        /// 動作状態をチェックするオブジェクトを返す。
        /// </summary>
        public IStandardDeviceOperation IdentificationOperation
        {
            get
            {
                // Created and initialized on first access, then reused. With no charger available
                // it throws InvalidOperationException instead.
                if (this.identificationOperation == null)
                {
                    var batteryCharger = BatteryCharger;
                    if (batteryCharger == null)
                        throw new System.InvalidOperationException("BatteryCharger is null");
                    var operation = new BCIdentificationOperation(
                        batteryCharger.Command,
                        batteryCharger.Status,
                        this.SlotIndex);

                    operation.Initialize();

                    this.identificationOperation = operation;
                }

                return this.identificationOperation;
            }
        }
        #endregion

        #region Private member

        // 検出可能なアラートタイプ
        private static readonly DeviceAlertType[] SupportedAlertTypes = new DeviceAlertType[]
        {
            DeviceAlertType.BCLowTemperature,
            DeviceAlertType.BCHighTemperature,
            DeviceAlertType.ChargingError,
            DeviceAlertType.BCOverVoltage,
        };

        private WeakReference<IBatteryCharger> weakBatteryCharger = null;
        private IStandardDeviceOperation identificationOperation = null;

        /// <summary>
        /// Set by Initialize; null until then.
        /// </summary>
        public IDeviceAlertInformation AlertInformation { get; set; }
        #endregion
    }
}
