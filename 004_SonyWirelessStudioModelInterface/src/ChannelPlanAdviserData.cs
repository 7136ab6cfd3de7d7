using System;

namespace Sony.WirelessStudio
{
    // Data of the channel plan adviser (CPA), saved with its settings; each mirrors the engine's
    // DWL2CommonCPA* class of the same meaning.

    /// <summary>
    /// One point of a scan: frequency in kHz and RF level.
    /// </summary>
    [Serializable]
    public struct ScanResult
    {
        public int Frequency { get; set; }

        public byte RFLevel { get; set; }
    }

    /// <summary>
    /// A TV channel chosen as active, by location code and TV channel index.
    /// </summary>
    [Serializable]
    public struct TVChannel
    {
        public byte Location { get; set; }

        public byte TvIndex { get; set; }
    }

    /// <summary>
    /// A TV channel of the TV channel database; frequencies in MHz.
    /// </summary>
    [Serializable]
    public class TVChannelItem
    {
        public byte TVIndex { get; set; }

        public string TVChannelName { get; set; }

        public int StartFrequency { get; set; }

        public int EndFrequency { get; set; }

        public int Width { get; set; }

        public bool SelectEnable { get; set; }

        public int FrequencyOffset { get; set; }
    }

    /// <summary>
    /// A band chosen for scanning and planning.
    /// </summary>
    [Serializable]
    public struct TargetBand
    {
        public byte LocationCode { get; set; }

        public byte SimukeCode { get; set; }

        public byte BandCode { get; set; }

        public byte BandIndex { get; set; }
    }

    /// <summary>
    /// How the occupied channels are scanned; the frequency interval is in kHz.
    /// </summary>
    [Serializable]
    public class ScanCondition
    {
        public ScanCondition()
        {
        }

        public ScanCondition(int repeatCount, int frequencyInterval, int detectThresholdLevel, bool sleepEnable)
        {
            RepeatCount = repeatCount;
            FrequencyInterval = frequencyInterval;
            DetectThresholdLevel = detectThresholdLevel;
            SleepEnable = sleepEnable;
        }

        public int RepeatCount { get; set; }

        public int FrequencyInterval { get; set; }

        public int DetectThresholdLevel { get; set; }

        public bool SleepEnable { get; set; }
    }

    /// <summary>
    /// Preset of the guard bands kept around TV channels, other systems and scanned signals.
    /// </summary>
    public enum ConditionType
    {
        Stable,
        Standard,
        More_Frequency,
        Custom,
        GuardBandOfReceiver,
    }

    /// <summary>
    /// Which frequencies a channel plan avoids, with each guard band in kHz.
    /// </summary>
    [Serializable]
    public class AvoidCondition
    {
        public AvoidCondition(ConditionType conditionType, bool checkTV, int guardTV, bool checkOther, int guardOther, bool checkScan, int guardScan)
        {
            ConditionType = conditionType;
            CheckTV = checkTV;
            GuardTV = guardTV;
            CheckOther = checkOther;
            GuardOther = guardOther;
            CheckScan = checkScan;
            GuardScan = guardScan;
        }

        public ConditionType ConditionType { get; set; }

        public bool CheckTV { get; set; }

        public int GuardTV { get; set; }

        public bool CheckOther { get; set; }

        public int GuardOther { get; set; }

        public bool CheckScan { get; set; }

        public int GuardScan { get; set; }
    }

    /// <summary>
    /// One channel of a planned result: band code, simuke code, CPA group, group and channel index.
    /// </summary>
    [Serializable]
    public class ChannelPlanSummary
    {
        public byte BandCode { get; set; }

        public byte SimukeCode { get; set; }

        public byte CPAGpIndex { get; set; }

        public byte GpIndex { get; set; }

        public ushort ChIndex { get; set; }
    }
}
