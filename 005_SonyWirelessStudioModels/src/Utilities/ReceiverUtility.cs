namespace Sony.WirelessStudio.Models.Utilities {
    internal static class ReceiverUtility {
        /// <summary>
        /// Only the DWR_P01DN model reports true; every other model has no power switch.
        /// </summary>
        public static bool SupportsPowerSwitch(DeviceModel deviceModel) {
            // NOTE: Following Receivers support PowerSW.
            //  - DWR-P01DN whole models.
            return      ((deviceModel == DeviceModel.DWR_P01DN))
                    ?   (true)
                    :   (false);
        }
    }
}
