/*
 * Byte-backed receiver type used in channel plan rows; Unknown sits apart at 255, the byte
 * maximum.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランの受信機の種類を表します。
    /// </summary>
    public enum ChannelPlanReceiverType : byte
    {
        DWR_R0xD = 0,
        DWR_R02DN = 1,
        DWR_P01DN = 2,
        DWR_R03D = 3,
        Unknown = 255,
    }
}
