/*
 * Extension tests that sort a DeviceModel into families: IsForDWR matches the five listed models,
 * and each of the other three tests matches exactly one model.
 */
namespace Sony.WirelessStudio.Models
{
    internal static class DeviceModelExtension
    {
        public static bool IsForDWR(this DeviceModel @this)
        {
            // Any model not named in a case, including enum values added later, falls through to
            // false.
            switch (@this)
            {
                case DeviceModel.DWR_R01D: return true;
                case DeviceModel.DWR_R02D:   return true;
                case DeviceModel.DWR_R02DN: return true;
                case DeviceModel.DWR_P01DN: return true;
                case DeviceModel.DWR_R03D: return true;
            }
            return false;
        }

        public static bool IsForRMU(this DeviceModel @this)
        {
            if (@this == DeviceModel.RMU_01) return true;
            return false;
        }

        public static bool IsForPB(this DeviceModel @this)
        {
            if (@this == DeviceModel.PB_01) return true;
            return false;
        }

        public static bool IsForBC(this DeviceModel @this)
        {
            if (@this == DeviceModel.BC_DWX1) return true;
            return false;
        }
    }
}
