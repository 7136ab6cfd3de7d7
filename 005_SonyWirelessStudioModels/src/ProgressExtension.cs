/*
 * Moves an IProgress forward one step without passing its denominator, or jumps it straight to
 * complete.
 */
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal static class ProgressExtension
    {
        public static void StepIt(this IProgress progress)
        {
            var oldNumerator = progress.Numerator;
            // At or past the denominator nothing changes; for example, 5 of 5 stays 5 of 5.
            if (oldNumerator >= progress.Denominator)
            {
                return;
            }

            progress.Numerator = oldNumerator + 1;
        }

        public static void Finish(this IProgress progress)
        {
            progress.Numerator = progress.Denominator;
        }
    }
}
