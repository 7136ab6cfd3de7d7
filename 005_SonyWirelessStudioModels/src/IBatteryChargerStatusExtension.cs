/*
 * Copies a battery charger's state from the engine's WseDeviceBC object into the model's status
 * objects. The entry Update first copies the fields shared by all devices, then the charger's
 * common status, its device-level alerts and its two slot statuses. Each helper returns early when
 * either side is null.
 */
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    static class IBatteryChargerStatusExtension
    {
        internal static void Update(this IBatteryChargerStatus @this, WseDeviceBC coreBC)
        {
            if (coreBC == null)
                return;

            // Fills the device model, the alive state and the system version before the
            // charger-specific parts.
            IDeviceStatusExtension.Update(@this, coreBC);

            Update(@this.CommonStatus, coreBC.CommonStatus);
            // The device-level alert status gets only the EEPROM flag from the charger's common
            // status; each slot's own alert status receives the per-slot alerts.
            Update(((IDeviceStatus)@this).AlertStatus, coreBC.CommonStatus);
            // Slot indices are zero-based here: engine slot 1 goes to SlotStatusAt(0) and engine
            // slot 2 to SlotStatusAt(1).
            Update(@this.SlotStatusAt(0), coreBC.StatusSlot1);
            Update(@this.SlotStatusAt(1), coreBC.StatusSlot2);
        }

        internal static void Update(IBatteryChargerCommonStatus commonStatus, BCCommonStatus coreCommonStatus)
        {
            if (commonStatus == null || coreCommonStatus == null)
                return;

            commonStatus.BCName = coreCommonStatus.BC_NAME;
            commonStatus.Version = coreCommonStatus.VERSION;
            // The engine charge mode is mapped to the model type by TypeConverter.FromEngine; the
            // other fields are copied unchanged.
            commonStatus.ChargeMode = TypeConverter.FromEngine(coreCommonStatus.CHARGE_MODE);
            commonStatus.CommonError = coreCommonStatus.COMMON_ERROR;
            commonStatus.IPAddress = coreCommonStatus.IP_ADDRESS;
            commonStatus.SubnetMask = coreCommonStatus.SUBNETMASK;
        }

        internal static void Update(IBatteryChargerSlotStatus slotStatus, BCSlotStatus coreSlotStatus)
        {
            if (slotStatus == null || coreSlotStatus == null)
                return;

            slotStatus.BlinkStatus = coreSlotStatus.BLINK_STATUS;
            slotStatus.SlotError = coreSlotStatus.SLOT_ERROR;

            // ChargeStatus is used without a null check, so the slot status must supply one.
            var chargeStatus = slotStatus.ChargeStatus;
            chargeStatus.Percent = coreSlotStatus.PERCENT;
            chargeStatus.BatteryVoltage1 = coreSlotStatus.BatteryVoltage1;
            chargeStatus.BatteryVoltage2 = coreSlotStatus.BatteryVoltage2;
            chargeStatus.TempertureVoltage = coreSlotStatus.TempertureVoltage;
            chargeStatus.Battery = coreSlotStatus.Battery;

            Update(slotStatus.AlertStatus, coreSlotStatus);
        }

        internal static void Update(IDeviceAlertStatus alertStatus, BCCommonStatus coreCommonStatus)
        {
            if (alertStatus == null || coreCommonStatus == null)
                return;

            alertStatus.Update(DeviceAlertType.Eeprom, coreCommonStatus.Has_EEPROM_Error);
        }

        internal static void Update(IDeviceAlertStatus alertStatus, BCSlotStatus coreSlotStatus)
        {
            if (alertStatus == null || coreSlotStatus == null)
                return;

            // Four slot error flags map to four alert types, and the generic Err1 flag is reported
            // as a charging error.
            alertStatus.Update(DeviceAlertType.BCLowTemperature,  coreSlotStatus.Has_LowTemperature_Error );
            alertStatus.Update(DeviceAlertType.BCHighTemperature, coreSlotStatus.Has_HighTemperature_Error);
            alertStatus.Update(DeviceAlertType.BCOverVoltage,     coreSlotStatus.Has_OverVoltage_Error    );
            alertStatus.Update(DeviceAlertType.ChargingError,            coreSlotStatus.Has_Err1_Error           );
        }
    }
}
