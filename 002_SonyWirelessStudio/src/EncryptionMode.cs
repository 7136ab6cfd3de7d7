/*
 * Encryption modes are numbered from 1, so Off is 1 and Aes256 is 4, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum EncryptionMode : byte
{
    Off = 1,
    Password = 2,
    SecureKey = 3,
    Aes256 = 4,
    NoFunction = 255,
}
