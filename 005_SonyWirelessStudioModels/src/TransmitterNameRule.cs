using System.Linq;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The characters a transmitter name may hold: ASCII letters and digits and a few marks.
    /// </summary>
    internal static class TransmitterNameRule
    {
        private static readonly string Marks = " !#&$@+-=_()[]";

        public static char[] GetValidCharacters()
        {
            var letters = Enumerable.Range('a', 26).Concat(Enumerable.Range('A', 26)).Concat(Enumerable.Range('0', 10)).Select(x => (char)x);
            return letters.Concat(Marks).ToArray();
        }
    }
}
