/*
 * Secure key commands: DirectSet 0, UseRFRemote 1, RFRemoteCancel 2 and UseRFRemoteAes256 3.
 */
namespace Sony.WirelessStudio;

public enum SecureKeyCommand : byte
{
    DirectSet = 0,
    UseRFRemote = 1,
    RFRemoteCancel = 2,
    UseRFRemoteAes256 = 3,
}
