/*
 * Secure key outcomes: RMDissconnect 0, GotKey 1, SetTXToSecureKey 2 and Cancel 3.
 */
namespace Sony.WirelessStudio;

public enum SecureKeyResult : byte
{
    RMDissconnect = 0,
    GotKey = 1,
    SetTXToSecureKey = 2,
    Cancel = 3,
}
