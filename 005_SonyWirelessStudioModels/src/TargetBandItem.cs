/*
 * Mutable struct holding one target band row's codes, band name text, and start and end
 * frequencies with their guards, filled column by column by TargetBandDatabase; assigning it
 * copies every field.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    public struct TargetBandItem : ITargetBandItem
    {
        public byte   LocationCode  { get; set; }
        public byte   SimukeCode    { get; set; }
        public byte   BandCode      { get; set; }
        public byte   BandIndex     { get; set; }
        public string BandNameRange { get; set; }
        public int    StartFreq     { get; set; }
        public int    StartGuard    { get; set; }
        public int    EndFreq       { get; set; }
        public int    EndGuard      { get; set; }
    }
}
