/*
 * Selects which lock write command applies: none, PowerSWLock, or TXLock.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal enum TXLockWriteCommandType
    {
        None,
        PowerSWLock,
        TXLock,
    }
}
