using System;
using System.Collections.Generic;
using System.IO;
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
                foreach (var h in LocationSetting.Location == Location.J ? SettingListColumnsHeader.StringsForJ : SettingListColumnsHeader.StringsForOthers)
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
                        // Outside Location J the cells at indices 1 to 19 of each receiver row are
                        // dropped, so rows line up with the shorter StringsForOthers header; the
                        // counter still advances for skipped cells.
                        if (LocationSetting.Location != Location.J && i >= 1 && i <= 19)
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
                foreach (var device in DeviceRepository.FindDevices(d => d.Type == DeviceType.Transmitter ||
                                                                         d.Type == DeviceType.RelatedDevice))
                {
                    switch (device.Type)
                    {
                        case DeviceType.Transmitter: wt.Write(Sony.WirelessStudio.DeviceModel.ConferenceTransmitter.ToDisplayName() + ","); break;
                        case DeviceType.RelatedDevice: wt.Write(Sony.WirelessStudio.DeviceModel.Camera.ToDisplayName() + ","); break;
                        // Only Transmitter and RelatedDevice can come through the filter; any
                        // other type is skipped without writing a partial row.
                        default: continue;
                    }
                    wt.Write(device.IPAddress + ",");     // IP Address
                    wt.WriteLine(device.Name);            // Name
                }
            }
        }
    }
}
