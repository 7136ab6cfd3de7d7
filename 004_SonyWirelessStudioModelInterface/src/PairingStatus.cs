/*
 * Pairing stages with explicit values, from 0 for not started to 3 for finished.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public enum PairingStatus
    {
        NotStarted=0,
        Pairing=1,
        GettingInformation=2,
        Finished=3
    }
}
