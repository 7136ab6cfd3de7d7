/*
 * Byte model codes run from 1 to 8, and 0 is Unknown, the default value.
 */
namespace Sony.WirelessStudio;

public enum DeviceModel : byte
{
    Unknown = 0,
    DWR_R01D = 1,
    RMU_01 = 2,
    DWR_R02D = 3,
    DWR_R02DN = 4,
    PB_01 = 5,
    DWR_P01DN = 6,
    DWR_R03D = 7,
    BC_DWX1 = 8,
}
