/*
 * Casts an AntAttValue to its underlying byte, so markers such as Invalid can be returned where a
 * raw attenuation byte is expected.
 */
using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class AntAttValueExtension
    {
#region Public Methods

        public static byte ToRaw(this AntAttValue @this)
        {
            return (byte)@this;
        }

        #endregion
    }
}
