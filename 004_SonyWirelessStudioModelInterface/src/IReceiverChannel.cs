/*
 * Describes one receiver channel: its index, status, owning receiver, naming and pairing state,
 * the typed properties and operation objects that act on it, and a list of available frequencies
 * with methods to update it.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannel : IDevicePropertyBag
    {
        int ChannelIndex { get; }
        IReceiverChannelStatus Status { get; }
        /// <summary>
        /// Receiver is settable while ChannelIndex is read-only, so the owning receiver can change
        /// while the index stays fixed.
        /// </summary>
        IReceiver Receiver { get; set; }
        int Number { get; set; }
        /// <summary>
        /// Name is read-only, while LabelName and Number can be set.
        /// </summary>
        string Name { get; }
        string LabelName { get; set; }
        bool IsActive { get; }
        bool IsDisplayable { get; }
        bool IsPairedWithTransmitter { get; }
        bool IsBeingPairedWithTransmitter { get; }

        BandCode GetProperBandCode();

        ITransmitterNameProperty TransmitterNameProperty { get; }
        IDeviceProperty<RXSearch> RXSearchProperty { get; }
        ISelectableDeviceProperty<BatteryDisplayMode> BatteryDisplayProperty { get; }
        ISelectableDeviceProperty<int> Output1LevelProperty { get; }
        ISelectableDeviceProperty<TXLock> TXLockProperty { get; }

        IDeviceProperty<string> ChannelLabelProperty { get; }
        ICommonDeviceOperation ResetUptimeOperation { get; }
        IActiveChannelScanOperation ActiveChannelScanOperation { get; }
        IClearChannelScanOperation ClearChannelScanOperation { get; }
        ISpectrumChannelScanOperation SpectrumChannelScanOperation { get; }
        IPairingOperation PairingOperation { get; }
        ISearchTXOperation SearchTXOperation { get; }
        IAssignBandGpChOperation AssignBandGpChOperation { get; }

        /// <summary>
        /// Returned as a List, so entries can be read by position.
        /// </summary>
        List<IAvailableFreqInfo> AllAvailableFreq { get; }
        void UpdateAllAvailableFreqency();
        void UpdateAllAvailableFreqency_SettingLock();
        /// <summary>
        /// Looks up a single IAvailableFreqInfo for a frequency that is passed as a string.
        /// </summary>
        IAvailableFreqInfo GetRetryBandGpChTV38(string freq);
    }
}
