namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Raw byte forms of the values the engine and the setting files keep as bytes.
    /// </summary>
    internal static class RawValueExtension
    {
        public static byte ToRaw(this Output1Level @this)
        {
            return (byte)@this;
        }

        public static Output1Level ToOutput1Level(this byte @this)
        {
            return (Output1Level)@this;
        }

        public static byte ToRaw(this AlertFunctionSetting.Data @this)
        {
            return (byte)@this;
        }
    }
}
