namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Classifies device models by family; any model not listed returns false.
    /// </summary>
    internal static class DeviceModelExtension
    {
        public static bool IsForDWR(this DeviceModel @this)
        {
            switch (@this)
            {
                case DeviceModel.DWR_S01: return true;
                case DeviceModel.DWR_1:   return true;
                case DeviceModel.DWR_R02: return true;
                case DeviceModel.DWR_A01: return true;
                case DeviceModel.DWR_G01: return true;
            }
            return false;
        }

        public static bool IsForRMU(this DeviceModel @this)
        {
            if (@this == DeviceModel.RMU) return true;
            return false;
        }

        public static bool IsForPB(this DeviceModel @this)
        {
            if (@this == DeviceModel.PB) return true;
            return false;
        }

        public static bool IsForBC(this DeviceModel @this)
        {
            if (@this == DeviceModel.BC) return true;
            return false;
        }
    }
}
