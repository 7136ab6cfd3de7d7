/*
 * Holds spectrum scan settings in mutable auto-properties. The constructor sets an empty
 * receiver/band pair list, a frequency interval of 125 and a repeat count of 1, while ScanPriority
 * starts at its enum's zero value.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SWSL = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class SpectrumScanParameter : SWSL.ISpectrumScanParameter
    {
        public SpectrumScanParameter()
        {
            this.ScanReceiverAndBandPairs = new List<Tuple<SWSL.IReceiver, BandCode>>();
            this.FrequencyInterval = 125;
            this.RepeatCount = 1;
        }

        public byte FrequencyInterval
        {
            get;
            set;
        }

        public bool IsContinuous
        {
            get { return false; }
            set { }
        }

        public byte RepeatCount
        {
            get; 
            set;
        }

        public ScanPriorityType ScanPriority
        {
            get;
            set;
        }

        /// <summary>
        /// Settable, so the list instance can be swapped; code holding the old list will not see
        /// the new one.
        /// </summary>
        public List<Tuple<SWSL.IReceiver, BandCode>> ScanReceiverAndBandPairs
        {
            get; 
            set;
        }
    }
}
