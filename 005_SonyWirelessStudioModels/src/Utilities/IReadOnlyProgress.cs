/*
 * Read-only progress as a numerator and denominator, with a change event.
 */
using System;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal interface IReadOnlyProgress
    {
        int Numerator { get; }
        int Denominator { get; }
        event EventHandler ProgressChanged;
    }
}
