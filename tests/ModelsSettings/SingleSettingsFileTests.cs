using System;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Tests.ModelsDevices;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// Single-device settings files through IDeviceSettingManager over the engine stand-in. Only the PB's run
    /// here: making a receiver's or transmitter's settings reads properties that subscribe through the generic
    /// WeakEventManager (Dante ID mode, attenuator), and the view-models load a file through LoadSettingManager,
    /// whose constructor names it too.
    /// </summary>
    public class SingleSettingsFileTests
    {
        [Fact]
        public void APortableBaseUnitsSettingsFileIsWrittenReadAndLoadedBack()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".spb");
            using (var world = new DevicesWorld())
            {
                world.SetRanges(DeviceType.PB, "127.0.0.20");
                world.GoOnline();
                var pb = world.Device<IPortableBaseUnit>("127.0.0.20");
                Assert.Equal(TaskResultCode.Complete, world.Run(world.Get<IDeviceConnector>().Execute(pb)).ResultCode);
                Assert.True(DevicesWorld.WaitFor(() => pb.Alive));
                var manager = world.Get<IDeviceSettingManager>();
                var level = (ISelectableDeviceProperty<AnalogOutputLevel>)pb.GetProperty(PBPropertyIDs.AnalogOutputLevel);
                var saved = level.Value;

                Assert.True(manager.WritePortableBaseUnitSettingsToFile(manager.MakePortableBaseUnitSettings(pb), path));
                var newLevel = level.AvailableValues.First(v => v != saved);
                Assert.Equal(TaskResultCode.Complete, world.Run(((IDevicePropertyAsyncEditor<AnalogOutputLevel>)level).ChangeValue(newLevel, null)).ResultCode);
                Assert.True(DevicesWorld.WaitFor(() => level.Value == newLevel));
                var read = manager.ReadPortableBaseUnitSettingsFromFile(path);

                Assert.Equal("Camera Base", read.PortableBaseUnitName.Value);
                Assert.Equal((byte)0, read.AntAttA.Value);
                Assert.Equal(saved, read.AnalogOutputLevel.Value);
                Assert.Equal(TaskResultCode.Complete, world.Run(manager.LoadPortableBaseUnitSettingsToDevice(read, pb)).ResultCode);
                Assert.True(DevicesWorld.WaitFor(() => level.Value == saved));
            }
            File.Delete(path);
        }
    }
}
