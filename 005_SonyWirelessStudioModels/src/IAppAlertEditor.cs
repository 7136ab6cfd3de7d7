/*
 * Edits alerts by type: turn on, turn off, or remove.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IAppAlertEditor
    {
        void TurnOn(DeviceAlertType alertType);
        void TurnOff(DeviceAlertType alertType);
        void Remove(DeviceAlertType alertType);
    }
}
