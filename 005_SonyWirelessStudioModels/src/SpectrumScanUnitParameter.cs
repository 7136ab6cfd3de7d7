/*
 * Describes a scan of one band with read-only properties: its band block, its band and a list of
 * group ranges, each with a group index and start and end channels. The group sequence is copied
 * to an array in the constructor, so a null sequence throws there and later changes to the source
 * are not seen. Both ToString overrides format the fields as name = value pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    internal class SpectrumScanUnitParameter
    {
        public SpectrumScanUnitParameter(BandBlockCode bandBlock, BandCode band, IEnumerable<SpectrumScanGroupUnitParameter> groupUnitParameters)
        {
            BandBlock = bandBlock;
            Band = band;
            GroupUnitParameters = groupUnitParameters.ToArray();
        }

        public BandBlockCode BandBlock { get; }

        public BandCode Band { get; }

        public IEnumerable<SpectrumScanGroupUnitParameter> GroupUnitParameters { get; }

        public override string ToString()
        {
            return $"BandBlock = {BandBlock}, Band = {Band}";
        }
    }

    internal class SpectrumScanGroupUnitParameter
    {
        public SpectrumScanGroupUnitParameter(byte groupIndex, ushort startChannel, ushort endChannel)
        {
            GroupIndex = groupIndex;
            StartChannel = startChannel;
            EndChannel = endChannel;
        }

        public byte GroupIndex { get; }

        public ushort StartChannel { get; }

        public ushort EndChannel { get; }

        public override string ToString()
        {
            return $"Group = {GroupIndex}, StartChannel = {StartChannel}, EndChannel = {EndChannel}";
        }
    }
}
