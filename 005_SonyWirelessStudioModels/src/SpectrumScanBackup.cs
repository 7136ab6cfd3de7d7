/*
 * Stores saved values for a spectrum scan: one shared record of band block and band, and a list of
 * per-channel records of band, group, channel and codec mode. Every field is nullable, so any of
 * them may be left unset. Channel records are appended and read back by position under the
 * instance lock.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    internal class SpectrumScanBackup
    {
        public SpectrumScanBackup()
        {
            CommonBackup = new SpectrumScanCommonBackup();

            ChannelBackups = new List<SpectrumScanChannelBackup>();
        }

        private List<SpectrumScanChannelBackup> ChannelBackups { get; }

        public SpectrumScanCommonBackup CommonBackup { get; }

        /// <summary>
        /// Returns the record at the given position in insertion order; an index outside the list
        /// throws from the List indexer.
        /// </summary>
        public SpectrumScanChannelBackup ChannelBackupAt(int index)
        {
            lock (this)
            {
                return ChannelBackups[index];
            }
        }

        public void AddChannelBackup(SpectrumScanChannelBackup channelBackup)
        {
            if (channelBackup == null) { throw new ArgumentNullException(nameof(channelBackup)); }

            lock (this)
            {
                ChannelBackups.Add(channelBackup);
            }
        }
    }

    internal class SpectrumScanCommonBackup
    {
        public BandBlockCode? BandBlock { get; set; }

        public BandCode? Band { get; set; }
    }

    internal class SpectrumScanChannelBackup
    {
        public BandCode? Band { get; set; }

        public byte? Group { get; set; }

        public ushort? Channel { get; set; }

        public CodecMode? CodecMode { get; set; }
    }
}
