/*
 * Writable progress that redeclares Numerator and Denominator with setters, hiding the read-only
 * ones.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal interface IProgress : IReadOnlyProgress
    {
        new int Numerator { get; set; }

        new int Denominator { get; set; }
    }
}
