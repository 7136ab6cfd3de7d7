using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class SettingListWriter : ISettingListWriter
    {
        public SettingListWriter(IDeviceRepository deviceRepository, ILocationSetting locationSetting)
        {
            DeviceRepository = deviceRepository;
            LocationSetting = locationSetting;
        }

        private IDeviceRepository DeviceRepository { get; }
        private ILocationSetting LocationSetting { get; }

        public void OutputSettingListCSV(string outputPath, List<string[]> csvContentsOfReceivers)
        {
            // The file is always named SettingList.csv in outputPath and an existing file is
            // overwritten; cell values are written without quoting or escaping.
            using (var wt = new StreamWriter(Path.Combine(outputPath, "SettingList.csv")))
            {
                wt.WriteLine("Receivers and Transmitters");

                var attDisplayMode = ServiceLocator.GetInstance<IOtherSetting>().ATTDisplayMode;

                // write receiver csv header row.
                foreach (var h in LocationSetting.Location == Location.Japan ? SettingListColumnsHeader.StringsForJ : SettingListColumnsHeader.StringsForOthers)
                {
                    var header = h;
                    // The ATT column is titled "Gain" only when the ATT display mode is Gain;
                    // every other header is written unchanged.
                    if (header == "ATT" && attDisplayMode == ATTDisplayMode.Gain)
                    {
                        header = "Gain";
                    }

                    // Every header cell and row cell ends with a comma, so each line carries a
                    // trailing empty column.
                    wt.Write(header + ",");
                }
                wt.Write(Environment.NewLine);

                // write receiver csv rows.
                foreach (var parameters in csvContentsOfReceivers)
                {
                    var i = 0;
                    foreach (var p in parameters)
                    {
                        // Outside Japan the cells at indices 1 to 19 of each receiver row are
                        // dropped, so rows line up with the shorter StringsForOthers header; the
                        // counter still advances for skipped cells.
                        if (LocationSetting.Location != Location.Japan && i >= 1 && i <= 19)
                        {
                            i++;
                            continue;
                        }

                        wt.Write(p + ",");
                        i++;
                    }
                    wt.Write(Environment.NewLine);
                }

                // blank lines to separate Receivers and others
                wt.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine);

                wt.WriteLine("Others");

                // write others csv header row.
                wt.WriteLine("Type,IP Address,Name");

                // write others csv rows.
                foreach (var device in DeviceRepository.FindDevices(d => d.Type == DeviceType.RMU ||
                                                                         d.Type == DeviceType.BC))
                {
                    switch (device.Type)
                    {
                        case DeviceType.RMU: wt.Write(Sony.WirelessStudio.DeviceModel.RMU_01.ToDisplayName() + ","); break;
                        case DeviceType.BC: wt.Write(Sony.WirelessStudio.DeviceModel.BC_DWX1.ToDisplayName() + ","); break;
                        // Only RMU and BC can come through the filter; any
                        // other type is skipped without writing a partial row.
                        default: continue;
                    }
                    wt.Write(device.IPAddress + ",");     // IP Address
                    wt.WriteLine(device.Name);            // Name
                }
            }
        }
    }

    /// <summary>
    /// Column titles of the receiver rows, in the order of the cells each row carries; outside
    /// Japan the base unit columns (1 to 19) are left out.
    /// </summary>
    internal static class SettingListColumnsHeader
    {
        public static readonly string[] StringsForJ =
        {
            "Rx IP Address", "PB IP Address", "Base Unit Type", "PB Name", "PB ANT ATT a", "PB ANT ATT b", "PB ANT DC Output",
            "Analog OUT Level", "AES/EBU LVL MIC", "PB Sync Source", "Phones Output",
            "PB Alert RF Low", "PB Alert RF Over", "PB Alert QL Low", "PB Alert AF Peak", "PB Alert TX Battery Low",
            "PB Alert Encryption Unmatch", "PB Alert External Word Sync", "PB Alert Codec Mode Unmatch", "PB QL Alert SENS",
            "Receiver Type", "Destination", "Receiver Name", "Dante ID Mode", "Dante ID", "Band Block", "Band (Utility)",
            "Rx ANT ATT a", "Rx ANT ATT b", "Rx ANT ATT c", "Rx ANT ATT d", "Rx ANT DC Output", "Diversity", "Monitor Mode",
            "Rx Sync Source", "Delay Adjust", "Subout Select",
            "Rx Alert RF Low", "Rx Alert RF Over", "Rx Alert QL Low", "Rx Alert AF Peak", "Rx Alert TX Battery Low",
            "Rx Alert Encryption Unmatch", "Rx Alert External Word Sync", "Rx Alert Codec Mode Unmatch", "Rx QL Alert SENS",
            "Rx Lock", "Band (Receiver)", "GP/CH", "Frequency", "Encryption", "Codec mode", "BAL Out Level", "Main Out Level",
            "UNBAL Out ATT", "Ground Lift", "AF Output", "Channel Label", "Transmitter Type", "Transmitter Name", "Power Save",
            "RF Power", "Input Level", "ATT", "LCF", "+48V", "Battery Remain", "Time", "Internal SG", "Lock", "Power SW State",
            "RF Remote",
        };

        public static readonly string[] StringsForOthers = StringsForJ.Where((header, index) => index < 1 || index > 19).ToArray();
    }
}
