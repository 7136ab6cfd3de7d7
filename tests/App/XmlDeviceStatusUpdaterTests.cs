using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Threading;
using System.Xml.Linq;
using Sony.WirelessStudio.Main;
using Sony.WirelessStudio.ModelInterfaces;
using Xunit;

namespace Sony.WirelessStudio.Tests.App
{
    /// <summary>
    /// The debug status file (Debug/Devices/&lt;IP&gt;/status.xml) read into the receiver of that address. The
    /// watcher hands the read to the dispatcher with InvokeAsync, which Mono does not implement, so the test
    /// makes the read the dispatcher would make.
    /// </summary>
    public class XmlDeviceStatusUpdaterTests
    {
        [Fact]
        public void StatusFileIsReadIntoTheReceiverOfItsAddress()
        {
            using (var world = new AppWorld())
            {
                var status = world.Receiver.Status;
                var xml = new XElement("ReceiverStatus",
                    new XElement("DeviceModel", status.DeviceModel), new XElement("Alive", true),
                    new XElement("SystemVersion", "9.99"), new XElement("DestinationCode", status.DestinationCode),
                    Values("CommonStatus", status.CommonStatus),
                    Enumerable.Range(0, status.NumberOfChannels).Select(i => new XElement("ChannelStatus",
                        Values("RxStatus", status.ChannelStatusAt(i).RxStatus),
                        Values("RmStatus", status.ChannelStatusAt(i).RmStatus),
                        Values("Metadata", status.ChannelStatusAt(i).Metadata))));
                xml.Element("CommonStatus").Element("ReceiverName").Value = "Debug RX";
                xml.Elements("ChannelStatus").Last().Element("RxStatus").Element("RXAlert").Value = "3";
                xml.Elements("ChannelStatus").Last().Element("Metadata").Element("TransmitterName").Value = "DWT-2";
                var file = Path.Combine(world.Root, "status.xml");
                xml.Save(file);

                var updater = new XmlDeviceStatusUpdater(world.Root, Dispatcher.CurrentDispatcher);
                typeof(XmlDeviceStatusUpdater).GetMethod("UpdateDeviceStatus", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IPAddress), typeof(string) }, null)
                    .Invoke(updater, new object[] { IPAddress.Parse(AppWorld.ReceiverAddress), file });

                Assert.True(status.Alive);
                Assert.Equal("9.99", status.SystemVersion);
                Assert.Equal("Debug RX", status.CommonStatus.ReceiverName);
                var last = status.ChannelStatusAt(status.NumberOfChannels - 1);
                Assert.Equal(3, last.RxStatus.RXAlert);
                Assert.Equal("DWT-2", last.Metadata.TransmitterName);
            }
        }

        /// <summary>
        /// One element a property of the status part (its interface's own properties), with its current value;
        /// AlertFunctionSetting gets one element a flag.
        /// </summary>
        private static XElement Values<T>(string name, T part) =>
            new XElement(name, typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p =>
            {
                var value = p.GetValue(part);
                return value is AlertFunctionSetting setting
                    ? Values(p.Name, setting)
                    : new XElement(p.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
            }));
    }
}
