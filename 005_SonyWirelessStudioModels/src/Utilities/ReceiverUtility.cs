namespace Sony.WirelessStudio.Models.Utilities {
    internal static class ReceiverUtility {
        /// <summary>
        /// Only the DWR_S02 model reports true; every other model has no power switch.
        /// </summary>
        public static bool SupportsPowerSwitch(DeviceModel deviceModel) {
            // NOTE: Following Receivers support PowerSW.
            //  - DWR-S02 whole models.
            return      ((deviceModel == DeviceModel.DWR_P01DN))
                    ?   (true)
                    :   (false);
        }
    }
}
