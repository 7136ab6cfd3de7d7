/*
 * Turns raw status bytes from the engine into model enumerations by casting them. CanDecode checks
 * are provided where only some byte values are meaningful.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    // The engine reports these values as raw bytes; the model enumerations carry the same numbers.

    internal static class AntAttCoder
    {
        public static bool CanDecode(byte data)
        {
            // Accepts every byte from 0 up to the number of _10dB inclusive, since a byte cannot
            // be negative.
            return data <= (byte)AntAtt._10dB;
        }

        public static AntAtt Decode(byte data)
        {
            return (AntAtt)data;
        }
    }

    internal static class AFOutputCoder
    {
        public static bool CanDecode(byte data)
        {
            return (data == (byte)AFOutput.Muting) || (data == (byte)AFOutput.Unmuting);
        }

        public static AFOutput Decode(byte data)
        {
            // Unlike the other decoders, this one maps any byte other than the two known values to
            // Unknown instead of casting it.
            return CanDecode(data) ? (AFOutput)data : AFOutput.Unknown;
        }

        public static byte Encode(AFOutput value)
        {
            return (byte)value;
        }
    }

    internal static class DiversitySelCoder
    {
        public static bool CanDecode(byte data)
        {
            // A valid byte lies in the A to D branch range or equals the separate NoFunction
            // value.
            return ((byte)DiversitySel.ABranch <= data && data <= (byte)DiversitySel.DBranch) || (data == (byte)DiversitySel.NoFunction);
        }

        public static DiversitySel Decode(byte data)
        {
            return (DiversitySel)data;
        }
    }

    internal static class Output1LevelCoder
    {
        public static Output1Level Decode(byte data)
        {
            return (Output1Level)data;
        }
    }

    internal static class BandCodeCoder
    {
        public static BandCode Decode(byte data)
        {
            return (BandCode)data;
        }
    }
}
